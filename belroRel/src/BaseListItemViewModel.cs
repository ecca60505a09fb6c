/*
 * Base class for list-row view models that implements property change notification by hand instead
 * of inheriting it. Subscribing and unsubscribing to PropertyChanged swap the stored delegate
 * without locks, and OnPropertyChanged invokes whatever delegate is current at that moment. Setup
 * and Init are empty hooks for subclasses to override.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.ComponentModel;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using FreshMvvm;
using beldeLin.Controls.Views;
using Xamarin.Forms;

namespace belroRel
{
	public class BaseListItemViewModel : INotifyPropertyChanged
	{
		/// <summary>
		/// The attribute keeps the subscriber list out of binary serialization.
		/// </summary>
		[NonSerialized] 
		private PropertyChangedEventHandler _propertyChanged;

		public event PropertyChangedEventHandler PropertyChanged
		{
			add
			{
				// Each attempt combines the handler into a snapshot and publishes it only if the
				// field still holds that snapshot. Otherwise the loop retries, so two concurrent
				// subscribers cannot overwrite each other.
				PropertyChangedEventHandler propertyChangedEventHandler = _propertyChanged;
				PropertyChangedEventHandler propertyChangedEventHandler2;
				do
				{
					propertyChangedEventHandler2 = propertyChangedEventHandler;
					PropertyChangedEventHandler value2 = (PropertyChangedEventHandler)Delegate.Combine(propertyChangedEventHandler2, value);
					propertyChangedEventHandler = Interlocked.CompareExchange(ref _propertyChanged, value2, propertyChangedEventHandler2);
				}
				while (propertyChangedEventHandler != propertyChangedEventHandler2);
			}
			remove
			{
				PropertyChangedEventHandler propertyChangedEventHandler = _propertyChanged;
				PropertyChangedEventHandler propertyChangedEventHandler2;
				do
				{
					propertyChangedEventHandler2 = propertyChangedEventHandler;
					PropertyChangedEventHandler value2 = (PropertyChangedEventHandler)Delegate.Remove(propertyChangedEventHandler2, value);
					propertyChangedEventHandler = Interlocked.CompareExchange(ref _propertyChanged, value2, propertyChangedEventHandler2);
				}
				while (propertyChangedEventHandler != propertyChangedEventHandler2);
			}
		}

		protected void OnPropertyChanged(PropertyChangedEventArgs eventArgs)
		{
			// The local copy makes a concurrent removal between the null check and the call
			// harmless.
			PropertyChangedEventHandler propertyChangedEventHandler = _propertyChanged;
			if (propertyChangedEventHandler != null)
			{
				propertyChangedEventHandler(this, eventArgs);
			}
		}

		protected virtual void Setup()
		{

		}

		/// <summary>
		/// Returns an already completed task that carries initData back unchanged.
		/// </summary>
		public virtual Task Init(object initData) { return Task.FromResult(initData); }
    }
}

/*
 * Page-model base built on FreshMvvm that adds Title and IsBusy. Each property raises a change
 * notification only when the stored value really changes.
 */
using System;
using FreshMvvm;

namespace belroRel
{
	public class BaseViewModel : FreshBasePageModel
	{
		private string _Title;
		private bool _IsBusy = false;

		public String Title
		{
			get { return _Title; }
			set
			{
				// Uses an ordinal comparison, so setting null over null raises nothing.
				if (String.Equals(_Title, value, StringComparison.Ordinal))
					return;

				_Title = value;
				RaisePropertyChanged();
			}
		}

		public bool IsBusy
		{
			get { return _IsBusy; }
			set
			{
				if (_IsBusy == value)
				{
					return;
				}
				_IsBusy = value;
				RaisePropertyChanged();
			}
		}

		protected virtual void Setup()
		{

		}

    }
}

/*
 * Extends the Xamarin.Forms Entry with three bindable flags: inError, inEntered and inEntering. It
 * also has plain public fields that set its style, which keyboard accessory buttons appear, its
 * return key, text alignment and an integer tag. Setting keyboardOption is its one active path: it
 * turns an assigned accessory button into an AccessoryClickedEvent carrying that button and the
 * current Tag.
 */
using System;
using Xamarin.Forms;
using beldeLin.Styles;

namespace beldeLin.Controls
{
	public class CustomEntryField : Entry
	{
		#region Properties ...
		/// <summary>
		/// The property name comes from the p =&gt; p.inError expression; it defaults to false and
		/// binds one-way.
		/// </summary>
		public static BindableProperty inErrorProperty = BindableProperty.Create<CustomEntryField, bool>(p => p.inError, false, BindingMode.OneWay, null, null,
			  new BindableProperty.BindingPropertyChangingDelegate<bool>((BindableObject bindable, bool oldvalue, bool newvalue) =>
			  {
				  var control = (CustomEntryField)bindable;
				  control.inError = newvalue;
			  })
		);

		public bool inError
		{
			get { return (bool)GetValue(inErrorProperty); }
			set { SetValue(inErrorProperty, value); }
		}

		public static BindableProperty inEnteredProperty = BindableProperty.Create<CustomEntryField, bool>(p => p.inEntered, false, BindingMode.OneWay, null, null,
			  new BindableProperty.BindingPropertyChangingDelegate<bool>((BindableObject bindable, bool oldvalue, bool newvalue) =>
			  {
				  var control = (CustomEntryField)bindable;
				  control.inEntered = newvalue;
			  })
		);

		public bool inEntered
		{
			get { return (bool)GetValue(inEnteredProperty); }
			set { SetValue(inEnteredProperty, value); }
		}

		public static BindableProperty inEnteringProperty = BindableProperty.Create<CustomEntryField, bool>(p => p.inEntering, false, BindingMode.OneWay, null, null,
			  new BindableProperty.BindingPropertyChangingDelegate<bool>((BindableObject bindable, bool oldvalue, bool newvalue) =>
			  {
				  var control = (CustomEntryField)bindable;
				  control.inEntering = newvalue;
			  })
		);

		public bool inEntering
		{
			get { return (bool)GetValue(inEnteringProperty); }
			set { SetValue(inEnteringProperty, value); }
		}

		#endregion

		#region Styles
		public EntryFieldTypeStyle entryTypeStyle = EntryFieldTypeStyle.DefaultStyle;
		public bool withPrev = false; // the Prev Callback is Defined 
		public bool withNext = false; // the Next Callback is Defined
		public bool withDone = false; // the Done Callback is Defined
		public bool withExtension = false; 
		public  iOnTextAlignment TextAlignment = iOnTextAlignment.Default;
		#endregion

		#region Events
		public event EventHandler<AccessoryEventArgs> AccessoryClickedEvent;
		/// <summary>
		/// Write-only trigger: each assignment raises AccessoryClickedEvent once with the assigned
		/// button and this entry's Tag. Copying the handler to a local first means an unsubscribe
		/// between the check and the call cannot leave a null delegate to invoke. With no
		/// subscribers nothing happens.
		/// </summary>
		public AccessoryButton keyboardOption
		{
			set
			{
				var handler = AccessoryClickedEvent;
				handler?.Invoke(this, new AccessoryEventArgs() {  AccessoryCommand = value, EntryTag = this.Tag });
			}
		}
		#endregion

		public Color KeyboardAccesoryThemeColor = IonColors.KeyboardNavBarItemsTextColorNormal;

        public ReturnKey returnKey = ReturnKey.Default;
		/// <summary>
		/// Returned in every AccessoryEventArgs as EntryTag, so one handler can tell which of
		/// several entries raised the event.
		/// </summary>
		public int Tag = 0;
		public bool WithPlaceHolder = false;
	}
}

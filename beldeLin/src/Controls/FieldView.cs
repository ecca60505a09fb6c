/*
 * Displays read-only values as rows. Each FieldView shows a separator, a caption and a value split
 * into a main label and a small sub label, with an optional tap that dials a phone link or raises
 * OnLinkClicked. FieldViewGroup builds one FieldView per PickerOption, stacks them, and forwards
 * their link clicks through OnFieldLinkClicked. FieldViewOverlay just stacks the views it is
 * given. Taps are handled only after RegisterEvents is called, and the group's RegisterEvents
 * reaches only the rows its last SetOptions call created.
 */
using System;
using System.Collections.Generic;

using Xamarin.Forms;

using beldeLin.Styles;

namespace beldeLin.Controls
{
    /// <summary>
    /// Adds the given views in order to one styled StackLayout; the list is read once here, so
    /// later changes to it do not show.
    /// </summary>
    public class FieldViewOverlay : ContentView
    {
        public FieldViewOverlay(IList<View> children)
        {
            var fields = new StackLayout() { Style = IonStyles.ContentLayoutStyle };

            foreach (View child in children)
                fields.Children.Add(child);

            Content = fields;
        }
    }

    public class FieldView : ContentView
    {
        /// <summary>
        /// A value set by binding is routed back through the Value setter, so formatting, label
        /// text and visibility follow it.
        /// </summary>
        public static BindableProperty ValueProperty = BindableProperty.Create<FieldView, string>(p => p.Value, Default,
                                                                                                   BindingMode.TwoWay, null, null, (bindable, oldvalue, newvalue) =>
                                                                                                   {
                                                                                                       FieldView o = (FieldView)bindable;
                                                                                                       o.Value = newvalue;
                                                                                                   });

        public static BindableProperty inEnteredProperty = BindableProperty.Create<FieldView, bool>(p => p.inEntered, false,
                                                                                                     BindingMode.TwoWay, null, null, (bindable, oldvalue, newvalue) =>
                                                                                                     {
                                                                                                         FieldView o = (FieldView)bindable;
                                                                                                         o.inEntered = newvalue;
                                                                                                     });

        public Label myLabel;
        public Label mySubLabel;

        public enum FormatType
        {
            Phone,
            Default,
            PhoneWithDialPause,
            String
        }

        public enum LinkType
        {
            None,
            Phone,
            Email,
            Web,
            Passthrough,
            PhoneLabel,
            URL,
            WebLabel,
            WebPage
        }

        public LinkType linkType = LinkType.None;

        EntryCaption myCaption;
        SeparatorLine TopSeparator;

        /// <summary>
        /// Placeholder stored for an empty value; a label showing it counts as not entered and gets
        /// the empty styles.
        /// </summary>
        const string Default = "...";

        public bool WithExtension;
        public string DialPause;
        public Languages.Localization InLocalization;

        private string _link;

        public FormatType formatType = FormatType.Default;

        TapGestureRecognizer tapGestureRecognizer;

        /// <summary>
        /// fieldId serves as the translation key for the caption and as the StyleId and
        /// AutomationId of both value labels. The row is laid out horizontally: separator, caption,
        /// then the main and sub labels.
        /// </summary>
        public FieldView(String fieldId, bool withLink = false)
        {
            TopSeparator = new SeparatorLine() { Margin = 0, Padding = 0 };

            WithExtension = false;
            DialPause = "";
            InLocalization = new Languages.Localization();

            myCaption = new EntryCaption(Languages.Internationalization.Translate(fieldId));
            myLabel = new Label { StyleId = fieldId, AutomationId = fieldId, Style = IonStyles.FieldViewTypeStyles.FieldViewStyle };
            mySubLabel = new Label { StyleId = fieldId, AutomationId = fieldId, Style = IonStyles.FieldViewTypeStyles.FieldViewSmallStyle };

            StackLayout stackLineLayout = new StackLayout { Orientation = StackOrientation.Horizontal, Margin = 0, Spacing = 0, Children = { myLabel, mySubLabel }, Style = IonStyles.FieldViewViewStyle };

            StackLayout innerLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Padding = 0,
                Margin = 0,
                Spacing = 0,
                Children = { TopSeparator, myCaption, stackLineLayout }
            };

            Content = innerLayout;

            // Only linked fields get a recognizer; without one, RegisterEvents and
            // UnRegisterEvents do nothing.
            if (withLink)
            {
                tapGestureRecognizer = new TapGestureRecognizer();
                GestureRecognizers.Add(tapGestureRecognizer);
            }
        }

        public bool HiddenTopSeparator
        {
            set
            {
                TopSeparator.IsVisible = !value;
            }
        }

        public Color SetTextColor
        {
            set
            {
                myLabel.TextColor = value;
                mySubLabel.TextColor = value;
            }
        }

        public bool HiddenCaption
        {
            set
            {
                myCaption.IsVisible = !value;
            }
        }

        public string Value
        {
            get
            {
                return (string)GetValue(ValueProperty);
            }
            set
            {
                // Phone formatting keeps null, turns an empty string into the placeholder and
                // formats anything else for InLocalization.Country; Default maps only an empty
                // string to the placeholder.
                switch (formatType)
                {
                    case FormatType.Phone:
                        SetValue(ValueProperty, value == null ? value : ((value != string.Empty) ? Validators.FormatPhoneNumber(value, InLocalization.Country, WithExtension) : Default));
                        break;
                    case FormatType.Default:
                        SetValue(ValueProperty, ((value != string.Empty) ? value : Default));
                        break;
                }

                // Visibility follows the raw input: null or empty hides the row even when the
                // placeholder was stored.
                if (string.IsNullOrEmpty(value))
                {
                    IsVisible = false;
                }
                else
                {
                    // Splits the stored value on "[]" into main and sub text; for example
                    // "Office[]ext. 12" shows "Office" with a visible sub label "ext. 12", while
                    // "Office" alone hides the sub label.
                    string[] arrayValue = ((string)GetValue(ValueProperty)).Split(new string[] { "[]" }, StringSplitOptions.None);

                    // For phone links the link is derived from the stored value, which replaces
                    // any link set earlier.
                    if (linkType == LinkType.Phone) link = Validators.GetPurePhoneLink((string)GetValue(ValueProperty), InLocalization.Country, true, DialPause);

                    myLabel.Text = arrayValue[0];
                    mySubLabel.Text = (arrayValue.Length > 1) ? arrayValue[1] : String.Empty;
                    mySubLabel.IsVisible = (arrayValue.Length > 1);

                    // Any text other than the placeholder counts as entered, which selects the
                    // normal styles instead of the empty ones.
                    inEntered = !(myLabel.Text == Default);

                    IsVisible = !string.IsNullOrEmpty(value);
                }
            }
        }

        public bool inEntered
        {
            get
            {
                return (bool)GetValue(inEnteredProperty);
            }
            set
            {
                SetValue(inEnteredProperty, value);
                if (value == true)
                {
                    myLabel.Style = IonStyles.FieldViewTypeStyles.FieldViewStyle;
                    mySubLabel.Style = IonStyles.FieldViewTypeStyles.FieldViewSmallStyle;
                }
                else
                {
                    myLabel.Style = IonStyles.FieldViewTypeStyles.FieldViewEmptyStyle;
                    mySubLabel.Style = IonStyles.FieldViewTypeStyles.FieldViewEmptySmallStyle;
                }
            }
        }

        /// <summary>
        /// Phone links are normalized with GetPurePhoneLink using the country and DialPause at the
        /// time of setting; other link types are stored as given, so linkType must be assigned
        /// before link.
        /// </summary>
        public string link
        {
            get
            {
                return _link;
            }
            set
            {
                if (linkType == LinkType.Phone)
                    _link = Validators.GetPurePhoneLink(value, InLocalization.Country, true, DialPause);
                else _link = value;
            }
        }

        /// <summary>
        /// Subscribes OnTapped to the recognizer; UnRegisterEvents removes the same handler.
        /// </summary>
        public void RegisterEvents()
        {
            if (tapGestureRecognizer != null) tapGestureRecognizer.Tapped += OnTapped;
        }

        public void UnRegisterEvents()
        {
            if (tapGestureRecognizer != null) tapGestureRecognizer.Tapped -= OnTapped;
        }

        /// <summary>
        /// Email and web links (Web, URL, WebPage) only raise OnLinkClicked for the host to handle;
        /// Phone dials directly.
        /// </summary>
        public void OnTapped(object sender, EventArgs e)
        {
            // A phone link opens as a tel: URI only if its first 10 characters pass validation for
            // the country. None, Passthrough and PhoneLabel do nothing, and any exception raised
            // while handling the tap is discarded.
            try
            {
                switch (linkType)
                {
                    case LinkType.Email:
                        LinkClicked();
                        break;
                    case LinkType.Phone:
                        if (Validators.IsValidPhoneNumber(link.Substring(0, 10), InLocalization.Country))
                        {
                            Device.OpenUri(new Uri("tel:" + link));
                        }
                        break;
                    case LinkType.Web:
                    case LinkType.WebLabel:
                    case LinkType.URL:
                    case LinkType.WebPage:
                        LinkClicked();
                        break;
                }
            }
            catch { }
        }

        /// <summary>
        /// Raises OnLinkClicked with this view as sender and null event args; with no subscribers
        /// nothing happens.
        /// </summary>
        protected void LinkClicked()
        {
            if (OnLinkClicked != null)
            {
                OnLinkClicked(this, null);
            }
        }

        public event EventHandler<EventArgs> OnLinkClicked;
    }

    /// <summary>
    /// Holds the rows created by the last SetOptions call in FieldViews, in option order, and shows
    /// them in one zero-spacing stack.
    /// </summary>
    public class FieldViewGroup : ContentView
    {
        List<PickerOption> PickerOptions;
        public List<FieldView> FieldViews;

        StackLayout layout;

        public bool WithSingleSelection;
        /// <summary>
        /// Applied only to the first row, and only when SetOptions runs; a later change needs
        /// another SetOptions call.
        /// </summary>
        public bool HiddenTopSeparator;

        public FieldViewGroup()
        {
            PickerOptions = new List<PickerOption>();
            FieldViews = new List<FieldView>();

            layout = new StackLayout() { Spacing = 0, Margin = new Thickness(0), Padding = new Thickness(0) };

            Content = layout;
            Margin = new Thickness(0);
            Padding = new Thickness(0);
            HorizontalOptions = LayoutOptions.FillAndExpand;
        }

        /// <summary>
        /// Replaces all rows: clears the old ones, then adds one FieldView per option in order. Set
        /// linkType, SetTextColor and HiddenTopSeparator before calling, since their values are
        /// copied into the rows here.
        /// </summary>
        public void SetOptions(List<PickerOption> pickerOptions, bool withLink = false)
        {
            ClearOptions();
            PickerOptions = pickerOptions;

            foreach (PickerOption option in PickerOptions)
            {
                if (withLink)
                {
                    // With links, option.Value is both the caption key and the displayed value,
                    // and option.Description becomes the link. The initializer sets Value before
                    // linkType, so the Value setter sees LinkType.None and builds no link. The
                    // later link assignment then applies phone normalization when linkType is
                    // Phone.
                    FieldViews.Add(new FieldView(option.Value, withLink) { Value = option.Value, HiddenCaption = true, linkType = linkType, link = option.Description, SetTextColor = SetTextColor });
                }
                else
                {
                    // Without links the description is displayed, keyed by option.Value, and no
                    // tap recognizer is created.
                    FieldViews.Add(new FieldView(option.Value, false) { Value = option.Description, HiddenCaption = true });
                }
            }

            if (FieldViews.Count > 0)
            {
                FieldViews[0].HiddenTopSeparator = HiddenTopSeparator;
            }

            foreach (FieldView fieldView in FieldViews)
            {
                layout.Children.Add(fieldView);
            }
        }

        /// <summary>
        /// Removes the rows from both the layout and FieldViews, leaving an empty group.
        /// </summary>
        public void ClearOptions()
        {
            layout.Children.Clear();
            FieldViews.Clear();
        }

        public Color SetTextColor
        {
            get;
            set;
        }

        public FieldView.LinkType linkType
        {
            get;
            set;
        }

        /// <summary>
        /// Forwards a row's link click, passing the tapped FieldView as sender.
        /// </summary>
        void OnLinkClicked(object sender, EventArgs e)
        {
            if (OnFieldLinkClicked != null)
            {
                OnFieldLinkClicked(sender, e);
            }
        }

        public event EventHandler<EventArgs> OnFieldLinkClicked;

        /// <summary>
        /// Only rows that exist at call time are wired, so call this after SetOptions. A failure on
        /// one row is caught, so the remaining rows still get wired.
        /// </summary>
        public void RegisterEvents()
        {
            foreach (FieldView fieldView in FieldViews)
            {
                try
                {
                    fieldView.RegisterEvents();
                    fieldView.OnLinkClicked += OnLinkClicked;
                }
                catch { }
            }
        }

        /// <summary>
        /// Mirrors RegisterEvents for the current rows.
        /// </summary>
        public void UnRegisterEvents()
        {
            foreach (FieldView fieldView in FieldViews)
            {
                try
                {
                    fieldView.UnRegisterEvents();
                    fieldView.OnLinkClicked -= OnLinkClicked;
                }
                catch { }
            }
        }

        #region OnLinkArgs

        public class OnFieldLinkArgs
        {
            public string link
            {
                get;
                set;
            }

            public FieldView.LinkType linktype
            {
                get;
                set;
            }
        }

        #endregion
    }
}

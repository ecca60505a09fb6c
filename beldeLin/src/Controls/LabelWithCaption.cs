/*
 * Shows a caption above a read-only value, with a separator line on top. The row hides itself when
 * its value is empty. Setting Value, directly or through the bindable property, updates the label
 * text, the row's visibility and inEntered, and inEntered in turn tells the caption whether to
 * show. A tap on the row raises OnLabelClicked, but only after RegisterEvents has been called.
 */
using System;

using Xamarin.Forms;
using beldeLin.Languages;
using beldeLin.Styles;

namespace beldeLin.Controls
{
  public class LabelWithCaption : ContentView
  {
    /// <summary>
    /// The change callback sends bound values through the Value setter so the label and visibility
    /// follow. Writing back the same value does not raise the callback again, so this does not
    /// loop.
    /// </summary>
    public static BindableProperty ValueProperty = BindableProperty.Create((LabelWithCaption p) => p.Value, "",
      BindingMode.TwoWay,
      propertyChanged: (bindable, oldvalue, newvalue) =>
      {
        var fv = (LabelWithCaption)bindable;
        fv.Value = newvalue;
      }
    );

    // inEntered
    public static BindableProperty inEnteredProperty = BindableProperty.Create((LabelWithCaption p) => p.inEntered, false,
      BindingMode.TwoWay,
      propertyChanged: (bindable, oldvalue, newvalue) =>
      {
        var fv = (LabelWithCaption)bindable;
        fv.inEntered = newvalue;
      }
    );

    public Label myLabel;

    EntryCaption myCaption;

    SeparatorLine TopSeparator;

    public Localization InLocalization;

    public enum FormatType { Phone, Default }
    public FormatType formatType;

    TapGestureRecognizer tapGestureRecognizer;

    public LabelWithCaption(string fieldId, SwitchLabelTypeStyle labelOnTypeStyle, SwitchLabelTypeStyle labelOffTypeStyle, SwitchLabelTypeStyle labelErrorTypeStyle)
    {
      TopSeparator = new SeparatorLine { Margin = 0, Padding = 0 };
      InLocalization = new Localization();

      formatType = FormatType.Default;

      myCaption = new EntryCaption(Internationalization.Translate(fieldId));

      // Starts out showing the translated field id, the same text as the caption, until Value is
      // set.
      myLabel = new Label
      {
        StyleId = fieldId,
        AutomationId = fieldId,
        Style = IonStyles.GetSwitchLabelTypeStyle(labelOffTypeStyle),
        Text = Internationalization.Translate(fieldId),

        HorizontalOptions = LayoutOptions.FillAndExpand,
        VerticalOptions = LayoutOptions.FillAndExpand,
      };

      Content = new StackLayout
      {
        Orientation = StackOrientation.Vertical,
        Padding = new Thickness(0, 9, 0, 9),
        Margin = 0,
        Spacing = 0,
        Children =
            {
              TopSeparator,
              myCaption,
              myLabel,
            }
      };

      tapGestureRecognizer = new TapGestureRecognizer();
      this.GestureRecognizers.Add(tapGestureRecognizer);

    }

    public bool HiddenTopSeparator
    {
      set { TopSeparator.IsVisible = !value; }
    }

    public Color SetTextColor
    {
      set { myLabel.TextColor = value; }
    }

    public bool HiddenCaption
    {
      set { myCaption.IsVisible = !value; }
    }

    public string Value
    {
      get { return (string)this.GetValue(ValueProperty); }
      set
      {
        this.SetValue(ValueProperty, value != string.Empty ? value : "");
        // A null or empty value hides the whole row and leaves the label text unchanged.
        if (string.IsNullOrEmpty(value))
        {
          this.IsVisible = false;
          return;
        }

        // Only the text before the first "[]" is shown; for example "Ann[]x" displays "Ann", and a
        // value starting with "[]" shows an empty label.
        var ztmp = ((string)this.GetValue(ValueProperty)).Split(new[] { "[]" }, StringSplitOptions.None);

        myLabel.Text = ztmp[0];

        // Non-empty text marks the field as entered, which sets the caption's inShow.
        inEntered = myLabel.Text == "" ? false : true;

        this.IsVisible = !string.IsNullOrEmpty(value);
      }
    }

    public bool inEntered
    {
      get { return (bool)this.GetValue(inEnteredProperty); }
      set
      {
        this.SetValue(inEnteredProperty, value);
        myCaption.inShow = value;
      }
    }

    /// <summary>
    /// Calls must pair with UnRegisterEvents; registering twice subscribes twice and fires
    /// OnLabelClicked twice per tap.
    /// </summary>
    public void RegisterEvents()
    {
      if (tapGestureRecognizer != null)
        tapGestureRecognizer.Tapped += OnTapped;
    }

    public void UnRegisterEvents()
    {
      if (tapGestureRecognizer != null)
        tapGestureRecognizer.Tapped -= OnTapped;
    }

    public void OnTapped(object sender, EventArgs e)
    {
      // Any exception thrown by a click handler is swallowed here, so a failing handler does not
      // break the tap.
      try
      {
        LabelClicked();
      }
      catch { }
    }

    protected void LabelClicked()
    {
      // Copying the delegate first means a handler removed between the check and the call cannot
      // make it null; the event args passed are null.
      var clickedLabel = OnLabelClicked;
      if (clickedLabel != null)
      {
        clickedLabel(this, null);
      }
    }

    public event EventHandler<EventArgs> OnLabelClicked;
  }
}

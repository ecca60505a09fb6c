/*
 * Shows a single styled label whose style switches between a normal and an error variant, driven
 * by two bindable flags, inError and inEntered. The constructors all funnel into one of two Init
 * overloads. These overloads set the label text, translated from the object id unless turned off,
 * and record which style to use in each state. Only the constructor that takes typeStyleError
 * supplies a distinct error style. The others pass the same style twice, so for them inError
 * changes nothing visible.
 */
using System;
using Xamarin.Forms;
using beldeLin.Styles;
using beldeLin.Languages;

namespace beldeLin.Controls
{
    public class Header : ContentView
    {

        public Label lbl;

        /// <summary>
        /// The changed callback writes back through the CLR setter. Because of that, a value
        /// arriving through a TwoWay binding also restyles the label, not only a direct property
        /// assignment.
        /// </summary>
        public static BindableProperty inErrorProperty = BindableProperty.Create<Header, bool>(p => p.inError, false, BindingMode.TwoWay, null, null,
            (bindable, oldvalue, newvalue) =>
            {
                Header MyElement = (Header)bindable;
                MyElement.inError = newvalue;
            });
        /// <summary>
        /// These fields hold the style enums that the inError and inEntered setters swap between.
        /// Init assigns them.
        /// </summary>
        private LabelTypeStyle TypeStyle;
        private LabelTypeStyle ErrorTypeStyle;

        public static BindableProperty inEnteredProperty = BindableProperty.Create<Header, bool>(p => p.inEntered, false, BindingMode.TwoWay, null, null,
            (bindable, oldvalue, newvalue) =>
            {
                Header MyElement = (Header)bindable;
                MyElement.inEntered = newvalue;
            });

        public Header(string objectId)
        {
            Init(
                    objectId,
                    true,
                    LabelTypeStyle.HeaderStyle,
                    LabelTypeStyle.HeaderStyle,
                    LabelTypeViewStyle.HeaderViewStyle);
        }
        public Header(string objectId, LabelTypeStyle typeStyle, LabelTypeViewStyle typeViewStyle)
        {
            Init(
                    objectId,
                    true,
                    typeStyle,
                    typeStyle,
                    typeViewStyle);
        }
        public Header(string objectId, Boolean translate)
        {
            Init(
                    objectId,
                    translate,
                    LabelTypeStyle.HeaderStyle,
                    LabelTypeStyle.HeaderStyle,
                    LabelTypeViewStyle.HeaderViewStyle);
        }
        public Header(string objectId, Boolean translate, LabelTypeStyle typeStyle)
        {
            Init(
                    objectId,
                    translate,
                    typeStyle,
                    typeStyle,
                    LabelTypeViewStyle.HeaderViewStyle);
        }
        public Header(string objectId, Boolean translate, LabelTypeStyle typeStyle, LabelTypeViewStyle typeViewStyle)
        {
            Init(
                    objectId,
                    translate,
                    typeStyle,
                    typeStyle,
                    typeViewStyle);
        }
        /// <summary>
        /// This is the only constructor that lets the error style differ from the normal one.
        /// </summary>
        public Header(string objectId, Boolean translate, LabelTypeStyle typeStyle, LabelTypeStyle typeStyleError, LabelTypeViewStyle typeViewStyle = LabelTypeViewStyle.HeaderViewStyle)
        {
            Init(
                    objectId,
                    translate,
                    typeStyle,
                    typeStyleError,
                    typeViewStyle);
        }

        /// <summary>
        /// The explicit TextColor is set directly on the label. It overrides any colour in the
        /// style, but a later style swap through inError may not reset it.
        /// </summary>
        public Header(string objectId, Boolean translate, LabelTypeStyle typeStyle, LabelTypeViewStyle typeViewStyle, Color ThemeColor)
        {
            Init(
                    objectId,
                    translate,
                    typeStyle,
                    typeViewStyle,
                    ThemeColor);
        }

        /// <summary>
        /// This property reads and writes the label text directly, with no translation, just like
        /// SetCaption.
        /// </summary>
        public string setvalue
        {
            get { return lbl.Text; }
            set { lbl.Text = value; }
        }

        private void Init(string objectId, Boolean translate, LabelTypeStyle typeStyle, LabelTypeStyle typeStyleError, LabelTypeViewStyle typeViewStyle)
        {

            TypeStyle = typeStyle;
            ErrorTypeStyle = typeStyleError;

            lbl = new Label
            {
                StyleId = objectId,
                AutomationId = objectId,
                Text = translate ? Internationalization.Translate(objectId) : objectId,
                Style = IonStyles.GetLabelTypeStyle(typeStyle)

            };

            Content = lbl;
            Style = IonStyles.GetLabelTypeViewStyle(typeViewStyle);

        }


        private void Init(string objectId, Boolean translate, LabelTypeStyle typeStyle, LabelTypeViewStyle typeViewStyle, Color ThemeColor)
        {

            TypeStyle = typeStyle;
            ErrorTypeStyle = typeStyle;

            lbl = new Label
            {
                StyleId = objectId,
                AutomationId = objectId,
                Text = translate ? Internationalization.Translate(objectId) : objectId,
                Style = IonStyles.GetLabelTypeStyle(typeStyle),
                TextColor = ThemeColor
            };

            Content = lbl;
            Style = IonStyles.GetLabelTypeViewStyle(typeViewStyle);

        }


        public void SetCaption(string value)
        {
            lbl.Text = value;
        }

        /// <summary>
        /// Inside the setter, SetValue fires the changed callback only when the value actually
        /// changes. The callback re-enters this setter with an equal value, so the style is applied
        /// without further recursion.
        /// </summary>
        public bool inError
        {
            get { return (bool)GetValue(inErrorProperty); }
            set
            {
                SetValue(inErrorProperty, value);
                if (value)
                {
                    lbl.Style = IonStyles.GetLabelTypeStyle(ErrorTypeStyle);
                }
                else
                {
                    lbl.Style = IonStyles.GetLabelTypeStyle(TypeStyle);
                }
            }
        }
        /// <summary>
        /// Setting this to true clears any error, which restores the normal style through the
        /// inError setter. Setting it to false reapplies the normal style only when no error is
        /// showing, so an error survives leaving the field.
        /// </summary>
        public bool inEntered
        {
            get { return (bool)GetValue(inEnteredProperty); }
            set
            {
                SetValue(inEnteredProperty, value);
                if (value)
                {
                    if (inError)
                    {
                        inError = false;
                    }
                }
                else
                {
                    if (inError == false)
                    {
                        lbl.Style = IonStyles.GetLabelTypeStyle(TypeStyle);
                    }
                }
            }
        }
    }
}

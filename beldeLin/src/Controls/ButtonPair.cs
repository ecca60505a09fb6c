/*
 * Shows two translated buttons side by side in a framed row and reports which one was clicked.
 * Each button takes its text from Languages.Internationalization.Translate of its object id and
 * uses that id as StyleId and AutomationId. After RegisterEvents, a click on either button goes
 * through OnClicked, which raises OnCustomClicked with index 0 for the first button and 1 for the
 * second. UnRegisterEvents detaches both handlers.
 */
using System;
using Xamarin.Forms;
using beldeLin.Styles;
namespace beldeLin.Controls
{
    public class ButtonPair : ContentView
    {
        public Button Button1, Button2;
        public ButtonPair(ButtonTypeStyle buttonStyle, string Button1ObjectId, string Button2ObjectId)
        {
           
                this.Button1 = new Button
                {
                    Style = IonStyles.ButtonTypeStyles.ColoredButtonPairStyle,
                    BackgroundColor = Color.Transparent,
                    Text = Languages.Internationalization.Translate(Button1ObjectId),
                    StyleId = Button1ObjectId,
					AutomationId = Button1ObjectId
                };
                this.Button2 = new Button
                {
                    Style = IonStyles.ButtonTypeStyles.ColoredButtonPairStyle,
                    BackgroundColor = Color.Transparent,
                    Text = Languages.Internationalization.Translate(Button2ObjectId),
                    StyleId = Button2ObjectId,
					AutomationId = Button2ObjectId
                };
                this.Padding = new Thickness(0);
                this.Margin = new Thickness(0, 0, 0, 0);
                this.HorizontalOptions = LayoutOptions.FillAndExpand;
                // The frame takes its style from buttonStyle, while both buttons share the fixed
                // ColoredButtonPairStyle.
                Frame rowFrame = new Frame
                {
                    Style = IonStyles.GetButtonTypeStyle(buttonStyle),
                    Padding = new Thickness(0, 0, 0, 0),
                    Margin = new Thickness(0, 0, 0, 0),
                    Content = new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        Padding = new Thickness(0, 0, 0, 0),
                        Margin = new Thickness(0, 0, 0, 0),
                        VerticalOptions = LayoutOptions.Center,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        BackgroundColor = Color.Transparent,
                        Children = { this.Button1, this.Button2 }
                    }
                };
                this.Content = rowFrame;

        }
        /// <summary>
        /// Attaches the same handler to both buttons; OnClicked tells them apart by sender.
        /// </summary>
        public void RegisterEvents()
        {
            this.Button1.Clicked += OnClicked;
            this.Button2.Clicked += OnClicked;
        }
        public void UnRegisterEvents()
        {
            this.Button1.Clicked -= OnClicked;
            this.Button2.Clicked -= OnClicked;
        }
        public event EventHandler<ButtonPairClickedEventArgs> OnCustomClicked;
        /// <summary>
        /// The sender is compared by reference. A sender that is neither button leaves ButtonIndex
        /// as the args object was created, and the event is still raised with this view as sender.
        /// </summary>
        public void OnClicked(object sender, EventArgs e)
        {
            ButtonPairClickedEventArgs s = new ButtonPairClickedEventArgs();
            if (sender == this.Button1)
            {
                s.ButtonIndex = 0;
            }
            else if (sender == this.Button2)
            {
                s.ButtonIndex = 1;
            }
            EventHandler<ButtonPairClickedEventArgs> handler = OnCustomClicked;
            if (handler != null)
            {
                handler(this, s);
            }
        }
    }
}

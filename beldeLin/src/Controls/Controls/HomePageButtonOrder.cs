/*
 * Builds a home-page tile with an image button on the left and, on the right, a column with a bold
 * coloured title over a smaller grey info line. The tile named "MANAGE OUTCOMES" gets a 350 by 250
 * image with a platform-dependent margin, and every other tile gets a 150 by 250 image with no
 * margin. Clicks on the image button and taps anywhere on the tile both reach OnClicked, which
 * re-raises them as CustomButtonClicked with the tile as sender. Nothing is wired until
 * RegisterEvents is called, and UnRegisterEvents undoes it.
 */
using System;
using Xamarin.Forms;

namespace beldeLin.Controls.Controls
{
    public class HomePageButtonOrder : ContentView
    {
        iOnImageButton myButton;
        TapGestureRecognizer tapGestureRecognizer;
        Label header;
        Label Subheader;
        StackLayout layout1;
        public HomePageButtonOrder(string objectId, string image, string name, string info, beldeLin.Styles.LabelTypeStyle labelStyle, beldeLin.Styles.LabelTypeStyle infoStyle, Color ThemeColor, double _WidthRequest = 113, double _HeightRequest = 113)
        {
            // The recognizer sits on the whole view, so once RegisterEvents subscribes to it, taps
            // on the text column also count as clicks.
            tapGestureRecognizer = new TapGestureRecognizer();
            this.GestureRecognizers.Add(tapGestureRecognizer);
            // The name match is exact and case-sensitive, so "Manage Outcomes" takes the default
            // branch.
            if (name == "MANAGE OUTCOMES")
            {

                // Android gets a margin of 5 around the large image, and other platforms get 15.
                if (Device.RuntimePlatform == Device.Android)
                {
                    myButton = new iOnImageButton
                    {
                        Image = (FileImageSource)image,
                        WidthRequest = 350,
                        HeightRequest = 250,
                        Text = Device.OnPlatform("", "", ""),
                        Margin = 5
                    };
                }
                else
                {
                    myButton = new iOnImageButton
                    {
                        Image = (FileImageSource)image,
                        WidthRequest = 350,
                        HeightRequest = 250,
                        Text = Device.OnPlatform("", "", ""),
                        Margin = 15
                    };
                }
            }
            else
            {
                myButton = new iOnImageButton
                {
                    Image = (FileImageSource)image,
                    WidthRequest = 150,
                    HeightRequest = 250,
                    Text = Device.OnPlatform("", "", ""),
                    Margin = 0
                };
            }

            if (name == "MANAGE OUTCOMES")
            {
                header = new Label()
                {
                    Text = name,
                    Margin = new Thickness(0, 0, 0, 10),
                    TextColor = ThemeColor,
                    FontAttributes = FontAttributes.Bold
                };
            }
            else
            {
                header = new Label()
                {
                    Text = name,
                    Margin = new Thickness(0, 0, 0, 10),
                    TextColor = ThemeColor,
                    FontAttributes = FontAttributes.Bold
                };
            }

            if (name == "MANAGE OUTCOMES")
                Subheader = new Label()
                {
                    Text = info,
                    FontSize = 14,
                    TextColor = Color.FromHex("696C6D"),
                    HorizontalTextAlignment = TextAlignment.Start,
                    Margin = new Thickness(0, 0, 0, 0)
                };

            else
                Subheader = new Label()
                {
                    Text = info,
                    FontSize = 14,
                    TextColor = Color.FromHex("696C6D"),
                    HorizontalTextAlignment = TextAlignment.Start,
                    Margin = new Thickness(0, 0, 0, 0)
                };


            // Center vertical placement keeps the title and info line centred against the taller
            // image, with one unit of spacing between them.
            layout1 = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin=new Thickness(0,0,0,10),
                Spacing = 1
            };


            // On iOS, the column is forced to 460 tall when the device model string contains the
            // string value of PhoneModels.iPhone8. Both sides are upper-cased first, so the match
            // ignores case.
            if (Device.RuntimePlatform == Device.iOS)
            {
                if (beldeLin.Utilities.AppSettings.AppSettings.PhoneExtModel.ToUpper().Contains(beldeLin.Utilities.AppId.StringEnum.GetStringValue(beldeLin.Utilities.AppId.PhoneModels.iPhone8).ToUpper()))
                {
                    layout1.HeightRequest = 460;
                }
            }
           

            layout1.Children.Add(header);
            layout1.Children.Add(Subheader);

            var layout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(0, 10, 10, 10),
                Margin = new Thickness(0),
                Spacing = 1
            };

            // Add the buttons to the StackLayout.
            layout.Children.Add(myButton);
            // The image is added first, so it sits to the left of the text column.
            layout.Children.Add(layout1);

            Content = layout;
        }

        /// <summary>
        /// A zero argument falls back to the default size. Example: SetTextSize(0, 12) gives a 16
        /// header and a 12 info line.
        /// </summary>
        public void SetTextSize(double headerTextSize = 16, double subHeaderTextSize = 14)
        {
            header.FontSize = headerTextSize == 0 ? 16 : headerTextSize;
            Subheader.FontSize = subHeaderTextSize == 0 ? 14 : subHeaderTextSize;
        }

        /// <summary>
        /// Each call adds another subscription, so calling it twice makes one click raise
        /// CustomButtonClicked twice. Pair every call one-to-one with UnRegisterEvents.
        /// </summary>
        public void RegisterEvents()
        {
            if (myButton != null)
            {
                myButton.RegisterEvents();
                myButton.Clicked += OnClicked;
            }
            if (tapGestureRecognizer != null)            
                tapGestureRecognizer.Tapped += OnClicked;
        }

        public void UnRegisterEvents()
        {
            if (myButton != null)
            {
                myButton.UnRegisterEvents();
                myButton.Clicked -= OnClicked;
            }
            if (tapGestureRecognizer != null)            
                tapGestureRecognizer.Tapped -= OnClicked;
            
        }


        public event EventHandler<EventArgs> CustomButtonClicked;
        /// <summary>
        /// The original EventArgs pass through unchanged, but subscribers see the tile as sender,
        /// not the button or the recognizer.
        /// </summary>
        public void OnClicked(object sender, EventArgs e)
        {
            OnCustomButtonClicked(e);
        }
        protected virtual void OnCustomButtonClicked(EventArgs e)
        {
            // Copying the handler to a local means a subscriber removed between the null check and
            // the call cannot cause a null reference.
            EventHandler<EventArgs> handler = CustomButtonClicked;
            if (handler != null)
            {
                handler(this, e);
            }
        }

    }
}

/*
 * Makes an image tappable by attaching a TapGestureRecognizer and turning taps into a Clicked
 * event. The tap handler is attached only between RegisterEvents and UnRegisterEvents. Until then,
 * taps raise nothing.
 */
using System;

using Xamarin.Forms;
using beldeLin.Styles;

namespace beldeLin.Controls
{
    public class iOnImageButton : CustomImageButton
    {
        /// <summary>
        /// Text is only stored. Nothing shown here displays it.
        /// </summary>
        public string Text { get; set; }
        /// <summary>
        /// The property is write-only. Setting it replaces the image Source.
        /// </summary>
        public FileImageSource Image { set { Source = value; } }


        TapGestureRecognizer tapGestureRecognizer;


        public iOnImageButton()
        {

            tapGestureRecognizer = new TapGestureRecognizer();
            GestureRecognizers.Add(tapGestureRecognizer);

            BackgroundColor = Color.Transparent;
            Margin = new Thickness(0, 0, 0, 0);

            VerticalOptions = LayoutOptions.CenterAndExpand;
            HorizontalOptions = LayoutOptions.Center;

        }

        public void RegisterEvents()
        {
            if (tapGestureRecognizer != null) tapGestureRecognizer.Tapped += OnTapped;
        }
        public void UnRegisterEvents()
        {
            if (tapGestureRecognizer != null) tapGestureRecognizer.Tapped -= OnTapped;

        }


        /// <summary>
        /// The body has no await and simply forwards the tap as a click.
        /// </summary>
        public async void OnTapped(object sender, EventArgs e)
        {
            OnClicked(e);
        }

        public event EventHandler<EventArgs> Clicked;
        protected virtual void OnClicked(EventArgs e)
        {
            Clicked?.Invoke(this, e);
        }


    }
}

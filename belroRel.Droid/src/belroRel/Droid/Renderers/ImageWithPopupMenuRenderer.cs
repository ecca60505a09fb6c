using Android.Content;
using Android.Widget;
using beldeLin.Controls.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(ImageWithPopupMenu), typeof(belroRel.Droid.Renderers.ImageWithPopupMenuRenderer))]
namespace belroRel.Droid.Renderers
{
    /// <summary>
    /// Renderer for ImageWithPopupMenu: a tap on the image opens a pop-up menu with the View,
    /// Print and Email options and reports the choice and the menu's showing and dismissal to the
    /// element.
    /// </summary>
    public class ImageWithPopupMenuRenderer : ImageRenderer
    {
        static readonly string[] Options = { "View", "Print", "Email" };

        public ImageWithPopupMenuRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Image> e)
        {
            base.OnElementChanged(e);
            if (e.OldElement != null && Control != null)
                Control.Click -= OnClick;
            if (e.NewElement != null && Control != null)
                Control.Click += OnClick;
        }

        void OnClick(object sender, System.EventArgs e)
        {
            ImageWithPopupMenu element = Element as ImageWithPopupMenu;
            if (element == null)
                return;

            PopupMenu menu = new PopupMenu(Context, Control);
            foreach (string option in Options)
                menu.Menu.Add(option);
            menu.MenuItemClick += (s, args) => element.SetSelectedOption(args.Item.TitleFormatted.ToString());
            menu.DismissEvent += (s, args) => element.PopupDismissed();
            menu.Show();
            element.PopupAppeared();
        }
    }
}

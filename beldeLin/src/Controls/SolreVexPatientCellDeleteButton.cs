/*
 * Builds a "Remove" cell, 80 units wide and right-aligned, whose tap runs the given page's
 * DeleteCommand. The label and a transparent box share the grid's single cell. The box is added
 * last, so it sits on top and receives the taps over the text.
 */
using Xamarin.Forms;

using beldeLin.Styles;

namespace beldeLin.Controls
{
    public class SolreVexPatientCellDeleteButton : ViewCell
    {
        public BoxView deleteBox { get; set; }

        public SolreVexPatientCellDeleteButton(Page page)
        {
            Label remove =
                new Label
                {
                    Text = "Remove",
                    TextColor = Color.White,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.Center
                };

            deleteBox =
                new BoxView
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };

            var tapGestureRecognizer = new TapGestureRecognizer();
            tapGestureRecognizer.NumberOfTapsRequired = 1;
            // The binding context is the page, not the row's item, so DeleteCommand resolves on
            // the page. If the page has no such property, the binding leaves no command set.
            tapGestureRecognizer.BindingContext = page;
            tapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("DeleteCommand"));
            deleteBox.GestureRecognizers.Add(tapGestureRecognizer);

            Grid deleteButton =
                new Grid
                {
                    WidthRequest = 80,
                    BackgroundColor = Color.FromRgb(223, 31, 117),
                    HorizontalOptions = LayoutOptions.End,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Padding = 0,

                    Children = { remove, deleteBox }
                };

            this.View = deleteButton;
        }
    }
}

/*
 * Builds a two-column list row for assessments due: a left stack with two labels and a right stack
 * with an arrow image, both stacks styled from the viewStyle argument. Text is left as
 * placeholders here; derived cells bind the labels and decide whether the arrow, hidden by
 * default, is shown.
 */
using beldeLin.Styles;
using Xamarin.Forms;

namespace beldeLin.Controls
{
    public class AssessmentDueListCellWound : ViewCell
    {
        public const string New = "New";
        public CustomCachedImage accesory;

        public Label label1;
        public Label label2;

        public Grid myContent;

        public AssessmentDueListCellWound(CellImageTypeStyle imageStyle, CellTypeViewStyle viewStyle)
        {                       
            accesory = new CustomCachedImage(0, 0) { Source = "AccesoryCellArrowOff.png", CStyle = IonStyles.CellImageTypeStyles.CellAccesoryStyle, VerticalOptions = LayoutOptions.Center, IsVisible = false };
            
            label1 = new Label() { Text = "Label 1", Style = IonStyles.CellLabelMediumStyle };            
            label2 = new Label() { Text = "Label 2", Style = IonStyles.AssessmentCellLabelMediumStyleBold };
            var dstack1 = new StackLayout { Orientation = StackOrientation.Vertical, VerticalOptions = LayoutOptions.CenterAndExpand, HorizontalOptions = LayoutOptions.Start, Padding = 4, Spacing = 3, BackgroundColor = Color.Transparent };
            dstack1.Children.Add(label1);
            dstack1.Children.Add(label2);

            // Both column stacks take the same style looked up from viewStyle, so a derived cell
            // picks the look of the whole row by the value it passes to this constructor.
            var stack = new StackLayout { Style = IonStyles.GetCellTypeViewStyle(viewStyle), BackgroundColor = Color.Transparent };            
                        
            stack.Children.Add(dstack1);
            var e = stack;

            var stack2 = new StackLayout { Style = IonStyles.GetCellTypeViewStyle(viewStyle), BackgroundColor = Color.Transparent };
            stack2.Children.Add(accesory);
            var f = stack2;

            // The text column gets star width and the arrow column Auto width, the same split the
            // account cell uses.
            myContent = new Grid() { VerticalOptions = LayoutOptions.Center, Padding = 0, ColumnSpacing = 0, BackgroundColor = Color.Transparent };
            myContent.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            myContent.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            myContent.Children.Add(e);
            myContent.Children.Add(f, 1, 0);

            View = myContent;
        }
    }
}

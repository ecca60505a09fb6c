/*
 * Stacks the given views vertically with no spacing, aligned to its parent's top; null entries are
 * skipped, but a null list throws.
 */
using System.Collections.Generic;
using beldeLin.Styles;
using Xamarin.Forms;

namespace beldeLin.Controls
{
    public class ContentVerticalStartLayout : StackLayout
    {
        public ContentVerticalStartLayout(IList<View> children)
        {
            Orientation = StackOrientation.Vertical;
            Spacing = 0;
            VerticalOptions = LayoutOptions.Start;

            foreach (var child in children)
            {
                if (child != null) Children.Add(child);
            }
        }
    }
}

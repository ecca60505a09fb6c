/*
 * Same card as ContentFrame but without the shadow strip: the Frame itself takes the content style
 * and padding and holds the views in one vertical layout.
 */
using System.Collections.Generic;
using beldeLin.Styles;
using Xamarin.Forms;

namespace beldeLin.Controls
{
    public class ContentFrameNoShadow : Frame
    {
        public ContentFrameNoShadow(IList<View> children)
        {
            Style = IonStyles.ContentFrameStyle;

            Padding = IonStyles.ContentFramePadding;

            StackLayout innerLayout = new StackLayout() { Style = IonStyles.ContentLayoutStyle };
            foreach (View child in children)
            {
                innerLayout.Children.Add(child);
            }

            Content = innerLayout;
        }
    }
}

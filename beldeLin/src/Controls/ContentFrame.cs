/*
 * Builds a card: the given views are stacked inside a styled Frame, and a one-unit-high shadow
 * strip sits under it, both inside a transparent vertical stack with 10-unit side margins. The two
 * constructors build the same tree, except that the second takes a TapGestureRecognizer and its
 * shadow row fills vertically without expanding. SetBackgroundColor colors only the frame, so the
 * strip keeps showing against whatever is behind the card.
 */
using beldeLin.Styles;
using System.Collections.Generic;
using Xamarin.Forms;

namespace beldeLin.Controls
{
    public class ContentFrame : StackLayout
    {
        /// <summary>
        /// Kept as a field because SetBackgroundColor reads and writes this frame's color after
        /// construction.
        /// </summary>
        Frame frame;

        /// <summary>
        /// Children are added to one vertical inner layout in list order; a null list throws during
        /// construction when the foreach enumerates it.
        /// </summary>
        public ContentFrame(IList<View> children)
            : base()
        {
            frame = new Frame();
            frame.Style = IonStyles.ContentFrameStyle;
            frame.Padding = IonStyles.ContentFramePadding;
            frame.Margin = new Thickness(0, 0, 0, 0);

            StackLayout innerLayout = new StackLayout() { Style = IonStyles.ContentLayoutStyle };
            foreach (View child in children)
            {
                innerLayout.Children.Add(child);
            }

            frame.Content = innerLayout;


            Orientation = StackOrientation.Vertical;
            HorizontalOptions = LayoutOptions.FillAndExpand;
            VerticalOptions = LayoutOptions.FillAndExpand;
            Margin = new Thickness(10, 0, 10, 0);
            Padding = new Thickness(0, 0, 0, 0);

            Spacing = 0;
            BackgroundColor = Color.Transparent;

           

            // Transparent 4-unit spacers on both ends inset the shadow, so on a 300-unit-wide card
            // the visible strip is 300 - 4 - 4 = 292 units, slightly narrower than the frame.
            var contentViewShadowOuterLeft = new ContentView
            {
                WidthRequest = 4,
                HeightRequest = 1,
                BackgroundColor = Color.Transparent
            };

            // Only this middle piece is colored, drawn faint at opacity 0.18, and FillAndExpand
            // gives it all the width the spacers leave.
            var contentViewShadowMain = new ContentView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = 1,
                BackgroundColor = IonColors.ShadowColor,
                Opacity = 0.18
            };

            var contentViewShadowOuterRight = new ContentView
            {
                WidthRequest = 4,
                HeightRequest = 1,
                BackgroundColor = Color.Transparent
            };

            var stackShadow = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Children = {
                contentViewShadowOuterLeft,
                contentViewShadowMain,
                contentViewShadowOuterRight,
                },
                Orientation = StackOrientation.Horizontal,
                Margin = 0,
                Padding = 0,
                Spacing = 0
            };

            // Frame first, strip second: the vertical stack with zero spacing draws top to bottom,
            // so the shadow lies flush beneath the card.
            this.Children.Add(frame);
            this.Children.Add(stackShadow);
        }


        public ContentFrame(IList<View> children, TapGestureRecognizer tgr)
        : base()
        {
            frame = new Frame();
            frame.Style = IonStyles.ContentFrameStyle;
            frame.Padding = IonStyles.ContentFramePadding;
            frame.Margin = new Thickness(0, 0, 0, 0);

            StackLayout innerLayout = new StackLayout() { Style = IonStyles.ContentLayoutStyle };
            foreach (View child in children)
            {
                innerLayout.Children.Add(child);
            }

            frame.Content = innerLayout;


            Orientation = StackOrientation.Vertical;
            HorizontalOptions = LayoutOptions.FillAndExpand;
            VerticalOptions = LayoutOptions.FillAndExpand;
            Margin = new Thickness(10, 0, 10, 0);
            Padding = new Thickness(0, 0, 0, 0);

            Spacing = 0;
            BackgroundColor = Color.Transparent;



            var contentViewShadowOuterLeft = new ContentView
            {
                WidthRequest = 4,
                HeightRequest = 1,
                BackgroundColor = Color.Transparent
            };

            var contentViewShadowMain = new ContentView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = 1,
                BackgroundColor = IonColors.ShadowColor,
                Opacity = 0.18
            };

            var contentViewShadowOuterRight = new ContentView
            {
                WidthRequest = 4,
                HeightRequest = 1,
                BackgroundColor = Color.Transparent
            };

            // Same three-part strip as the first constructor, but with plain Fill vertically, so
            // this row claims no extra height from the outer stack.
            var stackShadow = new StackLayout
            {
                VerticalOptions = LayoutOptions.Fill,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Children = {
                contentViewShadowOuterLeft,
                contentViewShadowMain,
                contentViewShadowOuterRight,
                },
                Orientation = StackOrientation.Horizontal,
                Margin = 0,
                Padding = 0,
    
                Spacing = 0
            };

            this.Children.Add(frame);
            this.Children.Add(stackShadow);
        }

        /// <summary>
        /// Both accessors go to the frame, not to this stack, so reading it gives the card's color.
        /// </summary>
        public Color SetBackgroundColor
        {
            get
            { return frame.BackgroundColor; }
            set
            {
                // The outer stack is forced transparent so the spacers and the area around the
                // frame stay see-through while the card takes the new color.
                this.BackgroundColor = Color.Transparent;
                frame.BackgroundColor = value;
            }
        }
    }
}

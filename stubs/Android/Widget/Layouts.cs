// Stand-in for Mono.Android's layout widgets (Android.Widget.FrameLayout, LinearLayout,
// RelativeLayout and Orientation) and ProgressBar: groups that place their children on top of
// each other, in a row or column, or against the parent's edges, and a busy or progress
// indicator. Here the placing is the simple layout pass the device runs.
using System;
using Android.Content;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    public enum Orientation
    {
        Horizontal = 0,
        Vertical = 1
    }

    public enum LayoutRules
    {
        AlignParentBottom = 12,
        CenterInParent = 13
    }

    /// <summary>
    /// Without an override of GenerateDefaultLayoutParams, a child added without parameters gets
    /// WrapContent both ways here, where Android's FrameLayout gives MatchParent both ways; gravity
    /// is not applied either.
    /// </summary>
    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context) : base(context)
        {
        }

        public FrameLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }

    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public Orientation Orientation { get; set; } = Orientation.Horizontal;

        internal override void MeasureContent(int availableWidth, int availableHeight, out int width, out int height)
        {
            width = 0;
            height = 0;
            foreach (View child in Children)
            {
                if (Orientation == Orientation.Vertical)
                {
                    child.Measure(availableWidth, Math.Max(0, availableHeight - height));
                    width = Math.Max(width, child.MeasuredWidth);
                    height += child.MeasuredHeight;
                }
                else
                {
                    child.Measure(Math.Max(0, availableWidth - width), availableHeight);
                    width += child.MeasuredWidth;
                    height = Math.Max(height, child.MeasuredHeight);
                }
            }
        }

        internal override void LayoutChildren(int width, int height)
        {
            int x = PaddingLeft;
            int y = PaddingTop;
            int innerWidth = width - PaddingLeft - PaddingRight;
            int innerHeight = height - PaddingTop - PaddingBottom;
            foreach (View child in Children)
            {
                if (Orientation == Orientation.Vertical)
                {
                    child.Measure(innerWidth, Math.Max(0, innerHeight - (y - PaddingTop)));
                    child.Layout(PaddingLeft, y, child.MeasuredWidth, child.MeasuredHeight);
                    y += child.MeasuredHeight;
                }
                else
                {
                    child.Measure(Math.Max(0, innerWidth - (x - PaddingLeft)), innerHeight);
                    child.Layout(x, PaddingTop, child.MeasuredWidth, child.MeasuredHeight);
                    x += child.MeasuredWidth;
                }
            }
        }

        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height, float weight) : base(width, height)
            {
                Weight = weight;
            }

            /// <summary>
            /// Weight is kept but never read by this stub's layout pass, unlike Android's
            /// LinearLayout, which shares leftover space among weighted children.
            /// </summary>
            public float Weight { get; set; }
        }
    }

    public class RelativeLayout : ViewGroup
    {
        public RelativeLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        // Children go to the top left, or against the bottom when aligned to the parent's bottom.
        internal override void LayoutChildren(int width, int height)
        {
            foreach (View child in Children)
            {
                child.Measure(width - PaddingLeft - PaddingRight, height - PaddingTop - PaddingBottom);
                var rules = child.LayoutParameters as LayoutParams;
                int top = PaddingTop;
                // Only AlignParentBottom is applied here; a child with CenterInParent stays at the
                // top left, where Android's RelativeLayout centers it.
                if (rules != null && rules.HasRule(LayoutRules.AlignParentBottom))
                {
                    top = height - PaddingBottom - child.MeasuredHeight;
                }
                child.Layout(PaddingLeft, top, child.MeasuredWidth, child.MeasuredHeight);
            }
        }

        public new class LayoutParams : MarginLayoutParams
        {
            readonly System.Collections.Generic.Dictionary<LayoutRules, int> rules = new System.Collections.Generic.Dictionary<LayoutRules, int>();

            public LayoutParams(int width, int height) : base(width, height)
            {
            }

            public void AddRule(LayoutRules verb)
            {
                rules[verb] = -1;
            }

            internal bool HasRule(LayoutRules verb)
            {
                return rules.ContainsKey(verb);
            }
        }
    }

    public class ProgressBar : View
    {
        public ProgressBar(Context context) : base(context)
        {
            Indeterminate = true;
        }

        public ProgressBar(Context context, IAttributeSet attrs) : this(context)
        {
        }

        public bool Indeterminate { get; set; }

        public int Progress { get; set; }

        public int Max { get; set; } = 100;

        internal override void MeasureContent(int availableWidth, int availableHeight, out int width, out int height)
        {
            width = Dp(48);
            height = Dp(48);
        }

        public override string DeviceDescription()
        {
            return Indeterminate ? "busy" : "progress " + Progress + "/" + Max;
        }
    }
}

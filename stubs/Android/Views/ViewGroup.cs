// Stand-in for Mono.Android's Android.Views.ViewGroup and its LayoutParams: a view that holds
// child views. Adding a child to a group on screen attaches it to the window; removing detaches
// it. Here a plain group lays its children over each other (as a FrameLayout does).
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Util;

namespace Android.Views
{
    public abstract class ViewGroup : View, IViewParent
    {
        readonly List<View> children = new List<View>();

        protected ViewGroup(Context context) : base(context)
        {
        }

        protected ViewGroup(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public int ChildCount
        {
            get { return children.Count; }
        }

        internal IReadOnlyList<View> Children
        {
            get { return children; }
        }

        public View GetChildAt(int index)
        {
            return index >= 0 && index < children.Count ? children[index] : null;
        }

        public int IndexOfChild(View child)
        {
            return children.IndexOf(child);
        }

        public virtual void AddView(View child)
        {
            AddView(child, -1, child.LayoutParameters);
        }

        public virtual void AddView(View child, LayoutParams @params)
        {
            AddView(child, -1, @params);
        }

        public virtual void AddView(View child, int index, LayoutParams @params)
        {
            if (child == null)
            {
                throw new ArgumentNullException(nameof(child));
            }
            if (child.ParentGroup != null)
            {
                throw new Java.Lang.IllegalStateException("The specified child already has a parent. You must call removeView() on the child's parent first.");
            }
            if (@params != null)
            {
                child.LayoutParameters = @params;
            }
            else if (child.LayoutParameters == null)
            {
                child.LayoutParameters = GenerateDefaultLayoutParams();
            }
            // An index past the end appends the child in this stub, whereas Android's ViewGroup
            // throws IndexOutOfBoundsException for an index above ChildCount; a negative index
            // appends in both.
            if (index < 0 || index > children.Count)
            {
                children.Add(child);
            }
            else
            {
                children.Insert(index, child);
            }
            child.ParentGroup = this;
            if (IsAttachedToWindow)
            {
                child.DispatchAttachedToWindow();
            }
            RequestLayout();
        }

        public virtual void RemoveView(View view)
        {
            int index = children.IndexOf(view);
            if (index >= 0)
            {
                RemoveViewAt(index);
            }
        }

        public virtual void RemoveViewAt(int index)
        {
            View child = children[index];
            children.RemoveAt(index);
            child.ParentGroup = null;
            if (child.IsAttachedToWindow)
            {
                child.DispatchDetachedFromWindow();
            }
            RequestLayout();
        }

        public virtual void RemoveAllViews()
        {
            while (children.Count > 0)
            {
                RemoveViewAt(children.Count - 1);
            }
        }

        internal void MoveChild(int from, int to)
        {
            View child = children[from];
            children.RemoveAt(from);
            children.Insert(Math.Min(to, children.Count), child);
        }

        protected virtual LayoutParams GenerateDefaultLayoutParams()
        {
            return new LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);
        }

        internal override View FindViewTraversal(int id)
        {
            if (Id == id)
            {
                return this;
            }
            foreach (View child in children)
            {
                View found = child.FindViewTraversal(id);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        internal override void DispatchAttachedToWindow()
        {
            if (IsAttachedToWindow)
            {
                return;
            }
            base.DispatchAttachedToWindow();
            foreach (View child in children.ToArray())
            {
                child.DispatchAttachedToWindow();
            }
        }

        internal override void DispatchDetachedFromWindow()
        {
            if (!IsAttachedToWindow)
            {
                return;
            }
            foreach (View child in children.ToArray())
            {
                child.DispatchDetachedFromWindow();
            }
            base.DispatchDetachedFromWindow();
        }

        internal override void MeasureContent(int availableWidth, int availableHeight, out int width, out int height)
        {
            width = 0;
            height = 0;
            foreach (View child in children)
            {
                child.Measure(availableWidth, availableHeight);
                width = Math.Max(width, child.MeasuredWidth);
                height = Math.Max(height, child.MeasuredHeight);
            }
        }

        internal override void LayoutChildren(int width, int height)
        {
            foreach (View child in children)
            {
                child.Measure(width - PaddingLeft - PaddingRight, height - PaddingTop - PaddingBottom);
                child.Layout(PaddingLeft, PaddingTop, child.MeasuredWidth, child.MeasuredHeight);
            }
        }

        public class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1;
            public const int WrapContent = -2;

            public LayoutParams(int width, int height)
            {
                Width = width;
                Height = height;
            }

            public int Width { get; set; }

            public int Height { get; set; }
        }

        /// <summary>
        /// This stub's MarginLayoutParams holds no margins (no LeftMargin, TopMargin, RightMargin,
        /// BottomMargin or SetMargins), unlike Android's, and the layout passes here place children
        /// by padding alone.
        /// </summary>
        public class MarginLayoutParams : LayoutParams
        {
            public MarginLayoutParams(int width, int height) : base(width, height)
            {
            }
        }
    }
}

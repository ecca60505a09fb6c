// Stand-in for AndroidX.RecyclerView.Widget (RecyclerView with its Adapter, ViewHolder and
// LayoutManager; LinearLayoutManager, GridLayoutManager): a scrolling list whose rows the app's
// adapter makes (OnCreateViewHolder) and fills (OnBindViewHolder). Here the list makes a row for
// every item at the next layout pass, so the device shows them all; rows sit in a grid of
// SpanCount columns; an item moved by the adapter moves its row without refilling it; the
// visible positions follow the list's height and the position it was scrolled to.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Views;

namespace AndroidX.RecyclerView.Widget
{
    public class RecyclerView : ViewGroup
    {
        public const int NoPosition = -1;

        readonly List<ViewHolder> holders = new List<ViewHolder>();
        Adapter adapter;
        LayoutManager layoutManager;
        bool rebuild;
        int offset;

        public RecyclerView(Context context) : base(context)
        {
        }

        public void SetAdapter(Adapter newAdapter)
        {
            if (adapter != null)
            {
                adapter.Observers.Remove(this);
            }
            adapter = newAdapter;
            if (adapter != null)
            {
                adapter.Observers.Add(this);
            }
            rebuild = true;
            RequestLayout();
        }

        public Adapter GetAdapter()
        {
            return adapter;
        }

        public void SetLayoutManager(LayoutManager layout)
        {
            layoutManager = layout;
            if (layout != null)
            {
                layout.Recycler = this;
            }
            RequestLayout();
        }

        public LayoutManager GetLayoutManager()
        {
            return layoutManager;
        }

        public virtual void ScrollToPosition(int position)
        {
            ScrollToPositionWithOffset(position, 0);
        }

        public int GetChildAdapterPosition(View child)
        {
            ViewHolder holder = GetChildViewHolder(child);
            return holder == null ? NoPosition : holders.IndexOf(holder);
        }

        public ViewHolder GetChildViewHolder(View child)
        {
            if (child == null)
            {
                return null;
            }
            return holders.Find(h => h.ItemView == child);
        }

        // The row under the point (in the list's coordinates), or null.
        public View FindChildViewUnder(float x, float y)
        {
            for (int i = ChildCount - 1; i >= 0; i--)
            {
                View child = GetChildAt(i);
                if (child.Visibility == ViewStates.Gone)
                {
                    continue;
                }
                float left = child.Left + child.TranslationX;
                float top = child.Top + child.TranslationY;
                if (x >= left && x <= left + child.Width && y >= top && y <= top + child.Height)
                {
                    return child;
                }
            }
            return null;
        }

        // Makes and fills the rows the adapter's items need (the device's layout pass calls it).
        internal void Populate()
        {
            if (adapter == null)
            {
                if (holders.Count > 0)
                {
                    holders.Clear();
                    RemoveAllViews();
                }
                return;
            }
            if (rebuild)
            {
                rebuild = false;
                holders.Clear();
                RemoveAllViews();
            }
            int count = adapter.ItemCount;
            while (holders.Count > count)
            {
                ViewHolder last = holders[holders.Count - 1];
                holders.RemoveAt(holders.Count - 1);
                RemoveView(last.ItemView);
            }
            while (holders.Count < count)
            {
                int position = holders.Count;
                int viewType = adapter.GetItemViewType(position);
                ViewHolder holder = adapter.OnCreateViewHolder(this, viewType);
                holder.ItemViewType = viewType;
                holder.Bound = false;
                holders.Add(holder);
                AddView(holder.ItemView);
            }
            // A row that has been filled once is not filled again until the adapter is replaced,
            // because this stub's Adapter has no NotifyItemChanged or NotifyDataSetChanged.
            // AndroidX rebinds rows when those are called.
            for (int i = 0; i < holders.Count; i++)
            {
                ViewHolder holder = holders[i];
                holder.Owner = this;
                if (!holder.Bound)
                {
                    holder.Bound = true;
                    adapter.OnBindViewHolder(holder, i);
                }
            }
        }

        internal void ItemMoved(int from, int to)
        {
            if (from < 0 || from >= holders.Count || to < 0 || to >= holders.Count || from == to)
            {
                return;
            }
            ViewHolder holder = holders[from];
            holders.RemoveAt(from);
            holders.Insert(to, holder);
            MoveChild(IndexOfChild(holder.ItemView), to);
            RequestLayout();
        }

        int Span
        {
            get
            {
                var grid = layoutManager as GridLayoutManager;
                return grid == null ? 1 : Math.Max(1, grid.SpanCount);
            }
        }

        internal override void MeasureContent(int availableWidth, int availableHeight, out int width, out int height)
        {
            Populate();
            width = availableWidth;
            height = RowsHeight(availableWidth, true);
        }

        int RowsHeight(int width, bool measure)
        {
            int span = Span;
            int cell = span == 0 ? width : width / span;
            int total = 0;
            int rowHeight = 0;
            for (int i = 0; i < holders.Count; i++)
            {
                View child = holders[i].ItemView;
                if (measure)
                {
                    child.Measure(cell, int.MaxValue / 4);
                }
                rowHeight = Math.Max(rowHeight, child.MeasuredHeight);
                if (i % span == span - 1 || i == holders.Count - 1)
                {
                    total += rowHeight;
                    rowHeight = 0;
                }
            }
            return total;
        }

        internal override void LayoutChildren(int width, int height)
        {
            Populate();
            int span = Span;
            int cell = width / span;
            int top = 0;
            int rowHeight = 0;
            int contentHeight = RowsHeight(width, true);
            offset = Math.Max(0, Math.Min(offset, contentHeight - height));
            for (int i = 0; i < holders.Count; i++)
            {
                View child = holders[i].ItemView;
                child.Layout((i % span) * cell, top - offset, child.MeasuredWidth, child.MeasuredHeight);
                rowHeight = Math.Max(rowHeight, child.MeasuredHeight);
                if (i % span == span - 1)
                {
                    top += rowHeight;
                    rowHeight = 0;
                }
            }
        }

        internal void ScrollToPositionWithOffset(int position, int offsetPixels)
        {
            if (position < 0 || position >= holders.Count)
            {
                return;
            }
            View child = holders[position].ItemView;
            offset = Math.Max(0, child.Top + offset - offsetPixels);
            RequestLayout();
        }

        // The first or last position whose row shows (completely, if asked) in the list's height.
        internal int FindVisible(bool first, bool completely)
        {
            int height = Height;
            int result = NoPosition;
            for (int i = 0; i < holders.Count; i++)
            {
                View child = holders[i].ItemView;
                bool visible = height <= 0 || (completely
                    ? child.Top >= 0 && child.Top + child.Height <= height
                    : child.Top + child.Height > 0 && child.Top < height);
                if (!visible)
                {
                    continue;
                }
                if (first)
                {
                    return i;
                }
                result = i;
            }
            return result;
        }

        public override string DeviceDescription()
        {
            return "list (" + (adapter == null ? 0 : adapter.ItemCount) + " items)";
        }

        public abstract class Adapter : Java.Lang.Object
        {
            internal readonly List<RecyclerView> Observers = new List<RecyclerView>();

            public abstract int ItemCount { get; }

            public abstract ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType);

            public abstract void OnBindViewHolder(ViewHolder holder, int position);

            public virtual int GetItemViewType(int position)
            {
                return 0;
            }

            public void NotifyItemMoved(int fromPosition, int toPosition)
            {
                Observers.ForEach(o => o.ItemMoved(fromPosition, toPosition));
            }
        }

        public abstract class ViewHolder : Java.Lang.Object
        {
            protected ViewHolder(View itemView)
            {
                ItemView = itemView ?? throw new ArgumentNullException(nameof(itemView));
            }

            public View ItemView { get; private set; }

            public int ItemViewType { get; internal set; }

            internal bool Bound { get; set; }

            internal RecyclerView Owner { get; set; }
        }

        public abstract class LayoutManager : Java.Lang.Object
        {
            internal RecyclerView Recycler { get; set; }
        }
    }

    public class LinearLayoutManager : RecyclerView.LayoutManager
    {
        public const int Vertical = 1;

        public LinearLayoutManager(Context context) : this(context, Vertical, false)
        {
        }

        public LinearLayoutManager(Context context, int orientation, bool reverseLayout)
        {
            Orientation = orientation;
            ReverseLayout = reverseLayout;
        }

        /// <summary>
        /// Orientation and ReverseLayout are only stored in this stub, and every list lays its rows
        /// top to bottom. In AndroidX, a horizontal or reversed LinearLayoutManager changes how the
        /// rows are placed.
        /// </summary>
        public int Orientation { get; set; }

        public bool ReverseLayout { get; set; }

        public int FindFirstCompletelyVisibleItemPosition()
        {
            return Recycler == null ? RecyclerView.NoPosition : Recycler.FindVisible(true, true);
        }

        public int FindLastVisibleItemPosition()
        {
            return Recycler == null ? RecyclerView.NoPosition : Recycler.FindVisible(false, false);
        }

        public void ScrollToPositionWithOffset(int position, int offset)
        {
            Recycler?.ScrollToPositionWithOffset(position, offset);
        }
    }

    public class GridLayoutManager : LinearLayoutManager
    {
        public GridLayoutManager(Context context, int spanCount) : base(context)
        {
            // This stub does not check the span count, and layout treats a count below 1 as one
            // column. AndroidX's GridLayoutManager throws for a span count below 1.
            SpanCount = spanCount;
        }

        public int SpanCount { get; set; }
    }
}

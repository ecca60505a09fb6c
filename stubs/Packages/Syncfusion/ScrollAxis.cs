// Stand-in for Syncfusion.GridCommon.ScrollAxis (ScrollAxisBase, ScrollChangedEventArgs): the row
// axis of an SfListView. It knows the last row on screen (LastBodyVisibleLineIndex) and raises
// Changed when the rows change or the list is scrolled (SfListView.DeviceScrollToEnd).
using System;

namespace Syncfusion.GridCommon.ScrollAxis
{
    public class ScrollAxisBase
    {
        internal ScrollAxisBase()
        {
        }

        public event EventHandler<ScrollChangedEventArgs> Changed;

        public int LastBodyVisibleLineIndex { get; internal set; }

        internal void RaiseChanged()
        {
            Changed?.Invoke(this, new ScrollChangedEventArgs());
        }
    }

    public class ScrollChangedEventArgs : EventArgs
    {
    }
}

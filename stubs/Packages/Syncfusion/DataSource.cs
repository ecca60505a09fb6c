// Stand-in for Syncfusion.DataSource (DataSource.DisplayItems): the list of items an SfListView
// shows right now. SfListView refreshes it each time it rebuilds its rows; callers read its Count
// to compare the rows shown with the total for paging.
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Syncfusion.DataSource
{
    public class DataSource
    {
        internal DataSource()
        {
            DisplayItems = new DisplayItems(new List<object>());
        }

        public DisplayItems DisplayItems { get; private set; }

        internal void SetDisplayItems(IList<object> items)
        {
            DisplayItems = new DisplayItems(items);
        }
    }

    public class DisplayItems : ReadOnlyCollection<object>
    {
        internal DisplayItems(IList<object> items)
            : base(items)
        {
        }
    }
}

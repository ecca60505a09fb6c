// Stand-in for Syncfusion.ListView.XForms (SfListView and its event arguments): a ContentView whose
// StackLayout shows the licence notice, one row per item of ItemsSource made from ItemTemplate
// (rebuilt when ItemsSource is set or its collection changes) and the footer. A tap on a row
// selects it and raises ItemTapped. DeviceSwipe(row) plays a left swipe: SwipeStarted, the
// RightSwipeTemplate shown beside the row, SwipeEnded. The row axis (reached by callers through
// the non-public VisualContainer property and its ScrollRows) raises Changed when the rows change
// and when the device scrolls to the end (DeviceScrollToEnd), which drives the callers' paging.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;

using Syncfusion.GridCommon.ScrollAxis;
using Syncfusion.Licensing;

using Xamarin.Forms;

namespace Syncfusion.ListView.XForms
{
    public class SfListView : ContentView
    {
        readonly StackLayout rowsLayout;
        readonly ContentView footerHolder;
        readonly Syncfusion.DataSource.DataSource dataSource = new Syncfusion.DataSource.DataSource();
        readonly VisualContainer visualContainer = new VisualContainer();
        readonly List<Row> rows = new List<Row>();

        IEnumerable itemsSource;
        DataTemplate itemTemplate;
        DataTemplate footerTemplate;
        double footerSize;
        Row swipedRow;

        public SfListView()
        {
            SelectionMode = SelectionMode.Single;
            rowsLayout = new StackLayout { Spacing = 0 };
            footerHolder = new ContentView { IsVisible = false };

            var layout = new StackLayout { Spacing = 0 };
            Label notice = LicenseState.CreateNotice();
            if (notice != null)
            {
                layout.Children.Add(notice);
            }
            layout.Children.Add(rowsLayout);
            layout.Children.Add(footerHolder);
            Content = layout;
        }

        public event EventHandler<ItemTappedEventArgs> ItemTapped;

        public event EventHandler<SwipeStartedEventArgs> SwipeStarted;

        public event EventHandler<SwipeEndedEventArgs> SwipeEnded;

        public IEnumerable ItemsSource
        {
            get { return itemsSource; }
            set
            {
                var oldCollection = itemsSource as INotifyCollectionChanged;
                if (oldCollection != null)
                {
                    oldCollection.CollectionChanged -= OnCollectionChanged;
                }
                if (!ReferenceEquals(itemsSource, value))
                {
                    // A new source starts at the top of the list.
                    visualContainer.ScrollRows.LastBodyVisibleLineIndex = 0;
                }
                itemsSource = value;
                var newCollection = itemsSource as INotifyCollectionChanged;
                if (newCollection != null)
                {
                    newCollection.CollectionChanged += OnCollectionChanged;
                }
                Rebuild();
            }
        }

        public DataTemplate ItemTemplate
        {
            get { return itemTemplate; }
            set
            {
                itemTemplate = value;
                Rebuild();
            }
        }

        public DataTemplate FooterTemplate
        {
            get { return footerTemplate; }
            set
            {
                footerTemplate = value;
                footerHolder.Content = null;
                UpdateFooter();
            }
        }

        // The footer is shown only while FooterSize is above 0.
        public double FooterSize
        {
            get { return footerSize; }
            set
            {
                footerSize = value;
                UpdateFooter();
            }
        }

        public DataTemplate RightSwipeTemplate { get; set; }

        public bool AllowSwiping { get; set; }

        public double SwipeOffset { get; set; }

        public double SwipeThreshold { get; set; }

        public double HeaderSize { get; set; }

        public bool IsStickyFooter { get; set; }

        public double ItemSize { get; set; }

        public Thickness ItemSpacing { get; set; }

        public SelectionMode SelectionMode { get; set; }

        public object SelectedItem { get; set; }

        public Orientation Orientation
        {
            get { return Orientation.Vertical; }
        }

        public Syncfusion.DataSource.DataSource DataSource
        {
            get { return dataSource; }
        }

        // Read by callers through reflection, by this exact name.
        VisualContainer VisualContainer
        {
            get { return visualContainer; }
        }

        public void ResetSwipe(bool animate = true)
        {
            if (swipedRow != null)
            {
                swipedRow.SwipeHolder.Content = null;
                swipedRow.SwipeHolder.IsVisible = false;
                swipedRow.SwipeCell = null;
                swipedRow = null;
            }
        }

        // Device hook: a person swipes row `row` to the left, which reveals the RightSwipeTemplate.
        public void DeviceSwipe(int row)
        {
            if (!AllowSwiping || row < 0 || row >= rows.Count)
            {
                return;
            }
            ResetSwipe(false);
            SwipeStarted?.Invoke(this, new SwipeStartedEventArgs());

            Row swiped = rows[row];
            if (RightSwipeTemplate != null)
            {
                object cell;
                swiped.SwipeHolder.Content = CreateView(RightSwipeTemplate, swiped.Item, out cell);
                swiped.SwipeCell = cell;
                swiped.SwipeHolder.IsVisible = true;
                swipedRow = swiped;
            }

            var args = new SwipeEndedEventArgs(row, SwipeDirection.Left, SwipeOffset);
            SwipeEnded?.Invoke(this, args);
            // A handler that sets the offset to 0 snaps the row back.
            if (args.SwipeOffset <= 0)
            {
                ResetSwipe(false);
            }
        }

        // Device hook: a person scrolls the list down to its last row.
        public void DeviceScrollToEnd()
        {
            visualContainer.ScrollRows.LastBodyVisibleLineIndex = rows.Count - 1;
            visualContainer.ScrollRows.RaiseChanged();
        }

        void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            Rebuild();
        }

        void Rebuild()
        {
            swipedRow = null;
            rows.Clear();
            rowsLayout.Children.Clear();

            var shown = new List<object>();
            if (itemsSource != null)
            {
                foreach (object item in itemsSource)
                {
                    Row row = CreateRow(item);
                    rows.Add(row);
                    rowsLayout.Children.Add(row.Container);
                    shown.Add(item);
                }
            }
            dataSource.SetDisplayItems(shown);

            // The rows changed, so the row axis reports a change; the last visible row stays where
            // it was unless the list got shorter (-1 when there are no rows, else at least the
            // first row).
            ScrollAxisBase axis = visualContainer.ScrollRows;
            int last = Math.Min(axis.LastBodyVisibleLineIndex, rows.Count - 1);
            if (last < 0 && rows.Count > 0)
            {
                last = 0;
            }
            axis.LastBodyVisibleLineIndex = last;
            axis.RaiseChanged();
        }

        Row CreateRow(object item)
        {
            var row = new Row { Item = item };

            View view;
            if (itemTemplate != null)
            {
                view = CreateView(itemTemplate, item, out row.Cell);
            }
            else
            {
                view = new Label { Text = item == null ? string.Empty : item.ToString() };
            }

            var tapTarget = new ContentView { Content = view, HorizontalOptions = LayoutOptions.FillAndExpand };
            var tap = new TapGestureRecognizer();
            tap.Tapped += (sender, e) => OnRowTapped(item);
            tapTarget.GestureRecognizers.Add(tap);

            row.SwipeHolder = new ContentView { IsVisible = false };
            row.Container = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 0,
                Margin = ItemSpacing,
                Children = { tapTarget, row.SwipeHolder }
            };
            if (ItemSize > 0)
            {
                row.Container.HeightRequest = ItemSize;
            }
            return row;
        }

        // Makes the view for one item; a ViewCell gets the item first (cells do their work in
        // OnBindingContextChanged), then its View is used and the cell is handed back to be kept.
        View CreateView(DataTemplate template, object item, out object cell)
        {
            DataTemplate chosen = template;
            var selector = template as DataTemplateSelector;
            if (selector != null)
            {
                chosen = selector.SelectTemplate(item, this);
            }

            object content = chosen.CreateContent();
            cell = content;
            View view;
            var viewCell = content as ViewCell;
            if (viewCell != null)
            {
                viewCell.BindingContext = item;
                view = viewCell.View;
            }
            else
            {
                view = content as View;
            }
            if (view == null)
            {
                view = new Label { Text = item == null ? string.Empty : item.ToString() };
            }
            view.BindingContext = item;
            return view;
        }

        void OnRowTapped(object item)
        {
            if (SelectionMode != SelectionMode.None)
            {
                SelectedItem = item;
            }
            ItemTapped?.Invoke(this, new ItemTappedEventArgs(item));
        }

        void UpdateFooter()
        {
            if (footerTemplate != null && footerSize > 0)
            {
                if (footerHolder.Content == null)
                {
                    object content = footerTemplate.CreateContent();
                    var viewCell = content as ViewCell;
                    footerHolder.Content = viewCell != null ? viewCell.View : content as View;
                }
                footerHolder.HeightRequest = footerSize;
                footerHolder.IsVisible = true;
            }
            else
            {
                footerHolder.IsVisible = false;
            }
        }

        class Row
        {
            public object Item;
            public object Cell;
            public object SwipeCell;
            public StackLayout Container;
            public ContentView SwipeHolder;
        }
    }

    // The list's visual part; callers reach its ScrollRows by reflection.
    public class VisualContainer
    {
        internal VisualContainer()
        {
            ScrollRows = new ScrollAxisBase();
        }

        internal ScrollAxisBase ScrollRows { get; private set; }
    }

    public class ItemTappedEventArgs : EventArgs
    {
        internal ItemTappedEventArgs(object itemData)
        {
            ItemData = itemData;
        }

        public object ItemData { get; private set; }
    }

    public class SwipeStartedEventArgs : EventArgs
    {
    }

    public class SwipeEndedEventArgs : EventArgs
    {
        internal SwipeEndedEventArgs(int itemIndex, SwipeDirection swipeDirection, double swipeOffset)
        {
            ItemIndex = itemIndex;
            SwipeDirection = swipeDirection;
            SwipeOffset = swipeOffset;
        }

        public int ItemIndex { get; private set; }

        public SwipeDirection SwipeDirection { get; private set; }

        public double SwipeOffset { get; set; }
    }

    public enum SelectionMode
    {
        None,
        Single,
        Multiple
    }

    public enum SwipeDirection
    {
        Left,
        Right
    }

    public enum Orientation
    {
        Vertical,
        Horizontal
    }
}

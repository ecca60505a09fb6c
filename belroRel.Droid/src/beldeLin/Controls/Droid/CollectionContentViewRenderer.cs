/*
 * Shows a list of gallery images as a two-column RecyclerView grid and lets the user drag an image
 * to a new place in that list. OnElementChanged builds the native grid once, with an ImagesAdapter
 * over the element's Items list. It then hooks OnDragInsideRecyclerView to the grid's Drag event.
 * The drag starts in the adapter's long-click handler, which passes the pressed card view as the
 * drag's local state. While the drag runs, this renderer tracks the dragged item's adapter
 * position and its target position in fields and moves the item in the list. On drop it renumbers
 * the titles and rebinds every cell.
 */
using System;
using System.Collections.Generic;
using beldeLin.Controls;
using beldeLin.Controls.Droid;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using View = Android.Views.View;
using Android.Content.Res;
using Android.App;
using Android.Graphics;
using AndroidX.RecyclerView.Widget;
using AndroidX.CardView.Widget;
using ClipData = Android.Content.ClipData;
using Android.Widget;
using Android.Net;
using Android.Views;

[assembly: ExportRenderer(typeof(CollectionContentView), typeof(CollectionContentViewRenderer))]
namespace beldeLin.Controls.Droid
{
    public class CollectionContentViewRenderer : ViewRenderer
    {
        View v;
        RecyclerView CollectionView;
        Size thisSize;

        private ImagesAdapter _adapter;

        /// <summary>
        /// The item being dragged, looked up again from the adapter on every drag event; it stays
        /// set after the drag ends.
        /// </summary>
        private GalleryImage _imageToMove = null;

        /// <summary>
        /// Adapter position of the dragged view for the current drag event, or -1 when the recycler
        /// view reports none.
        /// </summary>
        int _currentImagePosition = -1;

        /// <summary>
        /// Adapter position of the cell under the pointer, or -1 before any usable Location event;
        /// Ended resets it to -1 once it has scrolled to it.
        /// </summary>
        int _newImagePosition = -1;

        public CollectionContentViewRenderer() {}

        /// <summary>
        /// Creates the native grid only when no control exists yet, then moves the Drag
        /// subscription from the old element to the new one so that only one drag handler stays
        /// attached.
        /// </summary>
        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.View> e)
        {
            base.OnElementChanged(e);

            if (Element == null) return;

            if (Control == null)
            {
                // An exception while building the grid is only written to the console, and
                // SetNativeControl is then never reached.
                try
                {
                    System.Console.WriteLine("CollectionContentViewRenderer Renderer");
                    v = new View(Context);

                    thisSize.Width = Element.WidthRequest;
                    thisSize.Height = Element.HeightRequest;


                    var currentColor = (Element as CollectionContentView).ThemeColor;


                    // The adapter gets this same List instance, so drag reordering and Repaging
                    // change the element's own Items and GalleryImage objects.
                    List<GalleryImage> finalList = ((CollectionContentView)Element).Items;
                    CollectionView = new RecyclerView(Context);
                    CollectionView.SetBackgroundColor(Android.Graphics.Color.Transparent);


                    // The span count of 2 puts adapter positions left to right in pairs: positions
                    // 0 and 1 share the first row, 2 and 3 the second.
                    CollectionView.SetLayoutManager(new GridLayoutManager(Context, 2));

                    _adapter = new ImagesAdapter(finalList);
                    // Titles are numbered before the adapter is attached, so the first bind
                    // already shows "n of total".
                    _adapter.Repaging();
                    CollectionView.SetAdapter(_adapter);


                    (Element as CollectionContentView).PropertyChanged += (sender, eArgs) =>
                    {
                        System.Console.WriteLine("Renderer Property Changed " + eArgs.PropertyName);
                        // Only a change named "LayoutChanged" resizes the grid: it moves it back
                        // to the origin and sets its minimum size from the element's width and
                        // height requests.
                        if (eArgs.PropertyName == "LayoutChanged")
                        {
                            System.Console.WriteLine("Renderer Property LayoutChanged: " + (Element as CollectionContentView).LayoutChanged.ToString());
                            if (CollectionView != null)
                            {
                                thisSize.Width = Element.WidthRequest;
                                thisSize.Height = Element.HeightRequest;
                                System.Console.WriteLine("CollectionContentViewRenderer Property LayoutChanged.thisSize: " + thisSize);
                                CollectionView.SetX(0);
                                CollectionView.SetY(0);
                                // Convert.ToInt16 rounds the double request to the nearest whole
                                // number, and it throws OverflowException for values outside the
                                // Int16 range.
                                CollectionView.SetMinimumWidth(Convert.ToInt16(thisSize.Width));
                                CollectionView.SetMinimumHeight(Convert.ToInt16(thisSize.Height));
                            }
                        }
                    };


                    v = CollectionView;
                    // From here on Control is set, so a later OnElementChanged skips the
                    // construction block.
                    SetNativeControl(v);
                }
                catch (Exception ex)
                {
                    System.Console.WriteLine(ex.Message);
                }
            }

            if (e.OldElement != null && CollectionView !=null)
            {
                System.Console.WriteLine("Droid CollectionView Renderer UnRegister");
                CollectionView.Drag -= OnDragInsideRecyclerView;
            }


            if (e.NewElement != null && CollectionView !=null)
            {
                System.Console.WriteLine("Droid CollectionView Renderer Register");
                CollectionView.Drag += OnDragInsideRecyclerView;
            }
        }

        /// <summary>
        /// Runs for every drag event over the grid; the view passed as local state by
        /// ImagesAdapter.OnLongClick identifies the item being dragged.
        /// </summary>
        void OnDragInsideRecyclerView(object sender, View.DragEventArgs e)
        {
            DragEvent incomingDrag = e.Event;

            var draggableView = (View)incomingDrag.LocalState;
            var recyclerView = (RecyclerView)sender;
            // The position is taken again on each event, because the dragged view's position
            // changes after every move made in the Location case.
            _currentImagePosition = recyclerView.GetChildAdapterPosition(draggableView);

            if (_currentImagePosition != -1)
            {
                _imageToMove = _adapter.Items[_currentImagePosition];
            }

            switch (incomingDrag.Action)
            {
                case DragAction.Location:
                    var dropOverView = recyclerView.FindChildViewUnder(incomingDrag.GetX(), incomingDrag.GetY());
                    _newImagePosition = recyclerView.GetChildAdapterPosition(dropOverView);

                    if (_newImagePosition != -1)
                    {
                        {
                            // The grid's layout manager can be cast here because GridLayoutManager
                            // derives from LinearLayoutManager.
                            var lLayoutManager = (LinearLayoutManager)CollectionView.GetLayoutManager();
                            var firstVisiblePosition = lLayoutManager.FindFirstCompletelyVisibleItemPosition();
                            var lastVisiblePosition = lLayoutManager.FindLastVisibleItemPosition();

                            // When the pointer reaches the last visible cell, the list scrolls
                            // forward by one position; when it reaches the first fully visible
                            // cell, it scrolls back by one, so the user can drag past the screen
                            // edge.
                            if (_newImagePosition >= lastVisiblePosition)
                            {
                                lLayoutManager.ScrollToPositionWithOffset(firstVisiblePosition + 1, 0);
                            }
                            else if (_newImagePosition <= firstVisiblePosition)
                            {
                                lLayoutManager.ScrollToPositionWithOffset(firstVisiblePosition - 1, 0);
                            }
                        }

                        // Moves the item within the list and tells the grid about the move. For
                        // example, with A B C D, dragging B (index 1) over D (index 3) removes B,
                        // giving A C D, then inserts it at 3, giving A C D B, and reports a move
                        // from 1 to 3.
                        var oldImagePosition = _adapter.Items.IndexOf(_imageToMove);
                        if (oldImagePosition != -1)
                        {
                            _adapter.Items.Remove(_imageToMove);
                            _adapter.Items.Insert(_newImagePosition, _imageToMove);
                            _adapter.NotifyItemMoved(oldImagePosition, _newImagePosition);
                        }

                        
                    }


                    e.Handled = true;
                    break;

                // After the drop, the titles are numbered again in the new order, for example "3
                // of 4" for B above, and the adapter is set again so every visible cell is bound
                // afresh.
                case DragAction.Drop:
                    if (_newImagePosition != -1)
                    {
                        var lLayoutManager = (LinearLayoutManager)CollectionView.GetLayoutManager();

                        var firstVisiblePosition = lLayoutManager.FindFirstCompletelyVisibleItemPosition();

                        _adapter.Repaging();
                        CollectionView.SetAdapter(_adapter);

                    }

                    break;
                // Makes the dragged card visible again, since OnLongClick hid it, then scrolls to
                // where the item landed, or to the top when no target was found.
                case DragAction.Ended:
                    draggableView.Visibility = ViewStates.Visible;
                    if (_newImagePosition != -1)
                    {
                        CollectionView.ScrollToPosition(_newImagePosition);
                        _newImagePosition = -1;                        
                    }
                    else
                    {
                        CollectionView.ScrollToPosition(0);
                    }
                    e.Handled = true;
                    break;
            }

        }


        /// <summary>
        /// Does the same resizing on "LayoutChanged" as the handler attached in OnElementChanged.
        /// </summary>
        void OnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs eArgs)
        {
            System.Console.WriteLine("Renderer Property Changed " + eArgs.PropertyName);
            if (eArgs.PropertyName == "LayoutChanged")
            {
                System.Console.WriteLine("Renderer Property LayoutChanged: " + (Element as CollectionContentView).LayoutChanged.ToString());
                if (CollectionView != null)
                {
                    thisSize.Width = Element.WidthRequest;
                    thisSize.Height = Element.HeightRequest;
                    System.Console.WriteLine("CollectionContentViewRenderer Property LayoutChanged.thisSize: " + thisSize);
                    CollectionView.SetX(0);
                    CollectionView.SetY(0);
                    CollectionView.SetMinimumWidth(Convert.ToInt16(thisSize.Width));
                    CollectionView.SetMinimumHeight(Convert.ToInt16(thisSize.Height));
                }
            }
        }
    }
}

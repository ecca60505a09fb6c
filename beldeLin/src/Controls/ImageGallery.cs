/*
 * Builds a swipeable image carousel with an optional title bar and a page indicator strip. The
 * strip shows either one dot per image or a formatted text counter. The constructors choose how
 * each item binds its image and lay the controls out in one of two arrangements. SetImageSource
 * copies a list into an observable collection and adds the dots. The CurrentItemChanged handler,
 * hooked up by RegisterEvents, tracks a 1-based position that UpdatePage uses to refresh the title
 * and counter. The visibility flags and PagingLabel should be set before images load, because
 * SetImageSource reads them later on the main thread.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using Xamarin.Forms;
using Xamarin.Essentials;

namespace beldeLin.Controls
{
    public class ImageGallery : Grid
    {

        #region Constants

        /// <summary>
        /// Used both as the width and height of each indicator dot and as the spacing between dots.
        /// </summary>
        const int ImageIndicatorSize = 7;
        #endregion

        #region  Constructors      
        public ImageGallery(bool isFromDocScanPage = false)
        {
            // The parameterless form always binds each item's string Image property.
            imageSourceType = ImageSourceType.FromString;
            InitImageGallery(isFromDocScanPage);
        }

        /// <summary>
        /// The source type decides which property of each item the template binds to the Image
        /// source.
        /// </summary>
        public ImageGallery(ImageSourceType _imageSourceType)
        {
            imageSourceType = _imageSourceType;
            InitImageGallery();
        }
        #endregion

        #region  CreateContent     

        Label CurrentImageTitle;
        StackLayout currentImageTitle;
        StackLayout imageIndicators;
        StackLayout imageIndicatorsAll;
        CarouselView Gallery;
        StackLayout stackLayoutGallery;
        StackLayout stackLayoutIndicator;

        public String PagingLabel;
        Label lblPaging;
        ImageSourceType imageSourceType;
        /// <summary>
        /// 1-based position of the shown item, starting at 1. It feeds the {0} slot of the counter
        /// text and is set from the carousel position in CurrentItemPositionChanged.
        /// </summary>
        int indexPosition = 1;
        /// <summary>
        /// Threshold between the two indicator styles. With more images than this the text counter
        /// is shown, otherwise the dots.
        /// </summary>
        public int MaxPageInd = 5;
        /// <summary>
        /// Holds Position + 1 after a swipe, but the raw TabIndex after GalleryIndexChange.
        /// </summary>
        public int currentPage = 0;
        void InitImageGallery(bool isFromDocScanPage = false)
        {
            Padding = new Thickness(0, 0, 0, 0);
            HorizontalOptions = LayoutOptions.FillAndExpand;
            VerticalOptions = LayoutOptions.FillAndExpand;

            // A single star row and column, so whichever container is added fills the whole
            // control.
            RowDefinitionCollection rows = new RowDefinitionCollection
            {
                new RowDefinition { Height = GridLength.Star },
            };
            RowDefinitions = rows;

            ColumnDefinitionCollection cols = new ColumnDefinitionCollection
            {
                new ColumnDefinition { Width = GridLength.Star }
            };
            ColumnDefinitions = cols;

            CurrentImageTitle = new Label
            {
                TextColor = Color.White,
                FontSize = Device.OnPlatform(14, 14, 14),
                FontFamily = Device.OnPlatform("Gesta-Medium", "GestaMedium.otf", null),
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = 21


            };

            currentImageTitle = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.StartAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                IsVisible = false,
                Children = { CurrentImageTitle }
            };

            // Filled by SetImageSource with one small image per gallery item.
            imageIndicators = new StackLayout
            {
                Spacing = ImageIndicatorSize,
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center
            };



            lblPaging = new Label
            {
                TextColor = Color.FromRgb(72, 72, 73),
                FontSize = Device.OnPlatform(14, 14, 14),
                FontFamily = Device.OnPlatform("Gesta-Medium", "GestaMedium.otf", null),
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = 21
            };
            // Groups the text counter and the dots. It starts hidden and is toggled through
            // withImageIndicators.
            imageIndicatorsAll = new StackLayout
            {
                Children = { lblPaging, imageIndicators },
                VerticalOptions = LayoutOptions.End,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                IsVisible = false,
                Margin = new Thickness(0, 0, 0, 0)
            };

            // Runs once per carousel item. It builds a one-cell grid holding an aspect-fit image
            // bound to the item.
            var galleryImageDataTemplate = new DataTemplate(() =>
            {
                var grid = new Grid
                {
                    RowDefinitions = new RowDefinitionCollection
                    {
                        new RowDefinition { Height = GridLength.Star }
                    },
                    ColumnDefinitions = new ColumnDefinitionCollection
                    {
                        new ColumnDefinition { Width = GridLength.Star }
                    },
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };


                var image = new Image { VerticalOptions = LayoutOptions.Fill, HorizontalOptions = LayoutOptions.Fill, Aspect = Aspect.AspectFit };
                // For any other source type no binding is set, so the image stays empty.
                if (imageSourceType == ImageSourceType.FromString)
                {
                    image.SetBinding(Image.SourceProperty, "Image");
                }
                else if (imageSourceType == ImageSourceType.FromStream)
                {
                    image.SetBinding(Image.SourceProperty, "Image_Source");
                }
                grid.Children.Add(image, 0, 0);
                return grid;
            });


            // The document-scan layout keeps the carousel visible with a fixed 700 height request.
            // The other layout hides it until SetImageSource assigns items.
            if (isFromDocScanPage)
            {
                Gallery = new CarouselView
                {
                    ItemTemplate = galleryImageDataTemplate,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    HeightRequest = 700
                };
            }
            else
            {
                Gallery = new CarouselView
                {
                    ItemTemplate = galleryImageDataTemplate,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Margin = new Thickness(0, 20, 0, 0),
                    IsVisible = false
                };
            }



            stackLayoutGallery = new StackLayout()
            {
                Children = { Gallery },
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                IsVisible = true
            };

            var absoluteLayout = new AbsoluteLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,

            };

            if (!isFromDocScanPage)
            {
                // Proportional flags with bounds (0, 0, 1, 1) make both the title bar and the
                // gallery cover the entire layout. The gallery, added second, is drawn above the
                // title.
                AbsoluteLayout.SetLayoutFlags(currentImageTitle, AbsoluteLayoutFlags.All);
                AbsoluteLayout.SetLayoutBounds(currentImageTitle, new Rectangle(0, 0, 1, 1));

                AbsoluteLayout.SetLayoutFlags(stackLayoutGallery, AbsoluteLayoutFlags.All);
                AbsoluteLayout.SetLayoutBounds(stackLayoutGallery, new Rectangle(0, 0, 1, 1));

                absoluteLayout.Children.Add(currentImageTitle);
                absoluteLayout.Children.Add(stackLayoutGallery);

                Children.Add(absoluteLayout, 0, 0);
            }
            else
            {
                // Here title, gallery and indicator strip are stacked vertically instead of
                // overlapping.
                var stackLayoutGallery = new StackLayout
                {
                    Children = { currentImageTitle, Gallery, imageIndicatorsAll },
                    VerticalOptions = LayoutOptions.FillAndExpand,
                };
                Children.Add(stackLayoutGallery, 0, 0);

            }
        }

        #endregion


        /// <summary>
        /// The setter stores the color at 40% of its alpha on both bars, and the getter returns
        /// that already-faded value. Feeding the getter back into the setter fades it again: alpha
        /// 1.0 becomes 0.4, then 0.16.
        /// </summary>
        public Color SetThemeColor
        {
            get { return imageIndicatorsAll.BackgroundColor; }
            set
            {
                imageIndicatorsAll.BackgroundColor = value.MultiplyAlpha(0.4);
                currentImageTitle.BackgroundColor = value.MultiplyAlpha(0.4);
            }
        }

        public bool withImageIndicators
        {
            get { return imageIndicatorsAll.IsVisible; }
            set { imageIndicatorsAll.IsVisible = value; }
        }

        public bool withcurrentImageTitle
        {
            get { return currentImageTitle.IsVisible; }
            set { currentImageTitle.IsVisible = value; }
        }
        /// <summary>
        /// A null list leaves the current images in place. Any other list replaces the collection
        /// and rebuilds the dots. Visibility and the items source are applied later on the main
        /// thread.
        /// </summary>
        public void SetImageSource( List<GalleryImage> galleryImageCollection)
        { 
            if (Gallery != null)
            {
                if (galleryImageCollection == null)
                    return;

                // The old collection is emptied while it may still be the carousel's ItemsSource,
                // so the carousel shows nothing until the queued action assigns the new one.
                if (GalleryImageCollection != null)
                {
                    GalleryImageCollection.Clear();
                    GalleryImageCollection = null;
                }
                GalleryImageCollection = new ObservableCollection<GalleryImage>();

                imageIndicators.Children.Clear();

                // An empty list hides both the counter and the dots and gives the carousel an
                // empty source, but leaves its visibility unchanged.
                if (galleryImageCollection.Count == 0)
                {
                    GalleryImageCollection.Clear();
                    Gallery.ItemsSource = GalleryImageCollection;
                    lblPaging.IsVisible = false;

                    imageIndicators.IsVisible = false;
                }
                else
                {

                    foreach (var item in galleryImageCollection)
                    {
                        GalleryImageCollection.Add(item);
                        // On iOS the gallery keeps the first 20 images: an image added past the
                        // twentieth is removed again.
                        if (Device.RuntimePlatform == "iOS" && GalleryImageCollection.Count > 20)
                        {
                            GalleryImageCollection.RemoveAt(20);
                        }
                    }

                    // One dot per kept image. The first dot added uses the current-dot image
                    // because the children count is still zero at that moment.
                    for (var i = 0; i < GalleryImageCollection.Count; i++)
                    {
                        var indicatorsCollection = imageIndicators.Children;

                        indicatorsCollection.Add(new Image
                        {
                            Source = imageIndicators.Children.Count == 0 ? "ScrollImageIndicatorCurrent.png" : "ScrollImageIndicator.png",
                            HeightRequest = ImageIndicatorSize,
                            WidthRequest = ImageIndicatorSize
                        });
                    }

                    // Queued on the main thread, so the visibility flags are read when this runs,
                    // not when SetImageSource is called.
                    MainThread.BeginInvokeOnMainThread(() =>
                    {
                        // Exactly one style shows when indicators are on. With MaxPageInd 5, seven
                        // images show the counter and five show the dots.
                        lblPaging.IsVisible = withImageIndicators && GalleryImageCollection.Count > MaxPageInd;
                        imageIndicators.IsVisible = withImageIndicators && GalleryImageCollection.Count <= MaxPageInd;

                        if (GalleryImageCollection.Count == 0)
                            return;

                        if (withcurrentImageTitle)
                        {
                            // A title that is already set is kept, so only an empty or null title
                            // takes the first image's title.
                            if (CurrentImageTitle.Text == "" || CurrentImageTitle.Text == null)
                                CurrentImageTitle.Text = GalleryImageCollection[0].Title;
                        }

                        Gallery.ItemsSource = GalleryImageCollection;
                        Gallery.IsVisible = true;
                    });


                }

            }
        }

        public ObservableCollection<GalleryImage> GalleryImageCollection
        {
            get; set;
        }

        /// <summary>
        /// page is a 0-based index used only to pick the title. The counter text always comes from
        /// indexPosition and the current count. PagingLabel is a format string taking the position
        /// as {0} and the count as {1}.
        /// </summary>
        public void UpdatePage(int page, bool isDelete = false)
        {
            try
            {
                if (GalleryImageCollection == null)
                    return;
                if (GalleryImageCollection.Count == 0)
                    return;


                // Every dot is reset to the plain image.
                for (var i = 0; i < imageIndicators.Children.Count; i++)
                {
                    (imageIndicators.Children[i] as Image).Source = "ScrollImageIndicator.png";

                }


                if (withcurrentImageTitle)
                    CurrentImageTitle.Text = GalleryImageCollection[page].Title;

                if (withImageIndicators)
                {
                    // The delete path runs after the collection has shrunk. It keeps the position
                    // within the new count.
                    if (isDelete)
                    {
                        if (indexPosition == GalleryImageCollection.Count)
                        {
                            lblPaging.Text = string.Format(PagingLabel, indexPosition.ToString(), GalleryImageCollection.Count.ToString());

                        }
                        else if (indexPosition > GalleryImageCollection.Count)
                        {
                            indexPosition = indexPosition - 1;
                            currentPage = indexPosition;
                            if (Device.RuntimePlatform == "Android")
                            {
                                // On Android the carousel is also asked, on the main thread, to
                                // scroll to the index equal to the new count.
                                Device.BeginInvokeOnMainThread(() =>
                                {
                                    Gallery.ScrollTo(GalleryImageCollection.Count);
                                });
                            }
                            lblPaging.Text = lblPaging.Text = string.Format(PagingLabel, indexPosition.ToString(), GalleryImageCollection.Count.ToString());

                        }
                        else
                        {
                            lblPaging.Text = lblPaging.Text = string.Format(PagingLabel, indexPosition.ToString(), GalleryImageCollection.Count.ToString());
                        }

                    }
                    else
                    {
                        // Outside deletes the counter is refreshed on the main thread, and only
                        // when a format string has been given.
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            if (PagingLabel != null)
                                lblPaging.Text = string.Format(PagingLabel, indexPosition.ToString(), GalleryImageCollection.Count.ToString());
                        });
                    }

                }

            }
            catch
            {
            }
        }

        /// <summary>
        /// Focus handler that treats the carousel's TabIndex as the selected page. It refreshes
        /// only when that value differs from currentPage.
        /// </summary>
        public void GalleryIndexChange(object sender, FocusEventArgs e)
        {
            try
            {
                if (currentPage != Gallery.TabIndex)
                {
                    currentPage = Gallery.TabIndex;
                    UpdatePage(currentPage);
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// Stores the index in TabIndex, where GalleryIndexChange reads it back. It doesn't scroll
        /// the carousel, then refreshes the title and counter.
        /// </summary>
        public void SetIndex(int Idx, bool isDelete = false)
        {
            try
            {
                Gallery.TabIndex = Idx;
                UpdatePage(Idx, isDelete);
            }
            catch
            {
            }
        }
        /// <summary>
        /// Each call adds the handlers again, so calling it twice runs them twice per change. Pair
        /// each call with UnRegisterEvents.
        /// </summary>
        public void RegisterEvents()
        {
            if (Gallery != null)
            {
                Gallery.Focused += GalleryIndexChange;
                Gallery.CurrentItemChanged += CurrentItemPositionChanged;
            }
        }

        public void UnRegisterEvents()
        {
            if (Gallery != null)
            {
                Gallery.Focused -= GalleryIndexChange;
                Gallery.CurrentItemChanged -= CurrentItemPositionChanged;
            }
        }

        /// <summary>
        /// The carousel's 0-based Position becomes the 1-based indexPosition. For example, position
        /// 2 gives indexPosition 3, the counter shows 3 with the total, and UpdatePage(2) takes the
        /// title from the third item.
        /// </summary>
        public void CurrentItemPositionChanged(object sender, CurrentItemChangedEventArgs e)
        {
            indexPosition = currentPage = (sender as CarouselView).Position + 1;
            if (PagingLabel != null)
            {
                lblPaging.Text = string.Format(PagingLabel, indexPosition.ToString(), GalleryImageCollection.Count.ToString());
            }
            UpdatePage(indexPosition - 1);
        }

    }

    #region "DataModel"
    /// <summary>
    /// Item model for the gallery. Title feeds the title bar, and Image is the string bound as the
    /// image source in FromString mode.
    /// </summary>
    public class GalleryImage
    {
        public String Title { get; set; }

        public String Image { get; set; }
        public DateTime Date { get; set; }


        public GalleryImage()
        {

        }


    }
    #endregion
    #region "EventArgs"
    /// <summary>
    /// Event data carrying a selected gallery index in a public field.
    /// </summary>
    public class GalleryIndexChangeEventArgs : EventArgs
    {
        public int GallerySelectedIndex;
        public GalleryIndexChangeEventArgs()
        {

        }

    }
    #endregion

}

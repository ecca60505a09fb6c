/*
 * Wraps a single image view whose concrete type depends on the runtime platform: on Android it is
 * an FFImageLoading CachedImage configured from ImageCacheSettings, and on iOS it is a plain
 * Xamarin.Forms Image. The constructor stores the downsample sizes and then builds the inner view,
 * which becomes this view's Content. Source, Aspect and CStyle forward each value to whichever
 * inner view was created. A binding on SourceProperty is routed through the Source setter, so
 * bound images also reach the inner view.
 */
using System;
using System.IO;
using Xamarin.Forms;

using FFImageLoading.Forms;

namespace beldeLin.Controls
{
    /// <summary>
    /// Shared caching and retry settings that are read when the Android CachedImage is built;
    /// RetryDelayMS is assigned directly to the retry delay in milliseconds.
    /// </summary>
    public class ImageCacheSettings {
        public const int CacheDurationDays = 30;
        public const int RetryCount = 0;
        public const int RetryDelayMS = 250;
        public const bool Downsample = true;
        public const bool BitMapOptimized = true;
    }

    public class CustomCachedImage : ContentView
    {
        public FFImageLoading.Forms.CachedImage cimage;
        public Image image;
        /// <summary>
        /// Zero means no explicit downsample size, because only positive values are passed on to
        /// the cached image.
        /// </summary>
        public double downsampleWidth = 0, downsampleHeight = 0;
        public CustomCachedImage(double downsamplewidth = 0, double downsampleheight = 0)
        {
            // These must be stored before InitCustomCachedImage runs, since it reads them when
            // configuring the cached image.
            downsampleWidth = downsamplewidth;
            downsampleHeight = downsampleheight;
            InitCustomCachedImage();
        }

        bool _DownsampleToViewSize = true;
        public bool DownsampleToViewSize
        {
            get 
            {
                return _DownsampleToViewSize;
            }
            set
            { 
                // The value is kept even when no cached image exists yet, and
                // InitCustomCachedImage copies it onto the view it builds; on iOS it is only
                // stored.
                _DownsampleToViewSize = value;
                if (cimage != null)
                    cimage.DownsampleToViewSize = _DownsampleToViewSize;
            }
        }

        public void InitCustomCachedImage()
        {
                        
            if (Device.RuntimePlatform == Device.Android)
            {
                cimage = new CachedImage()
                {
                    Margin = 0,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                };
                if (downsampleWidth > 0)
                    cimage.DownsampleWidth = downsampleWidth;

                if (downsampleHeight > 0)
                    cimage.DownsampleHeight = downsampleHeight;

                cimage.CacheDuration = TimeSpan.FromDays(ImageCacheSettings.CacheDurationDays);
                cimage.DownsampleToViewSize = _DownsampleToViewSize;
                cimage.RetryCount = ImageCacheSettings.RetryCount;
                cimage.RetryDelay = ImageCacheSettings.RetryDelayMS;
                cimage.BitmapOptimizations = ImageCacheSettings.BitMapOptimized;
                this.Content = cimage;
            }            
            // On iOS a plain Image is used, so none of the cache, retry or downsample settings
            // apply there.
            if (Device.RuntimePlatform == Device.iOS)
            {
                image = new Image()
                {
                    Margin = 0,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                };
                this.Content = image;
            }
           
        }

        public static BindableProperty SourceProperty =
                BindableProperty.Create<CustomCachedImage, ImageSource>(p => p.Source, null,
                    propertyChanging: (bindable, oldvalue, newvalue) =>
                    {
                        // Routes bound values through the Source setter so the inner view for the
                        // current platform receives the new image.
                        var cci = (CustomCachedImage)bindable;
                        cci.Source = newvalue;
                    });

        public ImageSource Source
        {
            get { return (ImageSource)GetValue(CustomCachedImage.SourceProperty); }
            set
            {
                SetValue(CustomCachedImage.SourceProperty, value);
                // Only the view created for the current platform is touched; the field for the
                // other platform stays null.
                if (Device.RuntimePlatform == Device.Android)
                {
                    cimage.Source = value;
                }
                if (Device.RuntimePlatform == Device.iOS)
                {
                    image.Source = value;
                }
            }
        }

        /// <summary>
        /// Write-only; the value is forwarded to the inner view and is not stored here.
        /// </summary>
        public Aspect Aspect
        {
            set
            {
                if (Device.RuntimePlatform == Device.Android)
                {
                    cimage.Aspect = value;
                }
                if (Device.RuntimePlatform == Device.iOS)
                {
                    image.Aspect = value;
                }
            }
        }

        public Style CStyle
        {
            set
            {
                if (Device.RuntimePlatform == Device.Android)
                {
                    cimage.Style = value;
                }
                if (Device.RuntimePlatform == Device.iOS)
                {
                    image.Style = value;
                }
            }
        }
    }
}

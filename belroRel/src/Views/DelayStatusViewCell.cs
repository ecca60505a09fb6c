/*
 * Builds one white row for a delay entry: a warning icon, the date and type, an arrow, and a
 * reason and detail block that the arrow shows or hides. The constructor stores the entry, makes
 * it the BindingContext and then calls SetLayout, so the bindings on type, reason, detail and
 * visibility resolve against that entry. The date text is parsed and set once when the layout is
 * built rather than bound. Tapping the arrow flips the reason and detail labels directly and swaps
 * the arrow image.
 */
using System;
using belroRel.Views.OrderSearch;
using Xamarin.Forms;

namespace belroRel.Views
{
    public class DelayStatusViewCell : ContentView
    {
        StatusDelayReason2 delay;

        /// <summary>
        /// The setter does nothing when the new entry equals the current one, so change
        /// notifications fire only on a real change.
        /// </summary>
        private StatusDelayReason2 statusDelayReason
        {
            get { return delay; }
            set
            {
                if (Equals(delay, value)) return;
                delay = value;
                OnPropertyChanged();
            }
        }

        private string downArrow;
        /// <summary>
        /// The setter raises a change only when the text differs under an exact, case-sensitive
        /// ordinal comparison.
        /// </summary>
        public string DOWN_ARROW
        {
            get { return downArrow; }
            private set
            {
                if (string.Equals(downArrow, value, StringComparison.Ordinal)) return;
                downArrow = value;
                OnPropertyChanged();
            }
        }

        public DelayStatusViewCell(StatusDelayReason2 _statusDelayReason)
        {
            // This assignment must come before SetLayout, which reads DelayReasonVisible and
            // DelayDate from the entry. A null argument would throw a NullReferenceException
            // there.
            statusDelayReason = _statusDelayReason;
            BindingContext = statusDelayReason;
            
            SetLayout();
        }

        /// <summary>
        /// Each call builds a new view tree and replaces Content, so calling it again discards the
        /// earlier controls and their tap handler.
        /// </summary>
        public void SetLayout()
        {
            BackgroundColor = Color.White;
            Padding = new Thickness(0, 5, 0, 5);

            var delayImage = new Image
            {
                Source = "warningicon.png",
                WidthRequest = 20,
                HeightRequest = 20,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };

            var delayIconLayout = new StackLayout
            {
                Children = { delayImage },
                Spacing = 0,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            var info = new Button
            {
                Image = (FileImageSource)OrderTrackingPage.Infoicon,
                HeightRequest = 20,
                WidthRequest = 20,
                Margin = new Thickness(5, 0, 5, 0),
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center
            };
            var more = new Image
            {
                Source = ImageSource.FromFile("Downarrow.png"),
                WidthRequest = 20,
                HeightRequest = 20,
                Aspect = Aspect.AspectFit,
                HorizontalOptions = LayoutOptions.Start
            };
            more.SetBinding(IsVisibleProperty, new Binding("moreVisible"));
            // The first arrow image is picked once, at build time, from the entry's
            // DelayReasonVisible. After that, only the tap handler changes it.
            if (statusDelayReason.DelayReasonVisible)
            {
                more.Source = ImageSource.FromFile("AccesoryCellArrowOff.png");
            }
            else
            {
                more.Source = ImageSource.FromFile("Downarrow.png");
            }

            var moreTap = new TapGestureRecognizer();
            moreTap.NumberOfTapsRequired = 1;
            more.GestureRecognizers.Add(moreTap);

            var morelayout = new StackLayout
            {
                Children = { more },
                Spacing = 0,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            var noteDate = new Label
            {
                FontSize = 14,
                TextColor = beldeLin.Styles.IonColors.OrderTrackCellDateColor,
                FontFamily = Device.OnPlatform("Gesta-Regular", "GestaRegular.otf", null),
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center
            };
            // The date label is left empty when DelayDate is null. A non-null string that
            // DateTime.Parse cannot read throws a FormatException, and the row is not built.
            if (statusDelayReason.DelayDate != null)
            {
                DateTime pdate = DateTime.Parse(statusDelayReason.DelayDate);
                // Formats the parsed date without a zone conversion. The format pattern comes from the translated
                // "DelayReasonDateFormat" text, so it can differ by language.
                noteDate.Text = pdate.ToString(beldeLin.Languages.Internationalization.Translate("DelayReasonDateFormat"));
            }

            var noteType = new Label
            {
                FontSize = 14,
                TextColor = beldeLin.Styles.IonColors.EntryColor,
                FontFamily = Device.OnPlatform("Gesta-Regular", "GestaRegular.otf", null),
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center
            };
            // The label shows the entry's DelayType through the binding.
            noteType.SetBinding(Label.TextProperty, new Binding("DelayType"));
            var detailsLayout = new StackLayout
            {
                Children = { noteDate, noteType },
                Spacing = 0,
                Padding = new Thickness(5, 5, 5, 0),
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            var delayReason = new Label
            {
                FontSize = 14,
                TextColor = beldeLin.Styles.IonColors.EntryColor,
                FontFamily = Device.OnPlatform("Gesta-Regular", "GestaRegular.otf", null),
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center
            };
            delayReason.SetBinding(Label.TextProperty, new Binding("DelayReason"));
            // The reason starts visible or hidden according to DelayReasonVisible. The detail
            // below starts according to DelayDetailVisible, so the two flags can differ.
            delayReason.SetBinding(IsVisibleProperty, new Binding("DelayReasonVisible"));
            var delayDetail = new Label
            {
                FontSize = 14,
                TextColor = beldeLin.Styles.IonColors.EntryColor,
                FontFamily = Device.OnPlatform("Gesta-Regular", "GestaRegular.otf", null),
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center

            };
            delayDetail.SetBinding(Label.TextProperty, new Binding("DelayDetail"));
            delayDetail.SetBinding(IsVisibleProperty, new Binding("DelayDetailVisible"));

            var delayLayout = new StackLayout
            {
                Children = { delayReason, delayDetail },
                Spacing = 6,
                Padding = new Thickness(5, 0, 5, 2),
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            // The image is chosen before the flip, from the reason label's current visibility. If
            // the reason is visible, the arrow becomes Downarrow as the block hides; otherwise it
            // becomes the collapse arrow as the block shows. The reason and detail labels are each
            // inverted on their own. For example, reason visible with detail hidden becomes reason
            // hidden with detail visible.
            moreTap.Tapped += (sender, e) =>
            {
                more.Source = delayReason.IsVisible ? ImageSource.FromFile("Downarrow.png") : ImageSource.FromFile("AccesoryCollapseArrowOff.png");
                delayReason.IsVisible = !delayReason.IsVisible;
                delayDetail.IsVisible = !delayDetail.IsVisible;
            };
            // The grid has two auto-height rows. Column 0 has a fixed width of 20 for the icon,
            // column 1 takes the remaining width, and column 2 sizes to the arrow.
            var noteLayout = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition{ Height = GridLength.Auto },
                    new RowDefinition{ Height = GridLength.Auto }
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition{ Width = new GridLength(20, GridUnitType.Absolute)},
                    new ColumnDefinition{ Width = new GridLength(1, GridUnitType.Star)},
                    new ColumnDefinition{ Width = new GridLength(20, GridUnitType.Auto)}
                },
                RowSpacing = 6,
                ColumnSpacing = 10,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Start
            };
            // Children.Add takes left, right, top and bottom with exclusive ends, so (0, 1, 0, 1)
            // places the icon in column 0, row 0. The details go in column 1, row 0, and the
            // reason and detail block sits under them in column 1, row 1. The arrow goes in column
            // 2, row 0.
            noteLayout.Children.Add(delayIconLayout, 0, 1, 0, 1);
            noteLayout.Children.Add(detailsLayout, 1, 2, 0, 1);
            noteLayout.Children.Add(delayLayout, 1, 2, 1, 2);
            noteLayout.Children.Add(morelayout, 2, 3, 0, 1);
            var notesLayout = new StackLayout
            {
                Children = { noteLayout },
                Spacing = 0,
                Padding = new Thickness(5, 5, 5, 5),
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Start
            };
            // The grid is wrapped in a stack with 5 units of padding on every side, inside the
            // row's own top and bottom padding of 5.
            Content = notesLayout;
        }
    }
}

/*
 * Builds a chat cell whose content sits in the middle column of a three-row grid: the sender name,
 * a framed thumbnail with message text, and a relative time, all right-aligned and filled by data
 * binding from the cell's binding context. Construction runs inside a try block whose catch keeps
 * only the exception message, so if any step throws, View is left unassigned.
 */
using System;
using System.Collections.Generic;
using beldeLin.Utilities;
using Xamarin.Forms;
using beldeLin.Controls;
using Styles = beldeLin.Styles;

namespace belroRel
{
    public class OfflineTemplate : ChatViewCell
    {
        public OfflineTemplate()
        {
            try
            {
                // Column 1 (star width) carries all content; the fixed 90-unit left column and
                // 10-unit right column only inset it, and the three equal-star rows hold name,
                // body and date.
                var grid = new Grid
                {
                    Padding = new Thickness(5),
                    ColumnDefinitions =
                    {
                       new ColumnDefinition { Width = 90 },
                       new ColumnDefinition { Width = new GridLength (1, GridUnitType.Star) },
                       new ColumnDefinition { Width = 10 },
                    },
                    RowDefinitions =
                    {
                       new RowDefinition { Height = new GridLength (1, GridUnitType.Star) },
                       new RowDefinition { Height = new GridLength (1, GridUnitType.Star) },
                       new RowDefinition { Height = new GridLength (1, GridUnitType.Star)}
                    },

                    RowSpacing = 2,
                    ColumnSpacing = 0,
                };

                // The profile name is only an initial value; the FromDisplayName binding set just
                // below supplies the text once the cell has a binding context.
                var UserName = new Label
                {
                    Text = App.SessionState.Profile.FirstName + " " + App.SessionState.Profile.LastName,
                    TextColor = Styles.IonColors.ChatEntryColor,
                    FontSize = 10,
                    HorizontalTextAlignment = global::Xamarin.Forms.TextAlignment.End,
                    FontFamily = Device.OnPlatform<string>("Gesta-Regular", "GestaRegular.otf", null)
                };
                UserName.SetBinding(Label.TextProperty, "FromDisplayName");

                var DateLabel = new Label
                {
                    TextColor = Styles.IonColors.ChatEntryColor,
                    FontSize = 8,
                    HorizontalTextAlignment = global::Xamarin.Forms.TextAlignment.End,
                    FontFamily = Device.OnPlatform<string>("Gesta-Regular", "GestaRegular.otf", null)
                };
                DateLabel.SetBinding(Label.TextProperty, "CreatedTimeAgo");

                // The image is built from a byte array on the bound item through
                // ByteArrayToImageSourceConverter, one way only.
                var ImageBinding = new Binding("ThumbNailImageBytes",
                                                       BindingMode.OneWay,
                                                       new ByteArrayToImageSourceConverter());

                var ThumbNailImage = new Image();
                ThumbNailImage.SetBinding(Image.SourceProperty, ImageBinding);
                // The thumbnail hides when the item reports no attachment, and the text label
                // below hides when HasText is false, so the frame can show either or both.
                ThumbNailImage.SetBinding(VisualElement.IsVisibleProperty, "HasAttachment");
                ThumbNailImage.Aspect = Aspect.AspectFill;
                // Device.OnPlatform takes iOS, Android and Windows Phone values: on the first two
                // the thumbnail is a square of 35 percent of screen width, e.g. a width of 375
                // gives 131 after truncation, and elsewhere it is 0.
                ThumbNailImage.HeightRequest = Device.OnPlatform<int>(GetSize(0.35f),
                        GetSize(0.35f),
                        0);

                ThumbNailImage.WidthRequest = Device.OnPlatform<int>(GetSize(0.35f),
                        GetSize(0.35f),
                        0);

                var MainSubjectLabel = new Label
                {
                    HorizontalOptions = LayoutOptions.End,
                    Margin = new Thickness(10, 7, 10, 7),
                    HorizontalTextAlignment = global::Xamarin.Forms.TextAlignment.End,
                    TextColor = Color.White,
                    FontFamily = Device.OnPlatform<string>("Gesta-Regular", "GestaRegular.otf", null)
                };
                MainSubjectLabel.SetBinding(Label.TextProperty, "Text");
                MainSubjectLabel.SetBinding(VisualElement.IsVisibleProperty, "HasText");

                StackLayout ImageHolder = new StackLayout
                {
                    Children = { ThumbNailImage, MainSubjectLabel },
                    Spacing = 0,
                    HorizontalOptions = LayoutOptions.End
                };

                // ContentFrame wraps the stack in the chat theme background, end-aligned like the
                // grid so short messages hug the right edge.
                var HolderView = new ContentFrame(new List<View> { ImageHolder })
                {
                    SetBackgroundColor = Styles.IonColors.ChatThemeBackgroundColor,
                    Margin = 0,
                    Padding = 0,
                    HorizontalOptions = LayoutOptions.End
                };

                grid.Children.Add(UserName, 1, 0);
                grid.Children.Add(HolderView, 1, 1);
                grid.Children.Add(DateLabel, 1, 2);

                // End alignment right-aligns the whole grid within the cell.
                grid.HorizontalOptions = LayoutOptions.End;

                View = grid;
            }
            catch(Exception ex)
            {
                string s = ex.Message;
            }
        }

        /// <summary>
        /// Multiplies App.ScreenSize.Width by the fraction and truncates toward zero; a width of
        /// 400 at 0.35 gives 140.
        /// </summary>
        int GetSize(double percent)
        {
            return (int)(App.ScreenSize.Width * percent);
        }
    }
}

/*
 * Builds the chat list's row cells and picks one per message. IncomingTemplate and
 * OutgoingTemplate each lay out a three-row grid of sender name, a coloured message bubble and a
 * relative timestamp, with every label bound to a Message. The two are mirror images: incoming
 * rows keep a narrow gutter on the left and sit to the start, outgoing rows keep it on the right,
 * sit to the end and can also show an attached image. TemplateSelector holds one DataTemplate per
 * cell type and chooses among them by the message's offline and incoming flags.
 */
using System;
using System.Collections.Generic;
using beldeLin.Controls;
using beldeLin.Controls.iOnHealingDataEntities;
using beldeLin.Styles;
using Xamarin.Forms;

namespace belroRel.Chat.Templates
{
    public class IncomingTemplate : ChatViewCell
    {
        public IncomingTemplate()
        {
            // Columns are a 10-unit gutter, a star column for content and a 90-unit spacer, so the
            // bubble never spans the full width; only the middle column gets children below.
            var grid = new Grid
            {
                Padding = 5,
                ColumnDefinitions =
            {
                new ColumnDefinition {Width = 10},
                new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star)},
                new ColumnDefinition {Width = 90}
            },
                RowDefinitions =
            {
               new RowDefinition {Height = GridLength.Star},
               new RowDefinition {Height = GridLength.Star},
               new RowDefinition {Height = GridLength.Star},
            },
                RowSpacing = 2,
                ColumnSpacing = 0
            };

            // The literal text is only an initial value, because the binding below supplies
            // FromDisplayName from the bound message.
            var name = new Label
            {
                Text = "SOLVALIA",
                TextColor = IonColors.ChatEntryColor,
                FontAttributes = FontAttributes.Bold,
                FontSize = 10,
                HorizontalTextAlignment = TextAlignment.Start,
                FontFamily = Device.OnPlatform<string>("Gesta-Regular", "GestaRegular.otf", null),
            };
            name.SetBinding(Label.TextProperty, nameof(Message.FromDisplayName));


            var time = new Label
            {
                TextColor = IonColors.ChatEntryColor,
                FontSize = 8,
                HorizontalTextAlignment = TextAlignment.Start,
                FontFamily = Device.OnPlatform<string>("Gesta-Regular", "GestaRegular.otf", null),
            };
            time.SetBinding(Label.TextProperty, nameof(Message.CreatedTimeAgo));

            var text = new Label
            {
                TextColor = Color.White,
                HorizontalOptions = LayoutOptions.Start,
                HorizontalTextAlignment = TextAlignment.Start,
                Margin = new Thickness(10,7,10,7),
                FontFamily = Device.OnPlatform<string>("Gesta-Regular", "GestaRegular.otf", null),
            };
            text.SetBinding(Label.TextProperty, nameof(Message.Text));

            var content = new StackLayout
            {
                Children = {
                text,
                },
                Spacing = 0,
                HorizontalOptions = LayoutOptions.Start
            };

            // The bubble colour here matches the name and time label colour; outgoing bubbles use
            // ChatThemeBackgroundColor instead.
            var frameTheme = new ContentFrame(new List<View> { content })
            {
                SetBackgroundColor = IonColors.ChatEntryColor,
                Margin = 0,
                Padding = 0,
                HorizontalOptions = LayoutOptions.Start
            };

            // Rows 0, 1 and 2 hold name, bubble and time, all in the star column 1.
            grid.Children.Add(name, 1, 0);
            grid.Children.Add(frameTheme, 1, 1);
            grid.Children.Add(time, 1, 2);

            grid.HorizontalOptions = LayoutOptions.Start;
            View = grid;
        }
    }

    public class OutgoingTemplate : ChatViewCell
    {
        public OutgoingTemplate()
        {
            // Column widths are reversed from IncomingTemplate so the 90-unit spacer is on the
            // left and outgoing rows lean right.
            var grid = new Grid
            {
                Padding = 5,
                ColumnDefinitions =
            {
                new ColumnDefinition {Width = 90},
                new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star)},
                new ColumnDefinition {Width = 10}
            },
                RowDefinitions =
            {
               new RowDefinition {Height = GridLength.Star},
               new RowDefinition {Height = GridLength.Star},
               new RowDefinition {Height = GridLength.Star},
            },
                RowSpacing = 2,
                ColumnSpacing = 0
            };

            var name = new Label
            {
                Text = App.SessionState.Profile.FirstName + " " + App.SessionState.Profile.LastName,
                TextColor = IonColors.ChatEntryColor,
                FontSize = 10,
                HorizontalTextAlignment = TextAlignment.End,
                FontFamily = Device.OnPlatform<string>("Gesta-Regular", "GestaRegular.otf", null),
            };
            name.SetBinding(Label.TextProperty, nameof(Message.FromDisplayName));

            // Downloaded attachment images are cached for 48 hours (the TimeSpan is hours,
            // minutes, seconds).
            var img = new UriImageSource
                {
                    CachingEnabled = true,
                    CacheValidity = new TimeSpan(48, 0, 0)
                };


            // The image source's Uri comes from the message's ImageUrl.
            img.SetBinding(UriImageSource.UriProperty, new Binding(nameof(Message.ImageUrl)));
           
            var image = new Image();
            image.SetBinding(Image.SourceProperty, nameof(Message.Source));
            image.Source = img;
            // Bound visibility lets the image take no room when the message has no attachment.
            image.SetBinding(VisualElement.IsVisibleProperty, nameof(Message.HasAttachment));

            image.Aspect = Aspect.AspectFill;

            // Width and height use the same value, giving a square thumbnail that AspectFill crops
            // into; on a 400-unit-wide screen that is 140 by 140.
            image.HeightRequest = Device.OnPlatform<int>(GetSize(0.35f), GetSize(0.35f), 0);
            image.WidthRequest = Device.OnPlatform<int>(GetSize(0.35f), GetSize(0.35f), 0);

            

            var text = new Label
            {
                TextColor = Color.White,
                HorizontalTextAlignment = TextAlignment.End,
                HorizontalOptions = LayoutOptions.End,
                Margin = new Thickness(10, 7, 10, 7),
                FontFamily = Device.OnPlatform<string>("Gesta-Regular", "GestaRegular.otf", null),
            };
            text.SetBinding(Label.TextProperty, nameof(Message.Text));
            // Hidden when the message has no text, so an image-only bubble has no empty label
            // margin.
            text.SetBinding(VisualElement.IsVisibleProperty, nameof(Message.HasText));

            var time = new Label
            {
                TextColor = IonColors.ChatEntryColor,
                FontSize = 8,
                HorizontalTextAlignment = TextAlignment.End,
                FontFamily = Device.OnPlatform<string>("Gesta-Regular", "GestaRegular.otf", null),
            };
            time.SetBinding(Label.TextProperty, nameof(Message.CreatedTimeAgo));

            // Image is stacked above the text with no spacing inside the bubble.
            var content = new StackLayout
            {
                Children = {
                    image,
                    text,
                },
                Spacing = 0,
                HorizontalOptions = LayoutOptions.End
            };

            var frameTheme = new ContentFrame(new List<View> { content })
            {
                SetBackgroundColor = IonColors.ChatThemeBackgroundColor,
                Margin = 0,
                Padding = 0,
                HorizontalOptions = LayoutOptions.End
            };

            grid.Children.Add(name, 1, 0);
            grid.Children.Add(frameTheme, 1, 1);
            grid.Children.Add(time, 1, 2);

            // End alignment pushes the whole cell to the right edge, opposite to
            // IncomingTemplate's Start.
            grid.HorizontalOptions = LayoutOptions.End;
            View = grid;
        }

        /// <summary>
        /// Returns a fraction of App.ScreenSize.Width, truncated toward zero by the int cast; for
        /// example 375 times 0.35 is 131.25, giving 131.
        /// </summary>
        private int GetSize(double percent)
        {
            return (int)(App.ScreenSize.Width * percent);
        }
    }


    /// <summary>
    /// Chooses the cell type for each item in the chat list.
    /// </summary>
    public class TemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// Created once and reused for every item; each DataTemplate built from a type creates a
        /// fresh cell of that type when used.
        /// </summary>
        private readonly DataTemplate IncomingDataTemplate;
        private readonly DataTemplate OutgoingDataTemplate;
        private readonly DataTemplate OfflineDataTemplate;
        



        public TemplateSelector()
        {
            IncomingDataTemplate = new DataTemplate(typeof(IncomingTemplate));
            OutgoingDataTemplate = new DataTemplate(typeof(OutgoingTemplate));
            OfflineDataTemplate = new DataTemplate(typeof(OfflineTemplate));
        }

        protected override DataTemplate OnSelectTemplate (object item, BindableObject container)
        {
            // Items that are not Message instances yield null rather than a template.
            var messageVm = item as Message;

            if (messageVm == null)
            {
                return null;
            }

            // Offline is checked first, so an offline message gets OfflineTemplate even when it is
            // incoming or outgoing.
            if (messageVm.IsOffline)
            {
                return OfflineDataTemplate;
            }

            // Any message not flagged incoming is treated as outgoing.
            return !messageVm.IsIncoming ? OutgoingDataTemplate : IncomingDataTemplate;
        }
    }
}

/*
 * Builds the order row entirely in code and sets it as the cell's View. The row has a picture on
 * the left and a column with the description, the facility, a status badge, the creation time, a
 * hidden id and a phone note, with an arrow on the right. All the parts are created first, nested
 * into StackLayouts and placed in a Grid. Only after that are bindings and visibility applied, and
 * this later step overrides several of the starting values given in the initializers. Status text,
 * color and badge background come from the bound item.
 */
using Xamarin.Forms;
using beldeLin.Styles;
using beldeLin.Languages;

namespace beldeLin.Controls
{
	public class OrdersCell : ViewCell
	{
		/// <summary>
		/// These are keys handed to Internationalization.Translate, not display text, and the
		/// translated strings become the text of accesorylabel and PhoneNoLabel.
		/// </summary>
		public const string New 						= "New";
		public const string SupplyOrdersPhoneNoText		= "SupplyOrdersPhoneNoText";

		/// <summary>
		/// The image parts come in pairs: image with imageOff and accesory with accesoryOff. The
		/// constructor ends with only the first of each pair visible.
		/// </summary>
		public CustomCachedImage image;
		public CustomCachedImage imageOff;
		public CustomCachedImage accesory;
		public CustomCachedImage accesoryOff;
		public CustomCachedImage statusImage;

		public Label accesorylabel;
		public Label label1;
		public Label label2;
		public Label label3;
		public Label label4;
		public Label labelEntityId;
		public Label statusLabel;
		public Label PhoneNoLabel;

		public Grid myContent;

		public Frame	statusFrame;

		public OrdersCell()
		{
			var imageTypeStyle	= CellImageTypeStyle.CellImageStyle;
			var viewStyle		= CellTypeViewStyle.CellViewStyle;

			// image starts hidden and imageOff starts visible, but the binding section at the end
			// reverses this.
			image = new CustomCachedImage(0,0)
			{
				Source = "Connect.png",
				CStyle = IonStyles.GetCellImageTypeStyle(imageTypeStyle),
				VerticalOptions = LayoutOptions.End,
				HorizontalOptions = LayoutOptions.Center,
				Padding = new Thickness(0, 0, 0, 5),
				IsVisible = false
			};

			imageOff = new CustomCachedImage(0,0)
			{
				Source = "Connect.png",
				CStyle = IonStyles.GetCellImageTypeStyle(imageTypeStyle),
				VerticalOptions = LayoutOptions.End,
				HorizontalOptions = LayoutOptions.Center,
				Padding = new Thickness(0, 0, 0, 5)
			};

			// The Source given here is replaced by AccesoryCellArrowOnOrders.png later in the
			// constructor.
			accesory = new CustomCachedImage(0,0)
			{
				Source					= "AccesoryCellArrowOff.png",

				CStyle					= IonStyles.CellImageTypeStyles.CellAccesoryStyle,
				VerticalOptions			= LayoutOptions.Center,
				IsVisible = false
			};

			accesoryOff = new CustomCachedImage(0,0)
			{
				Source					= "AccesoryCellArrowOff.png",
				CStyle					= IonStyles.CellImageTypeStyles.CellAccesoryStyle,
				VerticalOptions			= LayoutOptions.Center,
			};

			accesorylabel = new Label
			{
				Text					= Internationalization.Translate(New),
				Style					= IonStyles.CellAccesoryLabelBigStyle,
				VerticalOptions			= LayoutOptions.Center,
				IsVisible				= false
			};

			label1 = new Label
			{
				Text                    = "Label 1",
				Style                   = IonStyles.CellLabelBigStyle,
				HorizontalOptions       = LayoutOptions.StartAndExpand
			};

			label2 = new Label
			{
				Text                    = "Label 2",
				Style                   = IonStyles.CellLabelMediumStyle
			};
			label3 = new Label
			{
				Text                    = "Label 3",
				Style                   = IonStyles.CellLabelSmallStyle
			};

			label4 = new Label
			{
				Text					= "Order Status: ",
				Style                   = IonStyles.CellLabelSmallStyle,
				HorizontalOptions		= LayoutOptions.Start
			};

			// statusFrame wraps label4 as a colored badge, and the pending-status background set
			// here is replaced by the value bound to BackgroundColor below.
			statusFrame = new Frame ();
			statusFrame.CornerRadius = 4;
			statusFrame.HasShadow = false;
			statusFrame.Padding = new Thickness (3, 3, 3, 3);
			statusFrame.Content = label4;
			statusFrame.BackgroundColor = IonColors.OrderSupplyPendingStatusBackgroundColor;
			statusFrame.HorizontalOptions = LayoutOptions.Start;

			statusImage = new CustomCachedImage(0,0)
			{
				Source = "OrderDelayed.png",
				CStyle = IonStyles.CellImageTypeStyles.CellAccesoryStyle,
				HeightRequest = 10,
				WidthRequest = 10,
				VerticalOptions = LayoutOptions.Center
			};

			statusLabel = new Label
			{
				Text                    = "Order Delayed",
				Style                   = IonStyles.CellLabelSmallStyle,
			};

			PhoneNoLabel = new Label
			{
				Text                    = Internationalization.Translate(SupplyOrdersPhoneNoText),
				Style                   = IonStyles.CellLabelSmallStyle,
				IsVisible				= false,
				TextColor				= IonColors.OrdersThemeBackgroundColor,
				FontFamily				= Device.RuntimePlatform == "iOS" ? "Gesta-Medium" : "GestaMedium.otf"
            };

			// labelStack starts hidden and nothing in this constructor changes that, so
			// statusImage and statusLabel take part in the layout without being shown.
			StackLayout labelStack = new StackLayout
			{
				Children				= 
				{
					statusImage,
					statusLabel
				},
				Orientation             = StackOrientation.Horizontal,
				HorizontalOptions       = LayoutOptions.EndAndExpand,
				VerticalOptions         = LayoutOptions.Center,
				IsVisible				= false
			};

			StackLayout stacklabel1 = new StackLayout
			{
				Children				=
				{
					label1,
					labelStack
				},
				Orientation             = StackOrientation.Horizontal,
				HorizontalOptions		= LayoutOptions.FillAndExpand,
				Padding					= new Thickness(0, 0, 0 ,0),
				VerticalOptions			= LayoutOptions.Start
			};


			// The IsVisible = true here is overridden at the end of the constructor.
			labelEntityId = new Label
			{
				Text = "Label Entity Id",
				Style					= IonStyles.CellLabelSmallStyle,
				IsVisible = true
			};

			StackLayout stackAccesory = new StackLayout
			{
				Style					= IonStyles.GetCellTypeViewStyle(viewStyle),
				Children				=
				{
					accesorylabel,
					accesory,
					accesoryOff
				},
				HorizontalOptions		= LayoutOptions.End,
				VerticalOptions			= LayoutOptions.Center,
				Padding					= new Thickness(0, 0, 0 ,0),
			};

			// In the row, image and imageOff sit on the left, followed by a column that holds
			// stacklabel1 above a row pairing the detail lines with stackAccesory.
			StackLayout stack = new StackLayout
			{
				Style					= IonStyles.GetCellTypeViewStyle(viewStyle),
				Orientation             = StackOrientation.Horizontal,
				Padding					= new Thickness(8,8,8,8),
				Children		=
				{
					image,
					imageOff,
					new StackLayout
					{
						Orientation = StackOrientation.Vertical,
						HorizontalOptions = LayoutOptions.FillAndExpand,
						Spacing = 2,
						Children =
						{
							stacklabel1,
							new StackLayout
							{
							
								Orientation             		= StackOrientation.Horizontal,
								VerticalOptions				= LayoutOptions.CenterAndExpand,
                                HorizontalOptions				= LayoutOptions.FillAndExpand,
                                Padding                         = new Thickness(0,0,0,0),
								Spacing                         = 0,
								BackgroundColor					= Color.Transparent,
								Children =
								{
									new StackLayout
									{
										// The detail lines stack vertically with 2 units between
										// them, and this column expands so that stackAccesory is
										// pushed to the right edge.
										Orientation             = StackOrientation.Vertical,
										VerticalOptions         = LayoutOptions.CenterAndExpand,
										HorizontalOptions		= LayoutOptions.FillAndExpand,
										Padding					= new Thickness(0.0),
										Spacing                 = 2,
										BackgroundColor			= Color.Transparent,
										Children =
										{
											label2,
											statusFrame,
											label3,
											labelEntityId,
											PhoneNoLabel
										}
									},
									stackAccesory
								}	
							}
						}
					}
				}
			};

			// The grid defines no rows or columns and holds only stack, and it becomes the cell's
			// View.
			myContent = new Grid
			{
				VerticalOptions			= LayoutOptions.Center,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Padding					= 0,
				Margin					= 0,
				ColumnSpacing = 0,
				RowSpacing = 0,
				BackgroundColor = Color.Transparent
			};
			myContent.Children.Add(stack);
			View = myContent;

			// Only image gets an EntityType-driven source, and only on iOS and Android, where the
			// binding targets different inner elements.
			if (Device.OS == TargetPlatform.iOS)
			{
				image.image.SetBinding(Image.SourceProperty, new Binding("EntityType", BindingMode.OneWay, new CellImageConverter(true)));
			}

			if (Device.OS == TargetPlatform.Android)
			{
				image.cimage.SetBinding(FFImageLoading.Forms.CachedImage.SourceProperty, new Binding("EntityType", BindingMode.OneWay, new CellImageConverter(true)));
			}

			// Visibility is set directly here rather than bound to OpenIndicator, so every order
			// row shows the on image.
			image.IsVisible = true;
			imageOff.IsVisible = false;

			label1.SetBinding(Label.TextProperty, "Description");
			label2.SetBinding(Label.TextProperty, "FacilityName");
			label3.SetBinding(Label.TextProperty, "CreatedOn");
			label4.SetBinding(Label.TextProperty, "StatusName");

			// Text color and badge background are bound to the item, so each status can carry its
			// own colors.
			label4.SetBinding(Label.TextColorProperty,"TextColor");
			statusFrame.SetBinding(Frame.BackgroundColorProperty,"BackgroundColor");
			// The phone note shows only when the item's Display3MPhoneNo is true.
			PhoneNoLabel.SetBinding(Label.IsVisibleProperty, "Display3MPhoneNo");

			// This replaces the arrow from the initializer, and accessory visibility is fixed here
			// instead of being bound.
			accesory.Source = "AccesoryCellArrowOnOrders.png";
			statusImage.Source = "OrderDelayed.png";
			accesory.IsVisible = true;
			accesoryOff.IsVisible = false;

			// Not visible, but bound to pass the id information to Open Method
			labelEntityId.SetBinding(Label.TextProperty, "EntityId");
			labelEntityId.IsVisible = false;
		}
	}
}

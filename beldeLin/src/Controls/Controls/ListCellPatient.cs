/*
 * Builds Xamarin.Forms list rows for patients, plus a small message popup. ListCellPatient builds
 * a fixed view tree: an icon and five stacked labels on the left, an "assessment due" label and an
 * arrow on the right, and a thin grey divider underneath. PatientCell configures that base cell
 * for one list item. It binds the labels and images to the item's properties, picking the inner
 * image control by platform, and publishes a MessagingCenter message when the approval icon is
 * tapped. PopUpOkAlertWithoutTitle shows a message above a themed OK button and sets the shared
 * AppSettings.OKAlertDismissed flag when it is closed.
 */
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using beldeLin.Languages;
using System;
using beldeLin.Styles;

namespace beldeLin.Controls.Controls
{
    /// <summary>
    /// Base row layout; its controls are public fields so that subclasses such as PatientCell can
    /// bind them after this constructor has built the tree.
    /// </summary>
    public class ListCellPatient : ViewCell
    {
        /// <summary>
        /// Translation key for the "new" accessory label, passed to Internationalization.Translate
        /// rather than shown as is.
        /// </summary>
        public const string New = "New";
        public CustomCachedImage 
                         image, imageOff,
                         approvedUserRef,
                         accesory, accesoryOff;
        public Label
                     accesorylabel;
        public Label label1, label2, label3, label4, label5, labelEntityId;
        public BoxView boxview;
        public Grid myContent;
        public Label assessmentDueLbl;
        /// <summary>
        /// imageStyle sets the style of the two left-hand patient images, and viewStyle sets the
        /// style of the outer label stack.
        /// </summary>
        public ListCellPatient(CellImageTypeStyle imageStyle,CellTypeViewStyle viewStyle) 
        {
            // Two units high and stretched across the row, so it draws as the divider under each
            // row once it is added below myContent.
            boxview = new BoxView() 
            {
                HeightRequest = 2,
                BackgroundColor = Color.FromHex("E6EBED"),
                HorizontalOptions = LayoutOptions.FillAndExpand,
            };

            //patient Image
            image = new CustomCachedImage(0, 0)
            {
                Source = "PatientInvertedCellOff.png",
                CStyle=IonStyles.GetCellImageTypeStyle(imageStyle),
                VerticalOptions = LayoutOptions.Center,
                IsVisible = false
            };
            //Patient Image
            imageOff = new CustomCachedImage(0, 0)
            
            {
                Source  = "Connect.png",
                            
                CStyle = IonStyles.GetCellImageTypeStyle(imageStyle),
                VerticalOptions = LayoutOptions.Center,
            };

            // Starts hidden; PatientCell later binds its source and visibility, and its
            // AutomationId lets UI tests find it.
            approvedUserRef = new CustomCachedImage(0, 0) 
            {
                Source = "AccesoryCellArrowOff.png",
                
                CStyle = IonStyles.CellImageTypeStyles.CellAccesoryStyle,
                                
                VerticalOptions = LayoutOptions.Center,
                IsVisible = false,
                AutomationId = "ApprovedUserRefImage"
            };

            // Hidden by default and shown by subclasses; it sits in the right-hand column beside
            // assessmentDueLbl.
            accesory = new CustomCachedImage(0, 0)
            {
	            Source = "AccesoryCellArrowOff.png",
                CStyle = IonStyles.CellImageTypeStyles.CellAccesoryStyle,
                VerticalOptions = LayoutOptions.Center,
                IsVisible = false
            };
            // Built with the same arrow image and style as accesory, and it stays visible unless a
            // subclass hides it.
            accesoryOff = new CustomCachedImage(0, 0)
            {
                Source = "AccesoryCellArrowOff.png",
                CStyle = IonStyles.CellImageTypeStyles.CellAccesoryStyle,
                VerticalOptions = LayoutOptions.Center,
            };

            //Label New accesory
            accesorylabel = new Label() 
            {
                Text = Internationalization.Translate(ListCellPatient.New),
                                
                Style = IonStyles.CellAccesoryLabelBigStyle,
                VerticalOptions = LayoutOptions.Center,                
                IsVisible = false
            };

            //Now for the first label.
            label1 = new Label() 
            {
                Text = "Label 1" ,                
                            
                Style = IonStyles.CellLabelBigStyleBold, FontSize=13,
                AutomationId = "Label1"                
            };

            //Now for the second label.
            label2 = new Label() 
            {
                Text = "Label 2" ,
                            
                Style = IonStyles.CellLabelMediumStyleBold,FontSize=12,
                AutomationId = "Label2",                

            };

            //Now for the third label.
            label3 = new Label() 
            {
                Text = "Label 3",                
                            
                Style = IonStyles.CellLabelMediumStyle,
                AutomationId = "Label3",
            };
            //Now for the 4th label.
            label4 = new Label() 
            {
                Text = "Label 4",                
                            
                Style = IonStyles.CellLabelMediumStyle,
                AutomationId = "Label4"
            };

            //Now for the 5th label.
            label5 = new Label() 
            {
                Text = "Label 5",                
                
                Style= IonStyles.CellLabelSmallStyle,
                AutomationId = "Label5"
            };
            // Kept in the label stack but hidden, so the entity id is present in the row without
            // being shown.
            labelEntityId = new Label
            {
                Text = "Label Entity Id",
                Style = IonStyles.CellLabelSmallStyle,
                IsVisible = false
            };

            // Hidden by default; PatientCell makes it visible through the IsAssessmentDue binding.
            assessmentDueLbl = new Label
            {
                Text = "ASSESSMENT DUE",
                FontSize = 12,
                FontAttributes = FontAttributes.Bold,
                TextColor = IonColors.ManageOutcomesThemeBackgroundColor,
                IsVisible = false,
                Margin = new Thickness(0,3,0,0)

            };

            // Left block of the row: imageOff followed by an inner vertical stack with zero
            // spacing, so the labels sit tight against each other.
            var labelstack = new StackLayout() 
            {
                Style = IonStyles.GetCellTypeViewStyle(viewStyle),
                           
                Children = {
                    imageOff,
	                new StackLayout() 
	                {
                        VerticalOptions = LayoutOptions.CenterAndExpand,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        Padding = new Thickness(5),
                        Spacing = 0,
                        BackgroundColor=Color.Transparent,
                        Children = { label1, label2, label3, label4, label5,labelEntityId },
	
                    }
	            }
            };

            //Next Image
            var accesoryGrid = new StackLayout()
            {
                VerticalOptions = LayoutOptions.Center,
                Padding = new Thickness(0,0,5,0),
                Orientation = StackOrientation.Horizontal,
                Children = {
                    assessmentDueLbl,
                    accesory
                }
            };

            //Now the final grid that holds everything       
            myContent = new Grid() 
            {

                VerticalOptions = LayoutOptions.Center,
				HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = 0,Margin=0,
                ColumnSpacing=0,  BackgroundColor=Color.Transparent,
				ColumnDefinitions = {
				    new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star)},
					new ColumnDefinition { Width = GridLength.Auto }
                },

                Children = {
                    labelstack,
                    { accesoryGrid, 1, 0 },
                }
            };

            //We want a grey line at the bottom of each row                 
            View = new StackLayout()
            {
                                        
                HorizontalOptions= LayoutOptions.FillAndExpand,
               VerticalOptions=LayoutOptions.FillAndExpand,
                Children = {
                    myContent,
                    boxview,
                }

			};
            
        }
    }

    /// <summary>
    /// Patient row whose labels, images and indicators all follow the bound list item through its
    /// BindingContext.
    /// </summary>
    public class PatientCell: ListCellPatient
    {
        

       public PatientCell():base(CellImageTypeStyle.CellImageStyle,CellTypeViewStyle.CellViewStyle) 
       {

            // On iOS the source is bound on the inner image control. On Android it is bound on the
            // FFImageLoading CachedImage (cimage). Other platforms get no source binding.
            if (Device.OS == TargetPlatform.iOS)
            {
                 image.image.SetBinding(Image.SourceProperty, new Binding("EntityType", BindingMode.OneWay, new CellImageConverter(true)));
            }
            if (Device.OS == TargetPlatform.Android)
            {
                image.cimage.SetBinding(FFImageLoading.Forms.CachedImage.SourceProperty, new Binding("EntityType", BindingMode.OneWay, new CellImageConverter(true)));
            }
            // image and imageOff bind visibility to OpenIndicator with opposite values: image
            // follows it directly and imageOff follows its negation.
            image.SetBinding(VisualElement.IsVisibleProperty, new Binding("OpenIndicator"));

            if (Device.OS == TargetPlatform.iOS)
            {
                imageOff.image.SetBinding(Image.SourceProperty, new Binding("EntityType", BindingMode.OneWay, new CellImageConverter(false)));
            } if (Device.OS == TargetPlatform.Android)
            {
                imageOff.cimage.SetBinding(FFImageLoading.Forms.CachedImage.SourceProperty, new Binding("EntityType", BindingMode.OneWay, new CellImageConverter(false)));
            }
            // NegateBooleanConverter inverts the value, so imageOff is visible when OpenIndicator
            // is false.
            imageOff.SetBinding(VisualElement.IsVisibleProperty, new Binding("OpenIndicator", BindingMode.OneWay, new NegateBooleanConverter()));

            if (Device.OS == TargetPlatform.iOS)
            {
                // The approval icon takes its source from ApprovalStatusIcon, not EntityType,
                // using the same platform split as above.
                approvedUserRef.image.SetBinding(Image.SourceProperty, new Binding("ApprovalStatusIcon", BindingMode.OneWay, new CellImageConverter(false)));
            }
            if (Device.OS == TargetPlatform.Android)
            {
                approvedUserRef.cimage.SetBinding(FFImageLoading.Forms.CachedImage.SourceProperty, new Binding("ApprovalStatusIcon", BindingMode.OneWay, new CellImageConverter(false)));
            }
            approvedUserRef.SetBinding(VisualElement.IsVisibleProperty, new Binding("OpenIndicator", BindingMode.OneWay, new NegateBooleanConverter()));

            // One tap is enough; the handler publishes the tapped image's file name for whichever
            // page subscribes.
            var imageTapped = new TapGestureRecognizer();
            imageTapped.NumberOfTapsRequired = 1;
            imageTapped.Tapped += (sender, e) =>
            {
                try
                {
                    CustomCachedImage image = (CustomCachedImage)sender;
                    // Reads the text after the first ':' and drops one leading character. For
                    // example, a source whose text is "File: x.png" splits into "File" and "
                    // x.png", and Remove(0, 1) gives "x.png". Anything after a second colon is
                    // lost.
                    var imageTappedSource = image.image.Source.ToString().Split(':')[1].Remove(0, 1);

                    // Subscribers must use the same sender type (PatientCell), argument type
                    // (string) and key "SolreVexHomePage", or they will not receive this message.
                    MessagingCenter.Send<PatientCell, string>(this, "SolreVexHomePage", imageTappedSource);
                }
                catch (Exception ex)
                {
                    // If the source is missing or has no ':', the cast, Split index or Remove
                    // throws here, and no message is sent.
                    string exMessage = ex.Message + "\n" + ex.StackTrace;
                }

            };
            // The recognizer is attached only to approvedUserRef, so taps on the labels or arrow
            // do not publish the message.
            approvedUserRef.GestureRecognizers.Add(imageTapped);

            // White background for the whole row, drawn behind the transparent content grid.
            View.BackgroundColor = Color.White;


            // Replaces the base grid's Center option so the content fills the row height.
            myContent.VerticalOptions= LayoutOptions.FillAndExpand;
            //This maps the names from the class we want to the cell control. So for example, the Tranlsated field is what 
            //name we are going to map to the actual cell. 
            label1.SetBinding(Label.TextProperty, "PatientName");
            // Each string path resolves against the row's BindingContext, so the list item needs
            // properties with exactly these names. A misspelled name leaves the label unchanged
            // and throws no error.
            label2.SetBinding(Label.TextProperty, "PatientDOB");
            label3.SetBinding(Label.TextProperty, "RentalOrderNumber");
            label4.SetBinding(Label.TextProperty, "StatusName");
            label5.SetBinding(Label.TextProperty, "CreatedOnDate");

            // IsAssessmentDue must be a bool, because it drives visibility directly.
            assessmentDueLbl.SetBinding(Label.IsVisibleProperty, "IsAssessmentDue" );
            imageOff.Source = "PatientInvertedCellOff.png";
            accesory.Source = "AccesoryCellArrowOff.png";
            // Set after the bindings: the arrow is shown and accesoryOff is hidden in every
            // patient row.
            approvedUserRef.IsVisible = true;
            accesory.IsVisible = true;
            accesoryOff.IsVisible = false;

        }
    }

	/// <summary>
	/// A popup without a title: it holds the message and one button in a white frame, and it relies
	/// on PopupBase for layout selection and navigation.
	/// </summary>
	public class PopUpOkAlertWithoutTitle : PopupBase
	{
		/// <summary>
		/// lblTitle is declared but never assigned in this class.
		/// </summary>
		Header lblTitle;
		Header lblMessage;
		Button btnOK;
        /// <summary>
        /// ThemeColor colors the button. OKButtonString is a translation key, so the button shows
        /// Internationalization.Translate("OK") by default.
        /// </summary>
        public PopUpOkAlertWithoutTitle(string strMessage, Color ThemeColor, string OKButtonString = "OK")
        {
            // SetPhoneLayout places lblMessage and btnOK, so both are created before Setlayout()
            // is called below.
            lblMessage = new Header(strMessage, true, LabelTypeStyle.MessagePopupUpStyle, LabelTypeViewStyle.InfoViewStyle)
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.Center
            };
            btnOK = new Button()
            {
                StyleId = OK, AutomationId = OK,
                Text = Internationalization.Translate(OKButtonString),                 
                                            Style = IonStyles.ButtonTypeStyles.ColoredButtonStyle,
                BackgroundColor = ThemeColor, HeightRequest = 45,
            };


            Setlayout();
			btnOK.Clicked += OnOKClicked;
		}
		/// <summary>
		/// Adds nothing of its own; in this class the message frame is built only in
		/// SetPhoneLayout.
		/// </summary>
		public override void SetTabletLayout()
		{
			base.SetTabletLayout();
		}
		public override void SetPhoneLayout()
		{
			base.SetPhoneLayout();
			// Message, a 10-unit spacer, then the button, with a 10-unit top margin and no spacing
			// between the three.
			StackLayout lblMessageStack = new StackLayout
			{
                HorizontalOptions = LayoutOptions.Center, VerticalOptions = LayoutOptions.Center,
                BackgroundColor = Color.Transparent,Spacing=0, Padding = 0,Margin=new Thickness(0,10,0,0),
                Children = { lblMessage, new ContentView{ HeightRequest = 10 }, btnOK}
			};

			// Horizontal margins of 30 keep the frame clear of the screen edges, and
			// IsClippedToBounds keeps the contents inside its shape.
			Frame frame = new Frame
            {
                HorizontalOptions = LayoutOptions.Center,VerticalOptions=LayoutOptions.Center,
                HasShadow=false,IsClippedToBounds=true,
                Margin = new Thickness(30, 0, 30, 0), Padding = new Thickness(0, 0, 0, 0),
                BackgroundColor = Color.White,
                Content = lblMessageStack,
				
			};
			Content = frame;
		}

		/// <summary>
		/// async void, because it is an event handler. The flag is set only after PopPopupAsync
		/// completes.
		/// </summary>
		public async void OnOKClicked(object sender, EventArgs e)
		{
            await Rg.Plugins.Popup.Extensions.NavigationExtension.PopPopupAsync(this.Navigation);
            Utilities.AppSettings.AppSettings.OKAlertDismissed = true;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
             // Also set here, so the flag becomes true however the popup closes, not only through
             // OK. Setting it a second time after OK has no further effect.
             Utilities.AppSettings.AppSettings.OKAlertDismissed = true;
        }
    }
}

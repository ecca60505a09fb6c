/*
 * Shows a read-only summary of one connect information request from the session state: requester
 * details, the products and follow-ups that were ticked, and notes. The constructor builds the
 * controls and ties the visibility of each group to a matching header or field. It then calls
 * Setlayout and Populate. SetPhoneLayout stacks the controls in a scroll view. Populate fills the
 * values and hides any section that has nothing to show, and the bindings carry that hiding to the
 * linked views.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using beldeLin.Controls;
using beldeLin.Controls.iOnHealingDataEntities;
using beldeLin.Languages;
using beldeLin.Styles;
using beldeLin.Utilities.AppSettings;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace belroRel
{
    public class ConnectOverviewPage : iOnHEALINGBasePage
    {
        /// <summary>
        /// These are resource keys, not display text. The title and back title are looked up
        /// through Internationalization.Translate here, and the others are passed to the header and
        /// field controls.
        /// </summary>
        private const string ConnectOverviewTitle = "ConnectOverviewTitle";
        private const string ConnectOverviewBackTitle = "ConnectOverviewBackTitle";
        private const string ConnectOverviewHeader = "ConnectOverviewHeader";
        private const string ConnectOverviewRequestorHeader = "ConnectOverviewRequestorHeader";
        private const string ConnectOverviewRequestorName = "ConnectOverviewRequestorName";
        private const string ConnectOverviewRequestorFacilityName = "ConnectOverviewRequestorFacilityName";
        private const string ConnectOverviewRequestorPhoneNumber = "ConnectOverviewRequestorPhoneNumber";
        private const string ConnectOverviewRequestorEmail = "ConnectOverviewRequestorEmail";
        private const string ConnectOverviewProductsHeader = "ConnectOverviewProductsHeader";
        private const string ConnectOverviewVACTherapy = "ConnectOverviewVACTherapy";
        private const string ConnectOverviewDermalReplacement = "ConnectOverviewDermalReplacement";
        private const string ConnectOverviewAdvancedDressing = "ConnectOverviewAdvancedDressing";
        private const string ConnectOverviewFollowUpHeader = "ConnectOverviewFollowUpHeader";
        private const string ConnectOverviewNotes = "ConnectOverviewNotes";

        private InfoHeader iHeader;

        private Header RequestorHeader;
        private FieldView RequestorName;
        private FieldView RequestorFacilityName;
        private FieldView RequestorPhoneNumber;
        private FieldView RequestorEmail;

        private Header ProductsHeader;
        private ContentFrame ProductsFrame;
        private FieldViewGroup Products;

        private Header FollowUpHeader;
        private ContentFrame FollowUpsFrame;
        private FieldViewGroup FollowUps;

        private Header NotesHeader;
        private ContentFrame NotesFrame;
        private FieldView Notes;

        /// <summary>
        /// The id of the request being shown. Populate compares it as a string with
        /// InformationRequestID, so 42 matches "42".
        /// </summary>
        private int ConnectId;

        public ConnectOverviewPage(int connectId)
        {
            ThemeColor = IonColors.ConnectThemeBackgroundColor;
            Title = Internationalization.Translate(ConnectOverviewTitle);
            NavigationPage.SetBackButtonTitle(this, Internationalization.Translate(ConnectOverviewBackTitle));
            ConnectId = connectId;

            // Page Header
            iHeader = new InfoHeader(ConnectOverviewHeader, "InformationHelp.png");

            // Requestor Header
            RequestorHeader = new Header(ConnectOverviewRequestorHeader, true, LabelTypeStyle.Semibold, LabelTypeViewStyle.Primary);
            RequestorName = new FieldView(ConnectOverviewRequestorName, false)
            {
                HiddenTopSeparator = true,
            };
            RequestorFacilityName = new FieldView(ConnectOverviewRequestorFacilityName, false);
            RequestorPhoneNumber = new FieldView(ConnectOverviewRequestorPhoneNumber, false);
            RequestorEmail = new FieldView(ConnectOverviewRequestorEmail, false);

            ProductsHeader = new Header(ConnectOverviewProductsHeader, true, LabelTypeStyle.Semibold, LabelTypeViewStyle.Primary);
            Products = new FieldViewGroup()
            {
                HiddenTopSeparator = true
            };
            // Binds the group's IsVisible to the header's IsVisible, one way. Setting
            // ProductsHeader.IsVisible in Populate then shows or hides the option list as well, so
            // the code never sets it directly.
            Products.BindingContext = ProductsHeader;
            Products.SetBinding(IsVisibleProperty, new Binding(IsVisibleProperty.PropertyName, BindingMode.OneWay));

            FollowUpHeader = new Header(ConnectOverviewFollowUpHeader, true, LabelTypeStyle.Semibold, LabelTypeViewStyle.Primary);
            FollowUps = new FieldViewGroup()
            {
                HiddenTopSeparator = true
            };
            // Uses the same header-driven binding as Products, so an empty follow-up list hides
            // both the header and its options.
            FollowUps.BindingContext = FollowUpHeader;
            FollowUps.SetBinding(IsVisibleProperty, new Binding(IsVisibleProperty.PropertyName, BindingMode.OneWay));

            // The same ConnectOverviewNotes key serves as both the header caption and the field
            // key. The field's own caption is hidden, so the text appears once.
            NotesHeader = new Header(ConnectOverviewNotes, true, LabelTypeStyle.Semibold, LabelTypeViewStyle.Primary);
            Notes = new FieldView(ConnectOverviewNotes, false)
            {
                HiddenTopSeparator = true,
                HiddenCaption = true
            };
            // The direction is the reverse of Products and FollowUps: the header follows the Notes
            // field. Populate only sets Notes.IsVisible and the header copies it.
            NotesHeader.BindingContext = Notes;
            NotesHeader.SetBinding(IsVisibleProperty, new Binding(IsVisibleProperty.PropertyName, BindingMode.OneWay));

            //// Connect Layout
            Setlayout();
            
            //// Set value
            Populate();
        }

        public override void SetTabletLayout()
        {
            base.SetTabletLayout();
        }

        public override void SetPhoneLayout()
        {
            base.SetPhoneLayout();

            // Each frame gets the same binding source as the content it wraps. The header, its
            // frame and the group then appear and disappear together, leaving no empty boxes.
            ProductsFrame = new ContentFrame(new List<View>
            {
                Products
            });
            ProductsFrame.BindingContext = ProductsHeader;
            ProductsFrame.SetBinding(IsVisibleProperty, new Binding(IsVisibleProperty.PropertyName, BindingMode.OneWay));

            FollowUpsFrame = new ContentFrame(new List<View>
            {
                FollowUps
            });
            FollowUpsFrame.BindingContext = FollowUpHeader;
            FollowUpsFrame.SetBinding(IsVisibleProperty, new Binding(IsVisibleProperty.PropertyName, BindingMode.OneWay));

            NotesFrame = new ContentFrame(new List<View>()
            {
                Notes
            });
            NotesFrame.BindingContext = Notes;
            NotesFrame.SetBinding(IsVisibleProperty, new Binding(IsVisibleProperty.PropertyName, BindingMode.OneWay));

            StackLayout phone = new StackLayout()
            {
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Spacing = 0,
                Padding = 0,
                Children =
                {
                    new ContentView()
                    {
                        HeightRequest = 10
                    },
                    new ContentVerticalStartLayout(new List<View>
                    {
                        new ContentFrame(new List<View>
                        {
                            iHeader
                        })
                        {
                            // Only the info header frame is tinted with the page's theme colour.
                            // The other frames keep their default background.
                            SetBackgroundColor = ThemeColor
                        },
                        RequestorHeader,
                        new ContentFrame(new List<View>
                        {
                            RequestorName,
                            RequestorPhoneNumber,
                            RequestorEmail,
                            RequestorFacilityName
                        }),
                        ProductsHeader,
                        ProductsFrame,
                        FollowUpHeader,
                        FollowUpsFrame
                    }),
                    NotesHeader,
                    NotesFrame,
                    new ContentView() {  HeightRequest = 30}
                }
            };

            scrollView = new CustomScrollView
            {
                Content = phone
            };

            // The page content is replaced by the scroll view, so everything above scrolls as one
            // column.
            Content = scrollView;
        }

        public async void Populate()
        {
            // First throws InvalidOperationException when no request in the session has this id.
            // Nothing here catches it, so the id must refer to a loaded request.
            InformationRequest ir = App.SessionState.InformationRequests.InformationRequest.First(c => c.InformationRequestID == ConnectId.ToString());
            // The name and licence type are joined with a comma, giving for example "Name, RN". If
            // the licence type is null the result ends in ", ".
            RequestorName.Value = ir.RequesterDisplayName + ", " + ir.LicenseTypeName;
            RequestorFacilityName.Value = ir.CompanyName;
            RequestorPhoneNumber.Value = ir.ProviderPhoneNo;
            RequestorEmail.Value = ir.EmailAddress;

            Notes.Value = ir.Notes;

            List<PickerOption> prodOptions = new List<PickerOption>();
            List<PickerOption> followUpOptions = new List<PickerOption>();

            // Four passes over the same responses keep the list grouped by prefix: VAC options
            // first, then advanced dressing, then services, all going into products; follow-up
            // options go to their own list. A response counts only when its value is exactly "1".
            // The question text is used as both the description and the value. For example,
            // VACOption1="1", FollowUpOption2="0" and AdvancedDressingOption3="1" give two
            // products and no follow-ups.
            try
            {
                foreach (var qr in ir.Responses.Response)
                {
                    if (qr.Response == "1" && qr.QuestionCode.StartsWith("VACOption"))
                    {
                        prodOptions.Add(new PickerOption() { Description = qr.QuestionText, Value = qr.QuestionText });
                    }
                }

                foreach (var qr in ir.Responses.Response)
                {
                    if (qr.Response == "1" && qr.QuestionCode.StartsWith("AdvancedDressingOption"))
                    {
                        prodOptions.Add(new PickerOption() { Description = qr.QuestionText, Value = qr.QuestionText });
                    }
                }

                foreach (var qr in ir.Responses.Response)
                {
                    if (qr.Response == "1" && qr.QuestionCode.StartsWith("ServicesOption"))
                    {
                        prodOptions.Add(new PickerOption() { Description = qr.QuestionText, Value = qr.QuestionText });
                    }
                }

                foreach (var qr in ir.Responses.Response)
                {
                    if (qr.Response == "1" && qr.QuestionCode.StartsWith("FollowUpOption"))
                    {
                        followUpOptions.Add(new PickerOption() { Description = qr.QuestionText, Value = qr.QuestionText });
                    }
                }
            }
            catch { }

            // The header is hidden first and only re-shown when there are options. Through the
            // bindings this also hides Products and ProductsFrame when the list is empty.
            ProductsHeader.IsVisible = false;
            if (prodOptions.Count > 0)
            {
                ProductsHeader.IsVisible = true;
                Products.SetOptions(prodOptions, false);
            }

            // This follows the same pattern as products. With no ticked follow-up option, the
            // header, the group and the frame are all hidden.
            FollowUpHeader.IsVisible = false;
            if (followUpOptions.Count > 0)
            {
                FollowUpHeader.IsVisible = true;
                FollowUps.SetOptions(followUpOptions, false);
            }

            // Only null hides the notes section. An empty string leaves the section and its bound
            // header visible.
            Notes.IsVisible = false;
            if (Notes.Value != null)
            {
                Notes.IsVisible = true;
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // When the session has not timed out, the bar and theme colours are reapplied to the
            // detail navigation page each time the page appears. This restores this page's colours
            // when returning to it from another page.
            if (!AppSettings.TimedOut)
            {
                SetColorTheme((NavigationPage)App.MasterPage.Detail, IonColors.BarColor, ThemeColor);
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }
    }
}

/*
 * Page for picking a clinical document type for the current patient and then adding pages for it,
 * either through a document scanner or as captured photos. The constructor builds the layout and
 * fills the type picker from the session's clinical document type lookups. Picking a type enables
 * the scan button and stores the chosen type ID in App.SessionState.docType. Clicking the button
 * checks a 20-item cap, then either starts the scanner or adds a resized photo to
 * App.SessionState.Pictures, depending on AppSettings.AllowDocScanning. The page shares its
 * results with other code only through App.SessionState.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using beldeLin.Controls.iOnHealingDataEntities;
using belroRel.CustomControls;
using beldeLin.Styles;
using Xamarin.Forms;
using Internationalization = beldeLin.Languages.Internationalization;
using beldeLin.Controls.Views;
using beldeLin.Controls;
using beldeLin.Utilities.ScanBot;
using beldeLin.Utilities.AppSettings;
using beldeLin.Utilities.AppId;

namespace belroRel.Views
{
    public class AddClinicalDocument : iOnHEALINGBasePage
    {
        #region declatarions
        /// <summary>
        /// Page handed to DocumentScannerHelper when the scanner starts.
        /// </summary>
        BasePage page;
        const string OrderTrackingApproveClinicalDocuments = nameof(OrderTrackingApproveClinicalDocuments);
        const string WaitMessage = nameof(WaitMessage);
        const string ClinicalDocuments = nameof(ClinicalDocuments);
        const string ClinicalDocumentsSubmissionSuccess = nameof(ClinicalDocumentsSubmissionSuccess);
        const string ClinicalDocumentsSubmissionFailue = nameof(ClinicalDocumentsSubmissionFailue);
        const string InfoLblTxt = nameof(InfoLblTxt);
        const string SelectDocText = nameof(SelectDocText);
        const string SelectDocType = nameof(SelectDocType);
        const string DocType = nameof(DocType);
        const string Description = nameof(Description);
        const string ScanBtnText = nameof(ScanBtnText);
        const string DocTypeDescription = nameof(DocTypeDescription);
        /// <summary>
        /// Public constant; nothing on this page reads it.
        /// </summary>
        public const string STATUS_CLOSED_DISPLAY_TEXT = "Closed";
        const string ScanLimitPopUpMsg = "ScanLimitAchievedPopup";
        const string WoundPhotoLimitAchievedPopupMsg = "WoundPhotoLimitAchievedPopup";
        string pageName;
        string docTypeDescription;
        int docTypeID;
        GetPatientInfo patientItem;
        IScanbotSdkFeatureService ScanbotSdkFeatureService;
        List<ClinicalDocumentType> clinicalDocumentTypes;
        StackLayout mainStackLayout;
        Frame frame1, frame2;
        StackLayout infoStackLayout;
        Image infoIconImage;
        Label infoLbl, selectDocLbl;
        StackLayout pickerStackLayout;
        TextPickerField customPicker;
        Label descriptionLbl, descriptionInfoLbl, docTypeDescriptionLbl;
        StackLayout btnStack;
        CustomButton scanBtn;
        /// <summary>
        /// Translation key compared with the picker's text in the debug-model branch of
        /// CustomPicker_PickerSelectedIndexChanged.
        /// </summary>
        public const string DescriptionString = "DocTypeDescriptionString";
        /// <summary>
        /// Index into customPicker.PickerOptions used only in the debug-model branch.
        /// </summary>
        public const int DescriptionStringDocType = 12;
        #endregion

        public AddClinicalDocument(GetPatientInfo getPatientInfo, BasePage basePage)
        {
            // The same text serves as both the page title and pageName.
            Title = pageName = "Add Clinical Documents";
            this.patientItem = getPatientInfo;
            base.Setlayout();
            // Populate uses customPicker, which only SetPhoneLayout creates, so it runs after
            // Setlayout has built the layout.
            Populate();
            page = basePage;
            // Clears scanned pages left in the session, so the 20-page cap in ScanBtn_Clicked
            // counts only pages added from this page.
            if (App.SessionState.ScannedDocPages.Count > 0)
                App.SessionState.ScannedDocPages.Clear();
        }


        public override void SetPhoneLayout()
        {
            mainStackLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = IonColors.AddClinicalDocPageBackgroundColor
            };
            // Top frame that holds the info icon and hint text.
            frame1 = new Frame { CornerRadius = 5 };
            frame1.BackgroundColor = IonColors.OrdersThemeBackgroundColor;
            frame1.WidthRequest = 355;
            frame1.HeightRequest = 70;
            frame1.Margin = new Thickness(10, 10, 10, 10);
            frame1.HasShadow = false;
            frame1.Padding = 0;

            // Second frame that holds the picker and the description labels.
            frame2 = new Frame { CornerRadius = 5 };
            frame2.BackgroundColor = IonColors.iOnSupportLoginBackgroundColor;
            frame2.Margin = new Thickness(10, 10, 10, 10);
            frame2.HasShadow = false;
            frame2.Padding = 0;

            infoIconImage = new Image { Source = "InformationHelp.png", WidthRequest = 36, HeightRequest = 36, Margin = new Thickness(12, 5, 10, 5) };

            infoLbl = new Label
            {
                Text = Internationalization.Translate(SelectDocText),
                FontFamily = Device.RuntimePlatform == Device.iOS ? "Gesta-Regular" : "GestaRegular.otf",
                FontSize = 16,
                TextColor = IonColors.iOnSupportLoginBackgroundColor,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center
            };

            infoStackLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                BackgroundColor = IonColors.OrdersThemeBackgroundColor,
                Margin = 0,
                Children =
                {
                    infoIconImage,
                    infoLbl
                }
            };

            selectDocLbl = new Label
            {
                Text = Internationalization.Translate(SelectDocType),
                TextColor = IonColors.MainTextColor,
                FontFamily = Device.RuntimePlatform == Device.iOS ? "Gesta-Regular" : "GestaRegular.otf",
                Margin = new Thickness(20, 10, 10, 10)
            };

            // Selection changes on this picker drive CustomPicker_PickerSelectedIndexChanged once
            // RegisterEvents has run.
            customPicker = new TextPickerField(DocType, PickerFieldTypeStyle.Gray, PickerFieldTypeStyle.LightGreen, PickerFieldTypeViewStyle.ExtraPadding, true)
            {
                withPrev = true,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                BackgroundColor = Color.Transparent,
                KeyboardAccesoryThemeColor = IonColors.OrdersThemeBackgroundColor
            };

            descriptionLbl = new Label
            {
                Text = Internationalization.Translate(Description),
                Margin = new Thickness(10, 0, 10, 5),
                TextColor = IonColors.MainTextColor,
                FontFamily = Device.RuntimePlatform == Device.iOS ? "Gesta-Regular" : "GestaRegular.otf",
                FontSize = 12,
                Opacity = 0.5
            };

            var description = InfoLblTxt.Replace("\n", System.Environment.NewLine);
            // Default hint text, which CustomPicker_PickerSelectedIndexChanged replaces with the
            // chosen type's description and restores when the selection is cleared.
            descriptionInfoLbl = new Label
            {
                Text = Internationalization.Translate(description),
                Margin = new Thickness(10, 0, 10, 10),
                TextColor = IonColors.MainTextColor,
                FontFamily = Device.RuntimePlatform == Device.iOS ? "Gesta-Regular" : "GestaRegular.otf",
                FontSize = 16
            };

            pickerStackLayout = new StackLayout
            {
                BackgroundColor = IonColors.iOnSupportLoginBackgroundColor,
                Children =
                {
                    customPicker,
                    descriptionLbl,
                    descriptionInfoLbl
                }
            };

            docTypeDescriptionLbl = new Label
            {
                Margin = new Thickness(20, 0),
                FontFamily = Device.RuntimePlatform == Device.iOS ? "Gesta-Regular" : "GestaRegular.otf",
                FontSize = 12,
                LineBreakMode = LineBreakMode.WordWrap,
                Text = Internationalization.Translate(DocTypeDescription),
                TextColor = IonColors.MainTextColor,
            };

            // Starts disabled, so no scan or capture can begin until a document type is selected.
            scanBtn = new CustomButton
            {
                Text = Internationalization.Translate(ScanBtnText),
                BackgroundColor = IonColors.AddClinicalDocPageScanBtnColor,
                TextColor = IonColors.iOnSupportLoginBackgroundColor,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                IsEnabled = false
            };

            // The stack's background is recoloured together with the button in
            // CustomPicker_PickerSelectedIndexChanged, so the whole footer shows the button's
            // enabled state.
            btnStack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.EndAndExpand,
                BackgroundColor = IonColors.AddClinicalDocPageScanBtnColor,
                Padding = 0,
                Margin = new Thickness(0, 150, 0, 0),
                HeightRequest = 60,
                Children =
                {
                    scanBtn,
                    SetiPhoneXFooter()
                }
            };

            frame1.Content = infoStackLayout;
            mainStackLayout.Children.Add(frame1);
            mainStackLayout.Children.Add(selectDocLbl);
            frame2.Content = pickerStackLayout;
            mainStackLayout.Children.Add(frame2);
            mainStackLayout.Children.Add(docTypeDescriptionLbl);
            mainStackLayout.Children.Add(btnStack);

            base.Content = mainStackLayout;
        }

        public void Populate()
        {
            // Starts with an empty list, so the picker gets no options when the session has no
            // lookups or no document types.
            clinicalDocumentTypes = new List<ClinicalDocumentType>();
            // Copies the types only when the general lookups are loaded and the type list exists
            // and is non-empty.
            if (App.SessionState.Lookups.Lookup.Count > 0 && App.SessionState.ClinicalDocumentTypes.ClinicalDocumentType != null && App.SessionState.ClinicalDocumentTypes.ClinicalDocumentType.Count > 0)
            {
                clinicalDocumentTypes = App.SessionState.ClinicalDocumentTypes.ClinicalDocumentType.ToList();
            }
            customPicker.SetPickerOptions(LookUpConverters.GetPickerOptionsFromLookUps(clinicalDocumentTypes, true));
        }

        private void CustomPicker_PickerSelectedIndexChanged(object sender, EventArgs e)
        {
            // An empty or single-space description counts as no selection.
            if (!string.IsNullOrEmpty(customPicker.Description) && customPicker.Description != " ")
            {
                // Assigns the same colour to the footer stack and the button in one chained
                // statement.
                btnStack.BackgroundColor = scanBtn.BackgroundColor = IonColors.OrdersThemeBackgroundColor;
                scanBtn.IsEnabled = true;
                // On a device whose model string contains the DEBUG model name,
                // case-insensitively, and whose picker text equals the translated
                // DescriptionString, the ID comes from the option at index 12.
                if (AppSettings.PhoneExtModel.ToUpper().Contains(StringEnum.GetStringValue(PhoneModels.DEBUG).ToUpper()) && customPicker.Description == Internationalization.Translate(DescriptionString))
                {
                    App.SessionState.docType = docTypeID = customPicker.PickerOptions[DescriptionStringDocType].ID;
                    // In this branch docTypeID, just read from option 12, is then used as a list
                    // index to fetch the description text.
                    docTypeDescription = customPicker.PickerOptions[docTypeID].Description;
                }
                else
                {
                    docTypeDescription = customPicker.Description.ToString();
                    // The ID is found by matching DocumentType to the picker text; with no match
                    // FirstOrDefault yields 0, and that 0 is still stored in the session.
                    App.SessionState.docType = docTypeID = clinicalDocumentTypes.Where(x => x.DocumentType == docTypeDescription).Select(y => y.ClinicalDocTypeID).FirstOrDefault();
                }
                // With no matching type, description is null and the label keeps its previous
                // text.
                string description = clinicalDocumentTypes.Where(x => x.DocumentType == docTypeDescription).Select(y => y.Description).FirstOrDefault();
                if (description != null)
                {
                    descriptionInfoLbl.Text = description.ToString();
                }
            }
            else
            {
                // Clearing the selection reverses all three effects of a selection: it restores
                // the grey colour, disables the button and brings back the default hint.
                btnStack.BackgroundColor = scanBtn.BackgroundColor = IonColors.AddClinicalDocPageScanBtnColor;
                scanBtn.IsEnabled = false;
                descriptionInfoLbl.Text = Internationalization.Translate(InfoLblTxt);
            }
        }

        public override void RegisterEvents()
        {
            base.RegisterEvents();
            if (scanBtn != null)
            {
                scanBtn.Clicked += ScanBtn_Clicked;
            }
            customPicker.RegisterEvents();
            // Keyboard-accessory buttons (previous, next, done) are handled by the base page.
            customPicker.AccessoryClickedEvent += base.OnAccessoryClickedEvent;
            customPicker.PickerSelectedIndexChanged += CustomPicker_PickerSelectedIndexChanged;
        }

        public override void UnRegisterEvents()
        {
            base.UnRegisterEvents();
            // Only the button handler is detached here; the picker subscriptions added in
            // RegisterEvents stay attached.
            if (scanBtn != null)
            {
                scanBtn.Clicked -= ScanBtn_Clicked;
            }
        }

        async void ScanBtn_Clicked(object sender, EventArgs e)
        {
            try
            {
                // The setting chooses between the multi-page scanner and single photo capture.
                if (AppSettings.AllowDocScanning)
                {
                    // A cap of 20 scanned pages: with 19 the scanner still opens, at 20 the alert
                    // shows and nothing is scanned.
                    if (App.SessionState.ScannedDocPages.Count >= 20)
                    {
                        DisplayOKAlertWithoutTitle(Internationalization.Translate(ScanLimitPopUpMsg), IonColors.AddClinicalDocPageScanBtnColor, false);
                        return;
                    }
                    // The helper gets the page passed to the constructor, not this page.
                    DocumentScannerHelper documentScannerHelper = new DocumentScannerHelper(page);
                    await documentScannerHelper.StartScanner();
                }
                else
                {
                    // Creates the photo list on first use so the count check below can run.
                    if (App.SessionState.Pictures == null)
                    {
                        App.SessionState.Pictures = new List<BasePhoto>();
                    }
                    // The same cap of 20 applies to photos, with a separate message and the page's
                    // ThemeColor.
                    if (App.SessionState.Pictures.Count >= 20)
                    {
                        DisplayOKAlertWithoutTitle(Internationalization.Translate(WoundPhotoLimitAchievedPopupMsg), ThemeColor, false);
                        return;
                    }
                    // The captured image is read back from BaseMediaBytes after this call, so each
                    // step below checks it for null.
                    await SerializeMedia("PictureCommandOrder.png", "GalleryCommandOrder.png", true);
                    if (BaseMediaBytes != null)
                    {
                        // Resizes through the platform image resizer, passing 900f as the size
                        // argument.
                        BaseMediaBytes = DependencyService.Get<beldeLin.Helpers.ImageResizer.IImageResizer>().ResizeImage(BaseMediaBytes, 900f);
                    }
                    // Checked again because the resizer's result replaces the captured bytes.
                    if (BaseMediaBytes != null)
                    {
                        // Each photo is stamped with the device's local time when it is added.
                        App.SessionState.Pictures.Add(new BasePhoto { ByteArray = BaseMediaBytes, CreatedOnDATE = DateTime.Now });
                    }
                }
            }
            catch (Exception)
            {

            }
        }
    }
}

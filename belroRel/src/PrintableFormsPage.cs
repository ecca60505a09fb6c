/*
 * Shows a list of printable PDF forms and lets the user view, print or email each one.
 * DownloadRequiredFiles asks ProviderServices for the form info, and its success callback hands
 * the response to displayFiles. displayFiles builds a PrintableFormFile for each document slot in
 * printableFormFiles, adds a menu item for each, downloads each PDF to local storage and keeps the
 * saved path in LocalURL. When the user picks a menu option, PopupOptionSelected reuses the local
 * copy if it is still present, or downloads it again, and ExecuteUserOptionSelected then opens,
 * prints or emails it. SetPhoneLayout creates PrintableFormsContent before it starts the download,
 * and displayFiles later adds to it.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using FreshMvvm;
using beldeLin.Controls;
using beldeLin.Controls.Controls;
using beldeLin.Controls.iOnHealingDataEntities;
using beldeLin.Controls.Services;
using beldeLin.Controls.Views;
using beldeLin.Languages;
using beldeLin.Styles;
using beldeLin.Utilities.AppSettings;
using belroRel.WebServices;
using Xamarin.Forms;

namespace belroRel
{
    /// <summary>
    /// Page that owns the forms list; each menu item calls back into it through events and through
    /// the callerPage reference passed when the item is created.
    /// </summary>
    public class PrintableFormsPage : iOnHEALINGBasePage
    {
        /// <summary>
        /// Keys looked up through Internationalization.Translate rather than display text; the
        /// translation tables supply what the user sees.
        /// </summary>
        const string PrintableFormTitle = "PrintableFormTitle";
        const string PrintableFormBackTitle = "";
        const string PrintableFormInfoLabel = "PrintableFormInfoLabel";
        const string PrintableFormsPageHeader = "PrintableFormsPageHeader";
        const string PrintableFormsVITAFId = "PrintableFormsVITAFId";
        const string VITAFFormItemHeader = "VITAFFormItemHeader";
        const string VITAFFormItemDescription = "VITAFFormItemDescription";
        const string VITAFFormItemDescriptionExtd = "VITAFFormItemDescriptionExtd";

        /// <summary>
        /// Each of these groups pairs an id key, translated to give the file's fileId, with header
        /// and description keys for one form slot.
        /// </summary>
        const string PrintableFormsRXPADId = "PrintableFormsRXPADId";
        const string WritableRXPadItemHeader = "WritableRXPadItemHeader";
        const string WritableRXPadItemDescription = "WritableRXPadItemDescription";
        const string WritableRXPadItemDescriptionExtd = "WritableRXPadItemDescriptionExtd";

        const string PrintableFormsPODId = "PrintableFormsPODId";
        const string ProofOfDeliveryItemHeader = "ProofOfDeliveryItemHeader";
        const string ProofOfDeliveryItemDescription = "ProofOfDeliveryItemDescription";
        const string ProofOfDeliveryItemDescriptionExtd = "ProofOfDeliveryItemDescriptionExtd";

        const string PrintableFormsESFId = "PrintableFormsESFId";
        const string ExcessSupplyFormItemHeader = "ExcessSupplyFormItemHeader";
        const string ExcessSupplyFormItemDescription = "ExcessSupplyFormItemDescription";
        const string ExcessSupplyFormItemDescriptionExtd = "ExcessSupplyFormItemDescriptionExtd";

        //Exceptions
        const string PrintableFormUnknownErrorTitle = "PrintableFormUnknownErrorTitle";
        /// <summary>
        /// Keys for the alert texts shown when the form info or a PDF can't be obtained.
        /// </summary>
        const string PrintableFormNotAccessibleErrorMsg = "PrintableFormNotAccessibleErrorMsg";
        const string PrintableFormVersionUnknownErrorMsg = "PrintableFormVersionUnknownErrorMsg";
        const string PrintableFormUnknownError = "PrintableFormUnknownError";
        /// <summary>
        /// Keys for the email; the description translation is used as a string.Format pattern with
        /// three arguments: the profile's first name, the form name and the form name plus .pdf.
        /// </summary>
        const string PrintableFormEmailSubject = "PrintableFormEmailSubject";
        const string PrintableFormEmailDescription = "PrintableFormEmailDescription";
        const string PrintableFormEmailSignature = "PrintableFormEmailSignature";

        /// <summary>
        /// Key whose translation is dialed through a tel: URI from the generic failure alert.
        /// </summary>
        const string SupportContactNumber = "SupportContactNumber";
        /// <summary>
        /// Header shown above the form list, created in displayFiles from the response's own header
        /// text when it has one.
        /// </summary>
        InfoHeader Header;

        /// <summary>
        /// Overlay over the whole page, shown while a form item's options menu is open.
        /// </summary>
        StackLayout semiTransparentStack;
        /// <summary>
        /// Vertical stack inside the scroll view; displayFiles appends the header block and form
        /// holder to it, so it must exist before the response arrives.
        /// </summary>
        StackLayout PrintableFormsContent;
        /// <summary>
        /// Holds one framed PrintableFormItem for each entry in printableFormFiles.
        /// </summary>
        StackLayout printableFormsHolder;
        //Responses
        List<PrintableFormFile> printableFormFiles;

        /// <summary>
        /// Sets the theme color and translated title before Setlayout builds the content.
        /// </summary>
        public PrintableFormsPage()
        {
            ThemeColor = IonColors.ProfileThemeBackgroundColor;

            Title = Internationalization.Translate(PrintableFormTitle);

            NavigationPage.SetBackButtonTitle(this, Internationalization.Translate(PrintableFormBackTitle));
            Setlayout();
        }

        /// <summary>
        /// Builds the page as a scroll view with a full-size overlay above it in an AbsoluteLayout,
        /// then starts loading the form list.
        /// </summary>
        public override void SetPhoneLayout()
        {
            PrintableFormsContent = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Spacing = 10,
                Padding = 0
            };

            ScrollView mainScrollView = new ScrollView
            {
                Content = PrintableFormsContent,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            // Hidden until ItemMenuAppeared; it covers the list while an item's menu is open.
            semiTransparentStack = new StackLayout
            {
                IsVisible = false,
                BackgroundColor = Color.FromHex("#40000000"),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            AbsoluteLayout mainAbsoluteLayout = new AbsoluteLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            // Bounds (0,0,1,1) with AbsoluteLayoutFlags.All are proportional, so both children
            // fill the layout; the overlay is added second, so it is drawn above the scroll view.
            AbsoluteLayout.SetLayoutBounds(mainScrollView, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(mainScrollView, AbsoluteLayoutFlags.All);
            mainAbsoluteLayout.Children.Add(mainScrollView);
            AbsoluteLayout.SetLayoutBounds(semiTransparentStack, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(semiTransparentStack, AbsoluteLayoutFlags.All);
            mainAbsoluteLayout.Children.Add(semiTransparentStack);

            ContentView contentView = new ContentView
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(0),
                Padding = new Thickness(0),
                Content = mainAbsoluteLayout
            };

            Content = contentView;

            //Step1: Load inner contents
            DownloadRequiredFiles();
        }

        /// <summary>
        /// Wired to each item's MenuAppeared event; the visibility change is sent to the main
        /// thread, where Xamarin.Forms expects view properties to be set.
        /// </summary>
        void ItemMenuAppeared(object sender, EventArgs e)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                semiTransparentStack.IsVisible = true;
            });
        }

        /// <summary>
        /// Wired to MenuDismissed; hides the overlay again on the main thread.
        /// </summary>
        void ItemMenuDismissed(object sender, EventArgs e)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                semiTransparentStack.IsVisible = false;
            });
        }

        /// <summary>
        /// Runs when the user picks an option from an item's menu. The sender must be a
        /// PrintableFormItem, or the cast throws and only the cleanup runs. If the form has a
        /// LocalURL and the downloader reports that file as present, the option is carried out at
        /// once. Otherwise the form is downloaded again, OnCheckDownloadForm applies the option
        /// after saving, and the returned path, which is empty on failure, replaces LocalURL.
        /// </summary>
        async void PopupOptionSelected(object sender, OptionSelectedEventArgs e)
        {
            // Blocks further input and shows the wait indicator until the cleanup at the end.
            IsProcessingOn();
            WaitShow("PleaseWait");
            try
            {
                PrintableFormItem formItem = (PrintableFormItem)sender;
                PrintableFormFile printableFormFile = formItem.printableFormEachItem;
                var selectedOption = e.OptionSelected;

                //if formItem.LocalURL
                if (!string.IsNullOrEmpty(printableFormFile.LocalURL))
                {
                    // Asks IDownloader whether the file saved at LocalURL under this FilePathName
                    // still exists.
                    var fileAvailable = await FreshIOC.Container.Resolve<IDownloader>().IsFileAvailable(printableFormFile.LocalURL, printableFormFile.FilePathName);
                    if (fileAvailable)
                    {
                        //Show selectedOption on the file
                        ExecuteUserOptionSelected(printableFormFile, selectedOption);
                    }
                    else
                    {
                        var fileDownloaded = await OnCheckDownloadForm(printableFormFile, selectedOption);

                        // Stores the new path so the next selection can use the local copy; an
                        // empty result makes the next selection download again.
                        formItem.printableFormEachItem.LocalURL = fileDownloaded;
                    }
                }
                else
                {
                    var fileDownloaded = await OnCheckDownloadForm(printableFormFile, selectedOption);

                    formItem.printableFormEachItem.LocalURL = fileDownloaded;
                }
            }
            catch (Exception ex)
            {
                string errorMsg = ex.Message + "\n" + ex.StackTrace;
                await WaitDismiss();
                IsProcessingOff();
                await Task.Delay(100);
            }

            // Runs after both the normal path and the catch block.
            await WaitDismiss();
            IsProcessingOff();
            await Task.Delay(100);
        }
        /// <summary>
        /// Starts the form info request. ProviderServices.GetFileInfo takes four callbacks: one for
        /// the success response, one for a general failure, one for a failing HTTP response and one
        /// for an error message. Each callback dismisses the wait indicator and turns processing
        /// off by itself.
        /// </summary>
        async void DownloadRequiredFiles()
        {
            try
            {
                WaitShow("PleaseWait");
                ProviderServices providerService = new ProviderServices();
                await providerService.GetFileInfo(
                    new Command<PrintableOrderFormsResponse>(async (PrintableOrderFormsResponse printableFormData) =>
                    {
                        // A null response is reported as an unknown version with an alert, and no
                        // list is built.
                        if (printableFormData != null)
                        {
                            //Display files
                            await displayFiles(printableFormData);
                            // The wait indicator stays up until displayFiles has finished,
                            // including every file download it awaits.
                            await WaitDismiss();
                            IsProcessingOff();
                        }
                        else
                        {
                            await WaitDismiss();
                            IsProcessingOff();
                            await Task.Delay(100);
                            DisplayOKAlert(Internationalization.Translate(PrintableFormUnknownErrorTitle), Internationalization.Translate(PrintableFormVersionUnknownErrorMsg));
                        }
                    }),
                    new Command(async o =>
                    {
                        await WaitDismiss();
                        // Offers a call to support: when the alert returns false, the translated
                        // SupportContactNumber is opened as a tel: URI.
                        if (!await DisplayPositiveNegativeAlert(Internationalization.Translate("OOPSErrorHeader"), Internationalization.Translate("OOPSErrorMessage"), "OK", "Call PELDERIO"))
                        {
                            Device.OpenUri(new Uri("tel:" + Internationalization.Translate(SupportContactNumber)));
                        }
                        IsProcessingOff();
                    }),
                    new Command<System.Net.Http.HttpResponseMessage>(async ionrestResponse =>
                    {
                        await WaitDismiss();
                        // Hands the failing HTTP response to the base page's connectivity error
                        // handling.
                        await HandleConnectivityError(ionrestResponse);
                        IsProcessingOff();
                    }),
                     new Command<string>(async strMessage =>
                     {
                         await WaitDismiss();
                         // The same handling, for failures reported only as a message string.
                         await HandleConnectivityError(strMessage);
                         IsProcessingOff();
                     }));
            }
            catch (Exception ex)
            {
                // Covers exceptions thrown while starting the request; failures reported by the
                // service arrive through the callbacks above.
                IsProcessingOff();
                await WaitDismiss();
                string errorMsg = ex.Message + "\n" + ex.StackTrace;
            }
        }

        /// <summary>
        /// Builds the header and list container, then fills printableFormFiles from the response's
        /// four numbered slots (label, sublabel, purpose and PDF tag, for slots 1 to 4) and creates
        /// one menu item per file. After adding each item it downloads that file's PDF with an
        /// empty option, so no alert or action runs, and keeps the local path.
        /// </summary>
        async Task displayFiles(PrintableOrderFormsResponse printableFormData)
        {
            // Uses the response's Information_0 text as the header when it is not null or empty,
            // and the translated default otherwise.
            string headerText = !string.IsNullOrEmpty(printableFormData.Information_0) ? printableFormData.Information_0 : Internationalization.Translate(PrintableFormsPageHeader);

            Header = new InfoHeader(headerText, "InformationHelp.png");
            printableFormsHolder = new StackLayout
            {
                Spacing = 10,
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            // Spacers of height 10 separate the header frame from the list.
            PrintableFormsContent.Children.Add(new ContentView { HeightRequest = 10 });
            PrintableFormsContent.Children.Add(new ContentVerticalStartLayout(new List<View>
                {
                    new ContentFrame(new List<View>
                    {
                        Header
                    }){
                        SetBackgroundColor = ThemeColor
                    },
                    new ContentView
                    {
                        HeightRequest = 10
                    },
                    new ContentView
                    {
                        HeightRequest = 10
                    },

                    printableFormsHolder,
                    new ContentView
                    {
                        HeightRequest = 10
                    }
                }));

            // Reset before the slots are read; AddFilesToList appends to this list, so it must
            // exist first.
            printableFormFiles = new List<PrintableFormFile>();


            var fileInfoResponse = printableFormData;

            // Slot order sets list order. A slot whose data can't be read is left out and later
            // files move up, so the list holds from zero to four files.
            var result = await AddFilesToList(fileId: Internationalization.Translate(PrintableFormsVITAFId), 
                    fileName: fileInfoResponse.DocumentLabel_1, 
                    fileSubLabel: fileInfoResponse.DocumentSubLabel_1, 
                    filePurpose: fileInfoResponse.FormPurpose_1, 
                    serviceURL: fileInfoResponse.PDF_File_1);

            result = await AddFilesToList(fileId: Internationalization.Translate(PrintableFormsRXPADId), 
                    fileName: fileInfoResponse.DocumentLabel_2, 
                    fileSubLabel: fileInfoResponse.DocumentSublabel_2, 
                    filePurpose: fileInfoResponse.FormPurpose_2, 
                    serviceURL: fileInfoResponse.PDF_File_2);

            result = await AddFilesToList(fileId: Internationalization.Translate(PrintableFormsPODId), 
                    fileName: fileInfoResponse.DocumentLabel_3, 
                    fileSubLabel: fileInfoResponse.DocumentSubLabel_3, 
                    filePurpose: fileInfoResponse.FormPurpose_3, 
                    serviceURL: fileInfoResponse.PDF_File_3);

            result = await AddFilesToList(fileId: Internationalization.Translate(PrintableFormsESFId), 
                    fileName: fileInfoResponse.DocumentLabel_4, 
                    fileSubLabel: fileInfoResponse.DocumentSubLabel_4, 
                    filePurpose: fileInfoResponse.FormPurpose_4, 
                    serviceURL: fileInfoResponse.PDF_File_4);

            //Create the controls for eachFile
            if (printableFormFiles != null)
            {
                // Automation ids follow list position: the third file in the list gets formItem2,
                // and a skipped slot shifts later ids down.
                foreach (var f in printableFormFiles)
                {
                    //Create the object with the id as automation id
                    var printableFormItem = new PrintableFormItem(header: f.FileName, 
                        description: f.FileDescription, 
                        descriptionExtd: f.FileDescriptionExtd, 
                        segmentHeight: 0, 
                        segmentWidth: 0, 
                        logoSource: "PrintableOrder.png", 
                        naviImageSource: "MenuOptions.png",
                        callerPage: this, 
                        _printableFormEachItem: f)
                    {
                        AutomationId = "formItem" + printableFormFiles.IndexOf(f).ToString()
                    };

                    // Menu events lead back to this page: the chosen option goes to
                    // PopupOptionSelected, and opening or closing the menu goes to the overlay
                    // handlers.
                    printableFormItem.MenuOptionSelected += PopupOptionSelected;
                    printableFormItem.MenuAppeared += ItemMenuAppeared;
                    printableFormItem.MenuDismissed += ItemMenuDismissed;

                    printableFormsHolder.Children.Add(new StackLayout
                    {
                        Children = {
                            new ContentFrame(new List<View>{printableFormItem
                            })
                        },
                        Padding = 0,
                        Margin = 0
                    });

                    //Check for file in Local
                    string localFileLocation = await OnCheckDownloadForm(f, string.Empty);
                    // Files are downloaded one after another, each before the next item is
                    // created; an empty path means the download failed, and a later selection
                    // retries it.
                    f.LocalURL = localFileLocation;
                }
            }
        }

        /// <summary>
        /// Downloads the form's PDF from ServiceURL, writes it under FilePathName through
        /// IDownloader and returns the stored path, or an empty string when nothing was saved. A
        /// non-empty userSelectedOption means the user asked for the file: the option is carried
        /// out after saving, and failures raise alerts. With an empty option both are skipped,
        /// which is how displayFiles fetches the files in the background.
        /// </summary>
        public async Task<string> OnCheckDownloadForm(PrintableFormFile printableFormFile , string userSelectedOption)
        {
            string localFileLocation = ""; 
            try
            {
                ProviderServices providerService = new ProviderServices();
                // A null result would throw on Length and go to the catch block, so an empty path
                // is returned.
                byte[] pdfContent = await providerService.GetPDFFileData(printableFormFile.ServiceURL);

                if (pdfContent.Length != 0)
                {
                    var stringVal = System.Convert.ToBase64String(pdfContent);
                    
                    localFileLocation = await FreshIOC.Container.Resolve<IDownloader>().AddBytesToFile(pdfContent, printableFormFile.FilePathName);

                    // Keeps the matching entry in printableFormFiles in step with the new path.
                    if (printableFormFiles.Contains(printableFormFile))
                    {
                        try
                        {
                            var index = printableFormFiles.IndexOf(printableFormFile);
                            printableFormFiles[index].LocalURL = localFileLocation;
                        }catch(Exception ex)
                        {
                            //catch index out of bound exceptions
                        }
                    }

                    if (!string.IsNullOrEmpty(userSelectedOption))
                    {
                        //Show selectedOption on the file
                        ExecuteUserOptionSelected(printableFormFile, userSelectedOption);
                    }
                }
                else
                {
                    // An empty download counts as an unknown form version, but is reported only
                    // for calls the user started.
                    if (!string.IsNullOrEmpty(userSelectedOption))
                    {
                        DisplayOKAlert(Internationalization.Translate(PrintableFormUnknownErrorTitle), Internationalization.Translate(PrintableFormVersionUnknownErrorMsg));
                    }
                }

            }
            catch (Exception e)
            {
                string errorMsg = e.Message + "\n" + e.StackTrace;
                // Any exception, from the request or from the file write, gives a generic alert,
                // again only for calls the user started.
                if (!string.IsNullOrEmpty(userSelectedOption))
                {
                    DisplayOKAlert("ValidationTitle", Internationalization.Translate(PrintableFormUnknownError));
                }

            }
            return localFileLocation;
        }

        /// <summary>
        /// Turns one response slot into a PrintableFormFile and appends it to printableFormFiles.
        /// Any exception skips the slot without an error reaching the caller, for example a null
        /// label, sublabel or purpose, a missing src attribute or an attribute name that appears
        /// twice in the PDF tag. The method returns true in every case.
        /// </summary>
        public async Task<bool> AddFilesToList(string fileId , string fileName , string fileSubLabel , string filePurpose, string serviceURL)
        {
            bool addedToList = true;
            try
            {
                // FilePathName comes from the cleaned label: the label "Form v1.2" gives
                // "Form_v1_2.pdf". ServiceURL is the src value of the HTML tag in the response, so
                // a PDF_File value without a quoted src attribute is skipped.
                PrintableFormFile eachFile = new PrintableFormFile
                {
                    FileName = GetReliableText(fileName),
                    FilePathName = await GetReliableFilePathName(GetReliableText(fileName)) + ".pdf",
                    FileDescription = GetReliableText(fileSubLabel),
                    FileDescriptionExtd = GetReliableText(filePurpose),
                    ServiceURL = HTMLAttributes(serviceURL)["src"].ToString()
                };
                printableFormFiles.Add(eachFile);
            }
            catch (Exception e)
            {
                string errorMsg = e.Message + "\n" + e.StackTrace;
            }
            return addedToList;
        }

        /// <summary>
        /// Parses name="value" or name='value' pairs from an HTML tag into a dictionary, with the
        /// quotes removed. A value is captured only when it is quoted and followed by whitespace,
        /// /&gt; or &gt;. For &lt;iframe src="a.pdf" width="1"&gt; the result is src to a.pdf and
        /// width to 1. A name that appears twice throws from Dictionary.Add.
        /// </summary>
        public Dictionary<string, string> HTMLAttributes(string tag)
        {
            Dictionary<string, string> attributes = new Dictionary<string, string>();
            foreach (Match m in Regex.Matches(tag, @"([^\t\n\f \/>""'=]+)(?:=)('.*?'|"".*?"")(?:\s|\/>|\>)"))
            {
                // Substring(1, Length - 2) drops the first and last characters, which are the
                // quotes: "a.pdf" becomes a.pdf.
                attributes.Add(m.Groups[1].Value, m.Groups[2].Value.Substring(1, m.Groups[2].Value.Length - 2));
            }
            return attributes;
        }
        /// <summary>
        /// Replaces the HTML entity &amp;reg; with the ® character so labels show as plain text;
        /// other entities stay unchanged. A null argument throws on Contains.
        /// </summary>
        public string GetReliableText(string _obtainedFileName)
        {
            if (_obtainedFileName.Contains("&reg;"))
            {
                _obtainedFileName = _obtainedFileName.Replace("&reg;", "®");
            }
            return _obtainedFileName;
        }

        /// <summary>
        /// Builds a name that is safe for a file: ASCII letters and digits are kept, spaces and
        /// dots become underscores, and every other character is dropped. For example, "Form v1.2
        /// ®" gives "Form_v1_2_". An empty name returns an empty string.
        /// </summary>
        public async Task<string> GetReliableFilePathName(string _obtainedFileName)
        {
            string reliableFilePathName = "";
            var fileName = _obtainedFileName;

            var strafileName = fileName.ToCharArray();

            if (strafileName.Length > 0)
            {
                foreach(var fileCharacter in strafileName)
                {
                    if (Regex.IsMatch(fileCharacter.ToString(), "^[0-9A-Za-z]$"))
                    {
                        reliableFilePathName += fileCharacter.ToString();
                    }
                    else if (string.IsNullOrEmpty(fileCharacter.ToString()))
                    {
                        reliableFilePathName += "_";
                    }
                    else if (fileCharacter.ToString().Equals(" ") || fileCharacter.ToString().Equals("."))
                    {
                        reliableFilePathName += "_";
                    }
                }
            }
            return reliableFilePathName;
        }

        /// <summary>
        /// Carries out the chosen option on a form that is already saved locally. Nothing happens
        /// when LocalURL is empty or when the option is not View, Print or Email. It is async void,
        /// so callers go on without awaiting it, and it dismisses the wait indicator and turns
        /// processing off itself once it is done.
        /// </summary>
        private async void ExecuteUserOptionSelected(PrintableFormFile printableFormFile , string selectedOption)
        {
            try
            {
                PrintableFormFile printableForm = printableFormFile;

                if (!string.IsNullOrEmpty(printableForm.LocalURL))
                {
                    IDownloader downloader = FreshIOC.Container.Resolve<IDownloader>();

                    string absolutePath = "";

                    if (selectedOption == "View")
                    {
                        if (Device.RuntimePlatform.Equals("iOS"))
                        {
                            absolutePath = "file://" + printableForm.LocalURL;
                        }
                        else
                        {
                            absolutePath = "file://" + printableForm.LocalURL;
                        }

                        var pdfViewerPage = FreshPageModelResolver.ResolvePageModel<PDFViewerViewModel>(new PDFViewerViewModel.Input { Title = Internationalization.Translate(PrintableFormTitle), Url = absolutePath } as object);
                        await Navigation.PushAsync(pdfViewerPage);
                    }
                    else if (selectedOption == "Print")
                    {
                        // Print and Email use a plain file path: on iOS it is resolved through the
                        // downloader, and elsewhere LocalURL is used as it is.
                        if (Device.RuntimePlatform.Equals("iOS"))
                        {
                            absolutePath = await downloader.GetAbsolutePathForiOS(printableForm.LocalURL);
                        }
                        else
                        {
                            absolutePath = printableForm.LocalURL;
                        }
                        // Reads the whole PDF into memory and hands it to the platform print
                        // service together with FilePathName.
                        System.IO.Stream printableFileStream = new System.IO.MemoryStream(System.IO.File.ReadAllBytes(absolutePath));

                        IPrintService printerService = FreshIOC.Container.Resolve<IPrintService>();
                        printerService.Print(printableFileStream, printableForm.FilePathName);
                    }
                    else if (selectedOption == "Email")
                    {
                        if (Device.RuntimePlatform.Equals("iOS"))
                        {
                            absolutePath = await downloader.GetAbsolutePathForiOS(printableForm.LocalURL);
                        }
                        else
                        {
                            absolutePath = printableForm.LocalURL;
                        }

                        // The email greets the signed-in profile by first name, so
                        // App.SessionState.Profile must be set here.
                        var name = App.SessionState.Profile.FirstName;
                        string description = string.Format(Internationalization.Translate(PrintableFormEmailDescription), name , printableForm.FileName, printableForm.FileName + ".pdf");

                        // HTML body: the description paragraph, blank lines, then the translated
                        // signature in black.
                        var body = "<p>" + description + "</p>" +
                            "<br><br><br>" +
                            "<p><font color=\"black\">" + Internationalization.Translate(PrintableFormEmailSignature) + "</font></p>";
                        IEmailService emailService = FreshIOC.Container.Resolve<IEmailService>();
                        var toEmailRecipient = "";
                        // Attaches the local PDF by its absolute path under FilePathName; the
                        // subject and body come from translations.
                        emailService.SetEmail(this, Internationalization.Translate(PrintableFormEmailSubject), body, true, new string[] { toEmailRecipient }, null, null, absolutePath, printableForm.FilePathName);
                    }
                } 
            }
            catch(Exception ex)
            {
                // Exceptions end the action without an alert; the cleanup below still runs.
                string errorMsg = ex.Message + "\n" + ex.StackTrace;
            }
            await WaitDismiss();
            IsProcessingOff();
        }

        /// <summary>
        /// Applies the bar and theme colors each time the page appears, unless AppSettings.TimedOut
        /// is set; App.MasterPage.Detail must be a NavigationPage, or the cast throws.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (!AppSettings.TimedOut)
            {
                SetColorTheme((NavigationPage)App.MasterPage.Detail, IonColors.BarColor, ThemeColor);

            }
        }
    }
}

/*
 * Registers a fixed catalogue of page scenarios in the static Scenarios list, each pairing a view
 * model type with a display name and an input object. The static constructor fills the list once,
 * before the class is first used. It adds the document scanner scenarios, then onboarding, then
 * the PDF viewer, and that order becomes the order of the list. The scanner scenarios differ only
 * in their Input flags and photo counts. All but one open the scanner page modally; the remaining
 * one carries a Setup delegate instead.
 */
using System;
using System.Collections.Generic;

using Xamarin.Forms;
using beldeLin.Controls;
using FreshMvvm;
using beldeLin.Utilities.AppSettings;

namespace belroRel
{
    public class PageScenarioSetup
    {
        /// <summary>
        /// Can be replaced only inside this class, but the list itself is public and mutable.
        /// </summary>
        public static List<PageScenario> Scenarios { get; private set; } = new List<PageScenario>();

        static PageScenarioSetup()
        {
            SetupDocumentScannerScenarios();
            SetupOnboardingScenarios();
            SetupPDFScenarios();
        }

        private static void SetupDocumentScannerScenarios()
        {
            // Every scanner input uses a limit of 20, and each variant below changes one flag or
            // the count; for example, 19 taken leaves a single slot.
            DocumentScannerViewModel.Input ScannerInputNothingSelected = new DocumentScannerViewModel.Input
            {
                PhotoCount = 0,
                MaxPhotoLimit = 20,
                IsMultiPageSelected = false,
                IsFlashSelected = false,
                IsAutomaticShutterModeSelected = false
            };

            DocumentScannerViewModel.Input ScannerInputMultiPageSelected = new DocumentScannerViewModel.Input
            {
                PhotoCount = 0,
                MaxPhotoLimit = 20,
                IsMultiPageSelected = true,
                IsFlashSelected = false,
                IsAutomaticShutterModeSelected = false
            };

            DocumentScannerViewModel.Input ScannerInputLightModeSelected = new DocumentScannerViewModel.Input
            {
                PhotoCount = 0,
                MaxPhotoLimit = 20,
                IsMultiPageSelected = false,
                IsFlashSelected = true,
                IsAutomaticShutterModeSelected = false
            };

            DocumentScannerViewModel.Input ScannerInputAutomatchModeSelected = new DocumentScannerViewModel.Input
            {
                PhotoCount = 0,
                MaxPhotoLimit = 20,
                IsMultiPageSelected = false,
                IsFlashSelected = false,
                IsAutomaticShutterModeSelected = true
            };

            DocumentScannerViewModel.Input ScannerInput10PhotosTaken = new DocumentScannerViewModel.Input
            {
                PhotoCount = 10,
                MaxPhotoLimit = 20,
                IsMultiPageSelected = true,
                IsFlashSelected = false,
                IsAutomaticShutterModeSelected = true
            };

            DocumentScannerViewModel.Input ScannerInput19PhotosTaken = new DocumentScannerViewModel.Input
            {
                PhotoCount = 19,
                MaxPhotoLimit = 20,
                IsMultiPageSelected = true,
                IsFlashSelected = false,
                IsAutomaticShutterModeSelected = false
            };

            // Marked IsPage = false and given a Setup delegate. The delegate passes the multi-page
            // input to IAppService.StartDocumentScanner, not the nothing-selected input given to
            // the constructor, and it throws on any platform other than Android.
            PageScenario ImportFromAndroidScenario = new PageScenario(typeof(DocumentScannerViewModel), "Android", ScannerInputNothingSelected)
            {
                IsPage = false,
                Setup = () =>
                {
                    if (Device.RuntimePlatform == beldeLin.Utilities.DeviceRuntimePlatform.Android)
                    {
                        FreshIOC.Container.Resolve<IAppService>().StartDocumentScanner(ScannerInputMultiPageSelected);
                    }
                    else
                    {
                        throw new Exception("This scenario is only supported on Android devices");
                    }
                }
            };
            Scenarios.Add(ImportFromAndroidScenario);
            // The remaining scanner scenarios are pages opened with modal: true, one for each
            // input above.
            Scenarios.Add(new PageScenario(typeof(DocumentScannerViewModel), "Nothing selected", ScannerInputNothingSelected, modal: true));
            Scenarios.Add(new PageScenario(typeof(DocumentScannerViewModel), "Multipage selected", ScannerInputMultiPageSelected, modal: true));
            Scenarios.Add(new PageScenario(typeof(DocumentScannerViewModel), "Light selected", ScannerInputLightModeSelected, modal: true));
            Scenarios.Add(new PageScenario(typeof(DocumentScannerViewModel), "Automatic Selected", ScannerInputAutomatchModeSelected, modal: true));
            Scenarios.Add(new PageScenario(typeof(DocumentScannerViewModel), "Multiple Photos Taken", ScannerInput10PhotosTaken, modal: true));
            Scenarios.Add(new PageScenario(typeof(DocumentScannerViewModel), "Almost Max Photos Taken", ScannerInput19PhotosTaken, modal: true));
        }



        private static void SetupOnboardingScenarios()
        {
            OnboardingViewModel.Input inputModal = new OnboardingViewModel.Input
            {
                DisplayName = "Jack",
                IsModal = true
            };

            OnboardingViewModel.Input inputNotModal = new OnboardingViewModel.Input
            {
                DisplayName = "Jill",
                IsModal = false
            };

            // The modal argument of PageScenario and Input.IsModal are separate values: both
            // onboarding scenarios pass modal: false, while their inputs differ in IsModal.
            Scenarios.Add(new PageScenario(typeof(OnboardingViewModel), "Modal", inputModal, modal: false));
            Scenarios.Add(new PageScenario(typeof(OnboardingViewModel), "Non-Modal", inputNotModal, modal: false));
        }

        private static void SetupPDFScenarios()
        {
            PDFViewerViewModel.Input pdfViewerInput1 = new PDFViewerViewModel.Input
            {
                Title = "Clinical Guidelines",
                Url = "https://cdn.example/2B128hVACClinicalGuidelinesWEB.PDF"
            };

            // The PDF title doubles as the scenario name.
            Scenarios.Add(new PageScenario(typeof(PDFViewerViewModel), pdfViewerInput1.Title, pdfViewerInput1, modal: false));
        }

    }
}

/*
 * Builds the phone layout for the wound page by choosing one of four arrangements from showCycles,
 * from whether patientItem is set, and from which translated wound-assessment text waType equals.
 * Each arrangement places a vertical content stack inside a new CustomScrollView, which is stored
 * in scrollView. That scroll view then goes into an outer stack that becomes the page Content.
 * Every arrangement except the showCycles one also adds Signature and the footer below the scroll
 * view. Along the way it reads the page's header, picker and Yes/No stack fields and reassigns
 * several frame fields.
 */
using System.Collections.Generic;
using beldeLin.Controls;
using beldeLin.Controls.iOnHealingDataEntities;
using beldeLin.Languages;
using Xamarin.Essentials;
using Xamarin.Forms;
namespace belroRel
{
    public partial class SolreVexCreatePatientWoundPage : iOnHEALINGBasePage
    {
        /// <summary>
        /// There is no await, so the whole body runs synchronously. Content is replaced in every
        /// case except one: when patientItem is set but waType equals none of the four translated
        /// texts, nothing is assigned after base.SetPhoneLayout.
        /// </summary>
        public override async void SetPhoneLayout()
        {
            base.SetPhoneLayout();
            // The cycles view shows only the patient, information and assessment-due headers, with
            // no therapy-status controls, Signature or footer.
            if (showCycles)
            {
                StackLayout MWPStackLayout = new StackLayout() { Orientation = StackOrientation.Vertical, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand, Spacing = 0, Padding = 0 };
                // The 10-unit spacer above and the 30-unit spacer below pad the scrolling content.
                // The same pattern repeats in each branch.
                MWPStackLayout.Children.Add(new ContentView { HeightRequest = 10 });
                MWPStackLayout.Children.Add(new ContentVerticalStartLayout(new List<View>() {
                    new ContentFrame(new List<View>(){EntityPatientHeader}),
                    new ContentFrame(new List<View>(){InformationHeader}),
                    AssessmentDueHeader,AssessmentDueOverviewHeaderFrame
                    }));
                MWPStackLayout.Children.Add(new ContentView { HeightRequest = 30 });
                // scrollView is a field, so each call replaces the previous instance with the one
                // built here.
                scrollView = new CustomScrollView { Content = MWPStackLayout };
                StackLayout mainlayoutWithoutEvents = new StackLayout() { Orientation = StackOrientation.Vertical, Spacing = 0 };
                mainlayoutWithoutEvents.VerticalOptions = LayoutOptions.FillAndExpand;
                mainlayoutWithoutEvents.Children.Add(scrollView);
                // This empty FillAndExpand view takes up any height the scroll view leaves unused.
                mainlayoutWithoutEvents.Children.Add(new ContentView { VerticalOptions = LayoutOptions.FillAndExpand });
                Content = mainlayoutWithoutEvents;
            }
            else
            {
                // TherapyStatusFrame is rebuilt on every non-cycle call before the branch is
                // chosen, so it is recreated even when no branch below places it.
                TherapyStatusFrame = new ContentFrame(new List<View>() { VacInUsePicker, DCDateField, DCReason });
                // waType is compared with ==, an exact ordinal match, against text translated into
                // the current language. A value holding another language's wording, or different
                // casing, falls through to the next test.
                if (patientItem != null && waType == Internationalization.Translate(MWPText))
                {
                    StackLayout MWPStackLayout = new StackLayout() { Orientation = StackOrientation.Vertical, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand, Spacing = 0, Padding = 0 };
                    MWPStackLayout.Children.Add(new ContentView { HeightRequest = 10 });
                    // The MWPText case uses the MWPNoStackLayout and MWPYesStackLayout stacks,
                    // while the other three texts share the WATypeNo and WATypeYes stacks.
                    MWPStackLayout.Children.Add(new ContentVerticalStartLayout(new List<View>() {
                        new ContentFrame(new List<View>(){EntityPatientHeader}),
                        new ContentFrame(new List<View>(){InformationHeader}),
                        AssessmentDueHeader,AssessmentDueOverviewHeaderFrame,MWPTherapyStatusHeader,TherapyStatusFrame,MWPNoStackLayout,MWPYesStackLayout,MWPCommonControlLayout
                        }));
                    MWPStackLayout.Children.Add(new ContentView { HeightRequest = 30 });
                    scrollView = new CustomScrollView { Content = MWPStackLayout };
                    StackLayout mainlayoutWithoutEvents = new StackLayout() { Orientation = StackOrientation.Vertical, Spacing = 0 };
                    mainlayoutWithoutEvents.VerticalOptions = LayoutOptions.FillAndExpand;
                    mainlayoutWithoutEvents.Children.Add(scrollView);
                    // Because the spacer expands, Signature and the footer added next sit at the
                    // bottom of the screen, below the scrolling content.
                    mainlayoutWithoutEvents.Children.Add(new ContentView { VerticalOptions = LayoutOptions.FillAndExpand });
                    mainlayoutWithoutEvents.Children.Add(Signature);
                    mainlayoutWithoutEvents.Children.Add(SetiPhoneXFooter());
                    Content = mainlayoutWithoutEvents;
                }
                else
                {
                    // MWPWText, MWPBText and MWPFText produce an identical layout, so adding
                    // another text with the same behaviour only needs another comparison here.
                    if (patientItem != null && (waType == Internationalization.Translate(MWPWText) || waType == Internationalization.Translate(MWPBText) || waType == Internationalization.Translate(MWPFText)))
                    {
                        StackLayout MWPStackLayout = new StackLayout() { Orientation = StackOrientation.Vertical, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand, Spacing = 0, Padding = 0 };
                        MWPStackLayout.Children.Add(new ContentView { HeightRequest = 10 });
                        MWPStackLayout.Children.Add(new ContentVerticalStartLayout(new List<View>() {
                        new ContentFrame(new List<View>(){EntityPatientHeader}),
                        new ContentFrame(new List<View>(){InformationHeader}),
                         AssessmentDueHeader,AssessmentDueOverviewHeaderFrame,MWPTherapyStatusHeader,TherapyStatusFrame,WATypeNoStackLayout,WATypeYesStackLayout,MWPCommonControlLayout
                        }));
                        MWPStackLayout.Children.Add(new ContentView { HeightRequest = 30 });
                        scrollView = new CustomScrollView { Content = MWPStackLayout };
                        StackLayout mainlayoutWithoutEvents = new StackLayout() { Orientation = StackOrientation.Vertical, Spacing = 0 };
                        mainlayoutWithoutEvents.VerticalOptions = LayoutOptions.FillAndExpand;
                        mainlayoutWithoutEvents.Children.Add(scrollView);
                        mainlayoutWithoutEvents.Children.Add(new ContentView { VerticalOptions = LayoutOptions.FillAndExpand });
                        mainlayoutWithoutEvents.Children.Add(Signature);
                        mainlayoutWithoutEvents.Children.Add(SetiPhoneXFooter());
                        Content = mainlayoutWithoutEvents;
                    }
                    else if (patientItem == null)
                    {
                        // With no patientItem, the page becomes an entry form. EntriesList is
                        // rebuilt from empty, holding these nine controls in display order, so
                        // repeated calls do not duplicate them.
                        EntriesList.Clear();
                        EntriesList.Add(PatientFirstName);
                        EntriesList.Add(PatientLastName);
                        EntriesList.Add(PatientDateOfBirth);
                        EntriesList.Add(RentalOrderNumber);
                        EntriesList.Add(WoundLocation);
                        EntriesList.Add(WoundLocationOrientation);
                        EntriesList.Add(WoundLocationDirection);
                        EntriesList.Add(WoundType);
                        EntriesList.Add(VacInUsePicker);
                        // AssignTagId is called only after all nine controls are in EntriesList.
                        AssignTagId();
                        // InformationHeaderFrame is local. PatientInfoFrame, WoundLocationFrame
                        // and WoundTypeFrame are fields and are replaced on each call.
                        ContentFrame InformationHeaderFrame = new ContentFrame(new List<View>() { InformationHeader });
                        PatientInfoFrame = new ContentFrame(new List<View>() { PatientFirstName, PatientLastName, PatientDateOfBirth, RentalOrderNumber });
                        WoundLocationFrame = new ContentFrame(new List<View>() { WoundLocation, WoundLocationOrientation, WoundLocationDirection });
                        WoundTypeFrame = new ContentFrame(new List<View>() { WoundType });
                        // unLinkedPatientStack is emptied first, so running this layout twice on
                        // the same page does not append the headers and frames again.
                        unLinkedPatientStack.Children.Clear();
                        unLinkedPatientStack.Children.Add(PatientHeader);
                        unLinkedPatientStack.Children.Add(PatientInfoFrame);
                        unLinkedPatientStack.Children.Add(WoundLocationHeader);
                        unLinkedPatientStack.Children.Add(WoundLocationFrame);
                        unLinkedPatientStack.Children.Add(WoundTypeHeader);
                        unLinkedPatientStack.Children.Add(WoundTypeFrame);
                        StackLayout MWPStackLayout = new StackLayout() { Orientation = StackOrientation.Vertical, HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand, Spacing = 0, Padding = 0 };
                        MWPStackLayout.Children.Add(new ContentView { HeightRequest = 10 });
                        // This branch has no EntityPatientHeader or assessment-due headers.
                        // unLinkedPatientStack, holding the editable patient, location and type
                        // frames, sits between the information header and the therapy-status
                        // controls.
                        MWPStackLayout.Children.Add(new ContentVerticalStartLayout(new List<View>() {
                        InformationHeaderFrame,
                        unLinkedPatientStack,MWPTherapyStatusHeader,TherapyStatusFrame,WATypeNoStackLayout,WATypeYesStackLayout,MWPCommonControlLayout
                        }));
                        MWPStackLayout.Children.Add(new ContentView { HeightRequest = 30 });
                        scrollView = new CustomScrollView { Content = MWPStackLayout };
                        StackLayout mainlayoutWithoutEvents = new StackLayout() { Orientation = StackOrientation.Vertical, Spacing = 0 };
                        mainlayoutWithoutEvents.VerticalOptions = LayoutOptions.FillAndExpand;
                        mainlayoutWithoutEvents.Children.Add(scrollView);
                        mainlayoutWithoutEvents.Children.Add(new ContentView { VerticalOptions = LayoutOptions.FillAndExpand });
                        // Signature and the footer come after the expanding spacer here as well,
                        // matching the two linked-patient branches.
                        mainlayoutWithoutEvents.Children.Add(Signature);
                        mainlayoutWithoutEvents.Children.Add(SetiPhoneXFooter());
                        Content = mainlayoutWithoutEvents;
                    }
                }
            }
        }
    }
}

/*
 * Fills the wound-creation page's pickers from lookup data and builds the entry fields shown when
 * no patient item is attached. PopulateDataForWAtypes takes one list by numeric id from
 * LookupUtils and seven more from App.SessionState.Lookups. Each of those seven is filtered on a
 * type code and sorted by LookupSort. The lists go into the page's pickers, skipping most pickers
 * when they are null, and the method ends by restoring the clinician's license type from the
 * session profile. SetUIForUnlikedPatient creates the patient, rental-order, wound-location and
 * wound-type fields and ties their visibility to one shared stack. It then runs the shared setup,
 * clears session media and chat messages, and calls Populate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FreshMvvm;
using beldeLin.Controls;
using Xamarin.Essentials;
using Xamarin.Forms;
using Styles = beldeLin.Styles;
using Languages = beldeLin.Languages;

namespace belroRel
{
    public partial class SolreVexCreatePatientWoundPage : iOnHEALINGBasePage
    {
        #region UI definition

        /// <summary>
        /// Builds every option list first and only then pushes them into the pickers, so each
        /// picker receives a finished, sorted list.
        /// </summary>
        private void PopulateDataForWAtypes()
        {
            // This is the only list not read from session lookups. It feeds six pickers below:
            // VacInUse, MWPWoundDimension, IsEscharPresent, HoldsAndHospitilizations,
            // TherapyResumptionPicker and TherapyResumptionQuestion.
            List<beldeLin.Controls.iOnHealingDataEntities.LookupItem> DressingList = beldeLin.Controls.Helpers.LookupUtils.GetLookUps(2);
            // These empty lists are only placeholders. Each one is replaced by a query result
            // below.
            List<beldeLin.Controls.iOnHealingDataEntities.LookupItem> LicensTypeList = new List<beldeLin.Controls.iOnHealingDataEntities.LookupItem>();
            List<beldeLin.Controls.iOnHealingDataEntities.LookupItem> DCReasonsTypeList = new List<beldeLin.Controls.iOnHealingDataEntities.LookupItem>();
            List<beldeLin.Controls.iOnHealingDataEntities.LookupItem> HoldsAndHospitilizationsTypeList = new List<beldeLin.Controls.iOnHealingDataEntities.LookupItem>();
            List<beldeLin.Controls.iOnHealingDataEntities.LookupItem> DebridementTypeList = new List<beldeLin.Controls.iOnHealingDataEntities.LookupItem>();
            List<beldeLin.Controls.iOnHealingDataEntities.LookupItem> OEAmountTypeList = new List<beldeLin.Controls.iOnHealingDataEntities.LookupItem>();
            List<beldeLin.Controls.iOnHealingDataEntities.LookupItem> OEAppearanceTypeList = new List<beldeLin.Controls.iOnHealingDataEntities.LookupItem>();
            List<beldeLin.Controls.iOnHealingDataEntities.LookupItem> ComorbitiesTypeList = new List<beldeLin.Controls.iOnHealingDataEntities.LookupItem>();

            // Upper-casing LookupType makes the match case-insensitive against the upper-case
            // codes, and a null LookupType would throw here. OrderBy is stable, so items with
            // equal LookupSort keep their session order. A code with no items gives an empty list,
            // not null.
            LicensTypeList = (from item in App.SessionState.Lookups.Lookup
                              where item.LookupType.ToUpper() == "LICENSE_TYPE"
                              orderby item.LookupSort
                              select item).ToList<beldeLin.Controls.iOnHealingDataEntities.LookupItem>();
            DCReasonsTypeList = (from item in App.SessionState.Lookups.Lookup
                                 where item.LookupType.ToUpper() == "ASSESSMENT_DISCHARGE_REASON"
                                 orderby item.LookupSort
                                 select item).ToList<beldeLin.Controls.iOnHealingDataEntities.LookupItem>();
            HoldsAndHospitilizationsTypeList = (from item in App.SessionState.Lookups.Lookup
                                                where item.LookupType.ToUpper() == "ASSESSMENT_HOLD_REASON"
                                                orderby item.LookupSort
                                                select item).ToList<beldeLin.Controls.iOnHealingDataEntities.LookupItem>();
            DebridementTypeList = (from item in App.SessionState.Lookups.Lookup
                                   where item.LookupType.ToUpper() == "DEBRIDEMENT_TYPE"
                                   orderby item.LookupSort
                                   select item).ToList<beldeLin.Controls.iOnHealingDataEntities.LookupItem>();
            OEAmountTypeList = (from item in App.SessionState.Lookups.Lookup
                                where item.LookupType.ToUpper() == "WOUND_EXUDATE_AMOUNT_TYPE"
                                orderby item.LookupSort
                                select item).ToList<beldeLin.Controls.iOnHealingDataEntities.LookupItem>();
            OEAppearanceTypeList = (from item in App.SessionState.Lookups.Lookup
                                    where item.LookupType.ToUpper() == "WOUND_EXUDATE_APPEARANCE_TYPE_XF"
                                    orderby item.LookupSort
                                    select item).ToList<beldeLin.Controls.iOnHealingDataEntities.LookupItem>();
            ComorbitiesTypeList = (from item in App.SessionState.Lookups.Lookup
                                   where item.LookupType.ToUpper() == "COMORBIDITIES"
                                   orderby item.LookupSort
                                   select item).ToList<beldeLin.Controls.iOnHealingDataEntities.LookupItem>();

            // VacInUsePicker, AssessmentAssesorLicenseType and ClinicianLicenseType are used
            // without a null check, so they must already exist when this runs. The other pickers
            // are guarded and may be absent.
            VacInUsePicker.SetPickerOptions(LookUpConverters.GetPickerOptionsFromLookUps(DressingList, true));
            if (MWPWoundDimensionPicker != null)
            {
                MWPWoundDimensionPicker.SetPickerOptions(LookUpConverters.GetPickerOptionsFromLookUps(DressingList, true));
            }
            // The same license list backs both the assessor picker and the clinician picker, so
            // their choices always match.
            AssessmentAssesorLicenseType.SetPickerOptions(LookUpConverters.GetPickerOptionsFromLookUps(LicensTypeList, true));
            ClinicianLicenseType.SetPickerOptions(LookUpConverters.GetPickerOptionsFromLookUps(LicensTypeList, true));
            if (DCReason != null)
            {
                DCReason.SetPickerOptions(LookUpConverters.GetPickerOptionsFromLookUps(DCReasonsTypeList, true));
            }
            if (IsEscharPresent != null)
            {
                IsEscharPresent.SetPickerOptions(LookUpConverters.GetPickerOptionsFromLookUps(DressingList, true));
            }
            if (HoldsAndHospitilizationsPicker != null)
            {
                // This picker takes DressingList. The hold-reason lookup list is used only by
                // MWPHoldReason further down.
                HoldsAndHospitilizationsPicker.SetPickerOptions(LookUpConverters.GetPickerOptionsFromLookUps(DressingList, true));
            }
            if (TherapyResumptionPicker != null)
            {
                TherapyResumptionPicker.SetPickerOptions(LookUpConverters.GetPickerOptionsFromLookUps(DressingList, true));
            }
            if (TherapyResumptionQuestion != null)
            {
                TherapyResumptionQuestion.SetPickerOptions(LookUpConverters.GetPickerOptionsFromLookUps(DressingList, true));
            }
            if (MWPHoldReason != null)
            {
                MWPHoldReason.SetPickerOptions(LookUpConverters.GetPickerOptionsFromLookUps(HoldsAndHospitilizationsTypeList, true));
            }
            if (MWPDebridementType != null)
            {
                MWPDebridementType.SetPickerOptions(LookUpConverters.GetPickerOptionsFromLookUps(DebridementTypeList, true));
            }
            if (DebridementType != null)
            {
                DebridementType.SetPickerOptions(LookUpConverters.GetPickerOptionsFromLookUps(DebridementTypeList, true));
            }
            if (ExudateAmount != null)
            {
                ExudateAmount.SetPickerOptions(LookUpConverters.GetPickerOptionsFromLookUps(OEAmountTypeList, true));
            }
            if (ExudateAppearance != null)
            {
                ExudateAppearance.SetPickerOptions(LookUpConverters.GetPickerOptionsFromLookUps(OEAppearanceTypeList, true));
            }
            if (ComorbiditiesOptions != null)
            {
                // A new ten-element int array, zero-filled by default, goes with the options. The
                // comorbidities options are also built with false, where every other call here
                // passes true.
                int[] CustomIndexArray = new int[10];
                ComorbiditiesOptions.SetOptions(LookUpConverters.GetPickerOptionsFromLookUps(ComorbitiesTypeList, false), CustomIndexArray);
            }

            // Calling the handler directly, with null event args, applies the Assessment switch's
            // current state once during setup.
            OnSwitchValueChanged(Assessment, null);
            // The value is assigned only after ClinicianLicenseType has received its options
            // above.
            ClinicianLicenseType.Value = App.SessionState.Profile.LicenseType.ToString();

            // The comparison uses the translated OtherText, so the match follows the current
            // language of both strings.
            if (ClinicianLicenseType.Description == Languages.Internationalization.Translate(OtherText))
            {
                OtherLicenseField.IsVisible = true;
                // Substring(8) drops the first eight characters, so a twelve-character name keeps
                // its last four. A name of exactly eight characters gives an empty string, and a
                // shorter one throws ArgumentOutOfRangeException.
                OtherLicenseField.Value = (App.SessionState.Profile.LicenseTypeName.Substring(8)).ToString();
            }
        }

        /// <summary>
        /// Every field created here ends up with its visibility bound to unLinkedPatientStack, so
        /// the whole group shows or hides together.
        /// </summary>
        public void SetUIForUnlikedPatient()
        {
            // The default info text is used when InfoText is null or empty. Header text passes
            // through GetReliableText so the &reg; entity shows as the ® sign.
            var labelText = string.IsNullOrEmpty(InfoText) ? SolreVexCreateNewWoundInfoText : InfoText;
            InformationHeader = new InfoHeader(GetReliableText(labelText), "InformationHelp.png");
            InformationHeader.BackgroundColor = ThemeColor;
            // The stack is visible only when patientItem is null, which is the state its IsVisible
            // starts from.
            unLinkedPatientStack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Center,
                IsVisible = patientItem == null ? true : false
            };
            PatientHeader = new Header(SolreVexCreateNewWoundPatientInfoHeader, true, Styles.LabelTypeStyle.Large, Styles.LabelTypeViewStyle.FullTray);

            PatientFirstName = new TextEntryField(SolreVexCreateNewWoundPatientFirstName, Styles.EntryFieldTypeStyle.Large,
            Styles.EntryFieldTypeStyle.Medium, Styles.EntryFieldTypeViewStyle.FullTray, true, false, "", "", "")
            {
                Keyboard = Keyboard.Text,
                withPrev = true,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                returnKey = ReturnKey.Next,
                inputLimit = 14,
                HiddenTopSeparator = true,
                KeyboardAccesoryThemeColor = ThemeColor,
            };
            // With the stack as BindingContext, the "IsVisible" path reads the stack's own
            // IsVisible. Changing that one property later shows or hides this field. The same
            // pattern repeats for each field below.
            PatientFirstName.BindingContext = unLinkedPatientStack;
            PatientFirstName.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsVisible", BindingMode.Default, null, null, null, null));
            PatientLastName = new TextEntryField(SolreVexCreateNewWoundPatientLastName, Styles.EntryFieldTypeStyle.Large,
            Styles.EntryFieldTypeStyle.Medium, Styles.EntryFieldTypeViewStyle.FullTray, true, false, "", "", "")
            {
                Keyboard = Keyboard.Text,
                withPrev = true,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                returnKey = ReturnKey.Next,
                inputLimit = 14,
                KeyboardAccesoryThemeColor = ThemeColor,
            };
            PatientLastName.BindingContext = unLinkedPatientStack;
            PatientLastName.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsVisible", BindingMode.Default, null, null, null, null));

            // Selectable dates run from 115 years before today up to today, with times stripped by
            // .Date.
            PatientDateOfBirth = new AdvancedDatePickerField(SolreVexCreateNewWoundPatientDateOfBirth, Styles.PickerFieldTypeStyle.Small,
                Styles.PickerFieldTypeStyle.Medium, Styles.PickerFieldTypeViewStyle.FullTray, DateTime.Now.Date.AddYears(-115), DateTime.Now.Date, "PickerDateShortFormat", true, false, false, true)
            {
                withPrev = true,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                UnselectedDateValue = DateTime.Now.Date.AddDays(1),
                Value = DateTime.Now.Date.AddDays(1),
                KeyboardAccesoryThemeColor = ThemeColor,
            };
            PatientDateOfBirth.BindingContext = unLinkedPatientStack;
            PatientDateOfBirth.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsVisible", BindingMode.Default, null, null, null, null));

            // Unlike the name fields, this one uses ReturnKey.Default, keeps its top separator and
            // accepts up to 25 characters.
            RentalOrderNumber = new TextEntryField(SolreVexCreateNewWoundVACRON, Styles.EntryFieldTypeStyle.Large,
                Styles.EntryFieldTypeStyle.Medium, Styles.EntryFieldTypeViewStyle.FullTray, true, false, "", "", "")
            {
                Keyboard = Keyboard.Text,
                withPrev = true,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                returnKey = ReturnKey.Default,
                inputLimit = 25,
                HiddenTopSeparator = false,
                KeyboardAccesoryThemeColor = ThemeColor,
            };
            RentalOrderNumber.BindingContext = unLinkedPatientStack;
            RentalOrderNumber.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsVisible", BindingMode.Default, null, null, null, null));

            WoundLocationHeader = new Header(SolreVexCreateNewWoundWoundLocationHeader, true, Styles.LabelTypeStyle.Large, Styles.LabelTypeViewStyle.FullTray);

            WoundLocation = new TextPickerField(SolreVexCreateNewWoundLocation, Styles.PickerFieldTypeStyle.Small,
                Styles.PickerFieldTypeStyle.Medium, Styles.PickerFieldTypeViewStyle.FullTray, true)
            {
                withPrev = true,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                KeyboardAccesoryThemeColor = ThemeColor,
            };
            WoundLocation.BindingContext = unLinkedPatientStack;
            WoundLocation.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsVisible", BindingMode.Default, null, null, null, null));

            WoundLocationOrientation = new TextEntryField(SolreVexCreateNewWoundOrientation, Styles.EntryFieldTypeStyle.Large,
            Styles.EntryFieldTypeStyle.Medium, Styles.EntryFieldTypeViewStyle.FullTray, true, false, "", "", "")
            {
                Keyboard = Keyboard.Text,
                withPrev = true,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                returnKey = ReturnKey.Next,
                inputLimit = 225,
                KeyboardAccesoryThemeColor = ThemeColor,
            };
            WoundLocationOrientation.BindingContext = unLinkedPatientStack;
            WoundLocationOrientation.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsVisible", BindingMode.Default, null, null, null, null));

            WoundLocationDirection = new TextEntryField(SolreVexCreateNewWoundDirection, Styles.EntryFieldTypeStyle.Large,
            Styles.EntryFieldTypeStyle.Medium, Styles.EntryFieldTypeViewStyle.FullTray, true, false, "", "", "")
            {
                Keyboard = Keyboard.Text,
                withPrev = true,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                returnKey = ReturnKey.Next,
                inputLimit = 225,
                KeyboardAccesoryThemeColor = ThemeColor,
            };
            WoundLocationDirection.BindingContext = unLinkedPatientStack;
            WoundLocationDirection.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsVisible", BindingMode.Default, null, null, null, null));

            WoundTypeHeader = new Header(SolreVexCreateNewWoundWoundTypeHeader, true, Styles.LabelTypeStyle.Large, Styles.LabelTypeViewStyle.FullTray);

            WoundType = new TextPickerField(SolreVexCreateNewWoundWoundType, Styles.PickerFieldTypeStyle.Small,
                Styles.PickerFieldTypeStyle.Medium, Styles.PickerFieldTypeViewStyle.FullTray, true)
            {
                withPrev = true,
                withNext = true,
                withDone = true,
                withPlaceHolder = true,
                HiddenTopSeparator = true,
                KeyboardAccesoryThemeColor = ThemeColor,
            };
            WoundType.BindingContext = unLinkedPatientStack;
            WoundType.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsVisible", BindingMode.Default, null, null, null, null));

            // Runs only after every field above is assigned, so the shared setup and Populate see
            // these new instances, not earlier ones.
            SetCommonUIForWATypes();

            // Session media and chat messages are cleared before Populate runs.
            App.CleanUpSessionMediaAndChatMessages();
            Populate();
        }
        #endregion

        #region Tablet Layout Configuration
        /// <summary>
        /// Adds nothing to the base tablet layout, so this page uses the base behaviour as it
        /// stands.
        /// </summary>
        public override void SetTabletLayout()
        {
            base.SetTabletLayout();
        }
        #endregion
        /// <summary>
        /// For example, "Name&amp;reg; info" becomes "Name® info". Text without the entity is
        /// returned unchanged, and a null argument throws at Contains.
        /// </summary>
        public string GetReliableText(String _obtainedFileName)
        {
            // Replace handles every occurrence on its own. The Contains check only skips building
            // a new string when there is nothing to replace.
            if (_obtainedFileName.Contains("&reg;"))
            {
                _obtainedFileName = _obtainedFileName.Replace("&reg;", "®");
            }
            return _obtainedFileName;
        }
    }
}

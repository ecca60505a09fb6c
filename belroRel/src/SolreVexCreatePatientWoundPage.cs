/*
 * Builds the controls for a page that records a new wound for a patient, with two methods filling
 * fields on the page. SetBaseUI creates the information banner, the patient header, the optional
 * assessment-due section, the therapy picker and the signature button. When showCycles is set, it
 * then calls Setlayout. SetCommonControls builds the attachment, notes, external-assessor and
 * clinician sections and stacks them in MWPCommonControlLayout. That layout's visibility is bound
 * to VacInUsePicker, so SetBaseUI must run first or the binding has no picker to read.
 */
using System;
using System.Collections.Generic;
using FreshMvvm;
using Xamarin.Forms;
using beldeLin.Controls;
using beldeLin.Languages;
using beldeLin.Utilities;
using beldeLin.Utilities.AppSettings;
using SignaturePad.Forms;
using beldeLin.Styles;

namespace belroRel
{
	public partial class SolreVexCreatePatientWoundPage : iOnHEALINGBasePage
	{
		/// <summary>
		/// Creates the upper part of the page. Visibility of the patient header and of the
		/// assessment-due parts is fixed here from patientItem and showCycles as they stand at call
		/// time, so those values must be set before this runs.
		/// </summary>
		void SetBaseUI()
		{
			// Starts from the page's own help text and falls back to the default new-wound text
			// when InfoText is null or empty, so the banner always gets a text key.
			var StrInformationHelp = InfoText;
			if (String.IsNullOrEmpty(InfoText))
			{
				StrInformationHelp = SolreVexCreateNewWoundInfoText;
			}


			InformationHeader = new InfoHeader(GetReliableText(StrInformationHelp), "InformationHelp.png")
			{
				BackgroundColor = ThemeColor
			};

			// Shown only when a patient is known; its title and two-line content are filled in
			// further down under the same null check.
			EntityPatientHeader = new EntityInfoHeader(NewWoundPatientHeader, "WoundIcon.png", "", true, false)
			{
				ThemeColor = ThemeColor,
				Padding = new Thickness(0, 0, 10, 0),
				IsVisible = patientItem != null
			};


			// The header, the framed list and the button row below all take their visibility from
			// showCycles, so they appear or hide together.
			AssessmentDueHeader = new Header(WoundProgressTrackingAssessmentDueHeader, true)
			{
				IsVisible = showCycles
			};

			AssessmentDueHeaderLayout = new StackLayout
			{
				Orientation = StackOrientation.Vertical,
				VerticalOptions = LayoutOptions.CenterAndExpand,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				Padding = new Thickness(0, 5, 0, 5),
				BackgroundColor = Color.Transparent
			};

			// Create Assessment Due to List View

			AssessmentDueListView = new CustomListView
			{
				VerticalOptions = LayoutOptions.FillAndExpand,
				ThemeColor = ThemeColor,
				HasUnevenRows = true
			};

			AssessmentDueStackLayout = new StackLayout
			{
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand,
				Children = { AssessmentDueListView }
			};

			// The button label is a fixed English string and is not passed through
			// Internationalization.Translate like the other labels.
			CreateNewAssessmentBtn = new Button()
			{
				Text = "Create New Assessment",
				Style = IonStyles.CellLabelMediumStyle,
				Margin = new Thickness(15, 0, 5, 0),
				FontSize = 14
			};


			accesory = new CustomCachedImage(0, 0)
			{
				Source = "AccesoryCellArrowOff.png",
				CStyle = IonStyles.CellImageTypeStyles.CellAccesoryStyle,
				VerticalOptions = LayoutOptions.Center,
				Margin = new Thickness(0, 10, 8, 0),
			};

			var createNewAssessmentLayout = new StackLayout
			{
				BackgroundColor = Color.Transparent,
				Children =
				{
					new StackLayout
					{
						Orientation = StackOrientation.Horizontal,
						VerticalOptions = LayoutOptions.CenterAndExpand,
						HorizontalOptions = LayoutOptions.Start,
						Padding = new Thickness(1,1,1,1),
						Spacing = 0,
						BackgroundColor = Color.Transparent,
						Children = { CreateNewAssessmentBtn }
					}
				},
			};

			var accesoryLayout = new StackLayout
			{
				BackgroundColor = Color.Transparent,
				Children = { accesory }
			};

			// Two columns: the star column gives the button's layout all leftover width, and the
			// Auto column is only as wide as the arrow image. Adding createNewAssessmentLayout in
			// the initializer places it at column 0, row 0 by default.
			var grid = new Grid
			{
				VerticalOptions = LayoutOptions.Center,
				Padding = 0,
				ColumnSpacing = 0,
				ColumnDefinitions = {
                        new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
                        new ColumnDefinition { Width = GridLength.Auto }
                     },
				Children = { createNewAssessmentLayout }
			};

			// Puts the arrow in column 1, row 0, on the same row as the button.
			grid.Children.Add(accesoryLayout, 1, 0);

			AssessmentDueListView.IsPullToRefreshEnabled = false;
			// This later assignment overrides the HasUnevenRows = true given in the initializer,
			// so the list ends up with HasUnevenRows false.
			AssessmentDueListView.HasUnevenRows = false;
			// Each row of the list is built from SolreVexPatientWoundAssessmentDueCell.
			AssessmentDueListView.ItemTemplate = new DataTemplate(typeof(SolreVexPatientWoundAssessmentDueCell));

			// The vertical layout shows the list first and the create-assessment row beneath it.
			AssessmentDueHeaderLayout.Children.Add(AssessmentDueStackLayout);
			AssessmentDueHeaderLayout.Children.Add(grid);

			AssessmentDueOverviewHeaderFrame = new ContentFrame(new List<View>(new View[] { AssessmentDueHeaderLayout }))
			{
				IsVisible = showCycles
			};

			MWPTherapyStatusHeader = new Header(Internationalization.Translate(WoundProgressTrackingTherapyHeader), true);

			// withPrev is false and withNext is true, so the picker's keyboard bar offers Next and
			// Done but no Previous button.
			VacInUsePicker = new RightTextPickerField(Internationalization.Translate(VacInUseText), IonStyles.PickerFieldTypeStyles.CellPickerStyle, IonStyles.PickerFieldTypeStyles.CellPickerButtonStyle, IonStyles.PickerFieldTypeViewStyles.PickerFieldStyle)
			{
				HiddenTopSeparator = false,
				withPrev = false,
				withNext = true,
				withDone = true,
				withPlaceHolder = true,
				KeyboardAccesoryThemeColor = ThemeColor
			};


			if (patientItem != null)
			{
				EntityPatientHeader.StrTitle = patientItem.PatientDisplayName;
				// Content is two lines, for example a wound named "Left heel" of type "Pressure"
				// shows as "Left heel" above "Pressure".
				EntityPatientHeader.StrContent = wound_Name + Environment.NewLine + wound_Type;
			}


			//Woundassessment
			Signature = new Button
			{
				AutomationId = SolreVexCreateAssessmentSignature,
				StyleId = SolreVexCreateAssessmentSignature,
				Text = Internationalization.Translate(SolreVexCreateAssessmentSignature),
				Style = beldeLin.Styles.IonStyles.ButtonTypeStyles.ColoredButtonStyle,
				BackgroundColor = ThemeColor
			};

			// Setlayout is called only for the cycle view, so without showCycles this method
			// creates the controls but does not arrange them.
			if (showCycles)
			{
				Setlayout();
			}
		}

		/// <summary>
		/// Builds the sections shared below the therapy picker. It reads VacInUsePicker for the
		/// final binding and prefills the clinician fields from App.SessionState, so both must
		/// exist when this is called.
		/// </summary>
		void SetCommonControls()
		{
			AttachDocumentHeader = new Header(SolreVexCreateAssessmentAttachDocumentHeader, true);

			// The translated label is formatted with "4", the same number passed as the fourth
			// constructor argument, so the label text and that count agree.
			AttachPhoto = new CommandLabel(String.Format(Internationalization.Translate(SolreVexCreateAssessmentAttachPhoto), 4.ToString()), "PictureCommandAssessment.png", "PictureCommandOff.png", 4, "PhotoCounterNo.png", "PhotoCounterYesConnect.png")
			{
				HiddenTopSeparator = true
			};

			// Device.OnPlatform gives 20 on every platform here, so the label is formatted with
			// "20". The count argument is 0.
			AttachDocument = new CommandLabel(String.Format(Internationalization.Translate(SolreVexCreateAssessmentAttachDocument), Device.OnPlatform<int>(20, 20, 20).ToString()), "ScanOutcomes.png", "ScanSolreVex.png", 0, "PhotoCounterNo.png", "PhotoCounterNo.png")
			{
				// Doc scanning is shown and enabled only when AppSettings.AllowDocScanning is
				// true.
				IsVisible = AppSettings.AllowDocScanning,
				IsEnabled = AppSettings.AllowDocScanning
			};

			NotesHeader = new Header(SolreVexCreateAssessmentNotesHeader, true);

			// Free-text notes, capped at 500 characters by inputLimit.
			Notes = new TextEditorField(SolreVexCreateAssessmentNotes, IonStyles.EntryFieldTypeStyles.CellEditorStyle, IonStyles.EntryFieldTypeStyles.FieldMultiEntryStyle, IonStyles.EntryFieldTypeViewStyles.FieldStyle)
			{
				Keyboard = Keyboard.Text,
				withPrev = true,
				withNext = true,
				withDone = true,
				returnKey = ReturnKey.Default,
				HiddenTopSeparator = true,
				inputLimit = 500,
				KeyboardAccesoryThemeColor = ThemeColor
			};

			AssessmentHeader = new Header(WoundAssesmentHeader, true);

			Assessment = new LabeledSwitch(WoundAssesmentLabel, IonStyles.SwitchLabelTypeStyles.CellLabelledSwitchStyle, IonStyles.SwitchLabelTypeStyles.SwitchStyle, IonStyles.SwitchLabelTypeStyles.SwitchViewStyle) { SetThemeColor = ThemeColor };
			// Binding the switch to the page makes any binding on it resolve against the page's
			// own properties.
			Assessment.BindingContext = this;

			// The external-assessor fields mirror the clinician fields further down but start
			// empty, where the clinician fields are prefilled from the session.
			AssessmentAssesorName = new TextEntryField(CreateAssessmentClinicianName, IonStyles.EntryFieldTypeStyles.CellFieldStyle, IonStyles.EntryFieldTypeStyles.FieldStyle, IonStyles.EntryFieldTypeViewStyles.FieldStyle, true, false)
			{
				HiddenTopSeparator = true,
				Keyboard = Keyboard.Text,
				withPrev = false,
				withNext = true,
				withDone = true,
				withPlaceHolder = true,
				returnKey = ReturnKey.Next,
				inputLimit = 40,
				KeyboardAccesoryThemeColor = ThemeColor
			};

			AssessmentAssesorLicenseType = new TextPickerField(CreateAssessmentClinicianLicenseType, IonStyles.PickerFieldTypeStyles.CellPickerStyle, IonStyles.PickerFieldTypeStyles.CellPickerButtonStyle, IonStyles.PickerFieldTypeViewStyles.PickerFieldStyle)
			{
				withPrev = true,
				withNext = true,
				withDone = true,
				withPlaceHolder = true,
				KeyboardAccesoryThemeColor = ThemeColor
			};

			// Starts hidden, and nothing in this method makes it visible.
			AssessmentAssesorOtherLicenseField = new TextEntryField(ProfileLicenseType, IonStyles.EntryFieldTypeStyles.CellFieldStyle, IonStyles.EntryFieldTypeStyles.FieldStyle, IonStyles.EntryFieldTypeViewStyles.FieldStyle, true, false)
			{
				IsVisible = false,
				withPrev = true,
				withNext = true,
				withDone = true,
				withPlaceHolder = true,
				returnKey = ReturnKey.Next,
				inputLimit = 25,
				KeyboardAccesoryThemeColor = ThemeColor
			};


			AssessmentAssesorFacility = new TextEntryField(CreateAssessmentClinicianFacility, IonStyles.EntryFieldTypeStyles.CellFieldStyle, IonStyles.EntryFieldTypeStyles.FieldStyle, IonStyles.EntryFieldTypeViewStyles.FieldStyle, true, false)
			{
				Keyboard = Keyboard.Text,
				withPrev = true,
				withNext = true,
				withDone = true,
				withPlaceHolder = true,
				returnKey = ReturnKey.Default,
				inputLimit = 45,
				KeyboardAccesoryThemeColor = ThemeColor
			};

			AssessmentAssesorPhone = new TextEntryField(CreateAssessmentClinicianPhoneNumber, IonStyles.EntryFieldTypeStyles.CellFieldStyle, IonStyles.EntryFieldTypeStyles.FieldStyle, IonStyles.EntryFieldTypeViewStyles.FieldStyle, true, false)
			{
				Keyboard = Keyboard.Telephone,
				withPrev = true,
				withNext = false,
				withDone = true,
				withPlaceHolder = true,
				returnKey = ReturnKey.Next,
				InLocalization = new Localization
				{
					Country = AppSettings.Country,
					Language = AppSettings.Language
				},
				Validator = beldeLin.Controls.Validators.ValidatorType.PhoneNumberValidator,
				KeyboardAccesoryThemeColor = ThemeColor
			};

			// Called after the initializer has set Validator and InLocalization, so validation is
			// set up with the phone-number validator and the app's country and language.
			AssessmentAssesorPhone.SetValidationOptions();

			ClinicianHeader = new Header(CreateAssessmentClinicianHeader, true);

			// Prefilled from App.SessionState.Profile.FullName. If the profile or session state is
			// null, the property access throws here.
			ClinicianName = new TextEntryField(CreateAssessmentClinicianName, IonStyles.EntryFieldTypeStyles.CellFieldStyle, IonStyles.EntryFieldTypeStyles.FieldStyle, IonStyles.EntryFieldTypeViewStyles.FieldStyle, true, false)
			{
				HiddenTopSeparator = true,
				Keyboard = Keyboard.Text,
				withPrev = true,
				withNext = true,
				withDone = true,
				withPlaceHolder = true,
				returnKey = ReturnKey.Next,
				inputLimit = 40,
				KeyboardAccesoryThemeColor = ThemeColor,
				Value = App.SessionState.Profile.FullName
			};

			ClinicianLicenseType = new TextPickerField(CreateAssessmentClinicianLicenseType, IonStyles.PickerFieldTypeStyles.CellPickerStyle, IonStyles.PickerFieldTypeStyles.CellPickerButtonStyle, IonStyles.PickerFieldTypeViewStyles.PickerFieldStyle)
			{
				withPrev = true,
				withNext = true,
				withDone = true,
				withPlaceHolder = true,
				KeyboardAccesoryThemeColor = ThemeColor
			};

			OtherLicenseField = new TextEntryField(ProfileLicenseType, IonStyles.EntryFieldTypeStyles.CellFieldStyle, IonStyles.EntryFieldTypeStyles.FieldStyle, IonStyles.EntryFieldTypeViewStyles.FieldStyle, true, false)
			{
				IsVisible = false,
				withPrev = true,
				withNext = true,
				withDone = true,
				withPlaceHolder = true,
				returnKey = ReturnKey.Next,
				inputLimit = 25,
				KeyboardAccesoryThemeColor = ThemeColor
			};

			ClinicianFacility = new TextEntryField(CreateAssessmentClinicianFacility, IonStyles.EntryFieldTypeStyles.CellFieldStyle, IonStyles.EntryFieldTypeStyles.FieldStyle, IonStyles.EntryFieldTypeViewStyles.FieldStyle, true, false)
			{
				Keyboard = Keyboard.Text,
				withPrev = true,
				withNext = true,
				withDone = true,
				withPlaceHolder = true,
				returnKey = ReturnKey.Default,
				inputLimit = 45,
				KeyboardAccesoryThemeColor = ThemeColor,
				Value = App.SessionState.LocalSettings.FacilityName
			};

			// Unlike the assessor phone field, this one sets withExtension and is prefilled with
			// the profile's phone number.
			ClinicianPhone = new TextEntryField(CreateAssessmentClinicianPhoneNumber, IonStyles.EntryFieldTypeStyles.CellFieldStyle, IonStyles.EntryFieldTypeStyles.FieldStyle, IonStyles.EntryFieldTypeViewStyles.FieldStyle, true, false)
			{
				Keyboard = Keyboard.Telephone,
				withPrev = true,
				withNext = false,
				withDone = true,
				withPlaceHolder = true,
				withExtension = true,
				returnKey = ReturnKey.Next,
				InLocalization = new Localization
				{
					Country = AppSettings.Country,
					Language = AppSettings.Language
				},
				Validator = beldeLin.Controls.Validators.ValidatorType.PhoneNumberValidator,
				KeyboardAccesoryThemeColor = ThemeColor,
				Value = App.SessionState.Profile.PhoneNo
			};

			ClinicianPhone.SetValidationOptions();

			AttachmentFrame = new ContentFrame(new List<View>(new View[] { AttachPhoto, AttachDocument }));

			NotesFrame = new ContentFrame(new List<View>(new View[] { Notes }));

			// The switch is the first row of the external-assessor frame, and the assessor's
			// details follow in entry order.
			ExternalAssessorFrame = new ContentFrame(new List<View>(new View[] { Assessment, AssessmentAssesorName, AssessmentAssesorLicenseType, AssessmentAssesorOtherLicenseField, AssessmentAssesorFacility, AssessmentAssesorPhone }));

			ClinicianDetailFrame = new ContentFrame(new List<View>(new View[] { ClinicianName, ClinicianLicenseType, OtherLicenseField, ClinicianFacility, ClinicianPhone }));

			// The order of children sets the order on screen: attachments, notes, external
			// assessor, then clinician details, each section under its own header.
			MWPCommonControlLayout = new StackLayout
			{
				Children =
				{
					AttachDocumentHeader,
					AttachmentFrame,
					NotesHeader,
					NotesFrame,
					AssessmentHeader,
					ExternalAssessorFrame,
					ClinicianHeader,
					ClinicianDetailFrame
				}
			};

			// The picker becomes the binding source for the whole shared section.
			MWPCommonControlLayout.BindingContext = VacInUsePicker;
			// OneWay binding on the property named by LabeledSwitch.ValueProperty, looked up by
			// name on the picker. Whenever that value changes, the converter, given the No and Yes
			// texts as its lookup list, sets the section's IsVisible; the section never writes
			// back to the picker.
			MWPCommonControlLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding(LabeledSwitch.ValueProperty.PropertyName, BindingMode.OneWay, converter: new WithInLookupTypeConverter(new List<string>(new[] { NoText, YesText }))));
		}
	}
}

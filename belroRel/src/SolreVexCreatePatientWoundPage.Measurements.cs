/*
 * Supports wound measurement entry and page lifecycle for a partial page class. Four handlers
 * share one pattern: parse a length, width and depth field, multiply them into a volume field, and
 * show that field only when the result is positive. Any parse failure clears and hides the volume
 * instead. OnAppearing and OnDisappearing switch the master page's gesture off and back on. On
 * Android, OnAppearing also sets inTriggerInit on many pickers and date fields.
 */
using System;
using System.Collections.Generic;
using FreshMvvm;
using beldeLin.Controls;
using beldeLin.Utilities.AppSettings;
using Syncfusion.DataSource;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;

namespace belroRel
{
	public partial class SolreVexCreatePatientWoundPage : iOnHEALINGBasePage
	{
		/// <summary>
		/// The callback writes each incoming value, cast to string, into the page's TherapyStatus
		/// property; the default is an empty string.
		/// </summary>
		public static BindableProperty TherapyStatusProperty = BindableProperty.Create(nameof(TherapyStatus), typeof(string), typeof(SolreVexCreatePatientWoundPage), string.Empty,
			  defaultBindingMode: BindingMode.TwoWay,
			  propertyChanging: (bindable, oldvalue, newvalue) => { ((SolreVexCreatePatientWoundPage)bindable).TherapyStatus = (string)newvalue; });

        /// <summary>
        /// The callback mirrors each new value into IsNewWound, cast to bool.
        /// </summary>
        public static BindableProperty IsNewWoundProperty = BindableProperty.Create(nameof(IsNewWound), typeof(bool), typeof(SolreVexCreatePatientWoundPage), default(bool),
		BindingMode.TwoWay,
		propertyChanging: (bindable, oldvalue, newvalue) => { ((SolreVexCreatePatientWoundPage)bindable).IsNewWound = (bool)newvalue; });

		/// <summary>
		/// Volume is the product of the three fields, for example 2.5 × 2 × 1.25 = 6.25, which the
		/// format turns into "6.25". A product of 0 formats as empty text and leaves the field
		/// hidden.
		/// </summary>
		void WoundMeasureChanged(object sender, EventArgs e)
		{
			try
			{
				var vol = (Convert.ToDouble(WoundLength.field.Value) * Convert.ToDouble(WoundWidth.field.Value) * Convert.ToDouble(WoundDepth.field.Value));
				WoundVolume.field.Value = vol.ToString("#####.###");
				// Shown only when the volume is above zero and all three inputs are non-null.
				WoundVolume.IsVisible = (vol > 0 && WoundLength.field.Value != null && WoundWidth.field.Value != null && WoundDepth.field.Value != null);
			}
			catch
			{
				WoundVolume.field.Value = string.Empty;
				WoundVolume.IsVisible = false;
			}
		}

		/// <summary>
		/// Same calculation, applied to the MWP field set.
		/// </summary>
		void MWPWoundMeasureChanged(object sender, EventArgs e)
		{
			try
			{
				var vol = (Convert.ToDouble(MWPWoundLength.field.Value) * Convert.ToDouble(MWPWoundWidth.field.Value) * Convert.ToDouble(MWPWoundDepth.field.Value));
				MWPWoundVolume.field.Value = vol.ToString("#####.###");
				MWPWoundVolume.IsVisible = (vol > 0 && MWPWoundLength.field.Value != null && MWPWoundWidth.field.Value != null && MWPWoundDepth.field.Value != null);
			}
			catch
			{
				MWPWoundVolume.field.Value = string.Empty;
				MWPWoundVolume.IsVisible = false;
			}
		}
		/// <summary>
		/// Same calculation, applied to the MWPVAC field set.
		/// </summary>
		void MWPVACWoundMeasureChanged(object sender, EventArgs e)
		{
			try
			{
				var vol = (Convert.ToDouble(MWPVACWoundLength.field.Value) * Convert.ToDouble(MWPVACWoundWidth.field.Value) * Convert.ToDouble(MWPVACWoundDepth.field.Value));
				MWPVACWoundVolume.field.Value = vol.ToString("#####.###");
				MWPVACWoundVolume.IsVisible = (vol > 0 && MWPVACWoundLength.field.Value != null && MWPVACWoundWidth.field.Value != null && MWPVACWoundDepth.field.Value != null);
			}
			catch
			{
				MWPVACWoundVolume.field.Value = string.Empty;
				MWPVACWoundVolume.IsVisible = false;
			}
		}

		/// <summary>
		/// Same calculation, applied to the therapy resumption field set.
		/// </summary>
		void MWPTherapResumtionWoundMeasureChanged(object sender, EventArgs e)
		{
			try
			{
				var vol = (Convert.ToDouble(TherapyResumptionWoundLength.field.Value) * Convert.ToDouble(TherapyResumptionWoundWidth.field.Value) * Convert.ToDouble(TherapyResumptionWoundDepth.field.Value));
				TherapyResumptionWoundVolume.field.Value = vol.ToString("#####.###");
				TherapyResumptionWoundVolume.IsVisible = (vol > 0 && TherapyResumptionWoundLength.field.Value != null && TherapyResumptionWoundWidth.field.Value != null && TherapyResumptionWoundDepth.field.Value != null);
			}
			catch
			{
				TherapyResumptionWoundVolume.field.Value = string.Empty;
				TherapyResumptionWoundVolume.IsVisible = false;
			}
		}

		/// <summary>
		/// Checks which slider raised the event and rewrites only that slider's text, so a " 0 "
		/// position reads as " 12 ".
		/// </summary>
		void UnderminningChanged(object sender, Syncfusion.SfRangeSlider.XForms.RangeEventArgs e)
		{
			if ((RangeSliderWithUnits)sender == Undermining1Position)
			{
				Undermining1Position.myfield.Value = Undermining1Position.myfield.Value.Replace(" 0 ", " 12 ");
			}
			if ((RangeSliderWithUnits)sender == Undermining2Position)
			{
				Undermining2Position.myfield.Value = Undermining2Position.myfield.Value.Replace(" 0 ", " 12 ");
			}
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();
			// On Android, once a photo has been added, the method returns early, skipping the
			// theme, gesture and signature steps below.
			if (Device.RuntimePlatform == Device.Android && App.SessionState.IsPhotoAdded)
			{
				return;
			}

			if (!AppSettings.TimedOut)
			{
				SetColorTheme(App.MasterPage.Detail as NavigationPage, beldeLin.Styles.IonColors.BarColor, ThemeColor);
				App.MasterPage.IsGestureEnabled = false;
				// A stored signature resubmits the form through OnSubmitEvent with null arguments;
				// otherwise processing is switched off.
				if (App.SessionState.Signature != null)
				{
					OnSubmitEvent(null, null);
				}
				else
				{
					IsProcessingOff();
				}
				// Each control is null-checked before inTriggerInit is set. Apart from
				// AssessmentAssesorLicenseType and VacInUsePicker, the flags are set only when
				// waType is non-null.
				if (Device.RuntimePlatform == Device.Android)
				{
					if (AssessmentAssesorLicenseType != null)
						AssessmentAssesorLicenseType.inTriggerInit = true;

					VacInUsePicker.inTriggerInit = true;
					if (waType != null)
					{
						if (DCDateField != null)
							DCDateField.inTriggerInit = true;
						if (DCReason != null)
							DCReason.inTriggerInit = true;
						if (MWPMeasurementDate != null)
							MWPMeasurementDate.inTriggerInit = true;
						if (MWPWoundDimensionPicker != null)
							MWPWoundDimensionPicker.inTriggerInit = true;
						if (MWPVACMeasurementDate != null)
							MWPVACMeasurementDate.inTriggerInit = true;

						if (IsEscharPresent != null)
							IsEscharPresent.inTriggerInit = true;

						if (HoldsAndHospitilizationsPicker != null)
							HoldsAndHospitilizationsPicker.inTriggerInit = true;
						if (MWPHoldDate != null)
							MWPHoldDate.inTriggerInit = true;
						if (MWPHoldReason != null)
							MWPHoldReason.inTriggerInit = true;

						if (TherapyResumptionPicker != null)
							TherapyResumptionPicker.inTriggerInit = true;
						if (TherapyResumptionMeasurementDate != null)
							TherapyResumptionMeasurementDate.inTriggerInit = true;



						if (MWPDebridementDate != null)
							MWPDebridementDate.inTriggerInit = true;
						if (MWPDebridementType != null)
							MWPDebridementType.inTriggerInit = true;


						if (DCDateField != null)
							DCDateField.inTriggerInit = true;
						if (DCReason != null)
							DCReason.inTriggerInit = true;
						if (MWPWoundDimensionPicker != null)
							MWPWoundDimensionPicker.inTriggerInit = true;
						if (MWPMeasurementDate != null)
							MWPMeasurementDate.inTriggerInit = true;
						if (MeasurementDate != null)
							MeasurementDate.inTriggerInit = true;
						if (ExudateAmount != null)
							ExudateAmount.inTriggerInit = true;
						if (ExudateAppearance != null)
							ExudateAppearance.inTriggerInit = true;
						if (DebridementDate != null)
							DebridementDate.inTriggerInit = true;
						if (DebridementType != null)
							DebridementType.inTriggerInit = true;



					}
				}
				// The assessment due list is rebuilt on every appearance while showCycles is true.
				if (showCycles)
				{
					PopulateAssessmentDueList();
				}
			}
		}

		/// <summary>
		/// The gesture is restored only when the session has not timed out, but OnBackButtonPressed
		/// runs on every disappearance.
		/// </summary>
		protected override void OnDisappearing()
		{
			base.OnDisappearing();
			if (!AppSettings.TimedOut)
			{
				App.MasterPage.IsGestureEnabled = true;
			}
			OnBackButtonPressed();
		}

		/// <summary>
		/// Prefixes every item with ", ", then strips the first prefix. For example, ["a","b"]
		/// gives ", a, b" and then "a, b"; an empty list returns an empty string.
		/// </summary>
		private string getCommaSeparate(List<string> stringList)
		{
			string tempString = string.Empty;
			for (int i = 0; i < stringList.Count; i++)
			{
				tempString = tempString + ", " + stringList[i];
			}
			if (tempString.StartsWith(", "))
				tempString = tempString.Remove(0, 2);
			return tempString;
		}
	}
}

/*
 * Builds the phone form for creating a therapy order and keeps ReadyCare availability in step with
 * the insurance state. The IsZipCba and IsInsuranceCBA setters both recompute
 * IsZipCbaReadyCareAllowed, and its setter resets the IsReadyCare control whenever that value
 * actually changes. SetPhoneLayout registers the input fields in EntriesList and tags them. It
 * then groups the fields into section frames and wraps the form in a scroll view above the Submit
 * button and footer. Last, it lays a hidden send-or-continue popup over the whole page.
 */
using System.Collections.Generic;
using System.Linq;
using FreshMvvm;
using belroRel;
using beldeLin.Controls;
using beldeLin.Controls.Controls;
using beldeLin.Utilities;
using Syncfusion.ListView.XForms;
using Xamarin.Forms;
using beldeLin.Utilities.AppSettings;
using Xamarin.Forms.Xaml;
using beldeLin.Languages;

using Plugin.Media;
using beldeLin.Utilities.ScanBot;

namespace belroRel
{
	public partial class CreateOrderTherapyPage : iOnHEALINGBasePage
	{
		//Insurance
		public bool IsZipCba
		{
			get { return _IsZipCba; }
			set
			{
				// The early return stops a repeated assignment from raising a change notification
				// and from recomputing ReadyCare availability.
				if (_IsZipCba == value)
					return;
				_IsZipCba = value;
				OnPropertyChanged("IsZipCba");

				// ReadyCare is disallowed only when both flags are true. IsZipCba true with
				// IsInsuranceCBA false gives true, and both true gives false.
				IsZipCbaReadyCareAllowed = IsZipCba && IsInsuranceCBA ? false : true;
			}
		}

		public bool IsInsuranceCBA
		{
			get { return _IsInsuranceCBA; }
			set
			{
				if (_IsInsuranceCBA == value)
					return;
				_IsInsuranceCBA = value;
				OnPropertyChanged("IsInsuranceCBA");

				// Same rule as in IsZipCba. Reading the field here gives the same value as the
				// property, since it was just assigned.
				IsZipCbaReadyCareAllowed = IsZipCba && _IsInsuranceCBA ? false : true;
			}
		}

		//ReadyCare
		public bool IsZipCbaReadyCareAllowed
		{
			// Backed by IsZipCbaReadyCareAllowedProperty rather than a field, so the value takes
			// part in Xamarin.Forms bindings on the page.
			get { return (bool)GetValue(IsZipCbaReadyCareAllowedProperty); }
			set
			{
				// Comparing first means IsReadyCare is reset only on a real change, not on every
				// recompute from the two insurance setters.
				if (IsZipCbaReadyCareAllowed == value)
					return;
				SetValue(IsZipCbaReadyCareAllowedProperty, value);
				// Runs each time the allowance flips in either direction, after the new value has
				// been stored.
				IsReadyCare.SetOff(false);
				OnPropertyChanged(nameof(IsZipCbaReadyCareAllowed));
			}
		}

		internal void scanbotClearGallery()
		{
			// Any exception is swallowed. If ClearGallery throws, the Rating increment that
			// follows it is skipped.
			try
			{
				// A null feature service skips the gallery clear but still increments the rating
				// counter.
				if (ScanbotSdkFeatureService != null)
				{
					ScanbotSdkFeatureService.ClearGallery(App.SessionState.ScannedDocPages);
				}
				AppSettings.Rating += 1;
			}
			catch { }
		}

		/// <summary>
		/// Adds nothing beyond the base layout on tablets; none of the form built in SetPhoneLayout
		/// is created here.
		/// </summary>
		public override void SetTabletLayout()
		{
			base.SetTabletLayout();
		}

		public override void SetPhoneLayout()
		{
			base.SetPhoneLayout();

			// EntriesList receives the input fields in the order they appear on the form.
			// IsTransition, IsTransitionAddressDelivery, IsReadyCare,
			// IsDeliveryAddressSameAsPatient, PrescriptionMethod, AttachDocument and
			// didKnowAdmisteringDressing are placed in the layout below but are not added to this
			// list.
			EntriesList.Add(PatientFirstName);
			EntriesList.Add(PatientLastName);
			EntriesList.Add(DateOfBirth);
			EntriesList.Add(PatientPhoneNumber);
			EntriesList.Add(PatientEmail);
			EntriesList.Add(PatientAddress1);
			EntriesList.Add(PatientAddress2);
			EntriesList.Add(PatientZipCode);
			EntriesList.Add(PatientCity);
			EntriesList.Add(InsuranceType);
			EntriesList.Add(InsuranceProviderName);
			EntriesList.Add(InsurancePolicyNumber);

			EntriesList.Add(TransitionReason);
			EntriesList.Add(TransitionFromFacilityName);
			EntriesList.Add(TransitionFromContactFirstName);
			EntriesList.Add(TransitionFromContactLastName);
			EntriesList.Add(TransitionFromContactPhoneNumber);
			EntriesList.Add(TransitionFromFacilityAddress1);
			EntriesList.Add(TransitionFromFacilityAddress2);
			EntriesList.Add(TransitionFromFacilityZipCode);
			EntriesList.Add(TransitionFromFacilityCity);

			EntriesList.Add(SerialNumber);
			EntriesList.Add(ReadyCareFacilityName);
			EntriesList.Add(ReadyCareContactFirstName);
			EntriesList.Add(ReadyCareContactLastName);
			EntriesList.Add(ReadyCareRequestorPhoneNumber);
			EntriesList.Add(ReadyCareDeliveryAddress1);
			EntriesList.Add(ReadyCareDeliveryAddress2);
			EntriesList.Add(ReadyCareDeliveryZipCode);
			EntriesList.Add(ReadyCareDeliveryCity);

			EntriesList.Add(RequesterFacilityName);
			EntriesList.Add(RequesterContactFirstName);
			EntriesList.Add(RequesterContactLastName);
			EntriesList.Add(RequestorPhoneNumber);
			EntriesList.Add(RequesterFacilityAddress1);
			EntriesList.Add(RequesterFacilityAddress2);
			EntriesList.Add(RequesterFacilityZIP);
			EntriesList.Add(RequesterFacilityCity);

			EntriesList.Add(DeliveryDate);
			EntriesList.Add(NeedByTimePicker);
			EntriesList.Add(StartDate);
			EntriesList.Add(Duration);

			EntriesList.Add(PrimaryDressing);
			EntriesList.Add(PrimaryDressingSize);
			EntriesList.Add(AdditionalSupplies);

			EntriesList.Add(PrescriberFirstName);
			EntriesList.Add(PrescriberLastName);
			EntriesList.Add(PrescriberNPI);
			EntriesList.Add(PrescriberEmail);

			EntriesList.Add(HomeAgencyFacilityName);
			EntriesList.Add(HomeAgencyFacilityPhoneNumber);
			EntriesList.Add(HomeAgencyFacilityAddress1);
			EntriesList.Add(HomeAgencyFacilityAddress2);
			EntriesList.Add(HomeAgencyFacilityZip);
			EntriesList.Add(HomeAgencyFacilityCity);

			EntriesList.Add(DeliverySiteType);
			EntriesList.Add(FacilityName);
			EntriesList.Add(AttentionToName);
			EntriesList.Add(DeliveryAddress1);
			EntriesList.Add(DeliveryAddress2);
			EntriesList.Add(DeliveryZipCode);
			EntriesList.Add(DeliveryCity);

			EntriesList.Add(Notes);
			// AssignTagId is called only after every entry has been added, so it runs over the
			// complete list.
			AssignTagId();

			// Kept in a field so its visibility can follow RequestorVisibleProperty. Setting
			// BindingContext to the page makes the page itself the binding source.
			RequesterFrame = new ContentFrame(new List<View>() { RequesterFacilityName, RequesterContactFirstName, RequesterContactLastName, RequestorPhoneNumber, RequesterFacilityAddress1, RequesterFacilityAddress2, RequesterFacilityZIP, RequesterFacilityCity });
			RequesterFrame.BindingContext = this;
			RequesterFrame.SetBinding(IsVisibleProperty, new Binding(RequestorVisibleProperty.PropertyName, BindingMode.OneWay));

			// Nested inside DeliveryFrame with zero margin and padding. It has its own visibility
			// binding, and hiding DeliveryFrame hides it as well.
			DeliveryAddressFrame = new ContentFrameNoShadow(new List<View>() { FacilityName, AttentionToName, DeliveryAddress1, DeliveryAddress2, DeliveryZipCode, DeliveryCity })
			{ Margin = 0, Padding = 0 };
			DeliveryAddressFrame.BindingContext = this;
			DeliveryAddressFrame.SetBinding(IsVisibleProperty, new Binding(DeliveryAddressVisibleProperty.PropertyName, BindingMode.OneWay));

			DeliveryFrame = new ContentFrame(new List<View>() { DeliverySiteType, IsDeliveryAddressSameAsPatient, DeliveryAddressFrame });
			DeliveryFrame.BindingContext = this;
			DeliveryFrame.SetBinding(IsVisibleProperty, new Binding(DeliveryVisibleProperty.PropertyName, BindingMode.OneWay));


			StackLayout layout = new StackLayout { Orientation = StackOrientation.Vertical };
			layout.HorizontalOptions = LayoutOptions.FillAndExpand;
			layout.VerticalOptions = LayoutOptions.FillAndExpand;
			layout.Spacing = 0;
			layout.Padding = 0;

			// Fixed 10-unit gap above the first section; a 30-unit gap is added after the last
			// one.
			layout.Children.Add(new ContentView { HeightRequest = 10 });

			// Only the Requester and Delivery sections use the stored frames with bound
			// visibility. The other frames are built inline and get no visibility binding here.
			layout.Children.Add
			(new ContentVerticalStartLayout(new List<View> {
				new ContentFrame (new List<View> { Header }){SetBackgroundColor = ThemeColor },
				PatientHeader,
				new ContentFrame (new List<View> { PatientFirstName, PatientLastName, DateOfBirth, PatientPhoneNumber, PatientEmail, PatientAddress1, PatientAddress2,PatientZipCode, PatientCity }),
				InsuranceHeader,
				new ContentFrame (new List<View> { InsuranceType, InsuranceProviderName, InsurancePolicyNumber }),
				TransitionHeader,
				new ContentFrame (new List<View> { IsTransition, TransitionReason, TransitionFromFacilityName, TransitionFromContactFirstName, TransitionFromContactLastName, TransitionFromContactPhoneNumber, TransitionFromFacilityAddress1, TransitionFromFacilityAddress2, TransitionFromFacilityZipCode, TransitionFromFacilityCity, IsTransitionAddressDelivery }),
				ReadyCareHeader,				
				new ContentFrame(new List<View>{IsReadyCare, NotAllowedReadyCareHeader,SerialNumber,ReadyCareFacilityName,ReadyCareContactFirstName,ReadyCareContactLastName,ReadyCareRequestorPhoneNumber,ReadyCareDeliveryAddress1,ReadyCareDeliveryAddress2,ReadyCareDeliveryZipCode,ReadyCareDeliveryCity }),
				RequesterHeader,
				RequesterFrame,
				TherapyInfoImageFrame,				
				new ContentFrame (new List<View> { DeliveryDate,NeedByTimePicker,StartDate, Duration }),
				DressingHeader,
				new ContentFrame (new List<View> { PrimaryDressing,PrimaryDressingSize, AdditionalSupplies }),
				PrescriptionHeader,
				new ContentFrame (new List<View> { PrescriptionMethod }),
				AttachDocumentHeader,
				new ContentFrame (new List<View> { AttachDocument, AttachScannedDocument }),				
				PrescriberHeader,
				new ContentFrame (new List<View> { PrescriberFirstName, PrescriberLastName, PrescriberNPI, PrescriberEmail }),
				HomeAgencyHeader,
				new ContentFrame (new List<View> { didKnowAdmisteringDressing, HomeAgencyFacilityName, HomeAgencyFacilityPhoneNumber, HomeAgencyFacilityAddress1, HomeAgencyFacilityAddress2, HomeAgencyFacilityZip, HomeAgencyFacilityCity }),
				DeliveryHeader,
				DeliveryFrame,
				NotesHeader,
				new ContentFrame (new List<View> { Notes })
			}));


			layout.Children.Add(new ContentView { HeightRequest = 30 });
			// Only the form scrolls. Submit and the footer are added to mainLayout below the
			// scroll view, so they stay outside it.
			scrollView = new CustomScrollView { Content = layout };
			StackLayout mainLayout = new StackLayout { Orientation = StackOrientation.Vertical, Spacing = 0 };

			mainLayout.VerticalOptions = LayoutOptions.FillAndExpand;
			mainLayout.Children.Add(scrollView);
			// This expanding spacer pushes Submit and the footer to the bottom when the form is
			// shorter than the screen.
			mainLayout.Children.Add(new ContentView { VerticalOptions = LayoutOptions.FillAndExpand });
			mainLayout.Children.Add(Submit);
			mainLayout.Children.Add(SetiPhoneXFooter());
			// The popup's two button captions are translated strings, send first and continue
			// second. It starts hidden.
			PopupSendContinueOrder = new CustomPopup(CreateOrderTherapyPopupSendContinueOrderHeader, Internationalization.Translate(CreateOrderTherapyPopupSendContinueOrderHeader), ThemeColor, new string[] { Internationalization.Translate(CreateOrderTherapyPopupSendContinueSndBtnText), Internationalization.Translate(CreateOrderTherapyPopupSendContinueContBtnText) }, Internationalization.Translate(CreateOrderTherapyPopupSendContinueOrderText), true)
			{
				IsVisible = false,
				Padding = new Thickness(0, 0, 0, 0),
				HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.FillAndExpand
			};

			AbsoluteLayout RootAbsoluteLayout = new AbsoluteLayout { HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand };
			RootAbsoluteLayout.Children.Add(mainLayout, new Rectangle(0, 0, 1, 1), AbsoluteLayoutFlags.All);
			// Both children use proportional bounds (0,0,1,1) with AbsoluteLayoutFlags.All, so
			// each covers the whole page. The popup is added last and therefore draws above the
			// form.
			RootAbsoluteLayout.Children.Add(PopupSendContinueOrder, new Rectangle(0, 0, 1, 1), AbsoluteLayoutFlags.All);
			Content = RootAbsoluteLayout;
		}
	}
}

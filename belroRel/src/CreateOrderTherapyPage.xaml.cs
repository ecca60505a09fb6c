/*
 * Handles the events for the order page: ZIP entries load matching cities, pickers set flags and
 * dependent options, and switches decide which address sections are shown. OnZIPChanged picks a
 * ZIP/city pair by its sender and asks ProviderServices for the cities of the typed ZIP. If the
 * ZIP changes while that request is running, the old reply is dropped. One-shot flags such as
 * PopulatingDeliveryZip or OnCopyingAddress are set before a ZIP is written. They choose which
 * city to select when a ZIP has several cities, and that branch then clears them.
 * OnSwitchValueChanged recomputes the visibility properties, and a setter that hides a section
 * calls its Clear method.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using beldeLin.Controls;
using beldeLin.Controls.iOnHealingDataEntities;
using beldeLin.Utilities.AppSettings;
using belroRel.WebServices;
using Xamarin.Forms;
using Size = beldeLin.Controls.iOnHealingDataEntities.Size;

namespace belroRel
{
    public partial class CreateOrderTherapyPage : iOnHEALINGBasePage
    {
        /// <summary>
        /// Each sender branch does the same steps. It resets its ZIPExists flag, clears the city if
        /// no ZIP is entered, drops the old city options and awaits GetCities. It ignores a stale
        /// reply, records whether any city came back, loads the picker, and selects the city
        /// outright when exactly one matches. A sender that matches no branch does nothing.
        /// </summary>
        public async void OnZIPChanged(object sender, EventArgs e)
        {
            if (sender == DeliveryZipCode)
            {
                // The flag is reset before the await, so while a lookup is running the ZIP counts
                // as not found.
                DeliveryZIPExists = false;
                // With no ZIP entered, the lookup is skipped. Only the city text is cleared; the
                // picker options stay until the next lookup.
                if (!DeliveryZipCode.inEntered)
                {
                    DeliveryCity.Value = "";
                    return;
                }
                DeliveryCity.ClearPickerOptions();
                ProviderServices WService = new ProviderServices();
                // The ZIP is kept before awaiting so the reply can be compared with what the field
                // holds afterwards.
                string requestedZIP = DeliveryZipCode.Value;
                List<City> zips = await WService.GetCities(requestedZIP, AppSettings.Country);
                // Example: the user types ZIP A, then ZIP B before A's cities arrive. When A's
                // list arrives the field holds B, so A's list is thrown away and DeliveryZIPExists
                // stays false. The event raised for B does the work.
                if (requestedZIP != DeliveryZipCode.Value)
                    return;
                DeliveryZIPExists = (zips.Count > 0);
                if (DeliveryZIPExists)
                {
                    DeliveryCity.SetPickerOptions(LookUpConverters.GetPickerOptionsFromPostalCode(zips));
                    // A single result is written as "CityName, StateCode", the same text format
                    // the session-based selection below builds.
                    if (zips.Count == 1)
                    {
                        DeliveryCity.Value = zips[0].CityName + ", " + zips[0].StateCode;
                    }
                    //populate from session state
                    if (zips.Count > 1)
                    {
                        //Populating with the delivery Zip
                        if (PopulatingDeliveryZip)
                        {
                            // The session facility city is preselected only when both session
                            // values are non-empty and some returned city has the same CityName.
                            // The state is not compared with the results.
                            if ((App.SessionState.LocalSettings.FacilityCity != string.Empty) && (App.SessionState.LocalSettings.FacilityState != string.Empty))
                            {
                                if (zips.Count(x => x.CityName == App.SessionState.LocalSettings.FacilityCity) > 0)
                                {
                                    DeliveryCity.Value = App.SessionState.LocalSettings.FacilityCity + ", " + App.SessionState.LocalSettings.FacilityState;
                                }
                            }
                            // The flag is cleared here whether or not a city matched. That happens
                            // only when more than one city came back, so a reply with zero or one
                            // city, or a stale reply, leaves it set for the next lookup.
                            PopulatingDeliveryZip = false;
                        }
                        //Copying from address to delivery address
                        if (OnCopyingAddress)
                        {
                            // The patient city text is copied as it is; a null value becomes an
                            // empty string. If both copy flags are set, the transition copy below
                            // runs last and its value is kept.
                            DeliveryCity.Value = PatientCity.Value != null ? PatientCity.Value : string.Empty;
                            OnCopyingAddress = false;
                        }
                        //Copying from transition address to delivery address
                        if (OnCopyingTransitionAddress)
                        {
                            DeliveryCity.Value = TransitionFromFacilityCity.Value != null ? TransitionFromFacilityCity.Value : string.Empty;
                            OnCopyingTransitionAddress = false;
                        }
                    }
                }
                return;
            }
            //If its the same for requestor address
            if (sender == RequesterFacilityZIP)
            {
                // Same steps as the delivery branch, but the only multi-city rule is the one-shot
                // preselection from the session facility city.
                RequestorFaciltiyZIPExists = false;
                if (!RequesterFacilityZIP.inEntered)
                {
                    RequesterFacilityCity.Value = "";
                    return;
                }
                RequesterFacilityCity.ClearPickerOptions();
                ProviderServices WService = new ProviderServices();
                string requestedZIP = RequesterFacilityZIP.Value;
                List<City> zips = await WService.GetCities(requestedZIP, AppSettings.Country);
                if (requestedZIP != RequesterFacilityZIP.Value)
                    return;
                RequestorFaciltiyZIPExists = (zips.Count > 0);
                if (RequestorFaciltiyZIPExists)
                {
                    RequesterFacilityCity.SetPickerOptions(LookUpConverters.GetPickerOptionsFromPostalCode(zips));
                    if (zips.Count == 1)
                    {
                        RequesterFacilityCity.Value = zips[0].CityName + ", " + zips[0].StateCode;
                    }
                    if ((zips.Count > 1) && (PopulatingRequesterZip))
                    {
                        if ((App.SessionState.LocalSettings.FacilityCity != string.Empty) && (App.SessionState.LocalSettings.FacilityState != string.Empty))
                        {
                            if (zips.Count(x => x.CityName == App.SessionState.LocalSettings.FacilityCity) > 0)
                            {
                                RequesterFacilityCity.Value = App.SessionState.LocalSettings.FacilityCity + ", " + App.SessionState.LocalSettings.FacilityState;
                            }
                        }
                        PopulatingRequesterZip = false;
                    }
                }
                return;
            }

            // Same lookup for the ready-care ZIP. With several cities it can preselect from the
            // session facility city, and then apply the copy from the transition address, which
            // overwrites that choice if both flags are set.
            if (sender == ReadyCareDeliveryZipCode)
            {
                ReadyCareDeliveryZIPExists = false;
                if (!ReadyCareDeliveryZipCode.inEntered)
                {
                    ReadyCareDeliveryCity.Value = "";
                    return;
                }

                ReadyCareDeliveryCity.ClearPickerOptions();
                ProviderServices WService = new ProviderServices();
                string requestedZIP = ReadyCareDeliveryZipCode.Value;
                List<City> zips = await WService.GetCities(requestedZIP, AppSettings.Country);
                if (requestedZIP != ReadyCareDeliveryZipCode.Value)
                    return;
                ReadyCareDeliveryZIPExists = (zips.Count > 0);
                if (ReadyCareDeliveryZIPExists)
                {
                    ReadyCareDeliveryCity.SetPickerOptions(LookUpConverters.GetPickerOptionsFromPostalCode(zips));
                    if (zips.Count == 1)
                    {
                        ReadyCareDeliveryCity.Value = zips[0].CityName + ", " + zips[0].StateCode;
                    }

                    if ((zips.Count > 1))
                    {
                        if ((PopulatingReadyCareZip))
                        {
                            if ((App.SessionState.LocalSettings.FacilityCity != string.Empty) && (App.SessionState.LocalSettings.FacilityState != string.Empty))
                            {
                                if (zips.Count(x => x.CityName == App.SessionState.LocalSettings.FacilityCity) > 0)
                                {
                                    ReadyCareDeliveryCity.Value = App.SessionState.LocalSettings.FacilityCity + ", " + App.SessionState.LocalSettings.FacilityState;
                                }
                            }
                            PopulatingReadyCareZip = false;
                        }
                        if (OnCopyingAddressFromTransitionToReadyCare)
                        {
                            ReadyCareDeliveryCity.Value = TransitionFromFacilityCity.Value != null ? TransitionFromFacilityCity.Value : string.Empty;
                            OnCopyingAddressFromTransitionToReadyCare = false;
                        }
                    }
                }
                return;
            }

            // Same lookup for the home-agency ZIP, with only the session-based preselection for
            // several cities.
            if (sender == HomeAgencyFacilityZip)
            {
                HomeAgencyZIPExists = false;
                if (!HomeAgencyFacilityZip.inEntered)
                {
                    HomeAgencyFacilityCity.Value = "";
                    return;
                }
                HomeAgencyFacilityCity.ClearPickerOptions();
                ProviderServices WService = new ProviderServices();
                string requestedZIP = HomeAgencyFacilityZip.Value;
                List<City> zips = await WService.GetCities(requestedZIP, AppSettings.Country);
                if (requestedZIP != HomeAgencyFacilityZip.Value)
                    return;
                HomeAgencyZIPExists = (zips.Count > 0);
                if (HomeAgencyZIPExists)
                {
                    HomeAgencyFacilityCity.SetPickerOptions(LookUpConverters.GetPickerOptionsFromPostalCode(zips));
                    if (zips.Count == 1)
                    {
                        HomeAgencyFacilityCity.Value = zips[0].CityName + ", " + zips[0].StateCode;
                    }
                    if ((zips.Count > 1) && (PopulatingHomeAgencyZip))
                    {
                        if ((App.SessionState.LocalSettings.FacilityCity != string.Empty) && (App.SessionState.LocalSettings.FacilityState != string.Empty))
                        {
                            if (zips.Count(x => x.CityName == App.SessionState.LocalSettings.FacilityCity) > 0)
                            {
                                HomeAgencyFacilityCity.Value = App.SessionState.LocalSettings.FacilityCity + ", " + App.SessionState.LocalSettings.FacilityState;
                            }
                        }
                        PopulatingHomeAgencyZip = false;
                    }
                }
                return;
            }
            //now the patient zip
            if (sender == PatientZipCode)
            {
                // The patient ZIP has no one-shot flags, so with several cities nothing is
                // preselected. It also asks for the ZIP's CBA status.
                PatientZIPExists = false;
                if (!PatientZipCode.inEntered)
                {
                    PatientCity.Value = "";
                    return;
                }
                PatientCity.ClearPickerOptions();
                ProviderServices WService = new ProviderServices();
                string requestedZIP = PatientZipCode.Value;
                List<City> zips = await WService.GetCities(requestedZIP, AppSettings.Country);
                if (requestedZIP != PatientZipCode.Value)
                    return;
                PatientZIPExists = (zips.Count > 0);
                if (PatientZIPExists)
                {
                    PatientCity.SetPickerOptions(LookUpConverters.GetPickerOptionsFromPostalCode(zips));
                    if (zips.Count == 1)
                    {
                        PatientCity.Value = zips[0].CityName + ", " + zips[0].StateCode;
                    }
                }
                // This second call reads the field's current value, not requestedZIP. It runs even
                // when no city was found. If the ZIP changes during this await, IsZipCba is still
                // set from the value read when the call began.
                IsZipCba = await WService.GetIsZIPCBA(PatientZipCode.Value, AppSettings.Country);
                return;
            }
            //or its the transition zip code
            if (sender == TransitionFromFacilityZipCode)
            {
                // Same lookup for the transition-from-facility ZIP. Its city is the source that
                // the delivery and ready-care branches copy from.
                TransitionFromFacilityZIPExists = false;
                if (!TransitionFromFacilityZipCode.inEntered)
                {
                    TransitionFromFacilityCity.Value = "";
                    return;
                }

                TransitionFromFacilityCity.ClearPickerOptions();
                    ProviderServices WService = new ProviderServices();
                string requestedZIP = TransitionFromFacilityZipCode.Value;
                List<City> zips = await WService.GetCities(requestedZIP, AppSettings.Country);
                if (requestedZIP != TransitionFromFacilityZipCode.Value)
                    return;
                TransitionFromFacilityZIPExists = (zips.Count > 0);
                if (TransitionFromFacilityZIPExists)
                {
                    TransitionFromFacilityCity.SetPickerOptions(LookUpConverters.GetPickerOptionsFromPostalCode(zips));
                    if (zips.Count == 1)
                    {
                        TransitionFromFacilityCity.Value = zips[0].CityName + ", " + zips[0].StateCode;
                    }
                    if ((zips.Count > 1) && (PopulatingFromTransitionZip))
                    {
                        if ((App.SessionState.LocalSettings.FacilityCity != string.Empty) && (App.SessionState.LocalSettings.FacilityState != string.Empty))
                        {
                            if (zips.Count(x => x.CityName == App.SessionState.LocalSettings.FacilityCity) > 0)
                            {
                                TransitionFromFacilityCity.Value = App.SessionState.LocalSettings.FacilityCity + ", " + App.SessionState.LocalSettings.FacilityState;
                            }
                        }
                        PopulatingFromTransitionZip = false;
                    }
                }
                return;
            }
        }
        /// <summary>
        /// Dispatches on the picker that changed. Each handled picker returns at the end of its
        /// branch, and other pickers are ignored.
        /// </summary>
        public async void OnPickerSelectedIndexChanged(object sender, EventArgs e)
        {
            //update insurance cba
            if (sender == InsuranceType)
            {
                // An insurance type value of "1" marks the insurance as CBA; any other value,
                // including null, clears the flag.
                IsInsuranceCBA = InsuranceType.Value == "1";
                return;
            }

            //delivery site type
            if (sender == DeliverySiteType)
            {
                // When the chosen site type differs from the profile's company type, the
                // same-as-patient switch is turned off and the delivery fields are cleared.
                // AttentionToName is kept here, unlike in ClearDeliveryAddress. Choosing the
                // company's own type leaves everything unchanged.
                if (DeliverySiteType.Value != App.SessionState.Profile.CompanyType.ToString())
                {
                    IsDeliveryAddressSameAsPatient.SetOff();
                    FacilityName.Value = string.Empty;
                    DeliveryAddress1.Value = string.Empty;
                    DeliveryAddress2.Value = string.Empty;
                    DeliveryZipCode.Value = string.Empty;
                    DeliveryCity.Value = string.Empty;
                }
                return;
            }
            //update the primary dressing size accordingly
            if (sender == PrimaryDressing)
            {
                // Starts empty so the later count check has a list even when the product has no
                // sizes.
                List<Size> picksize = new List<Size>();
                try
                {
                    // The dressing is matched by ProductID upper-cased against the picker value.
                    // First throws when nothing matches, and the catch hides the size picker. A
                    // product with no sizes also hides the picker and clears its earlier options.
                    picksize = App.SessionState.Products.Product.First(item => item.ProductID.ToUpper() == PrimaryDressing.Value).Sizes.Size.ToList();
                    if (picksize.Count > 0)
                    {
                        PrimaryDressingSize.SetPickerOptions(LookUpConverters.GetPickerOptionsFromLookUps(picksize));
                        PrimaryDressingSize.IsVisible = true;
                    }
                    else
                    {
                        PrimaryDressingSize.ClearPickerOptions();
                        PrimaryDressingSize.IsVisible = false;
                    }
                }
                catch
                {
                    PrimaryDressingSize.IsVisible = false;
                }
                // The size picker's visibility always ends up set by one of the three paths above.
                return;
            }
        }

        #region "Popups"
        /// <summary>
        /// Called when the transition section is hidden. It has no body, so the transition fields
        /// keep their values.
        /// </summary>
        void ClearTransition()
        {
            //do not do anything
        }

        /// <summary>
        /// Called when ReadyCareVisible turns false. With no body, the ready-care fields are kept.
        /// </summary>
        void ClearReadyCare()
        {
            //do not do anything
        }

        /// <summary>
        /// Used when the whole delivery section is hidden. It turns off the same-as-patient switch
        /// and then clears every delivery field.
        /// </summary>
        void ClearDelivery()
        {
            IsDeliveryAddressSameAsPatient.SetOff();
            ClearDeliveryAddress();
        }

        /// <summary>
        /// Clears the delivery fields, AttentionToName included, but leaves the switches alone.
        /// Used when only the address block is hidden or the same-as-patient switch changes.
        /// </summary>
        void ClearDeliveryAddress()
        {
            FacilityName.Value = string.Empty;
            AttentionToName.Value = string.Empty;
            DeliveryAddress1.Value = string.Empty;
            DeliveryAddress2.Value = string.Empty;
            DeliveryZipCode.Value = string.Empty;
            DeliveryCity.Value = string.Empty;
        }
        /// <summary>
        /// Called when RequestorVisible becomes false. With no body, the requester fields stay
        /// filled.
        /// </summary>
        void ClearRequestor()
        {
            //do nothing
        }

        #region "Properties"

        /// <summary>
        /// Wraps a bindable property. Assigning the current value returns early, so no clearing or
        /// notification runs. On a real change, the value is stored first, hiding then calls the
        /// clear step, and binding listeners are notified last.
        /// </summary>
        public bool RequestorVisible
        {
            get { return (bool)GetValue(RequestorVisibleProperty); }
            set
            {
                if (RequestorVisible == value) return;

                SetValue(RequestorVisibleProperty, value);

                if (!value)
                {
                    ClearRequestor();
                }

                OnPropertyChanged(nameof(RequestorVisible));
            }
        }

        /// <summary>
        /// Hiding the delivery section runs ClearDelivery, which also turns the same-as-patient
        /// switch off. Showing it again restores no values.
        /// </summary>
        public bool DeliveryVisible
        {
            get { return (bool)GetValue(DeliveryVisibleProperty); }
            set
            {
                if (DeliveryVisible == value) return;
                
                SetValue(DeliveryVisibleProperty, value);

                if (!value)
                {
                    ClearDelivery();
                }

                OnPropertyChanged(nameof(DeliveryVisible));
            }
        }

        /// <summary>
        /// Hiding only the address block clears the delivery fields but keeps the same-as-patient
        /// switch as it is.
        /// </summary>
        public bool DeliveryAddressVisible
        {
            
            get { return (bool)GetValue(DeliveryAddressVisibleProperty); }
            set
            {
                if (DeliveryAddressVisible == value) return;

                SetValue(DeliveryAddressVisibleProperty, value);

                if (!value)
                {
                    ClearDeliveryAddress();
                }

                OnPropertyChanged(nameof(DeliveryAddressVisible));
            }
        }

        /// <summary>
        /// Same pattern for the ready-care section; hiding it calls ClearReadyCare.
        /// </summary>
        public bool ReadyCareVisible
        {
            get { return (bool)GetValue(ReadyCareVisibleProperty); }
            set
            {
                if (ReadyCareVisible == value) return;

                SetValue(ReadyCareVisibleProperty, value);

                if (!value)
                {
                    ClearReadyCare();
                }

                OnPropertyChanged(nameof(ReadyCareVisible));
            }
        }

        #endregion

        /// <summary>
        /// Recomputes section visibility from the transition, ready-care and transition-address
        /// switches, then applies the rules for whichever switch changed.
        /// </summary>
        public void OnSwitchValueChanged(object sender, EventArgs e)
        {
            if (sender == IsTransition || sender == IsReadyCare || sender == IsTransitionAddressDelivery)
            {
                // Example: transition on, ready care off, transition-address delivery off. Then
                // requester is hidden, delivery is shown, ready care is hidden, and the address
                // block is shown unless same-as-patient is on. Turning ready care on as well hides
                // requester, delivery and address.
                RequestorVisible = !IsTransition.Value && !IsReadyCare.Value;
                DeliveryVisible = !IsReadyCare.Value && !IsTransitionAddressDelivery.Value;
                ReadyCareVisible = !IsTransition.Value && IsReadyCare.Value;
                DeliveryAddressVisible = DeliveryVisible && !IsDeliveryAddressSameAsPatient.Value;
            }
            if (sender == IsTransition)
            {
                // The transition-address switch is offered only for a transition order without
                // ready care. Turning transition off also forces that switch off.
                IsTransitionAddressDelivery.IsVisible = IsTransition.Value && !IsReadyCare.Value;
                if(!IsTransition.Value) IsTransitionAddressDelivery.SetOff();
                return;
            }
            if (sender == IsReadyCare)
            {
                IsTransitionAddressDelivery.IsVisible = IsTransition.Value && !IsReadyCare.Value;
                // Turning ready care on forces the transition-address switch off, because ready
                // care and a transition delivery address are not used together here.
                if(IsReadyCare.Value) IsTransitionAddressDelivery.SetOff();
                return;
            }
            if (sender == IsDeliveryAddressSameAsPatient)
            {
                // The address block follows the same-as-patient switch within a visible delivery
                // section. The fields are cleared whether the switch went on or off, so turning it
                // off starts from an empty address.
                DeliveryAddressVisible = DeliveryVisible && !IsDeliveryAddressSameAsPatient.Value;
                ClearDeliveryAddress();
                return;
            }

        }
        #endregion
    }
}

/*
 * Builds the phone layout for the disposables order page and attaches or detaches the page's
 * handlers on its form controls. SetPhoneLayout fills EntriesList with the input fields and calls
 * AssignTagId. It then nests headers and ContentFrame sections in a scroll view, and places that
 * above the Submit button and a footer. RegisterEvents and UnRegisterEvents mirror each other:
 * each handler one adds with += is removed by the other with -=, and each control is null-checked
 * before use. The license type picker's handler shows or hides the other-license field based on
 * the chosen description.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using System.Resources;

using beldeLin.Controls;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using belroRel;
using beldeLin.Languages;
using RadioButtonGroup = beldeLin.Controls.RadioButtonGroup;
using VisualElement = Xamarin.Forms.VisualElement;

namespace belroRel
{
    using beldeLin.Controls.iOnHealingDataEntities;
    using Services;

    public partial class CreateOrderDisposablesPage : iOnHEALINGBasePage
    {
        /// <summary>
        /// Only the base layout runs here, so none of the fields, frames, bindings or EntriesList
        /// entries built in SetPhoneLayout are set up for tablets.
        /// </summary>
        public override void SetTabletLayout()
        {
            base.SetTabletLayout();
        }

        public override void SetPhoneLayout()
        {
            // The base layout runs first; everything below adds to EntriesList and replaces
            // Content, so it must come after.
            base.SetPhoneLayout();

            #region Add Fields to List

            // EntriesList is filled in the same order as the fields appear on screen: requestor,
            // patient, address, rental order number, then supply and note fields. Any field added
            // or removed here changes the set that AssignTagId sees below.
            EntriesList.Add(RequestorFirstName);
            EntriesList.Add(RequestorLastName);
            EntriesList.Add(LicenseType);
            EntriesList.Add(OtherLicenseField);
            EntriesList.Add(FacilityName);
            EntriesList.Add(FacilityType);
            EntriesList.Add(RequestorPhoneNumber);

            // With a patientItem present, the patient name and birth date fields are left out.
            // Example: with patientItem null the list ends with 20 entries (7 requestor, 3
            // patient, 4 address, 1 rental order number, 5 supply and note fields); with
            // patientItem set it ends with 16.
            if (patientItem == null)
            {
                EntriesList.Add(PatientFirstName);
                EntriesList.Add(PatientLastName);
                EntriesList.Add(DateOfBirth);
            }

            EntriesList.Add(PatientAddress1);
            EntriesList.Add(PatientAddress2);
            EntriesList.Add(PatientZipCode);
            EntriesList.Add(PatientCity);

            // This second patientItem check is separate from the first so the rental order number
            // lands after the address fields and keeps the list in screen order.
            if (patientItem == null)
            {            
                EntriesList.Add(RentalOrderNumber);
            }

            EntriesList.Add(DressingType);
            EntriesList.Add(DressingSize);
            EntriesList.Add(AccessoriesType);
            EntriesList.Add(ResupplyJustification);
            EntriesList.Add(OrderNotes);

            // Runs only after the list has its final membership for the current patientItem state.
            AssignTagId();
            #endregion

            // The replenishment period frame takes OrderOption as its binding context. Its
            // IsVisible follows the radio group's Value one way, through
            // ContainsLookupTypeConverter built with "2", so the frame shows or hides as the order
            // option changes without any code in the selection handlers.
            ReplenishmentPeriodFrame = new ContentFrame(new List<View> { ReplenishmentPeriod });
            ReplenishmentPeriodFrame.BindingContext = OrderOption;
            ReplenishmentPeriodFrame.SetBinding(VisualElement.IsVisibleProperty, new Binding(RadioButtonGroup.ValueProperty.PropertyName, BindingMode.OneWay, new ContainsLookupTypeConverter("2")));

            // SuppliesFrame groups the three switch, type and quantity sets for dressings,
            // canisters and accessories. It is kept in a field and placed in the layout below
            // SuppliesHeader.
            SuppliesFrame = new ContentFrame(new List<View> { Dressings, DressingType, DressingSize, DressingQty, Canisters, CanisterType, CanisterQty, Accessories, AccessoriesType, AccessoriesQty });

            // The scroll content is a vertical stack with a 10-unit spacer on top and a 30-unit
            // spacer at the bottom. Between them is one ContentVerticalStartLayout in which each
            // section header is followed by its ContentFrame. Patient, rental order number and
            // therapy unit sections use the prebuilt stacks patietnInfoStack,
            // RentalOrderNumberStack and TherapyUnitStack rather than individual fields.
            scrollView = new CustomScrollView
            {
                Content = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Spacing = 0,
                    Padding = 0,
                    Children =
                    {
                        new ContentView {HeightRequest = 10},
                        new ContentVerticalStartLayout(new List<View>
                        {
                            
                            //Title
                            new ContentFrame(new List<View>
                            {
                                PatientInfoHeader
                            }),
                            headerSpacingBox,
                            new ContentFrame(new List<View>{Header}) { SetBackgroundColor = ThemeColor  },
                             
                            RequestorHeader,
                            new ContentFrame(new List<View>
                            {
                                RequestorFirstName, RequestorLastName, LicenseType, OtherLicenseField, FacilityName, FacilityType, RequestorPhoneNumber
                            }),
                          
                            PatientHeader,
                            new ContentFrame(new List<View>
                            {
                                patietnInfoStack,
                            }),
                            SerialNumberHeader,
                            new ContentFrame(new List<View>
                            {
                                RentalOrderNumberStack
                            }),
                            TherapyUnitHeader,
                            new ContentFrame(new List<View>
                            {
                                TherapyUnitStack
                            }),
                            OrderOptionHeader,
                            new ContentFrame(new List<View>
                            {
                                OrderOption
                            }),
                            ReplenishmentPeriodStack,
                            SuppliesHeader,
                            SuppliesFrame,
                            InventoryHeader,
                            new ContentFrame(new List<View>
                            {
                                InventoryDressingKits, InventoryCanisters, InventoryFrequenceOfChanges
                            }),
                            ResupplyJustificationHeader,
                            new ContentFrame(new List<View>
                            {
                                ResupplyJustification
                            }),
                            OrderNotesHeader,
                            new ContentFrame(new List<View>
                            {
                                OrderNotes
                            })
                        }),
                        new ContentView {HeightRequest = 30}
                    }
                },
            };

            // The empty ContentView set to FillAndExpand takes the spare height between the scroll
            // view and the button, so Submit and the footer stay at the bottom when the form is
            // short.
            StackLayout sl = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Spacing = 0,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Children =
                {
                    scrollView,
                    new ContentView{VerticalOptions= LayoutOptions.FillAndExpand},
                    Submit,
                    SetiPhoneXFooter()
                }
            };

            // Content is assigned last, so the page swaps in the fully built tree in one step.
            Content = sl;
        }
        /// <summary>
        /// Calls the base first, then for each control that exists calls its own RegisterEvents and
        /// subscribes the page handlers. Because += adds a delegate each time, running this twice
        /// without UnRegisterEvents in between would make each handler fire twice per event.
        /// </summary>
        public override void RegisterEvents()
        {
            #region Register Custom Control Events
            base.RegisterEvents();

            if (RequestorFirstName != null)
            {
                RequestorFirstName.RegisterEvents();
                // OnAccessoryClickedEvent is shared by every text-style field that has an
                // accessory, so the handler receives the clicked field as sender.
                RequestorFirstName.AccessoryClickedEvent += OnAccessoryClickedEvent;
            }

            if (RequestorLastName != null)
            {
                RequestorLastName.RegisterEvents();
                RequestorLastName.AccessoryClickedEvent += OnAccessoryClickedEvent;
            }

            if (LicenseType != null)
            {
                LicenseType.RegisterEvents();
                LicenseType.AccessoryClickedEvent += OnAccessoryClickedEvent;
                // Besides the shared accessory handler, the license type picker drives the
                // visibility of OtherLicenseField through
                // CustomClinicianPicker_PickerSelectedIndexChanged.
                LicenseType.PickerSelectedIndexChanged += CustomClinicianPicker_PickerSelectedIndexChanged;
            }

            if (OtherLicenseField != null)
            {
                OtherLicenseField.RegisterEvents();
                OtherLicenseField.AccessoryClickedEvent += OnAccessoryClickedEvent;
            }

            if (FacilityName != null)
            {
                FacilityName.RegisterEvents();
                FacilityName.AccessoryClickedEvent += OnAccessoryClickedEvent;
            }

            if (FacilityType != null)
            {
                FacilityType.RegisterEvents();
                FacilityType.AccessoryClickedEvent += OnAccessoryClickedEvent;
            }

            if (RequestorPhoneNumber != null)
            {
                RequestorPhoneNumber.RegisterEvents();
                RequestorPhoneNumber.AccessoryClickedEvent += OnAccessoryClickedEvent;
            }

            if (PatientFirstName != null)
            {
                PatientFirstName.RegisterEvents();
                PatientFirstName.AccessoryClickedEvent += OnAccessoryClickedEvent;
            }

            if (PatientLastName != null)
            {
                PatientLastName.RegisterEvents();
                PatientLastName.AccessoryClickedEvent += OnAccessoryClickedEvent;
            }

            if (DateOfBirth != null)
            {
                DateOfBirth.RegisterEvents();
                DateOfBirth.AccessoryClickedEvent += OnAccessoryClickedEvent;
            }

            if (PatientAddress1 != null)
            {
                PatientAddress1.RegisterEvents();
                PatientAddress1.AccessoryClickedEvent += OnAccessoryClickedEvent;
            }

            if (PatientAddress2 != null)
            {
                PatientAddress2.RegisterEvents();
                PatientAddress2.AccessoryClickedEvent += OnAccessoryClickedEvent;
            }

            if (PatientZipCode != null)
            {
                PatientZipCode.RegisterEvents();
                PatientZipCode.AccessoryClickedEvent += OnAccessoryClickedEvent;
                // The ZIP field is the only field with a TextChanged subscription, routed to
                // OnZIPChanged on top of the shared accessory handler.
                PatientZipCode.TextChanged += OnZIPChanged;
            }

            if (PatientCity != null)
            {
                PatientCity.RegisterEvents();
                PatientCity.AccessoryClickedEvent += OnAccessoryClickedEvent;
            }

            if (AllowUpdateDeliveryAddressSwitch != null)
            {
                AllowUpdateDeliveryAddressSwitch.RegisterEvents();
                // OnSwitchToggled is shared by this switch and the Dressings, Canisters and
                // Accessories switches; the sender is what tells them apart.
                AllowUpdateDeliveryAddressSwitch.CustomSwitchToggled += OnSwitchToggled;
            }

            if (RentalOrderNumber != null)
            {
                RentalOrderNumber.RegisterEvents();
                RentalOrderNumber.AccessoryClickedEvent += OnAccessoryClickedEvent;
            }

            if (TherapyUnit != null)
            {
                TherapyUnit.RegisterEvents();
                // TherapyUnit, ReplenishmentPeriod and OrderOption each get their own
                // SelectionChanged handler instead of a shared one.
                TherapyUnit.SelectionChanged += OnTherapyUnitSelectionChanged;
            }

            if (ReplenishmentPeriod != null)
            {
                ReplenishmentPeriod.RegisterEvents();
                ReplenishmentPeriod.SelectionChanged += OnPeriodSelectionChanged;
            }

            if (OrderOption != null)
            {
                OrderOption.RegisterEvents();
                OrderOption.SelectionChanged += OnOrderOptionSelectionChanged;
            }

            if (Dressings != null)
            {
                Dressings.RegisterEvents();
                Dressings.CustomSwitchToggled += OnSwitchToggled;
            }

            if (DressingType != null)
            {
                DressingType.RegisterEvents();
                DressingType.AccessoryClickedEvent += OnAccessoryClickedEvent;
                // The dressing type picker uses OnPickerSelectedIndexChanged, a different handler
                // from the one the license type picker uses.
                DressingType.PickerSelectedIndexChanged += OnPickerSelectedIndexChanged;
            }

            if (DressingSize != null)
            {
                DressingSize.RegisterEvents();
                DressingSize.AccessoryClickedEvent += OnAccessoryClickedEvent;
            }

            if (DressingQty != null)
            {
                // Quantity fields, CanisterType, the inventory fields and ResupplyJustification
                // only get their own RegisterEvents call; the page attaches no handler to them.
                DressingQty.RegisterEvents();
            }

            if (Canisters != null)
            {
                Canisters.RegisterEvents();
                Canisters.CustomSwitchToggled += OnSwitchToggled;
            }

            if (CanisterType != null)
            {
                CanisterType.RegisterEvents();
            }

            if (CanisterQty != null)
            {
                CanisterQty.RegisterEvents();
            }

            if (Accessories != null)
            {
                Accessories.RegisterEvents();
                Accessories.CustomSwitchToggled += OnSwitchToggled;
            }

            if (AccessoriesType != null)
            {
                AccessoriesType.RegisterEvents();
                AccessoriesType.AccessoryClickedEvent += OnAccessoryClickedEvent;
            }

            if (AccessoriesQty != null)
            {
                AccessoriesQty.RegisterEvents();
            }

            if (InventoryFrequenceOfChanges != null)
            {
                InventoryFrequenceOfChanges.RegisterEvents();
            }

            if (InventoryDressingKits != null)
            {
                InventoryDressingKits.RegisterEvents();
            }

            if (InventoryCanisters != null)
            {
                InventoryCanisters.RegisterEvents();
            }

            if (ResupplyJustification != null)
            {
                ResupplyJustification.RegisterEvents();
            }

            if (OrderNotes != null)
            {
                OrderNotes.RegisterEvents();
                OrderNotes.AccessoryClickedEvent += OnAccessoryClickedEvent;
            }

            if (Submit != null)
            {
                // Submit has no RegisterEvents call of its own; only its Clicked event is wired,
                // to OnSubmitEvent.
                Submit.Clicked += OnSubmitEvent;
            }
            #endregion
        }

        /// <summary>
        /// Shows OtherLicenseField only when the license description equals the translated
        /// OtherText. Example: choosing the entry whose description matches that translation makes
        /// the field visible; then choosing any other entry, or leaving the description null or
        /// empty, hides it again. The IsNullOrEmpty test comes first, so an empty description
        /// always falls to the hide branch.
        /// </summary>
        private void CustomClinicianPicker_PickerSelectedIndexChanged(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(LicenseType.Description)
                && LicenseType.Description == Internationalization.Translate(OtherText))
            {
                // Visibility is set only when the field is hidden, which avoids setting IsVisible
                // again when the same choice is made twice.
                if (this.OtherLicenseField.IsVisible == false)
                {
                    this.OtherLicenseField.IsVisible = true;
                }
            }
            else
            {
                this.OtherLicenseField.IsVisible = false;
            }
        }

        /// <summary>
        /// Mirrors RegisterEvents control by control: base first, then each control's
        /// UnRegisterEvents and removal of the page handlers. Any handler added in RegisterEvents
        /// needs its matching -= here, or the control keeps a reference to the page after it is
        /// unwired.
        /// </summary>
        public override void UnRegisterEvents()
        {
            #region UnRegister Custom Control Events
            base.UnRegisterEvents();

            if (RequestorFirstName != null)
            {
                RequestorFirstName.UnRegisterEvents();
                RequestorFirstName.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }

            if (RequestorLastName != null)
            {
                RequestorLastName.UnRegisterEvents();
                RequestorLastName.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }

            if (LicenseType != null)
            {
                LicenseType.UnRegisterEvents();
                LicenseType.AccessoryClickedEvent -= OnAccessoryClickedEvent;
                // Removes the visibility handler so later picker changes no longer touch
                // OtherLicenseField.
                LicenseType.PickerSelectedIndexChanged -= CustomClinicianPicker_PickerSelectedIndexChanged;
            }

            if (OtherLicenseField != null)
            {
                OtherLicenseField.UnRegisterEvents();
                OtherLicenseField.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }

            if (FacilityName != null)
            {
                FacilityName.UnRegisterEvents();
                FacilityName.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }

            if (FacilityType != null)
            {
                FacilityType.UnRegisterEvents();
                FacilityType.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }

            if (RequestorPhoneNumber != null)
            {
                RequestorPhoneNumber.UnRegisterEvents();
                RequestorPhoneNumber.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }

            if (PatientFirstName != null)
            {
                PatientFirstName.UnRegisterEvents();
                PatientFirstName.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }

            if (PatientLastName != null)
            {
                PatientLastName.UnRegisterEvents();
                PatientLastName.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }

            if (DateOfBirth != null)
            {
                DateOfBirth.UnRegisterEvents();
                DateOfBirth.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }

            if (PatientAddress1 != null)
            {
                PatientAddress1.UnRegisterEvents();
                PatientAddress1.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }

            if (PatientAddress2 != null)
            {
                PatientAddress2.UnRegisterEvents();
                PatientAddress2.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }

            if (PatientZipCode != null)
            {
                PatientZipCode.UnRegisterEvents();
                PatientZipCode.AccessoryClickedEvent -= OnAccessoryClickedEvent;
                // Detaches the ZIP TextChanged subscription that only this field has, matching its
                // registration.
                PatientZipCode.TextChanged -= OnZIPChanged;
            }

            if (PatientCity != null)
            {
                PatientCity.UnRegisterEvents();
                PatientCity.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }

            if (AllowUpdateDeliveryAddressSwitch != null)
            {
                AllowUpdateDeliveryAddressSwitch.UnRegisterEvents();
                // Each of the four switches sharing OnSwitchToggled must be detached separately;
                // removing the handler from one leaves it on the others.
                AllowUpdateDeliveryAddressSwitch.CustomSwitchToggled -= OnSwitchToggled;
            }

            if (RentalOrderNumber != null)
            {
                RentalOrderNumber.UnRegisterEvents();
                RentalOrderNumber.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }

            if (TherapyUnit != null)
            {
                TherapyUnit.UnRegisterEvents();
                TherapyUnit.SelectionChanged -= OnTherapyUnitSelectionChanged;
            }

            if (ReplenishmentPeriod != null)
            {
                ReplenishmentPeriod.UnRegisterEvents();
                ReplenishmentPeriod.SelectionChanged -= OnPeriodSelectionChanged;
            }
            if (OrderOption != null)
            {
                OrderOption.UnRegisterEvents();
                OrderOption.SelectionChanged -= OnOrderOptionSelectionChanged;
            }

            if (Dressings != null)
            {
                Dressings.UnRegisterEvents();
                Dressings.CustomSwitchToggled -= OnSwitchToggled;
            }

            if (DressingType != null)
            {
                DressingType.UnRegisterEvents();
                DressingType.AccessoryClickedEvent -= OnAccessoryClickedEvent;
                // The dressing type picker's own handler is removed here, next to the shared
                // accessory handler.
                DressingType.PickerSelectedIndexChanged -= OnPickerSelectedIndexChanged;
            }

            if (DressingSize != null)
            {
                DressingSize.UnRegisterEvents();
                DressingSize.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }

            if (DressingQty != null)
            {
                DressingQty.UnRegisterEvents();
            }

            if (Canisters != null)
            {
                Canisters.UnRegisterEvents();
                Canisters.CustomSwitchToggled -= OnSwitchToggled;
            }

            if (CanisterType != null)
            {
                CanisterType.UnRegisterEvents();
            }

            if (CanisterQty != null)
            {
                CanisterQty.UnRegisterEvents();
            }

            if (Accessories != null)
            {
                Accessories.UnRegisterEvents();
                Accessories.CustomSwitchToggled -= OnSwitchToggled;
            }

            if (AccessoriesType != null)
            {
                AccessoriesType.UnRegisterEvents();
                AccessoriesType.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }

            if (AccessoriesQty != null)
            {
                AccessoriesQty.UnRegisterEvents();
            }

            if (InventoryFrequenceOfChanges != null)
            {
                InventoryFrequenceOfChanges.UnRegisterEvents();
            }

            if (InventoryDressingKits != null)
            {
                InventoryDressingKits.UnRegisterEvents();
            }

            if (InventoryCanisters != null)
            {
                InventoryCanisters.UnRegisterEvents();
            }

            if (ResupplyJustification != null)
            {
                ResupplyJustification.UnRegisterEvents();
            }

            if (OrderNotes != null)
            {
                OrderNotes.UnRegisterEvents();
                OrderNotes.AccessoryClickedEvent -= OnAccessoryClickedEvent;
            }

            if (Submit != null)
            {
                // Only the Clicked handler is removed from Submit, matching RegisterEvents, which
                // called no RegisterEvents on the button.
                Submit.Clicked -= OnSubmitEvent;
            }
            #endregion
        }
    }
}

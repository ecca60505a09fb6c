/*
 * Submits a disposable-supply order for the page and keeps its entry fields consistent while the
 * user fills them in. SubmitSupplyOrderByMuleSoft builds a MuleSoft request from the page fields,
 * patientItem and the session profile. From its success callback it calls
 * SubmitSupplyOrderByDOTNET, which sends the order again and asks for the order PDF to be saved.
 * Each service call reports back through four commands: one for success and three for failure. The
 * change handlers feed that submission: a ZIP lookup fills the "City, State" value it splits, the
 * dressing type fills the size picker, and the therapy unit fills the canister text it parses.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

using Xamarin.Forms;
using beldeLin.Controls;
using Newtonsoft.Json;
using beldeLin.Controls.iOnHealingDataEntities;

using iOnHealingResources = beldeLin.Languages.Internationalization;
using beldeLin.Utilities.AppSettings;
using beldeLin.Languages;
using beldeLin.Utilities;
using Size = beldeLin.Controls.iOnHealingDataEntities.Size;

namespace belroRel
{
    public partial class CreateOrderDisposablesPage : iOnHEALINGBasePage
    {
        /// <summary>
        /// Builds the whole request first and only then awaits the service. Any exception while
        /// building or sending it ends in the outer catch, which turns processing off and shows the
        /// error alert. Because the method is async void, callers cannot await it, and its outcome
        /// is handled only inside the callbacks.
        /// </summary>
        public async void SubmitSupplyOrderByMuleSoft()
        {
            try
            {
                // The client is local to this call and is used once, for the submission below.
                belroRel.WebServices.ProviderServices acb = new belroRel.WebServices.ProviderServices();

                //Address
                ShipAddress address = new ShipAddress();
                address.type = "Shipping";
                // Each street and ZIP field prefers what was typed on the page and falls back to
                // the patient's stored address. It becomes an empty string only when the patient
                // has no stored address at all.
                address.streetAddress1 = !string.IsNullOrEmpty(PatientAddress1.Value) ? PatientAddress1.Value : patientItem.address != null ? patientItem.address.streetAddress1 : "";
                address.streetAddress2 = !string.IsNullOrEmpty(PatientAddress2.Value) ? PatientAddress2.Value : patientItem.address != null ? patientItem.address.streetAddress2 : "";
                // City and state both come from one field. An empty field uses the stored address,
                // and "Springfield, IL" gives city "Springfield" and state "IL". A value without a
                // comma sets neither, so both stay at their defaults on the request.
                if (string.IsNullOrEmpty(PatientCity.Value))
                {
                    if (patientItem.address != null)
                    {
                        address.city = patientItem.address.city;
                        address.state = patientItem.address.state;
                    }
                }
                else if (PatientCity.Value.Contains(","))
                {
                    // Only the first two comma-separated parts are read, and any further part is
                    // ignored.
                    address.city = PatientCity.Value.Split(',')[0].Trim();
                    address.state = PatientCity.Value.Split(',')[1].Trim();
                }
                address.postalCode = !string.IsNullOrEmpty(PatientZipCode.Value) ? PatientZipCode.Value : patientItem.address != null ? patientItem.address.ZipCode : "";
                List<ShipAddress> addressList = new List<ShipAddress>();
                addressList.Add(address);

                //Items
                List<Item> items = new List<Item>();

                // Each enabled supply toggle adds one item, built by GetListOfItems with an owner
                // key that selects its quantity fields. A disabled toggle adds nothing, so the
                // item list can be empty.
                if (Dressings.Value)
                {
                    // The dressing product is matched by name against the picker description.
                    // FirstOrDefault yields null when nothing matches, and GetListOfItems then
                    // starts from an empty item id.
                    var item = primarydressingTypeValues.Where(X => X.ProductName == DressingType.Description)
                                                          .FirstOrDefault();
                    GetListOfItems(items, item, "primaryDressing");
                }

                if (Canisters.Value)
                {
                    try
                    {
                        // The canister text is expected as "Name (CODE)": splitting at '(' gives
                        // "Name " with its trailing space and "CODE)", and splitting that at ')'
                        // leaves "CODE". Text without '(' makes the index throw, and the empty
                        // catch then leaves canisters out of the order without showing an error.
                        var ProdNameAndCode = CanisterType.Value.Split('(');
                        var ProdCode = ProdNameAndCode[1].Split(')');
                        beldeLin.Controls.iOnHealingDataEntities.Product item = new beldeLin.Controls.iOnHealingDataEntities.Product();
                        item.ProductName = ProdNameAndCode[0];
                        item.ProductCode = ProdCode[0];
                        GetListOfItems(items, item, "canisters");
                    }
                    catch { }
                }

                if (Accessories.Value)
                {
                    // Accessories are matched the same way as dressings, against the
                    // additional-supplies list.
                    var item = additionalsuppliesTypeValues.Where(X => X.ProductName == AccessoriesType.Description)
                                                          .FirstOrDefault();
                    GetListOfItems(items, item, "accessories");
                }

                bool outOfSupplies = false;
                // The out-of-supplies flag is set only when a justification is chosen and its
                // lookup, matched by value within the RESUPPLY_JUSTIFICATIONS type, has the
                // description "Out of Supplies" in any letter case.
                if (!string.IsNullOrEmpty(ResupplyJustification.Value))
                {
                    var selectedResupplyJusitifationOption = App.SessionState.Lookups.Lookup
                                                .Where(item => item.LookupType.ToUpper() == ("RESUPPLY_JUSTIFICATIONS"))
                                                .ToList()
                                                .OrderBy(x => x.LookupSort)
                                                .Where(X => X.LookupValue == ResupplyJustification.Value)
                                                .FirstOrDefault();

                    if (selectedResupplyJusitifationOption.LookupDescription.ToLower() == "Out of Supplies".ToLower())
                    {
                        outOfSupplies = true;
                    }
                }

                //Additional Notes
                var additionalNotes = OrderNotes.Value + ".";
                
                    // The justification label is appended even when none was chosen. For example,
                    // notes "Rush", justification "3" and frequency 2 give "Rush.Resupply
                    // Justification:3.Dress Change Freq:2.", and a frequency of 0 leaves out the
                    // last part.
                    additionalNotes = (additionalNotes + "Resupply Justification:" + ResupplyJustification.Value + ".");
                                
                if(InventoryFrequenceOfChanges.Value != 0)
                additionalNotes = additionalNotes + "Dress Change Freq:" + InventoryFrequenceOfChanges.Value.ToString() + ".";

                //Provider Info
                ProviderInfo provider = new ProviderInfo();
                provider.firstname = App.SessionState.Profile.FirstName;
                provider.lastname = App.SessionState.Profile.LastName;
                // Spaces are stripped before GetUpdatedPhoneNumber receives the number. A missing
                // profile phone passes an empty string rather than null.
                string providerphone = "";
                if (!string.IsNullOrEmpty(App.SessionState.Profile.PhoneNo))
                {
                    providerphone = App.SessionState.Profile.PhoneNo.Replace(" ",string.Empty);
                }
                provider.phoneNo = GetUpdatedPhoneNumber(providerphone);
                provider.facilityName = App.SessionState.LocalSettings.FacilityName;
                provider.emailAddress = App.SessionState.Profile.EmailAddress;

                // The birth date is parsed from the patient record and reformatted with a format
                // string obtained through translation, so its layout follows the current language.
                // The need-by date is always today as yyyy-MM-dd.
                MuleReSupplyOrderRequestObject muleSoftReSupplyOrderObject = new MuleReSupplyOrderRequestObject
                {
                    ron = patientItem.RONumber,
                    patientId = patientItem.PatientID.ToString(),
                    firstName = patientItem.PatientFirstName,
                    lastName = patientItem.PatientLastName,
                    dob = Convert.ToDateTime(patientItem.PatientDOB).ToString(iOnHealingResources.Translate(NumDateCharMonNumYear)),
                    outOfSuppliesFlag = outOfSupplies,
                    shipAddress = addressList,
                    items = items,
                    providerInfo = provider,
                    needbyDate = DateTime.Today.Date.ToString("yyyy-MM-dd"),
                    addlNotes = additionalNotes
                };
                var payloadJson = Newtonsoft.Json.JsonConvert.SerializeObject(muleSoftReSupplyOrderObject);

                // The four commands are, in order: success, then failures carrying no argument, an
                // HTTP response, or a message. All three failure paths show the same alert and
                // then turn processing off.
                await acb.SubmitReSupplyOrderByMuleSoft(muleSoftReSupplyOrderObject,

                    new Command<string>(async (obj) =>
                    {
                        // Success 
                        TrackElapsedSendTime();

                        // When shallPopTwice is set, the page just below this one is taken off the
                        // navigation stack, so going back from here skips it.
                        if (shallPopTwice)
                        {
                            Navigation.RemovePage(Navigation.NavigationStack[Navigation.NavigationStack.Count - 2]);
                        }
                        // The .NET submission starts only after MuleSoft accepts the order, and it
                        // dismisses the wait indicator and shows the result itself. Because it is
                        // async void, the rating below increases as soon as it starts, before its
                        // outcome is known.
                        SubmitSupplyOrderByDOTNET();
                        beldeLin.Utilities.AppSettings.AppSettings.Rating = beldeLin.Utilities.AppSettings.AppSettings.Rating + 1;
                    }),

                    //OnError
                    new Command(async (o) =>
                    {
                        // Fail
                        await WaitDismiss();
                        // The alert's second button makes it return false. Choosing it opens the
                        // phone dialer with the translated support number, and processing is
                        // turned off after the alert closes either way.
                        if (await DisplayPositiveNegativeAlert(iOnHealingResources.Translate("OOPSErrorHeader"), beldeLin.Languages.Internationalization.Translate("OOPSErrorMessage"), "OK", "Call PELDERIO") == false)
                        {
                            Device.OpenUri(new Uri("tel:" + beldeLin.Languages.Internationalization.Translate(SupportContactNumber)));
                        }
                        IsProcessingOff();
                    }),

                    new Command<HttpResponseMessage>(async (ionrestResponse) =>
                    {
                        // Fail
                        await WaitDismiss();
                        if (await DisplayPositiveNegativeAlert(iOnHealingResources.Translate("OOPSErrorHeader"), beldeLin.Languages.Internationalization.Translate("OOPSErrorMessage"), "OK", "Call PELDERIO") == false)
                        {
                            Device.OpenUri(new Uri("tel:" + beldeLin.Languages.Internationalization.Translate(SupportContactNumber)));
                        }
                        IsProcessingOff();
                    }),

                    //OnError
                    new Command<string>(async (strMessage) =>
                    {
                        // Fail
                        await WaitDismiss();
                        if (await DisplayPositiveNegativeAlert(iOnHealingResources.Translate("OOPSErrorHeader"), beldeLin.Languages.Internationalization.Translate("OOPSErrorMessage"), "OK", "Call PELDERIO") == false)
                        {
                            Device.OpenUri(new Uri("tel:" + beldeLin.Languages.Internationalization.Translate(SupportContactNumber)));
                        }
                        IsProcessingOff();
                    })
                );
            }
            catch (Exception exception)
            {
                // Processing is turned off before the alert, so the page is usable again once it
                // closes.
                IsProcessingOff();
                await WaitDismiss();
                var exceptionMessage = exception.Message + "\n" + exception.StackTrace;
                if (await DisplayPositiveNegativeAlert(iOnHealingResources.Translate("OOPSErrorHeader"), beldeLin.Languages.Internationalization.Translate("OOPSErrorMessage"), "OK", "Call PELDERIO") == false)
                {
                    Device.OpenUri(new Uri("tel:" + beldeLin.Languages.Internationalization.Translate(SupportContactNumber)));
                }
            }
        }

        /// <summary>
        /// Appends one order item for the owner key "primaryDressing", "canisters" or
        /// "accessories". Any other key still adds an item, with only its id and remaining days
        /// set. Any exception inside, such as a product or size that cannot be resolved, is caught,
        /// and the item is then not added, so the order goes on without it.
        /// </summary>
        void GetListOfItems(List<Item> _itemsList, Product selectedItem, string owner)
        {
            try
            {
                Item item = new Item();
                // The product code becomes the item id. A null product starts with an empty id,
                // which only the dressing branch tries to fill.
                item.itemId = selectedItem != null ? selectedItem.ProductCode : "";

                switch (owner)
                {
                    case "primaryDressing":
                        item.qty = DressingQty.Value.ToString();
                        // Remaining quantity is the on-hand count minus one: 3 dressing kits give
                        // "2", and 0 gives "-1".
                        item.remaingQty = (InventoryDressingKits.Value - 1).ToString();

                        // When the dressing has no product code of its own, the code of the sized
                        // sub-product is looked up instead. This happens only if a size was
                        // chosen; without a size the id stays empty.
                        if (String.IsNullOrEmpty(item.itemId))
                        {
                            item.itemId = "";
                            if (!String.IsNullOrEmpty(DressingSize.Value))
                            {
                                // Candidates are sub-products of type "1" whose name contains the
                                // selected product's name, ignoring case.
                                var subProducts = App.SessionState.Products.SubProduct
                                    .Where(X => X.ProductType.ToUpper() == "1")
                                    .ToList()
                                    .Where(X => X.ProductName.ToLower().Contains(selectedItem.ProductName.ToLower())).ToList();

                                // First throws when no product's upper-cased ID equals the
                                // selected product's ID, and the catch then leaves the item out.
                                var productSizeList = App.SessionState.Products.Product
                                    .First(X => X.ProductID.ToUpper() == selectedItem.ProductID).Sizes.Size.ToList();

                                var pickers = productSizeList?.GetPickerOptionsFromLookUps(true);

                                if (pickers != null)
                                {
                                    var idForNamePicker = pickers.FirstOrDefault(X => X.Value == DressingSize.Value);
                                    if (idForNamePicker != null)
                                    {
                                        // Hyphens in the size description become spaces before the
                                        // full name is built.
                                        var title = idForNamePicker.Description.Contains("-") ? idForNamePicker.Description.Replace("-", " ") : idForNamePicker.Description;


                                        string fullproductname = "";
                                        var round = "Round";
                                        var hand = "Hand";
                                        // The full name joins AlternateName2 and the size title.
                                        // With AlternateName2 "A", the titles "Round" and "Hand"
                                        // use one space, as in "A Round", while any other title
                                        // uses " - ", as in "A - Large".
                                        if (title.Equals(round))
                                        {
                                            fullproductname = selectedItem.AlternateName2 + " " + title;
                                        }
                                        else if (title.Equals(hand))
                                        {
                                            fullproductname = selectedItem.AlternateName2 + " " + title;
                                        }
                                        else
                                        {
                                            fullproductname = selectedItem.AlternateName2 + " - " + title;
                                        }

                                        // Matching ignores case, so the built name only has to
                                        // equal a candidate's name letter for letter.
                                        item.itemId = subProducts.Where(X => X.ProductName.ToLower().Equals(fullproductname.ToLower())).FirstOrDefault().ProductCode;
                                    }
                                }
                            }
                        }
                        break;
                    case "canisters":
                        item.qty = CanisterQty.Value.ToString();
                        // Canisters follow the same on-hand minus one rule as dressings.
                        item.remaingQty = (InventoryCanisters.Value - 1).ToString();
                        break;
                    case "accessories":
                        item.qty = AccessoriesQty.Value.ToString();
                        // Accessories carry no inventory count, so their remaining quantity is
                        // fixed at "0".
                        item.remaingQty = "0";
                        break;
                }

                // Remaining days is "0" for every owner.
                item.remaingDays = "0";

                _itemsList.Add(item);
            }
            catch (Exception exception)
            {
                var exceptionMessage = exception.Message + "\n" + exception.StackTrace;
            }
        }

        /// <summary>
        /// Sends the order to the .NET service, zeroing or emptying the values of each disabled
        /// toggle; with canisters off, for example, the cartridge quantity is sent as 0 whatever
        /// the field holds. When a patient is set, success, every failure callback and the catch
        /// all show the same thank-you message. Without a patient, failures show an error.
        /// </summary>
        public async void SubmitSupplyOrderByDOTNET()
        {
            try
            {
                belroRel.WebServices.ProviderServices acb = new belroRel.WebServices.ProviderServices();
                string dressingType = Dressings.Value ? DressingType.Value : String.Empty;
                string dressingSize = Dressings.Value ? DressingSize.Value : String.Empty;
                int dressingQty = Dressings.Value ? DressingQty.Value : 0;
                int cartridgeQty = Canisters.Value ? CanisterQty.Value : 0;
                string additionalSupplies = Accessories.Value ? AccessoriesType.Value : String.Empty;
                int additionalSuppliesQty = Accessories.Value ? AccessoriesQty.Value : 0;
                var newOrder = GetOrder();

                // Arguments go in the service's positional order: session ID, order, dressing
                // type, size and quantity, accessories type, an empty string, accessories
                // quantity, then cartridge quantity.
                await acb.SubmitSupplyOrder(App.SessionState.Session.SessionID.ToString(), newOrder, dressingType, dressingSize, dressingQty, additionalSupplies, "", additionalSuppliesQty, cartridgeQty,
                     new Command<string>(async (orderID) =>
                     {
                         // Success
                         TrackElapsedSendTime();
                         if (patientItem != null)
                         {
                             if (!string.IsNullOrEmpty(orderID))
                             {
                                 // The PDF is saved only when the service returned an order ID.
                                 // The call is not awaited, so the thank-you alert does not wait
                                 // for it and its result is not checked.
                                 SendPdfToDotnet(patientItem.RONumber, orderID);
                             }
                             await WaitDismiss();
                             IsProcessingOff();
                             await Task.Delay(100);
                             DisplayOKAlert("ThankYou", CreateOrderDisposablesMuleSuccess, true);
                         }
                         else
                         {
                             await WaitDismiss();
                             IsProcessingOff();
                             await Task.Delay(100);
                             // The page below is removed here only for orders without a patient.
                             // When this method runs from the MuleSoft success callback, a patient
                             // is set and that callback has already removed it.
                             if (shallPopTwice)
                             {
                                 Navigation.RemovePage(Navigation.NavigationStack[Navigation.NavigationStack.Count - 2]);
                             }
                             DisplayOKAlert("ThankYou", CreateOrderDisposablesDotNetSuccess, true);
                         }
                         // The rating increases by one after each success, on both branches.
                         beldeLin.Utilities.AppSettings.AppSettings.Rating = beldeLin.Utilities.AppSettings.AppSettings.Rating + 1;
                     }),

                     //OnError
                     new Command(async (o) =>
                     {
                         // Fail
                         await WaitDismiss();
                         // With a patient, a failure here still shows the thank-you message; only
                         // an order without a patient gets the error text.
                         if (patientItem != null)
                         {
                             DisplayOKAlert("ThankYou", CreateOrderDisposablesMuleSuccess, true);
                         }
                         else
                         {
                             DisplayOKAlert("OOPS!", "Unable to process please try again. If you receive this error multiple times please call PELDERIO.", false);
                         }
                         IsProcessingOff();
                     }),

                     new Command<HttpResponseMessage>(async (ionrestResponse) =>
                     {
                         await WaitDismiss();
                         if (patientItem != null)
                         {
                             DisplayOKAlert("ThankYou", CreateOrderDisposablesMuleSuccess, true);
                         }
                         else
                         {
                             // Without a patient, HTTP-response and message failures go to
                             // HandleConnectivityError instead of a fixed alert.
                             await HandleConnectivityError(ionrestResponse);
                         }
                         IsProcessingOff();
                     }),

                     new Command<string>(async (strMessage) =>
                     {
                         await WaitDismiss();
                         if (patientItem != null)
                         {
                             DisplayOKAlert("ThankYou", CreateOrderDisposablesMuleSuccess, true);
                         }
                         else
                         {
                             await HandleConnectivityError(strMessage);
                         }
                         IsProcessingOff();
                     })
                );
            }
            catch (Exception exception)
            {
                // Exceptions follow the same rule as the failure callbacks: the thank-you message
                // with a patient, and the unknown-error alert without one.
                await WaitDismiss();
                var exceptionMessage = exception.Message + "\n" + exception.StackTrace;
                IsProcessingOff();
                await Task.Delay(100);
                if (patientItem != null)
                {
                    DisplayOKAlert("ThankYou", CreateOrderDisposablesMuleSuccess, true);
                }
                else
                {
                    DisplayOKAlert(UnknownErrorHeader, UnknownErrorMessage);
                }
            }
        }

        /// <summary>
        /// Fetches the order PDF for the RO number and order ID, then forwards its content to
        /// MuleSoft. A false result from the first send is retried exactly once, and the second
        /// result is not checked. The three failure commands do nothing and the outer catch absorbs
        /// exceptions, so no failure reaches the user.
        /// </summary>
        public async void GetPdfByRON(string RONumber, string orderID)
        {
            try
            {
                belroRel.WebServices.ProviderServices acb = new belroRel.WebServices.ProviderServices();
                await acb.GetPDFFileContentByRONumber(App.SessionState.Session.SessionID, RONumber, orderID,
                     new Command<string>(async (pdfByteArray) =>
                     {
                         try
                         {
                             var response = await SendPdfByRONToMule(RONumber, pdfByteArray);
                             if (!response)
                             {
                                 await SendPdfByRONToMule(RONumber, pdfByteArray);
                             }
                         }
                         catch (Exception exception)
                         {

                             var exceptionMessage = exception.Message + "\n" + exception.StackTrace;
                         }
                     }),
                     new Command(async (o) =>
                     {
                     }),
                     new Command<HttpResponseMessage>(async (ionrestResponse) =>
                     {
                     }),
                     new Command<string>(async (strMessage) =>
                     {
                     })
                );
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Returns true only when the service reports success. An exception returns false, the same
        /// as a refused send, and GetPdfByRON retries on that false.
        /// </summary>
        public async Task<bool> SendPdfByRONToMule(string RONumber, string pdfByteArray)
        {
            var response = false;

            try
            {
                belroRel.WebServices.ProviderServices acb = new belroRel.WebServices.ProviderServices();
                var responseString = await acb.SendPDFByRONThroughMule(RONumber, pdfByteArray);
                if (responseString)
                {
                    response = true;
                }
            }
            catch (Exception) { }

            return response;
        }
        /// <summary>
        /// Asks the service to save the PDF for the RO number and order ID under the "SupplyOrder"
        /// type. It returns true only on reported success, and false on refusal or exception.
        /// </summary>
        public async Task<bool> SendPdfToDotnet(string RONumber, string orderID)
        {
            var response = false;

            try
            {
                belroRel.WebServices.ProviderServices acb = new belroRel.WebServices.ProviderServices();
                var responseString = await acb.SavePDFFileContent(App.SessionState.Session.SessionID, RONumber, orderID, "SupplyOrder");

                if (responseString)
                {
                    response = true;
                }
            }
            catch (Exception) { }

            return response;
        }


        /// <summary>
        /// Refreshes the city picker when the ZIP field changes. A ZIP that is not marked entered
        /// clears the city and returns without a lookup.
        /// </summary>
        public async void OnZIPChanged(object sender, EventArgs e)
        {
            if (sender is TextEntryField)
            {
                var view = sender as TextEntryField;
                if (view == PatientZipCode)
                {
                    if (!PatientZipCode.inEntered)
                    {
                        PatientCity.Value = "";
                        return;
                    }
                    // Options are cleared before the lookup starts, so the picker stays empty
                    // while it runs.
                    PatientCity.ClearPickerOptions();

                    belroRel.WebServices.ProviderServices wsProvider = new belroRel.WebServices.ProviderServices();
                    string requestedZIP = PatientZipCode.Value;
                    List<beldeLin.Controls.iOnHealingDataEntities.City> cities = await wsProvider.GetCities(requestedZIP,
                                                                                       beldeLin.Utilities.AppSettings.AppSettings.Country);
                    // The ZIP is read again after the await. If the user typed another ZIP
                    // meanwhile, this result is dropped and only the newer call fills the picker.
                    if (requestedZIP != PatientZipCode.Value)
                        return;
                    if (cities.Count > 0)
                    {
                        PatientCity.SetPickerOptions(LookUpConverters.GetPickerOptionsFromPostalCode(cities, true, true));
                        // A single city is selected at once as "CityName, StateCode", the comma
                        // form that SubmitSupplyOrderByMuleSoft splits into city and state. With
                        // several cities, the user picks one.
                        if (cities.Count == 1)
                        {
                            PatientCity.Value = cities[0].CityName + ", " + cities[0].StateCode;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Handles OnPickerSelectedIndexChanged Call back Event from TextPickerField View type
        /// </summary>
        /// <param name="sender">Activated View type</param>
        /// <param name="e">Event Argument to be send as method parameter</param>
        public async void OnPickerSelectedIndexChanged(object sender, EventArgs e)
        {
            // Only the dressing-type picker is handled. Its value is compared, as a product ID,
            // with the upper-cased IDs of the session products.
            if (sender is TextPickerField)
            {
                var view = sender as TextPickerField;
                if (view == DressingType)
                {
                    List<Size> productSizeList = new List<Size>();
                    try
                    {
                        productSizeList = App.SessionState.Products.Product
                            .First(item => item.ProductID.ToUpper() == DressingType.Value).Sizes.Size.ToList();

                        if (productSizeList.Count > 0)
                        {
                            DressingSize.SetPickerOptions(LookUpConverters.GetPickerOptionsFromLookUps(productSizeList, true));
                            DressingSize.IsVisible = true;
                        }
                        else
                        {
                            // A product with no sizes hides the size field and clears its earlier options.
                            DressingSize.ClearPickerOptions();
                            DressingSize.IsVisible = false;
                        }
                    }
                    catch
                    {
                        // The catch hides the size field when no product matches, because First
                        // throws, or when the product's size data cannot be read. Existing size
                        // options are left as they were.
                        DressingSize.IsVisible = false;
                    }
                }
            }
        }

        /// <summary>
        /// Handles OnTherapyUnitSelectionChanged Call back Event from Therapy Unit selection tap
        /// </summary>
        /// <param name="sender">SELECTED THERAPY UNIT</param>
        /// <param name="e">Event Argument to be send as method parameter</param>
        public void OnTherapyUnitSelectionChanged(object sender, EventArgs e)
        {
            // An empty selection marks the header not entered and clears the canister text.
            if (TherapyUnit.Value.Count == 0)
            {
                TherapyUnitHeader.inEntered = false;
                CanisterType.Value = string.Empty;
            }
            else
            {
                TherapyUnitHeader.inEntered = true;

                try
                {

                    List<beldeLin.Controls.iOnHealingDataEntities.LookupItem> filterdCanisterType = new List<beldeLin.Controls.iOnHealingDataEntities.LookupItem>();

                    // Canister lookups are filtered by the first selected therapy unit. The
                    // canister text is set only when exactly one lookup matches, so zero or
                    // several matches keep the earlier text. This text is what the submission
                    // later splits at '(' and ')'.
                    var lookupCanisters = App.SessionState.Lookups.Lookup
                                                    .Where(item => item.LookupType.ToUpper() == ("VAC_THERAPY_UNIT_CANISTER_XF"))
                                                    .ToList()
                                                    .OrderBy(x => x.LookupSort)
                                                    .Where(x => x.LookupValue == TherapyUnit.Value[0]);

                    if (lookupCanisters.Count() == 1)
                        CanisterType.Value = lookupCanisters.First().LookupDescription;

                }
                catch
                {
                }
            }
            // The canister field shows only when canisters are on and the field counts as entered.
            // This is set on both branches.
            CanisterType.IsVisible = Canisters.Value && CanisterType.inEntered == true;
        }

        /// <summary>
        /// Handles OnPeriodSelectionChanged Call back Event from Replenishment Period selection tap
        /// </summary>
        /// <param name="sender">SELECTED Replenishment Period</param>
        /// <param name="e">Event Argument to be send as method parameter</param>
        public void OnPeriodSelectionChanged(object sender, EventArgs e)
        {
            // The header's entered flag mirrors whether any period is selected.
            if (ReplenishmentPeriod.Value.Count == 0)
            {
                ReplenishmentPeriodHeader.inEntered = false;
            }
            else
            {
                ReplenishmentPeriodHeader.inEntered = true;
            }
        }

        /// <summary>
        /// Handles OnOrderOptionSelectionChanged Call back Event from Order Option selection tap
        /// </summary>
        /// <param name="sender">SELECTED ITEM</param>
        /// <param name="e">Event Argument to be send as method parameter</param>
        public async void OnOrderOptionSelectionChanged(object sender, EventArgs e)
        {
            // Any change of order option first resets the period and turns all three supply
            // toggles off, so earlier choices do not carry over.
            ReplenishmentPeriod.SetOff();
            Dressings.SetOff(false);
            Canisters.SetOff(false);
            Accessories.SetOff(false);
            if (OrderOption.Value.Count == 0)
            {
                OrderOptionHeader.inEntered = false;
            }
            else
            {
                OrderOptionHeader.inEntered = true;

                // Option value "2" with a patient loads the rental product before a canister is
                // picked. A therapyUnitValue of -1 skips the canister choice.
                if ((OrderOption.Value[0] == "2") && (patientItem != null))
                {
                    await UpdatePageInfoWithRentalOrderProduct();

                    if (therapyUnitValue != -1)
                    {
                        List<beldeLin.Controls.iOnHealingDataEntities.LookupItem> filterdCanisterType = new List<beldeLin.Controls.iOnHealingDataEntities.LookupItem>();

                        var lookupCanisters = App.SessionState.Lookups.Lookup
                                    .Where(X => X.LookupType.ToUpper() == "VAC_THERAPY_UNIT_CANISTER_XF")
                                    .ToList()
                                    .OrderBy(x => x.LookupSort);
                        // The canister is chosen by substring, ignoring case. A product
                        // description containing "acti" or "simplicity" picks the first lookup
                        // whose description contains "acti", and one containing "freedom" picks
                        // the first "freedom" lookup. Any other description leaves the canister
                        // text as it was.
                        if (prodDescription.ToLower().Contains("acti") || prodDescription.ToLower().Contains("simplicity"))
                        {
                            CanisterType.Value = lookupCanisters.Where(X => X.LookupDescription.ToLower().Contains("acti"))
                                            .FirstOrDefault().LookupDescription;
                        }
                        else if (prodDescription.ToLower().Contains("freedom"))
                        {
                            CanisterType.Value = lookupCanisters.Where(X => X.LookupDescription.ToLower().Contains("freedom"))
                                            .FirstOrDefault().LookupDescription;
                        }

                        // Visibility follows the canister toggle as it stands after the reset
                        // above.
                        if (Canisters.Value)
                            CanisterType.IsVisible = true;

                        else
                            CanisterType.IsVisible = false;
                    }
                }
            }

        }
        /// <summary>
        /// Marks the supplies header as in error or clears it: the label takes the header error
        /// colour and inError is set, or both return to normal. The default false clears the error,
        /// and a missing header is ignored.
        /// </summary>
        private void SetSuppliesInError(bool isSuppliesInError = false)
        {
            if (SuppliesHeader != null)
            {
                SuppliesHeader.lbl.TextColor = isSuppliesInError ? beldeLin.Styles.IonColors.HeaderErrorColor : beldeLin.Styles.IonColors.HeaderColor;
                SuppliesHeader.inError = isSuppliesInError;
            }
        }
    }
}

/*
 * Rebuilds the page's custom rental-order product list from the most recently created rental order
 * by matching each of its accessories against several product catalogs. Catalogs come from session
 * state and page fields. An accessory's item number, cut at the first '/', is compared with
 * catalog product codes in a fixed order: primary dressing values, session sub-products, canisters
 * parsed from lookup descriptions, then additional supplies. The first catalog that matches
 * decides the product type and picker indexes. Matched entries copy catalog fields and a quantity
 * parsed from the accessory's qty text into customRentalOrderProductsList. The list is then sorted
 * by ProductSequence, and one entry per product type is handed to UpdateRentalOrderProductInUI.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using beldeLin.Controls;
using beldeLin.Controls.iOnHealingDataEntities;

namespace belroRel
{
    public partial class CreateOrderDisposablesPage : iOnHEALINGBasePage
    {
        #region ProductListPopulationCommon

        /// <summary>
        /// Returns true on every path, including after an exception is caught. The body contains no
        /// await, so the whole method runs synchronously before the returned task completes.
        /// </summary>
        public async System.Threading.Tasks.Task<bool> SetRentalOrderDetails()
        {
            // An exception anywhere inside stops the remaining accessories and the UI update loop.
            // Entries already added stay in customRentalOrderProductsList.
            try
            {
                // When rentalOrderProductsList is null, the existing custom list is left as it
                // was. Otherwise the custom list is replaced with a new empty one, even when there
                // are no orders.
                if (rentalOrderProductsList != null)
                {
                    customRentalOrderProductsList =
                        new List<CustomRentalOrderProduct>();
                    // Sorting descending by createdTs puts the newest order at index 0, and only
                    // that order's accessories are used. For orders created at t1 and later at t2,
                    // the t2 order is processed.
                    var aSortedProducts = rentalOrderProductsList
                        .OrderByDescending(X => X.createdTs).ToList();
                    if (aSortedProducts.Count > 0)
                    {
                        var product = aSortedProducts[0];
                        if (product != null)
                        {
                            // A null accessory list makes the foreach below throw, which the outer
                            // catch absorbs and leaves the new custom list empty.
                            List<RentalOrderAccessory> accessories =
                                product.rentalOrderAccessory;
                            // Sub-products whose ProductType is the string "1" form the second
                            // catalog searched. Their names pick a primary dressing entry by
                            // keyword rather than being copied themselves.
                            List<SubProduct> wounddressing =
                                App.SessionState.Products
                                    .SubProduct
                                    .Where(
                                        item => item.ProductType.ToUpper() ==
                                                "1").ToList();

                            // Canister lookup rows are kept in LookupSort order, so the canisters
                            // list follows that order and the first code match below comes from
                            // the lowest sort value.
                            var canisterTypeSource =
                                App.SessionState.Lookups.Lookup.Where(
                                        X => X.LookupType.ToUpper() ==
                                             "VAC_THERAPY_UNIT_CANISTER_XF")
                                    .OrderBy(x => x.LookupSort).ToList();

                            List<Product> canisters = new List<Product>();

                            foreach (var canisterResult in canisterTypeSource)
                            {
                                // The product code is the text between the first '(' and the
                                // following ')'. For a description "Canister (ABC1) x",
                                // Split('(')[1] is "ABC1) x" and Split(')')[0] is "ABC1". A
                                // description without '(' throws IndexOutOfRangeException, which
                                // ends the whole method through the outer catch.
                                var str = canisterResult.LookupDescription
                                    .Split('(')[1].Split(')');

                                // Canister products carry only a code and a name, so the other
                                // fields copied into the custom entry later keep their defaults.
                                var product2 =
                                    new Product { ProductCode = str[0], ProductName = canisterResult.LookupDescription };
                                canisters.Add(product2);
                            }

                            foreach (var items in accessories)
                            {

                                // An empty array means no quantity was found, so ProductQuantity
                                // is left unset further down.
                                string[] quantity = new string [0];

                                // " -" is tested first and splits on spaces, so "2 - Each" gives
                                // ["2", "-", "Each"] and the quantity token is "2". Text like
                                // "3-Box" splits on '-' to give "3". Qty text without a dash
                                // leaves the array empty.
                                if (items.qty.Contains(" -"))
                                {
                                    quantity = items.qty.Split(' ');
                                }
                                else if (items.qty.Contains('-'))
                                {
                                    quantity = items.qty.Split('-');
                                }

                                CustomRentalOrderProduct
                                    customterializedProduct = null;


                                Product availableItem = null;
                                // The comparison key is the text before the first '/', for example
                                // "12345/A" gives "12345". A number without '/' is used whole.
                                // Catalog codes are cut the same way, so "12345/B" matches.
                                string itemCode = items.itemNumb.Split('/')[0];

                                // The branches are exclusive, and the first catalog containing the
                                // key wins. Primary dressing values therefore take priority over
                                // wound dressings, canisters and additional supplies.
                                if (primarydressingTypeValues
                                    .Any(X => X.ProductCode != null &&
                                              X.ProductCode.Split('/')[0] == itemCode))
                                {
                                    availableItem = primarydressingTypeValues
                                        .FirstOrDefault(X => X.ProductCode != null &&
                                                             X.ProductCode.Split('/')[0] == itemCode);

                                    // MainProductIndex is the position, in options built from
                                    // primarydressingTypeValues, of the option whose Description
                                    // equals the matched product's name. IndexOf gives -1 when no
                                    // option matches.
                                    List<PickerOption> primaryDressingTypeValues =
                                        LookUpConverters.GetPickerOptionsFromLookUps(
                                            primarydressingTypeValues, true, false);

                                    PickerOption selectedOption =
                                        primaryDressingTypeValues.FirstOrDefault(X =>
                                            X.Description == availableItem.ProductName);

                                    customterializedProduct = new CustomRentalOrderProduct();
                                    customterializedProduct.MainProductIndex =
                                        primaryDressingTypeValues.IndexOf(selectedOption);
                                    // A directly matched dressing gets no size index, unlike the
                                    // wound-dressing branch, which starts at 0.
                                    customterializedProduct.SubProductIndex = -1;
                                    customterializedProduct.RentalOrderProductType =
                                        RentalOrderProductType.DressingSupplies;
                                }
                                else if (wounddressing
                                    .Any(X => X.ProductCode != null &&
                                              X.ProductCode.Split('/')[0] == itemCode))
                                {
                                    // The sub-product only guides the selection. Its name chooses
                                    // the primary dressing entry by keyword, and its
                                    // ProductSequence may replace that entry's sequence.
                                    SubProduct aWoundDressing = wounddressing
                                        .FirstOrDefault(X => X.ProductCode != null &&
                                                             X.ProductCode.Split('/')[0] == itemCode);

                                    List<PickerOption> primaryDressingTypeValues =
                                        LookUpConverters.GetPickerOptionsFromLookUps(
                                            primarydressingTypeValues, true, false);

                                    PickerOption selectedItem = null;

                                    // Keywords are tested in order, and the first hit wins. The
                                    // first uses StartsWith plus an exact description match, and
                                    // the rest use Contains. The longer "EX" keyword is checked
                                    // before its shorter form because any name containing the
                                    // longer one also contains the shorter. If no keyword matches,
                                    // selectedItem and availableItem stay null and the accessory
                                    // is dropped.
                                    if (aWoundDressing.ProductName.ToLower().StartsWith("GRANUFOAM™".ToLower()))
                                    {
                                        selectedItem = primaryDressingTypeValues.FirstOrDefault(X =>
                                            X.Description.ToLower()
                                                .Equals("GRANUFOAM™".ToLower()));
                                        availableItem = primarydressingTypeValues.FirstOrDefault(X =>
                                            X.ProductName.ToLower()
                                                .Equals("GRANUFOAM™".ToLower()));
                                    }
                                    else if (aWoundDressing.ProductName.ToLower().Contains("SIMPLACE™ EX".ToLower()))
                                    {
                                        selectedItem = primaryDressingTypeValues.FirstOrDefault(X =>
                                            X.Description.ToLower()
                                                .Contains("SIMPLACE™ EX".ToLower()));
                                        availableItem = primarydressingTypeValues.FirstOrDefault(X =>
                                            X.ProductName.ToLower()
                                                .Contains("SIMPLACE™ EX".ToLower()));
                                    }
                                    else if (aWoundDressing.ProductName.ToLower().Contains("SIMPLACE™".ToLower()))
                                    {
                                        selectedItem = primaryDressingTypeValues.FirstOrDefault(X =>
                                            X.Description.ToLower()
                                                .Contains("SIMPLACE™".ToLower()));
                                        availableItem = primarydressingTypeValues.FirstOrDefault(X =>
                                            X.ProductName.ToLower()
                                                .Contains("SIMPLACE™".ToLower()));
                                    }
                                    else if (aWoundDressing.ProductName.ToLower().Contains("WHITEFOAM™".ToLower()))
                                    {
                                        selectedItem = primaryDressingTypeValues.FirstOrDefault(X =>
                                            X.Description.ToLower()
                                                .Contains("WHITEFOAM".ToLower()));
                                        availableItem = primarydressingTypeValues.FirstOrDefault(X =>
                                            X.ProductName.ToLower()
                                                .Contains("WHITEFOAM™".ToLower()));
                                    }
                                    else if (aWoundDressing.ProductName.ToLower().Contains("3M™ Dermatac™ Drape and V.A.C.® GRANUFOAM™".ToLower()))
                                    {
                                        selectedItem = primaryDressingTypeValues.FirstOrDefault(
                                            X =>
                                                X.Description.ToLower()
                                                    .Contains(
                                                        "3M™ Dermatac™ Drape and V.A.C.® GRANUFOAM™"
                                                            .ToLower()));
                                        availableItem = primarydressingTypeValues.FirstOrDefault(
                                            X =>
                                                X.ProductName.ToLower()
                                                    .Contains(
                                                        "3M™ Dermatac™ Drape and V.A.C.® GRANUFOAM™"
                                                            .ToLower()));
                                    }

                                    // The override happens only when the sub-product's
                                    // ProductSequence parses as an int. For example, "7" sets the
                                    // dressing entry's sequence to 7, while "abc" leaves the
                                    // catalog value in place.
                                    int dooo = 0;
                                    if (aWoundDressing != null && availableItem != null)
                                    {
                                        if (int.TryParse(aWoundDressing.ProductSequence,
                                            out dooo))
                                        {

                                            availableItem.ProductSequence = Convert
                                                .ToInt32(aWoundDressing
                                                    .ProductSequence);
                                        }

                                    }

                                    if (selectedItem != null)
                                    {
                                        // First throws when no session product has an upper-cased
                                        // ProductID equal to the selected option's Value. That
                                        // exception is absorbed by the outer catch and ends
                                        // processing.
                                        List<Size> sizes = App.SessionState.Products.Product
                                            .First(item => item.ProductID.ToUpper() ==
                                                           selectedItem.Value).Sizes.Size.ToList();

                                        List<PickerOption> questionValuesMainList = sizes != null
                                            ? LookUpConverters.GetPickerOptionsFromLookUps(
                                                sizes, true)
                                            : null;

                                        PickerOption subSelectedItemText = null;

                                        if (questionValuesMainList != null)
                                        {
                                            // Size keywords are tried in order, and the first hit
                                            // wins. "Extra Large" is tested before "Large" because
                                            // a name with the former also contains the latter. The
                                            // option searched for then uses the hyphenated form,
                                            // so "... Extra Large" selects an option containing
                                            // "extra-large".
                                            if (aWoundDressing.ProductName.ToLower().Contains("Thin".ToLower()))
                                            {
                                                subSelectedItemText = questionValuesMainList.FirstOrDefault(X =>
                                                    X.Description.ToLower().Contains("Thin".ToLower()));
                                            }
                                            else if (aWoundDressing.ProductName.ToLower().Contains("Small".ToLower()))
                                            {
                                                subSelectedItemText = questionValuesMainList.FirstOrDefault(X =>
                                                    X.Description.ToLower().Contains("Small".ToLower()));
                                            }
                                            else if (aWoundDressing.ProductName.ToLower().Contains("Medium".ToLower()))
                                            {
                                                subSelectedItemText = questionValuesMainList.FirstOrDefault(X =>
                                                    X.Description.ToLower().Contains("Medium".ToLower()));
                                            }
                                            else if (aWoundDressing.ProductName.ToLower().Contains("Extra Large".ToLower()))
                                            {
                                                subSelectedItemText = questionValuesMainList.FirstOrDefault(X =>
                                                    X.Description.ToLower().Contains("Extra-Large".ToLower()));
                                            }
                                            else if (aWoundDressing.ProductName.ToLower().Contains("Large".ToLower()))
                                            {
                                                subSelectedItemText = questionValuesMainList.FirstOrDefault(X =>
                                                    X.Description.ToLower().Contains("Large".ToLower()));
                                            }
                                            else if (aWoundDressing.ProductName.ToLower().Contains("Round".ToLower()))
                                            {
                                                subSelectedItemText = questionValuesMainList.FirstOrDefault(X =>
                                                    X.Description.ToLower().Contains("Round".ToLower()));
                                            }
                                            else if (aWoundDressing.ProductName.ToLower().Contains("Hand".ToLower()))
                                            {
                                                subSelectedItemText = questionValuesMainList.FirstOrDefault(X =>
                                                    X.Description.ToLower().Contains("Hand".ToLower()));
                                            }
                                        }

                                        // The entry is built only when a dressing option was
                                        // chosen. SubProductIndex starts at 0 and is replaced by
                                        // the matched size's position when a size keyword found an
                                        // option.
                                        customterializedProduct = new CustomRentalOrderProduct();
                                        customterializedProduct.MainProductIndex =
                                            primaryDressingTypeValues.IndexOf(selectedItem);
                                        customterializedProduct.SubProductIndex = 0;
                                        customterializedProduct.RentalOrderProductType =
                                            RentalOrderProductType.DressingSupplies;

                                        if (subSelectedItemText != null)
                                        {
                                            // Each time a size is matched, the DressingSize picker
                                            // options are replaced with this product's sizes. The
                                            // last matching wound dressing in the loop therefore
                                            // decides them.
                                            DressingSize.SetPickerOptions(
                                                LookUpConverters.GetPickerOptionsFromLookUps(
                                                    sizes, true));
                                            int subIndex = questionValuesMainList.IndexOf(subSelectedItemText);
                                            customterializedProduct.SubProductIndex = subIndex;
                                        }
                                    }
                                }
                                else if (canisters
                                    .Any(X => X.ProductCode != null &&
                                              X.ProductCode.Split('/')[0] == itemCode))
                                {
                                    // Canisters are not placed in a picker here, so both indexes
                                    // are -1 and only the type marks them.
                                    availableItem = canisters
                                        .FirstOrDefault(X => X.ProductCode != null &&
                                                             X.ProductCode.Split('/')[0] == itemCode);

                                    customterializedProduct = new CustomRentalOrderProduct();
                                    customterializedProduct.MainProductIndex = -1;
                                    customterializedProduct.SubProductIndex = -1;
                                    customterializedProduct.RentalOrderProductType = RentalOrderProductType.Canister;
                                }
                                else if (additionalsuppliesTypeValues
                                    .Any(X => X.ProductCode != null &&
                                              X.ProductCode.Split('/')[0] == items.itemNumb.Split('/')[0]))
                                {
                                    // Additional supplies are the last fallback. Their main index
                                    // is found the same way as for primary dressings, by matching
                                    // an option's Description to the product name.
                                    availableItem = additionalsuppliesTypeValues
                                        .FirstOrDefault(X => X.ProductCode != null &&
                                                             X.ProductCode.Split('/')[0] == itemCode);

                                    List<PickerOption> additionalSuppliesValues =
                                        LookUpConverters.GetPickerOptionsFromLookUps(
                                            additionalsuppliesTypeValues, true, false);

                                    PickerOption selectedOption =
                                        additionalSuppliesValues.FirstOrDefault(X =>
                                            X.Description == availableItem.ProductName);

                                    customterializedProduct = new CustomRentalOrderProduct();
                                    customterializedProduct.MainProductIndex =
                                        additionalSuppliesValues.IndexOf(selectedOption);
                                    customterializedProduct.SubProductIndex = -1;
                                    customterializedProduct.RentalOrderProductType = RentalOrderProductType.AdditionalSupplies;
                                }

                                // Accessories that matched no catalog are skipped without a trace,
                                // as are wound dressings whose name matched no keyword.
                                if (availableItem != null && customterializedProduct != null)
                                {
                                    if (quantity.Count() > 0)
                                    {
                                        // Only the first token is converted, so "2" gives 2. A
                                        // non-numeric or empty token, as from qty "-5", which
                                        // splits to ["", "5"], throws FormatException and ends
                                        // processing through the outer catch.
                                        customterializedProduct.ProductQuantity = Convert.ToInt32(quantity[0]);
                                    }

                                    // All product details come from the matched catalog entry, not
                                    // from the accessory. ProductSequence may be the value
                                    // replaced earlier from the wound-dressing sub-product.
                                    customterializedProduct.ProductID = availableItem.ProductID;
                                    customterializedProduct.ProductName = availableItem.ProductName;
                                    customterializedProduct.ProductCode = availableItem.ProductCode;
                                    customterializedProduct.SKU = availableItem.SKU;
                                    customterializedProduct.AlternateName1 =
                                        availableItem.AlternateName1;
                                    customterializedProduct.AlternateName2 =
                                        availableItem.AlternateName2;
                                    customterializedProduct.ProductType = availableItem.ProductType;
                                    customterializedProduct.ProductTypeName =
                                        availableItem.ProductTypeName;
                                    customterializedProduct.ForOrders = availableItem.ForOrders;
                                    customterializedProduct.ForSamples = availableItem.ForSamples;
                                    customterializedProduct.ProductSequence =
                                        availableItem.ProductSequence;
                                    customterializedProduct.Sizes = availableItem.Sizes;

                                    customRentalOrderProductsList.Add(customterializedProduct);
                                }
                            }


                            // OrderBy is stable and GroupBy keeps first-appearance order, so each
                            // group's First() is the lowest-sequence product of that type. For
                            // example, with dressings at sequence 3 and 1 and a canister at 2, the
                            // UI receives the sequence-1 dressing and then the canister.
                            foreach (CustomRentalOrderProduct
                                orderProduct in customRentalOrderProductsList
                                .OrderBy(X => X.ProductSequence)
                                    .GroupBy(X => X.RentalOrderProductType)
                                    .Select(X => X.First()).ToList())
                            {
                                // Only one product per RentalOrderProductType reaches the UI here.
                                // The other entries remain only in customRentalOrderProductsList.
                                UpdateRentalOrderProductInUI(orderProduct);

                            }
                        }
                    }
                }
            }
            catch (Exception E)
            {
                string Msg = E.Message + "\n" + E.StackTrace;
            }
            return true;
        }
        #endregion ProductListPopulationCommon
    }
}

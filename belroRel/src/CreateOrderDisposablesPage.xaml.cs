/*
 * Reacts to the page's toggle switches and to the page appearing and disappearing. Each supply
 * switch clears its own quantity and selections whenever it flips, and the inventory header stays
 * visible while either the dressings or the canisters switch is on. When the page appears, unless
 * the app has timed out, it turns off the master page gesture and sets the navigation bar colours;
 * when it disappears, it turns the gesture back on under the same check.
 */
using System;
using System.Net.Http;
using beldeLin.Controls.lanlaLioDataEntities;
using beldeLin.Controls;
using beldeLin.Utilities.AppSettings;
using Xamarin.Forms;
using beldeLin.Styles;

namespace belroRel
{
	public partial class CreateOrderDisposablesPage : iOnHEALINGBasePage
    {
        public void OnSwitchToggled(object sender, EventArgs e)
        {
            // Senders are compared by reference, so a toggle from any other control passes every
            // branch and changes nothing.
            if (sender == Dressings)
            {
                // The value and its inner slider are both zeroed so they stay in step, whether the
                // switch went on or off.
                DressingQty.Value = 0;
                DressingQty.myslider.Value = 0;
                DressingType.Value = string.Empty;
                DressingSize.Value = string.Empty;

                if (Dressings.Value)
                {
                    SetSuppliesInError(false);
					InventoryHeader.IsVisible = true;
                }
                else
                {
                    // Turning dressings off hides the header only when canisters are also off.
                    if (Canisters.Value)
					{
						InventoryHeader.IsVisible = true;
					}
					else
					{
						InventoryHeader.IsVisible = false;
					}
                }
            }
            else if(sender == Canisters)
            {
                CanisterQty.Value = 0;
                CanisterQty.myslider.Value = 0;
                // The canister type shows only when the switch is on and inEntered is true.
                CanisterType.IsVisible = (Canisters.Value && CanisterType.inEntered);

                if (Canisters.Value)
                {
                    SetSuppliesInError(false);
					InventoryHeader.IsVisible = true;
                }
                else
                {
                    if (Dressings.Value)
					{
						InventoryHeader.IsVisible = true;
					}
					else
					{
						InventoryHeader.IsVisible = false;
					}
                }
            }
            else if (sender == Accessories)
            {
                
                // Accessories never change the inventory header's visibility.
                AccessoriesQty.Value = 0;
                AccessoriesQty.myslider.Value = 0;
                AccessoriesType.Value = string.Empty;

                if (Accessories.Value)
                {
                    SetSuppliesInError(false);
                }
            }
            else if (sender == AllowUpdateDeliveryAddressSwitch)
            {
                PopulateAddressData(AllowUpdateDeliveryAddressSwitch.Value);
            }
        }

        protected override void OnDisappearing()
		{
            base.OnDisappearing();

            // The gesture is restored only when the app has not timed out, matching the check in
            // OnAppearing.
            if(!AppSettings.TimedOut)
            {
                App.MasterPage.IsGestureEnabled = true;
            }
            
		}

        protected override void OnAppearing()
        {

            base.OnAppearing();

            if (!AppSettings.TimedOut)
            {
                App.MasterPage.IsGestureEnabled = false;
				 

                SetColorTheme(
                               (NavigationPage)App.MasterPage.Detail,
                               IonColors.BarColor, ThemeColor);

                // The flag is set the first time the page appears, but no alert is raised in this
                // method.
                if (!MedicareAlertShown)
                {
                    MedicareAlertShown = true;
                }

                if(Device.RuntimePlatform== Device.Android)
                {
                    //To supress calendar dialog auto opening in Android in Create Order Disposable page
                    DateOfBirth.inTriggerInit = true;
                }
                
			}
			
		}
    }
}

/*
 * Buys a coin pack through the in-app billing plugin and, when the store returns a purchase, adds
 * the pack's coins to the current user's balance in the data store. MakePurchase connects,
 * purchases, updates the user and then disconnects, keeping its result in the Check field, which
 * it returns.
 */
using Plugin.DeviceInfo;
using Plugin.InAppBilling;
using Plugin.InAppBilling.Abstractions;
using RateMyPicture.Models;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace RateMyPicture.Services
{
public class InAppPay

    {
        protected IDataStore ApiManager = new AzureDataStore();
        
        
        public async Task<bool> MakePurchase(string product, int CoinsNumber)
        {
            // The app id is generated once and persisted, then sent as the purchase payload on
            // this and every later purchase.
            if (string.IsNullOrEmpty(Settings.AppId))
                Settings.AppId = CrossDeviceInfo.Current.GenerateAppId();
            productId = product;
            CoinsPlus = CoinsNumber;
            if (!CrossInAppBilling.IsSupported)
            {
                Check = false;
                return false;

            }

            var billing = CrossInAppBilling.Current;
            try
            {


                // A failed connection returns false; the finally block still runs DisconnectAsync.
                var connected = await billing.ConnectAsync();
                if (!connected)
                {
                    Check = false;
                    return false;
                }

                var purchase = await billing.PurchaseAsync(productId, ItemType.InAppPurchase, Settings.AppId);


                //possibility that a null came through.
                if (purchase == null)
                {
                    //did not purchase
                    Check = false;
                    return false;
                }
                else
                {
                   
                        // Settings.UserId picks the user to credit; a null user throws and is
                        // caught below, giving false.
                        var Newuser = await ApiManager.GetUserAsync(Settings.UserId);
                        // Example: a user holding 50 coins who buys a 100-coin pack is saved with
                        // 150.
                        Newuser.Coins = Newuser.Coins + CoinsPlus;
                        
                        var Result2 = await ApiManager.UpdateUserCoinsAsync(Newuser);
                        if (Result2)
                        {
                            // Listeners for "AddCoins" receive the new balance only when the store
                            // update succeeded.
                            MessagingCenter.Send(this, "AddCoins", Newuser.Coins);

                        }

                        // Check becomes true whenever a purchase object came back, even if the
                        // coin update returned false.
                        Check = true;

                    }




                }
                catch (InAppBillingPurchaseException Ex)
                {
                    var message = string.Empty;
                    // The four listed store errors each get a message; only an error outside them
                    // clears Check here.
                    switch (Ex.PurchaseError)
                    {
                        case PurchaseError.AppStoreUnavailable:
                            message = "Currently the app store seems to be unavailble. Try again later.";
                            break;
                        case PurchaseError.BillingUnavailable:
                            message = "Billing seems to be unavailable, please try again later.";
                            break;
                        case PurchaseError.PaymentInvalid:
                            message = "Payment seems to be invalid, please try again.";
                            break;
                        case PurchaseError.PaymentNotAllowed:
                            message = "Payment does not seem to be enabled/allowed, please try again.";
                            break;
                    }
                    if (string.IsNullOrWhiteSpace(message))
                    {
                        Check = false;
                   

                    }
                }
                catch (Exception)
                {
                    // Any other exception, including one from the data store, makes the call
                    // return false.
                    Check = false;
                }
                finally
                {
                    
                    await billing.DisconnectAsync();
                }
                return Check;
            
        }

        bool Check;
        string productId;
        int CoinsPlus;
    }
}

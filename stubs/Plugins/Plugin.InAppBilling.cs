// Billing stand-in for the Plugin.InAppBilling package, which is not served here. It answers
// unpaid: every purchase comes back null. Only a test's own call may replace Current.
using System;
using System.Threading.Tasks;

namespace Plugin.InAppBilling.Abstractions
{
    public enum ItemType
    {
        InAppPurchase
    }

    public enum PurchaseError
    {
        AppStoreUnavailable,
        BillingUnavailable,
        PaymentInvalid,
        PaymentNotAllowed
    }

    public class InAppBillingPurchase
    {
        public string ProductId { get; set; }
    }

    public class InAppBillingPurchaseException : Exception
    {
        public InAppBillingPurchaseException(PurchaseError error) : base(error.ToString())
        {
            PurchaseError = error;
        }

        public PurchaseError PurchaseError { get; }
    }

    public interface IInAppBilling
    {
        Task<bool> ConnectAsync();
        Task<InAppBillingPurchase> PurchaseAsync(string productId, ItemType itemType, string payload);
        Task DisconnectAsync();
    }
}

namespace Plugin.InAppBilling
{
    using Plugin.InAppBilling.Abstractions;

    public static class CrossInAppBilling
    {
        /// <summary>
        /// This is fixed at true here; in the package it is false on a platform without a billing
        /// implementation.
        /// </summary>
        public static bool IsSupported => true;

        public static IInAppBilling Current { get; set; } = new UnpaidBilling();
    }

    class UnpaidBilling : IInAppBilling
    {
        public Task<bool> ConnectAsync() => Task.FromResult(true);

        public Task<InAppBillingPurchase> PurchaseAsync(string productId, ItemType itemType, string payload)
        {
            Console.WriteLine("Billing: " + productId + " not paid");
            return Task.FromResult<InAppBillingPurchase>(null);
        }

        public Task DisconnectAsync() => Task.CompletedTask;
    }
}

// Stand-in for the Prime31 Google In-App Billing plugin: the events through which the store
// answers. In the plugin the Android side raises them; here GoogleIAB does, through the internal
// methods below.
using System;
using System.Collections.Generic;

namespace Prime31
{
    public static class GoogleIABManager
    {
        public static event Action billingSupportedEvent;
        public static event Action<string> billingNotSupportedEvent;
        public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
        public static event Action<string> queryInventoryFailedEvent;
        public static event Action<GooglePurchase> purchaseSucceededEvent;
        /// <summary>
        /// Error text and the store's response code.
        /// </summary>
        public static event Action<string, int> purchaseFailedEvent;
        public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
        public static event Action<string> consumePurchaseFailedEvent;

        /// <summary>
        /// These raise their event at once, inside GoogleIAB's call, so subscribers run before that
        /// call returns. In the plugin the answers come from the Android side as Unity messages,
        /// handled on the main thread on a later frame.
        /// </summary>
        internal static void BillingSupported()
        {
            if (billingSupportedEvent != null)
                billingSupportedEvent();
        }

        internal static void BillingNotSupported(string error)
        {
            if (billingNotSupportedEvent != null)
                billingNotSupportedEvent(error);
        }

        internal static void QueryInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
        {
            if (queryInventorySucceededEvent != null)
                queryInventorySucceededEvent(purchases, skus);
        }

        internal static void QueryInventoryFailed(string error)
        {
            if (queryInventoryFailedEvent != null)
                queryInventoryFailedEvent(error);
        }

        internal static void PurchaseSucceeded(GooglePurchase purchase)
        {
            if (purchaseSucceededEvent != null)
                purchaseSucceededEvent(purchase);
        }

        internal static void PurchaseFailed(string error, int responseCode)
        {
            if (purchaseFailedEvent != null)
                purchaseFailedEvent(error, responseCode);
        }

        internal static void ConsumePurchaseSucceeded(GooglePurchase purchase)
        {
            if (consumePurchaseSucceededEvent != null)
                consumePurchaseSucceededEvent(purchase);
        }

        internal static void ConsumePurchaseFailed(string error)
        {
            if (consumePurchaseFailedEvent != null)
                consumePurchaseFailedEvent(error);
        }
    }
}

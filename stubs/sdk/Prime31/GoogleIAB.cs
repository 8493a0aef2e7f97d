// Stand-in for the Prime31 Google In-App Billing plugin (Android): Google Play billing is not
// supported here. init answers billingNotSupportedEvent, and every query, purchase and consume
// fails through its failure event, at once. The only way a purchase succeeds is a test's own call
// to TestMarkNextPurchasePaid after init; nothing in the game or the player calls it. What was
// paid for stays owned (queries and restores report it) until it is consumed or init runs again.
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
    public static class GoogleIAB
    {
        private const string NotSupported = "Billing is not supported";
        private const string NotOwned = "Item not owned";
        /// <summary>
        /// Google Play Billing response code BILLING_UNAVAILABLE.
        /// </summary>
        private const int BillingUnavailable = 3;

        private static bool logging = false;

        /// <summary>
        /// Skus a test has paid for; each lets its next purchaseProduct succeed once.
        /// </summary>
        private static readonly HashSet<string> paidSkus = new HashSet<string>();

        /// <summary>
        /// Skus bought through a paid mark and not consumed yet.
        /// </summary>
        private static readonly HashSet<string> ownedSkus = new HashSet<string>();

        /// <summary>
        /// The store only works for what a test has paid for: while nothing is paid or owned,
        /// billing is not supported.
        /// </summary>
        private static bool BillingAvailable
        {
            get { return paidSkus.Count > 0 || ownedSkus.Count > 0; }
        }

        public static void enableLogging(bool shouldEnable)
        {
            logging = shouldEnable;
        }

        /// <summary>
        /// Opens a new connection to an empty store: nothing is paid for or owned, so billing is
        /// not supported. A test marks a purchase as paid after this.
        /// </summary>
        public static void init(string publicKey)
        {
            Log("init");
            paidSkus.Clear();
            ownedSkus.Clear();
            GoogleIABManager.BillingNotSupported(NotSupported);
        }

        /// <summary>
        /// Answers with the owned purchases among skus and the details of every sku asked for.
        /// </summary>
        public static void queryInventory(string[] skus)
        {
            Log("queryInventory " + string.Join(", ", skus));
            if (!BillingAvailable)
            {
                GoogleIABManager.QueryInventoryFailed(NotSupported);
                return;
            }

            var purchases = new List<GooglePurchase>();
            var skuInfos = new List<GoogleSkuInfo>();
            foreach (string sku in skus)
            {
                skuInfos.Add(new GoogleSkuInfo(sku));
                if (ownedSkus.Contains(sku))
                    purchases.Add(new GooglePurchase(sku, GooglePurchase.GooglePurchaseState.Purchased));
            }
            GoogleIABManager.QueryInventorySucceeded(purchases, skuInfos);
        }

        /// <summary>
        /// Succeeds only for a sku a test has marked as paid, which it then owns; anything else
        /// fails with BILLING_UNAVAILABLE. The game passes empty strings for the last two.
        /// </summary>
        public static void purchaseProduct(string sku, string developerPayload, string oldSku)
        {
            Log("purchaseProduct " + sku);
            if (paidSkus.Remove(sku))
            {
                ownedSkus.Add(sku);
                GoogleIABManager.PurchaseSucceeded(new GooglePurchase(sku, GooglePurchase.GooglePurchaseState.Purchased));
                return;
            }
            GoogleIABManager.PurchaseFailed(NotSupported, BillingUnavailable);
        }

        public static void consumeProduct(string sku)
        {
            Log("consumeProduct " + sku);
            if (!BillingAvailable)
            {
                GoogleIABManager.ConsumePurchaseFailed(NotSupported);
                return;
            }
            if (ownedSkus.Remove(sku))
            {
                GoogleIABManager.ConsumePurchaseSucceeded(new GooglePurchase(sku, GooglePurchase.GooglePurchaseState.Purchased));
                return;
            }
            GoogleIABManager.ConsumePurchaseFailed(NotOwned);
        }

        /// <summary>
        /// TEST ONLY: nothing in the game or the player may call this. Marks sku as paid for its
        /// next purchaseProduct and, since a paid purchase needs a working store, reports billing as
        /// supported to the listeners (GoogleMicrotransactions then counts itself initialized).
        /// </summary>
        public static void TestMarkNextPurchasePaid(string sku)
        {
            paidSkus.Add(sku);
            GoogleIABManager.BillingSupported();
        }

        private static void Log(string message)
        {
            if (logging)
                Debug.Log("GoogleIAB: " + message);
        }
    }
}

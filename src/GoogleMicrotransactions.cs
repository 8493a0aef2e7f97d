/*
 * Wraps a Google Play billing plugin behind the Microtransactions base class, turning the plugin's
 * global events into per-request callbacks. Initialize subscribes the handlers and starts the
 * plugin. The billing-supported event sets the initialized flag, which every public request checks
 * first. Product data, buy and restore requests all go through an inventory query, and their
 * callbacks wait in fields or dictionaries keyed by product id until an event handler answers and
 * drops them. Consume requests use their own dictionary and the plugin's consume events.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class GoogleMicrotransactions : Microtransactions
{
    /// <summary>
    /// Passed to the plugin's init call at the end of Initialize, so it must be set before
    /// Initialize runs.
    /// </summary>
    public string publicKey;

    /// <summary>
    /// Becomes true only when the plugin raises its billing-supported event; until then each public
    /// request fails at once with an error.
    /// </summary>
    bool initialized = false;

    /// <summary>
    /// Pending buy callbacks keyed by product id; a second buy for the same id replaces the earlier
    /// callback, which is then never called.
    /// </summary>
    Dictionary<string, Action<Microtransactions.BuyProductResult>> buyResults = new Dictionary<string, Action<Microtransactions.BuyProductResult>>();
    /// <summary>
    /// Pending consume callbacks keyed by product id, answered and removed by the consume event
    /// handlers.
    /// </summary>
    Dictionary<string, Action<Microtransactions.BuyProductResult>> consumeResults = new Dictionary<string, Action<Microtransactions.BuyProductResult>>();
    /// <summary>
    /// Holds only one pending product-data request; a later request overwrites it.
    /// </summary>
    Action<ProductDataResult> requestProductResult;
    Action<RestoredProductHandler> restoredProductHandler;
    Action<RestoreResult> restoreResult;

    public override void Initialize()
    {
        base.Initialize();

        // Reset so that requests fail until the plugin reports billing support again after this
        // init.
        initialized = false;

        Prime31.GoogleIAB.enableLogging(true);

        Prime31.GoogleIABManager.billingSupportedEvent += OnBillingSupported;
        Prime31.GoogleIABManager.billingNotSupportedEvent += OnBillingNotSupported;

        Prime31.GoogleIABManager.queryInventoryFailedEvent += OnQueryInventoryFailed;
        Prime31.GoogleIABManager.queryInventorySucceededEvent += OnQueryInventorySucceeded;

        // Both handler pairs listen to the same inventory events, so every query result reaches
        // the product/buy handlers and the restore handlers; each pair acts only on its own
        // pending state.
        Prime31.GoogleIABManager.queryInventoryFailedEvent += OnRestoreInventoryFailed;
        Prime31.GoogleIABManager.queryInventorySucceededEvent += OnRestoreInventorySucceeded;

        Prime31.GoogleIABManager.purchaseSucceededEvent += OnPurchaseSucceeded;
        Prime31.GoogleIABManager.purchaseFailedEvent += OnPurchaseFailed;

        Prime31.GoogleIABManager.consumePurchaseSucceededEvent += OnConsumePurchaseSucceeded;
        Prime31.GoogleIABManager.consumePurchaseFailedEvent += OnConsumePurchaseFailed;

        // Called after all subscriptions so no plugin event can arrive before its handler is
        // attached.
        Prime31.GoogleIAB.init(publicKey);
    }

    void OnBillingSupported()
    {
        initialized = true;
    }

    void OnBillingNotSupported(string error)
    {
        initialized = false;
    }

    public override void RequestProductData(string[] productNames, Action<ProductDataResult> result)
    {
        if (!initialized)
        {
            result(new ProductDataResult(false, "Plugin not initialized"));
            return;
        }

        requestProductResult = result;
        var productIds = GetProductIds(productNames);
        Prime31.GoogleIAB.queryInventory(productIds);
    }

    void OnQueryInventorySucceeded(List<Prime31.GooglePurchase> purchases, List<Prime31.GoogleSkuInfo> products)
    {
        if (requestProductResult != null)
        {
            var productList = new List<ProductData>(products.Count);
            foreach (var product in products)
                productList.Add(new GoogleProductData(product));
            requestProductResult(new ProductDataResult(true, null, productList));
        }
        // Cleared even when no request was pending, so one query answers at most one product-data
        // request.
        requestProductResult = null;

        var purchasedIds = new List<string>();
        foreach (var purchase in purchases)
        {
            if (purchase.purchaseState == Prime31.GooglePurchase.GooglePurchaseState.Purchased)
                purchasedIds.Add(purchase.productId);
        }

        // Iterates over a copy of the keys because entries are removed inside the loop, which
        // would break enumeration of the live collection. Each id pending at the start is passed
        // to the plugin's purchase call, including ids just answered as already owned.
        foreach (var productId in new List<string>(buyResults.Keys))
        {
            if (purchasedIds.Contains(productId))
            {
                buyResults[productId](new BuyProductResult(true, null));
                buyResults.Remove(productId);
            }
            Prime31.GoogleIAB.purchaseProduct(productId, "", "");
        }
    }

    /// <summary>
    /// A failed query fails the pending product-data request and every pending buy, since the error
    /// is not tied to one product id.
    /// </summary>
    void OnQueryInventoryFailed(string error)
    {
        if (requestProductResult != null)
        {
            requestProductResult(new ProductDataResult(false, error));
            requestProductResult = null;
        }

        foreach (var result in buyResults.Values)
        {
            result(new BuyProductResult(false, error));
        }
        buyResults.Clear();
    }

    /// <summary>
    /// With autoConsume, the buy goes through the two-argument overload and a successful buy is
    /// then consumed, so the caller receives the consume outcome rather than the buy outcome.
    /// </summary>
    public override void BuyProduct(string productName, bool autoConsume, Action<BuyProductResult> result)
    {
        if (!autoConsume)
        {
            BuyProduct(productName, result);
            return;
        }

        if (result == null) return;

        if (!initialized)
        {
            result(new BuyProductResult(false, "Not initialized"));
            return;
        }

        // For example, a successful buy of "coins" calls ConsumeProduct("coins", result), and the
        // plugin's consume event settles the caller; a failed buy passes its error straight to the
        // caller.
        BuyProduct(productName, innerResult =>
        {
            if (innerResult.success)
            {
                ConsumeProduct(productName, result);
            }
            else
            {
                result(new BuyProductResult(false, innerResult.error));
            }
        });
    }

    public override void BuyProduct(string productName, Action<BuyProductResult> result)
    {
        if (result == null) return;

        if (!initialized)
        {
            result(new BuyProductResult(false, "Not initialized"));
            return;
        }

        // No purchase starts here: the callback is stored and an inventory query for this one id
        // is sent, and OnQueryInventorySucceeded then reports ownership or starts the purchase.
        buyResults[GetProductId(productName)] = result;

        Prime31.GoogleIAB.queryInventory(new string[] { GetProductId(productName) });
    }

    void OnPurchaseSucceeded(Prime31.GooglePurchase purchase)
    {
        Action<BuyProductResult> result;

        // A matching id succeeds unless the purchase state is Canceled; with no match, every
        // pending buy fails and the dictionary is cleared.
        if (buyResults.TryGetValue(purchase.productId, out result))
        {
            if (purchase.purchaseState != Prime31.GooglePurchase.GooglePurchaseState.Canceled)
            {
                result(new BuyProductResult(true, null));
            }
            else
            {
                result(new BuyProductResult(false, purchase.purchaseState.ToString()));
            }
            buyResults.Remove(purchase.productId);
        }
        else
        {
            foreach (var r in buyResults.Values)
            {
                r(new BuyProductResult(false, "No matching purchase"));
            }
            buyResults.Clear();
        }
    }

    /// <summary>
    /// The failure carries no product id, so all pending buys fail together.
    /// </summary>
    void OnPurchaseFailed(string error, int errorCode)
    {
        foreach (var result in buyResults.Values)
        {
            result(new BuyProductResult(false, error));
        }
        buyResults.Clear();
    }

    public override void ConsumeProduct(string productName, Action<BuyProductResult> result)
    {
        if (!initialized)
        {
            result?.Invoke(new BuyProductResult(false, "Plugin not initialized"));

            return;
        }

        // Without a callback nothing is sent to the plugin, so the product is not consumed.
        if (result != null)
        {
            consumeResults[GetProductId(productName)] = result;

            Prime31.GoogleIAB.consumeProduct(GetProductId(productName));
        }
    }

    void OnConsumePurchaseSucceeded(Prime31.GooglePurchase purchase)
    {
        Action<BuyProductResult> result;

        if (consumeResults.TryGetValue(purchase.productId, out result))
        {
            if (purchase.purchaseState != Prime31.GooglePurchase.GooglePurchaseState.Canceled)
            {
                result(new BuyProductResult(true, null));
            }
            else
            {
                result(new BuyProductResult(false, purchase.purchaseState.ToString()));
            }
            consumeResults.Remove(purchase.productId);
        }
    }

    /// <summary>
    /// As with buys, a failed consume fails every pending consume callback.
    /// </summary>
    void OnConsumePurchaseFailed(string error)
    {
        foreach (var result in consumeResults.Values)
        {
            result(new BuyProductResult(false, error));
        }
        consumeResults.Clear();
    }

    public override void RestorePurchases(Action<RestoreResult> result, Action<RestoredProductHandler> productHandler)
    {
        if (!initialized)
        {
            if (result != null)
            {
                result(new RestoreResult(false, "Not initialized"));
            }

            return;
        }

        restoreResult = result;
        restoredProductHandler = productHandler;
        // Copies the values of productNameToId into the array passed to the inventory query.
        string[] productNames = new string[productNameToId.Values.Count];
        int index = 0;
        foreach (var name in productNameToId.Values)
        {
            productNames[index] = name;
            index++;
        }

        Prime31.GoogleIAB.queryInventory(productNames);
    }

    void OnRestoreInventorySucceeded(List<Prime31.GooglePurchase> purchases, List<Prime31.GoogleSkuInfo> products)
    {
        // Returns unless both restore callbacks are set, so queries started by RequestProductData
        // or BuyProduct are ignored here.
        if (restoreResult == null || restoredProductHandler == null) return;

        var restoredProductNames = new List<string>();
        foreach (var purchase in purchases)
        {
            if (purchase.purchaseState == Prime31.GooglePurchase.GooglePurchaseState.Purchased)
                restoredProductNames.Add(GetProductName(purchase.productId));
        }
        // The result callback runs before the handler gets the list of names whose state is
        // Purchased, and both fields are cleared afterwards.
        restoreResult(new RestoreResult(true, null));
        restoredProductHandler(new RestoredProductHandler(restoredProductNames));

        restoreResult = null;
        restoredProductHandler = null;
    }

    void OnRestoreInventoryFailed(string error)
    {
        if (restoreResult != null)
        {
            restoreResult(new RestoreResult(false, error));
        }
        restoreResult = null;
    }
}

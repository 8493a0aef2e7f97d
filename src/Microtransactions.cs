using System;
using System.Collections.Generic;

/// <summary>
/// Store-neutral purchases. Products are registered by in-game name (the eIAP name) with their
/// store id; a subclass talks to one store and answers every request through its callback.
/// </summary>
public abstract class Microtransactions
{
    public class BuyProductResult
    {
        public bool success;
        public string error;

        public BuyProductResult(bool success, string error)
        {
            this.success = success;
            this.error = error;
        }
    }

    public class ProductDataResult
    {
        public bool success;
        public string error;
        public List<ProductData> products;

        public ProductDataResult(bool success, string error, List<ProductData> products = null)
        {
            this.success = success;
            this.error = error;
            this.products = products;
        }
    }

    public class RestoreResult
    {
        public bool success;
        public string error;

        public RestoreResult(bool success, string error)
        {
            this.success = success;
            this.error = error;
        }
    }

    /// <summary>
    /// In-game names of the products the store reports as owned.
    /// </summary>
    public class RestoredProductHandler
    {
        public List<string> restoredProductNames;

        public RestoredProductHandler(List<string> restoredProductNames)
        {
            this.restoredProductNames = restoredProductNames;
        }
    }

    /// <summary>
    /// A store's listing of one product.
    /// </summary>
    public class ProductData
    {
        public string productId;
    }

    /// <summary>
    /// In-game product name to store id.
    /// </summary>
    protected Dictionary<string, string> productNameToId = new Dictionary<string, string>();

    public void AddProduct(string name, string storeId)
    {
        productNameToId[name] = storeId;
    }

    /// <summary>
    /// Store id of a registered name. A store id passed in (as the progress reset does) comes back
    /// unchanged.
    /// </summary>
    protected string GetProductId(string name)
    {
        string id;
        if (productNameToId.TryGetValue(name, out id))
            return id;
        return name;
    }

    protected string[] GetProductIds(string[] names)
    {
        string[] ids = new string[names.Length];
        for (int i = 0; i < names.Length; i++)
        {
            ids[i] = GetProductId(names[i]);
        }
        return ids;
    }

    /// <summary>
    /// In-game name registered for a store id, or null when none is.
    /// </summary>
    protected string GetProductName(string id)
    {
        foreach (KeyValuePair<string, string> pair in productNameToId)
        {
            if (pair.Value == id)
                return pair.Key;
        }
        return null;
    }

    /// <summary>
    /// Starts the store connection; the setup calls it once, after the products are registered.
    /// </summary>
    public virtual void Initialize()
    {
        Logger.Log("Microtransactions: " + GetType().Name + " initializing with " + productNameToId.Count + " products");
    }

    public abstract void RequestProductData(string[] productNames, Action<ProductDataResult> result);

    public abstract void BuyProduct(string productName, bool autoConsume, Action<BuyProductResult> result);

    public abstract void BuyProduct(string productName, Action<BuyProductResult> result);

    public abstract void ConsumeProduct(string productName, Action<BuyProductResult> result = null);

    public abstract void RestorePurchases(Action<RestoreResult> result, Action<RestoredProductHandler> productHandler);
}

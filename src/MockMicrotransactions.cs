using System;

/// <summary>
/// Store for editor runs, where no billing exists: every request fails at once through its
/// callback with the same error, so the callers' failure paths run and nothing is ever granted.
/// </summary>
public class MockMicrotransactions : Microtransactions
{
    private const string NoStore = "Purchases are not available in the editor";

    public override void RequestProductData(string[] productNames, Action<ProductDataResult> result)
    {
        result(new ProductDataResult(false, NoStore));
    }

    public override void BuyProduct(string productName, bool autoConsume, Action<BuyProductResult> result)
    {
        BuyProduct(productName, result);
    }

    public override void BuyProduct(string productName, Action<BuyProductResult> result)
    {
        if (result != null)
            result(new BuyProductResult(false, NoStore));
    }

    public override void ConsumeProduct(string productName, Action<BuyProductResult> result = null)
    {
        if (result != null)
            result(new BuyProductResult(false, NoStore));
    }

    /// <summary>
    /// Nothing is owned, so the product handler is never called.
    /// </summary>
    public override void RestorePurchases(Action<RestoreResult> result, Action<RestoredProductHandler> productHandler)
    {
        if (result != null)
            result(new RestoreResult(false, NoStore));
    }
}

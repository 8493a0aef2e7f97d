/// <summary>
/// A Google Play listing, built from the billing plugin's sku details.
/// </summary>
public class GoogleProductData : Microtransactions.ProductData
{
    public GoogleProductData(Prime31.GoogleSkuInfo skuInfo)
    {
        productId = skuInfo.productId;
    }
}

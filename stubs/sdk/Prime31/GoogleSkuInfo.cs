// Stand-in for the Prime31 Google In-App Billing plugin: the store's details of one sku.
namespace Prime31
{
    public class GoogleSkuInfo
    {
        public string productId;

        public GoogleSkuInfo(string productId)
        {
            this.productId = productId;
        }
    }
}

// Stand-in for the Prime31 Google In-App Billing plugin: a purchase as the store reports it.
namespace Prime31
{
    public class GooglePurchase
    {
        public enum GooglePurchaseState
        {
            Purchased,
            Canceled
        }

        public string productId;
        public GooglePurchaseState purchaseState;

        public GooglePurchase(string productId, GooglePurchaseState purchaseState)
        {
            this.productId = productId;
            this.purchaseState = purchaseState;
        }
    }
}

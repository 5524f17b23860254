// Stand-in for Google Play billing (the Play Billing Library's BillingClient): no store can be had
// here, so every purchase is answered as not paid. Only a test's own call of
// Device.AnswerPurchasesPaid makes it answer paid.
using System.Collections.Generic;
using Android.App;
using Android.Content;
using StandIn;

namespace Android.BillingClient.Api
{
    public enum BillingResponseCode
    {
        Ok = 0,
        UserCancelled = 1,
        BillingUnavailable = 3
    }

    public interface IPurchasesUpdatedListener
    {
        void OnPurchasesUpdated(BillingResult result, IList<Purchase> purchases);
    }

    public class BillingResult : Java.Lang.Object
    {
        public BillingResponseCode ResponseCode { get; internal set; }
    }

    public class Purchase : Java.Lang.Object
    {
        public IList<string> Products { get; internal set; }
    }

    public class BillingClient : Java.Lang.Object
    {
        private IPurchasesUpdatedListener _listener;

        public static Builder NewBuilder(Context context) => new Builder();

        // The purchase's outcome reaches the listener later, on the UI thread, as on Android.
        public BillingResult LaunchBillingFlow(Activity activity, string productId)
        {
            bool paid = Device.Current.PurchasesPaid;
            var result = new BillingResult { ResponseCode = paid ? BillingResponseCode.Ok : BillingResponseCode.BillingUnavailable };
            var purchases = paid ? new List<Purchase> { new Purchase { Products = new List<string> { productId } } } : null;
            Device.Current.Post(() => _listener.OnPurchasesUpdated(result, purchases));
            return new BillingResult { ResponseCode = BillingResponseCode.Ok };
        }

        public class Builder
        {
            private readonly BillingClient _client = new BillingClient();

            public Builder SetListener(IPurchasesUpdatedListener listener)
            {
                _client._listener = listener;
                return this;
            }

            public BillingClient Build() => _client;
        }
    }
}

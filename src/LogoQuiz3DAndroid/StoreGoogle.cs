/*
 * Store screen for the full version and coin packs. Each buy button plays a click and starts a
 * billing flow. The outcome arrives later in OnPurchasesUpdated, which sets the full-version flag
 * or adds coins. It then saves the player, flushes Storage and shows the new coin count.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Android.App;
using Android.BillingClient.Api;
using Android.OS;
using Android.Views;
using Android.Widget;
using ExtensionMethods;

namespace LogoQuiz3DAndroid
{
    /// <summary>
    /// Sells the full version and coins through Google Play billing.
    /// </summary>
    [Activity(Label = "Store")]
    public class StoreGoogle : SuperActivity, IPurchasesUpdatedListener
    {
        public const string FullVersionProduct = "full_version";
        public const string CoinsProduct = "coins_500";
        public const int CoinsInPack = 500;

        private BillingClient _billingClient;
        private TextView _coins;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            RequestWindowFeature(WindowFeatures.NoTitle);
            SetContentView(Resource.Layout.store);

            _coins = FindViewById<TextView>(Resource.Id.txtStoreCoins);
            // This activity is the listener, so each purchase result comes back to
            // OnPurchasesUpdated.
            _billingClient = BillingClient.NewBuilder(this).SetListener(this).Build();

            FindViewById<Button>(Resource.Id.btnBuyFullVersion).Click += delegate { Buy(FullVersionProduct); };
            FindViewById<Button>(Resource.Id.btnBuyCoins).Click += delegate { Buy(CoinsProduct); };
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Refreshed on each return to the screen, since other screens can change the coin
            // count.
            _coins.Text = PlayerHandler.Instance.Coins.ToString(CultureInfo.InvariantCulture);
        }

        public void OnPurchasesUpdated(BillingResult result, IList<Purchase> purchases)
        {
            // A cancelled or failed purchase, or one with no list, shows purchaseFailed and
            // changes nothing.
            if (result.ResponseCode != BillingResponseCode.Ok || purchases == null)
            {
                MessageBox.ShowMessageBox(this, GetString(Resource.String.store), GetString(Resource.String.purchaseFailed), this.IsXLargeScreen());
                return;
            }

            // Every coins product listed adds a pack: two coins purchases in one update add 1000.
            foreach (var product in purchases.SelectMany(p => p.Products))
            {
                if (product == FullVersionProduct)
                {
                    Config.IsFullVersion = true;
                }
                else if (product == CoinsProduct)
                {
                    PlayerHandler.Instance.Coins += CoinsInPack;
                }
            }

            PlayerHandler.Instance.Save();
            // Flushes at once, without waiting for OnPause, so that what was paid for is on disk.
            Storage.Flush();
            _coins.Text = PlayerHandler.Instance.Coins.ToString(CultureInfo.InvariantCulture);
            MessageBox.ShowMessageBox(this, GetString(Resource.String.store), GetString(Resource.String.purchaseDone), this.IsXLargeScreen());
        }

        private void Buy(string product)
        {
            SoundHandler.Play(SoundHandler.Sounds.Click);
            _billingClient.LaunchBillingFlow(this, product);
        }
    }
}

/*
 * Checks and buys in-app products through the Plugin.InAppBilling CrossInAppBilling singleton.
 * Each method connects, does its work and disconnects in a finally block, so the billing
 * connection is closed whether the work succeeds or throws. BuyProduct sends start, success and
 * failure events to App Center Analytics. It calls purchasedHandler after acknowledging the
 * purchase and notPurchasedHandler on each failure path.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Plugin.InAppBilling;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Obnelio.ToadsWorld.Services
{
    public class StoreService
    {
		public async Task<bool> IsProductPurchased(string productId)
        {
			var billing = CrossInAppBilling.Current;
			try
			{
				var connected = await billing.ConnectAsync(true);

				if(!connected)
				{
					// When billing can't connect, this returns true, so callers treat the product
					// as owned while the store is unreachable.
					return true;
				}

				var purchases = await billing.GetPurchasesAsync(ItemType.InAppPurchase);

				// Matches by product id among the store's in-app purchases; an empty list yields
				// false.
				return purchases.Any(x => x.ProductId == productId);
			}
			finally
			{
				await billing.DisconnectAsync();
			}
        }

		public async Task BuyProduct(string productId, Action purchasedHandler, Action notPurchasedHandler)
		{
			Microsoft.AppCenter.Analytics.Analytics.TrackEvent("BuyProductStart", new Dictionary<string, string> { { "ProductId", productId } });

			var billing = CrossInAppBilling.Current;

			try
			{
				var connected = await billing.ConnectAsync(true);

				if(!connected)
				{
					Microsoft.AppCenter.Analytics.Analytics.TrackEvent("BuyProductFailure", new Dictionary<string, string>
					{
						{ "ProductId", productId },
						{ "Reason", "NotConnected" }
					});

					notPurchasedHandler();
					return;
				}

				var purchase = await billing.PurchaseAsync(productId, ItemType.InAppPurchase);

				// Acknowledges right after buying, because Google Play refunds in-app purchases
				// that stay unacknowledged.
				await billing.AcknowledgePurchaseAsync(purchase.PurchaseToken);

				Microsoft.AppCenter.Analytics.Analytics.TrackEvent("BuyProductSuccess", new Dictionary<string, string> { { "ProductId", productId } });

				purchasedHandler();
			}
			catch(InAppBillingPurchaseException ibppex)
			{
				// Failures reported by the store, such as a cancelled purchase, are logged with
				// the PurchaseError as the reason.
				Microsoft.AppCenter.Analytics.Analytics.TrackEvent("BuyProductFailure", new Dictionary<string, string>
				{
					{ "ProductId", productId },
					{ "Reason", ibppex.PurchaseError.ToString() }
				});

				notPurchasedHandler();
			}
			catch(Exception ex)
			{
				// Any other exception, including one thrown by purchasedHandler itself, is sent to
				// Crashes and also ends in notPurchasedHandler.
				Microsoft.AppCenter.Crashes.Crashes.TrackError(ex, new Dictionary<string, string> { { "ProductId", productId } });

				Microsoft.AppCenter.Analytics.Analytics.TrackEvent("BuyProductFailure", new Dictionary<string, string>
				{
					{ "ProductId", productId },
					{ "Reason", "Exception" }
				});

				notPurchasedHandler();
			}
			finally
			{
				await billing.DisconnectAsync();
			}
		}
    }
}

/*
 * Connection sends every product id to the billing store and, when the products arrive, writes
 * price and currency into the matching data before raising OnProductListReceived. Purchases and
 * restores both end in Purchased, which looks up the id, marks the product through its data and
 * raises OnPurchaseSuccesses. Both services are injected, so Zenject must build the instance
 * before any call.
 */
using System;
using System.Globalization;
using Zenject;

namespace Store
{
    /// <summary>
    /// The store wrapper over the billing store (StandInBillingStore in stubs/Billing). One instance serves
    /// IInAppManager too.
    /// </summary>
    public class InAppController : IInAppManager
    {
        [Inject] private readonly IDebugService _debugService;
        [Inject] private readonly InAppDictionary _inAppDictionary;

        /// <summary>
        /// Empty delegates let both events be raised without a null check.
        /// </summary>
        public event Action<InAppProduct> OnPurchaseSuccesses = delegate { };
        public event Action OnProductListReceived = delegate { };

        public void Connection()
        {
            StandInBillingStore.Connect(ServicesIds.GooglePlayRSAToken, _inAppDictionary.GetProductIdArray(), products =>
            {
                foreach (var product in products)
                {
                    var data = _inAppDictionary.GetDataByInAppId(product.Id);
                    // Ids from the store that the dictionary doesn't know are skipped.
                    if (data == null)
                        continue;
                    // Current culture, as InAppPurchaseSubscribeButton parses it.
                    data.FormattedPrice = product.Price.ToString(CultureInfo.CurrentCulture);
                    data.Currency = product.Currency;
                    _debugService.Log("DEBUG_INAPP", data.InAppId + ": " + data.FormattedPrice + " " + data.Currency);
                }

                // Raised once after the whole list, even when no product matched.
                OnProductListReceived();
            });
        }

        public void PurchaseProduct(InAppProduct inApp)
        {
            // Failures are only logged; no event is raised for them.
            StandInBillingStore.Purchase(_inAppDictionary.GetObject(inApp).InAppId, Purchased,
                (inAppId, reason) => _debugService.Log("DEBUG_INAPP", "Purchase failed: " + inAppId + " " + reason));
        }

        public void RestorePurchases()
        {
            // Every restored id goes through Purchased just as a new purchase does, so purchase
            // callbacks and OnPurchaseSuccesses run again for restored products.
            StandInBillingStore.Restore(inAppIds => Array.ForEach(inAppIds, Purchased));
        }

        private void Purchased(string inAppId)
        {
            var data = _inAppDictionary.GetDataByInAppId(inAppId);
            if (data == null)
                return;

            _debugService.Log("DEBUG_INAPP", "Purchased: " + inAppId);
            data.OnPurchased();
            OnPurchaseSuccesses(data.InApp);
        }
    }
}

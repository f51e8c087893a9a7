/*
 * Product data for a one-time purchase that records in PlayerPrefs whether it was bought, under
 * "InApp." plus its store id plus ".IsPurchased".
 */
using System;

namespace Store
{
    public class NonConcumableProductData : AbstractProductData
    {
        public NonConcumableProductData(InAppProduct inApp, string inAppId, bool isActive, string price, string currency,
            Action onPurchased) : base(inApp, inAppId, isActive, price, currency, InAppProductType.NonConsumable, onPurchased)
        {
            IsPurchased = new SerializedPrefsBool("InApp." + inAppId + ".IsPurchased", false);
        }

        public SerializedPrefsBool IsPurchased { get; }

        public override void OnPurchased()
        {
            // The flag is saved before the callback runs, so the callback already sees the product
            // as bought.
            IsPurchased.Value = true;
            base.OnPurchased();
        }
    }
}

/*
 * Holds one store product: its enum id, its store id, an active flag, its type, and a price and
 * currency that InAppController overwrites once the store answers. A purchase runs the optional
 * callback.
 */
using System;

namespace Store
{
    public abstract class AbstractProductData
    {
        /// <summary>
        /// This may be null; OnPurchased then does nothing.
        /// </summary>
        private readonly Action _onPurchased;

        protected AbstractProductData(InAppProduct inApp, string inAppId, bool isActive, string price, string currency,
            InAppProductType productType, Action onPurchased)
        {
            InApp = inApp;
            InAppId = inAppId;
            IsActive = isActive;
            FormattedPrice = price;
            Currency = currency;
            ProductType = productType;
            _onPurchased = onPurchased;
        }

        public InAppProduct InApp { get; }
        public string InAppId { get; }
        public bool IsActive { get; }
        public InAppProductType ProductType { get; }

        /// <summary>
        /// The bare number, without the currency, so InAppPurchaseSubscribeButton can parse it.
        /// </summary>
        public string FormattedPrice { get; set; }
        public string Currency { get; set; }

        /// <summary>
        /// Subclasses that override this must call the base method, or the callback given to the
        /// constructor never runs.
        /// </summary>
        public virtual void OnPurchased()
        {
            if (_onPurchased != null)
                _onPurchased();
        }
    }
}

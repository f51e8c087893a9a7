/*
 * Adds a per-day price label to a subscription button, counting 30 days per month.
 */
using UnityEngine;
using Zenject;
using Localization;

namespace Store
{
    public class InAppPurchaseSubscribeButton : InAppPurchaseProductButton
    {
        [Inject] private readonly ILocalizationController _localizationController;
        [SerializeField] private int _monthCount;
        [SerializeField] private tk2dTextMesh _pricePerDayLabel;

        protected override void PriceRefresh()
        {
            base.PriceRefresh();
            // Example: a price text of "299" with _monthCount 1 gives 299 / 1 / 30 = 9.9666, shown
            // as "9.97".
            float price = float.Parse(_productData.FormattedPrice);
            _pricePerDayLabel.text = string.Format(_localizationController.GetText("Store.Subscribe.Desc"),
                _localizationController.GetText("Store.Subscribe.Desc.Currency"),
                (price / _monthCount / 30).ToString("#0.00"));
        }
    }
}

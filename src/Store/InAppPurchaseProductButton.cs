/*
 * Purchase button for one in-app product: it shows the product's price on its text meshes and buys
 * the product when pressed. Product data is looked up in Start, and the price is refreshed then,
 * whenever the store sends its product list, and after a purchase of this same product.
 * Subscriptions follow enable and disable, so a hidden button does not react to store events.
 */
using System.Collections.Generic;
using Localization;
using UnityEngine;
using Zenject;

namespace Store
{
    public class InAppPurchaseProductButton : AbstractButton
    {
        [Inject] protected readonly InAppController _inAppController;
        [Inject] protected readonly InAppDictionary _inAppDictionary;
        [Inject] private readonly ILocalizationController _localizationController;

        [SerializeField] protected InAppProduct _productType;

        [SerializeField] private List<TMPro.TextMeshPro> _priceTextMeshes = new List<TMPro.TextMeshPro>();

        protected AbstractProductData _productData;

        protected override void OnEnable()
        {
            base.OnEnable();
            _inAppController.OnProductListReceived += PriceRefresh;
            _inAppController.OnPurchaseSuccesses += PurchaseComplete;
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            _inAppController.OnProductListReceived -= PriceRefresh;
            _inAppController.OnPurchaseSuccesses -= PurchaseComplete;
        }

        private void Start()
        {
            _productData = _inAppDictionary.GetObject(_productType);
            PriceRefresh();
        }

        private void PurchaseComplete(InAppProduct productType)
        {
            // Purchases of other products are ignored.
            if (productType == _productType)
            {
                PriceRefresh();
            }
        }

        protected virtual void PriceRefresh()
        {
            // With no price meshes assigned the method returns at once, so even a bought product
            // keeps its collider enabled.
            if (_priceTextMeshes.IsNullOrEmpty()) return;
            switch (_productData.ProductType)
            {
                case InAppProductType.Consumable:
                    SetPriceText(_productData.FormattedPrice);
                    break;

                case InAppProductType.NonConsumable:
                    // A bought non-consumable disables the collider so it cannot be pressed again,
                    // and it shows the localized bought text in place of a price.
                    if ((_productData as NonConcumableProductData).IsPurchased.Value)
                    {
                        Collider.enabled = false;
                        SetPriceText(_localizationController.GetText("Common.Bought"));
                    }
                    else
                    {
                        SetPriceText(_productData.FormattedPrice);
                    }

                    break;

                default:
                    SetPriceText(_productData.FormattedPrice);
                    break;
            }
        }

        private void SetPriceText(string formattedPrice)
        {
            _priceTextMeshes.ForEach(a => a.text = formattedPrice);
        }

        protected override void ButtonAction()
        {
            _inAppController.PurchaseProduct(_productType);
        }
    }
}

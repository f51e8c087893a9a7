/*
 * Basket drop target that accepts whatever the CollectProductController's Compare accepts. On
 * taking a product it reports it to the controller, sends it along the basket waypoints and then
 * hides it. _isBusy is never set here, so this target always counts as free.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

namespace Common.CollectProduct
{
    public class CollectProductTarget : AbstractDragAndDropTarget<ProductID>
    {

        [SerializeField]
        protected CollectProductController _collectProductController;

        [SerializeField]
        private List<Transform> _wpBasket;

        protected bool _isBusy;

        public bool IsBusy
        {
            get
            {
                return _isBusy;
            }
        }

        public override bool Compare(ProductID id)
        {
            return _collectProductController.Compare(id);
        }

        public virtual void TakeProduct(CollectProductProductController product)
        {   
            _collectProductController.ProductAddedToBasket(product.ProductId);
            // Turns the collider off so the product can't be dragged again during or after the
            // path.
            product.Collider.enabled = false;

            // The path goes through the waypoint positions in list order, over 1 second at
            // constant speed.
            product.transform.DOPath(_wpBasket.Select(a => a.position).ToArray(), 1.0f).SetEase(Ease.Linear).OnComplete(() =>
           {
               product.gameObject.SetActive(false);
           });
        }
    }
}

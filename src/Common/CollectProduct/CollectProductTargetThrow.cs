/*
 * A target that holds one product at a time: it pulls the product onto a holder point, starts the
 * "Throw" animation and passes the object to CollectProductHide. It is busy from TakeProduct until
 * the timeout that follows the pull, and during that span Compare and the ProductTarget lookup
 * pass it over.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

namespace Common.CollectProduct
{
    public class CollectProductTargetThrow : CollectProductTarget
    {
        [SerializeField]
        private CollectProductHide _collectProductHide;

        [SerializeField]
        private Animator _animator;

        [SerializeField]
        private Transform _wpProduct;

        [SerializeField]
        private float _timeOut = 2.5f;

        public override bool Compare(ProductID id)
        {
            return base.Compare(id) && !_isBusy;
        }

        public override void TakeProduct(CollectProductProductController product)
        {
            _isBusy = true;
            product.Collider.enabled = false;
            product.transform.SetParent(_wpProduct);

            // Moves x and y to zero and keeps z, over 0.5 s; afterwards the position is snapped
            // fully to zero.
            product.transform.DOLocalMove(new Vector3(0.0f, 0.0f, product.transform.localPosition.z), 0.50f).OnComplete(() =>
            {
                product.transform.localPosition = Vector3.zero;
                _animator.SetTrigger("Throw");
                _collectProductHide.Obj = product.gameObject;

                StartCoroutine(TimeOutWait(product));
            });
        }

        private IEnumerator TimeOutWait(CollectProductProductController product)
        {
            // The product is reported to the basket at once; only the busy flag waits. With the
            // default 2.5 s timeout, the target stays busy about 3 s after TakeProduct.
            _collectProductController.ProductAddedToBasket(product.ProductId);
            yield return new WaitForSeconds(_timeOut);
            _isBusy = false;
        }
    }
}

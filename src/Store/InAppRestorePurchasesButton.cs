/*
 * Restores earlier purchases through the store controller when pressed, but hides its own object
 * in Start.
 */
using UnityEngine;
using Zenject;

namespace Store
{
    public class InAppRestorePurchasesButton : AbstractButton
    {
        [Inject] protected readonly InAppController _inAppController;

        private void Start()
        {
            gameObject.SetActive(false);
        }

        protected override void ButtonAction()
        {
            _inAppController.RestorePurchases();
        }
    }
}

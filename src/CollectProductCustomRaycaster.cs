/*
 * Turns a single finger's touches into drag input for products on the collect table. Each frame,
 * Update runs MobileInput on the first touch. A new finger releases whatever was held and raycasts
 * at its point, a moving tracked finger feeds the held product through MoveProduct, and no touches
 * at all releases it. RaycastForProducts picks a product under the point, preferring the one the
 * controller expects next and otherwise the one nearest along z. It then presses that product's
 * tk2dUIItem and pushes a touch update. _pressedItem, _pressedProduct and _currentFingerID are
 * shared state that ReleaseCurrentProduct clears.
 */
#region Using Directives

using System.Linq;
using Common.CollectProduct;
using UnityEngine;
using Zenject;

#endregion

public class CollectProductCustomRaycaster : MonoBehaviour
{
    #region Inject

    [Inject]
    private readonly IDebugService _debugService;

    #endregion

    /// <summary>
    /// Layer mask with only bit 14 set, so RaycastAll sees only colliders on layer 14, the layer
    /// the controller gives every product with SetLayerRecursively.
    /// </summary>
    private int _raycastLayer = 1 << 14;
    /// <summary>
    /// -1 means no finger is tracked; since it differs from any real fingerId, the first touch
    /// always counts as a new finger.
    /// </summary>
    private int _currentFingerID = -1;

    #region Serialized Fields

    [SerializeField]
    private tk2dCamera _raycastCamera;

    [SerializeField]
    private CollectProductController _collectProductController;

    #endregion

    private tk2dUITouch _touchForPressedItem;
    private tk2dUIItem _pressedItem;
    private CollectProductProductController _pressedProduct;

    #region Mobile input

    /// <summary>
    /// Mouse version of the same flow: a press raycasts, holding the button moves the held product
    /// while its drag is in progress, and any other frame releases it.
    /// </summary>
    private void StandaloneInput()
    {
        if (Input.GetMouseButtonDown(0))
        {
            RaycastForProducts(Input.mousePosition);
        }
        else
        {
            if (Input.GetMouseButton(0))
            {
                // _pressedProduct is set together with _pressedItem, so the _pressedItem check
                // guards the DragInProgress read.
                if (_pressedItem != null && _pressedProduct.DragInProgress)
                {
                    MoveProduct(Input.mousePosition);
                }
            }
            else
            {
                ReleaseCurrentProduct();
            }
        }
    }

    private void MobileInput()
    {
        if (Input.touchCount > 0)
        {
            // Only the first touch is followed; further fingers are ignored.
            var touch = Input.touches.First();
            switch (touch.phase)
            {
                case TouchPhase.Began:
                    // A finger other than the tracked one drops the held product before its own
                    // raycast, so a product is never left pressed by a finger that is gone.
                    if (_currentFingerID != touch.fingerId)
                    {
                        ReleaseCurrentProduct();
                        _currentFingerID = touch.fingerId;
                        RaycastForProducts(touch.position);
                    }
                    else
                    {
                        // The finger id survives a release made without an active drag, so the
                        // same id can begin again and raycast without a release first.
                        RaycastForProducts(touch.position);
                    }
                    break;

                case TouchPhase.Moved:
                    if (_currentFingerID != touch.fingerId)
                    {
                        ReleaseCurrentProduct();
                        _currentFingerID = touch.fingerId;
                        RaycastForProducts(touch.position);
                    }
                    else
                    {
                        // A moving tracked finger only drags and does not raycast again, so
                        // sliding across other products never switches the held one.
                        if (_pressedItem != null && _pressedProduct.DragInProgress)
                        {
                            MoveProduct(touch.position);
                        }    
                    }
                    break;

                case TouchPhase.Stationary:
                    // Stationary only adopts a new finger; a resting tracked finger changes
                    // nothing.
                    if (_currentFingerID != touch.fingerId)
                    {
                        ReleaseCurrentProduct();
                        _currentFingerID = touch.fingerId;
                        RaycastForProducts(touch.position);
                    }
                    break;
            }
        }
        else
        {
            ReleaseCurrentProduct();
        }
    }

    #endregion

    #region Methods

    /// <summary>
    /// Casts along the camera ray out to the far clip plane and narrows the hits to tk2dUIItem,
    /// then to CollectProductProductController, releasing the held product if any stage comes up
    /// empty. The chosen product is pressed only if it is not already the held item, and the method
    /// always ends by sending a Moved touch at screenPoint.
    /// </summary>
    private void RaycastForProducts(Vector2 screenPoint)
    {
        var touchRay = _raycastCamera.ScreenCamera.ScreenPointToRay(screenPoint);
        var raycastResults = Physics.RaycastAll(touchRay, _raycastCamera.ScreenCamera.farClipPlane, _raycastLayer);
        if (raycastResults.IsNullOrEmpty())
        {
            ReleaseCurrentProduct();
            return;
        }

        var items = raycastResults.Select(obj => obj.collider.GetComponent<tk2dUIItem>()).Where(item => item != null).ToList();

        if (items.IsNullOrEmpty())
        {
            ReleaseCurrentProduct();
            return;
        }

        var products = items.Select(obj => obj.GetComponent<CollectProductProductController>()).Where(product => product != null).ToList();

        if (products.IsNullOrEmpty())
        {
            ReleaseCurrentProduct();
            return;
        }
        // Compare is true only for the head of the controller's remaining list, so the expected
        // product wins over others under the point even when it lies behind them.
        var target = products.Find(obj => _collectProductController.Compare(obj.ProductId));
        if (target == null)
        {
            // Example: with a ray origin at z -10 and products at z 0 and z 2, the distances are
            // 10 and 12, so the product at z 0 is chosen.
            var nearestProduct = products.OrderBy(obj => Mathf.Abs(touchRay.origin.z - obj.transform.position.z)).First();

            // Skipping an already held item keeps Press from being called twice during one hold.
            if (nearestProduct.uiItem != _pressedItem)
            {
                _touchForPressedItem = new tk2dUITouch(TouchPhase.Moved, 0, screenPoint, Vector2.zero, Time.deltaTime);
                // The old product is released before the references are overwritten;
                // ReleaseCurrentProduct calls Release only if its drag is in progress.
                if (_pressedProduct != nearestProduct)
                {
                    ReleaseCurrentProduct();
                }
                _pressedProduct = nearestProduct;
                _pressedItem = _pressedProduct.uiItem;
                _pressedItem.Press(_touchForPressedItem);
            }
        }
        else
        {
            if (target.uiItem != _pressedItem)
            {
                _touchForPressedItem = new tk2dUITouch(TouchPhase.Moved, 0, screenPoint, Vector2.zero, Time.deltaTime);
                if (_pressedProduct != target)
                {
                    ReleaseCurrentProduct();
                }
                _pressedProduct = target;
                _pressedItem = _pressedProduct.uiItem;
                _pressedItem.Press(_touchForPressedItem);
            }
        }
        
        // Both branches leave _pressedProduct set, either newly assigned or already holding that
        // product, so this is not null here.
        _debugService.Log("GAME", "Collect product: Product detected: " + _pressedProduct.transform.name);
        // Moved phase, finger 0 and zero delta; the update moves the product to the touch point
        // immediately after the press.
        _touchForPressedItem = new tk2dUITouch(TouchPhase.Moved, 0, screenPoint, Vector2.zero, Time.deltaTime);
        _pressedProduct.uiItem.UpdateTouch(_touchForPressedItem);
        _pressedProduct.UpdateBtnPosition();
    }

    /// <summary>
    /// Returns when nothing is held; otherwise sends a Moved touch at screenPos and has the product
    /// refresh its button position.
    /// </summary>
    private void MoveProduct(Vector2 screenPos)
    {
        if (_pressedProduct == null)
        {
            return;
        }

        _touchForPressedItem = new tk2dUITouch(TouchPhase.Moved, 0, screenPos, Vector2.zero, Time.deltaTime);
        _pressedProduct.uiItem.UpdateTouch(_touchForPressedItem);
        _pressedProduct.UpdateBtnPosition();
    }

    private void ReleaseCurrentProduct()
    {
        // With nothing held or no drag in progress, the references are cleared without calling
        // Release and the finger id is kept.
        if (_pressedProduct == null || !_pressedProduct.DragInProgress)
        {
            _pressedItem = null;
            _pressedProduct = null;
            return;
        }

        // After a real drag the finger id is reset, so the next touch is treated as a new finger.
        _currentFingerID = -1;
        _pressedItem.Release();
        _pressedItem = null;
        _pressedProduct = null;
    }

    #endregion

    #region MonoBehaviour

    // Use this for initialization
    void Start()
    {
        // Gives the touch field a default value before any input arrives.
        _touchForPressedItem = new tk2dUITouch();
    }

    // Update is called once per frame
    void Update()
    {
        MobileInput();
    }

    #endregion
}

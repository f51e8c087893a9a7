/// <summary>
/// Availability record for one product: it is available when it is available by default or once
/// UnlockProduct has set its stored opened flag, and the open cycle number orders locked products
/// for unlocking.
/// </summary>
public class ProductConfig
{
    private ProductID _productId;

    private SerializedPrefsBool _isOpened;

    private bool _isAvailavle;

    private int _openCycleNumber;

    /// <summary>
    /// openCycleNumber stays -1 for products that are available by default, since
    /// GetProductForUnlock only looks at unavailable ones.
    /// </summary>
    public ProductConfig(ProductID productID, bool isAvailableByDefault, int openCycleNumber = -1) 
    {
        _productId = productID;
        _isAvailavle = isAvailableByDefault;
        _openCycleNumber = openCycleNumber;
        // The flag key is "Product.<id>.IsAvailable", for example "Product.Kiwi.IsAvailable".
        _isOpened = new SerializedPrefsBool(string.Format("{0}.{1}", "Product." + _productId.ToString(), "IsAvailable"));
    }

    public ProductID ProductId
    {
        get
        {
            return _productId;
        }
    }

    public bool IsAvailavle
    {
        get
        {
            return _isAvailavle || _isOpened.Value;
        }
    }

    public int OpenCycleNumber
    {
        get
        {
            return _openCycleNumber;
        }
    }

    public void UnlockProduct()
    {
        _isOpened.Value = true;
    }
}

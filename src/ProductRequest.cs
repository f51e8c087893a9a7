/*
 * Holds a product id and the voice key paired with it, both set in the Inspector and exposed
 * read-only.
 */
using UnityEngine;

public class ProductRequest : MonoBehaviour
{
    [SerializeField]
    private ProductID _productId;

    [SerializeField]
    private string _productVoice;

    public ProductID ProductId
    {
        get
        {
            return _productId;
        }
    }

    public string ProductVoice
    {
        get
        {
            return _productVoice;
        }
    }
}

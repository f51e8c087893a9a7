/*
 * The products sold through the store; FullVersion is the only one.
 */
namespace Store
{
    public enum InAppProduct
    {
        FullVersion
    }
}

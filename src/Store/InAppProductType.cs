/*
 * Splits products into consumable and non-consumable kinds.
 */
namespace Store
{
    public enum InAppProductType
    {
        Consumable,
        NonConsumable
    }
}

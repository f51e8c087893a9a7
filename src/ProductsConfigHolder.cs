/*
 * Holds the product availability list, which Zenject builds through Initialize, and answers
 * queries on it: lookup by id, whether everything is unlocked and which locked product to unlock
 * next. The next product always comes from the lowest open cycle that still has a locked product.
 * Every member reads the list directly, so none can be used before Initialize.
 */
using System.Collections.Generic;
using System.Linq;
using Zenject;

public class ProductsConfigHolder : IInitializable
{
    private List<ProductConfig> _productsConfig;

    public List<ProductConfig> ProductsConfig
    {
        get
        {
            // Returns a new list with the same config objects: callers can reorder or drop entries
            // without touching the holder, but unlocking an entry does change it.
            return _productsConfig.Select(obj => obj).ToList();
        }
    }

    /// <summary>
    /// Gets config for product.
    /// </summary>
    /// <returns>The config for product.</returns>
    /// <param name="productID">Product.</param>
    public ProductConfig GetConfigForProduct(ProductID productID)
    {
        // Returns null when no config has that id.
        return _productsConfig.Find(obj =>
        {
            return obj.ProductId == productID;
        });
    }

    /// <summary>
    /// Returns true if all products are available
    /// </summary>
    /// <value><c>true</c> if all products unlocked; otherwise, <c>false</c>.</value>
    public bool AllProductsUnlocked
    {
        get
        {
            return _productsConfig.TrueForAll(obj => obj.IsAvailavle);
        }
    }

    /// <summary>
    /// Gets the product for unlock.
    /// </summary>
    /// <returns>The product for unlock.</returns>
    public ProductConfig GetProductForUnlock()
    {
        // This guard keeps First below from running on an empty set, where it would throw.
        if (AllProductsUnlocked)
            return null;

        var prodForUnlock = _productsConfig.FindAll(obj => !obj.IsAvailavle);
  
        // Groups the locked products by cycle and takes the lowest cycle. For example, once
        // Strawberry and Blueberry (cycle 1) are unlocked, the group is AppleYellow and
        // JarOfCherry (cycle 2).
        var earliestCycleProducts = prodForUnlock
         .GroupBy(product => product.OpenCycleNumber)
         .OrderBy(group => group.Key)
         .First();

        // Returns one product of that group through GetRandomItem.
        return earliestCycleProducts
         .ToList()
         .GetRandomItem();
    }

    public void Initialize()
    {
        // Twelve products are open from the start, and the other sixteen unlock over cycles 1 to
        // 5.
        _productsConfig = new List<ProductConfig>
        {
            new ProductConfig(ProductID.Orange, true),
            new ProductConfig(ProductID.Banana, true),
            new ProductConfig(ProductID.AppleGreen, true),
            new ProductConfig(ProductID.Kiwi, true),
            new ProductConfig(ProductID.Plum, true),
            new ProductConfig(ProductID.Pear, true),
            new ProductConfig(ProductID.Peach, true),
            new ProductConfig(ProductID.Lemon, true),
            new ProductConfig(ProductID.Lime, true),
            new ProductConfig(ProductID.JarOfHoney, true),
            new ProductConfig(ProductID.Mandarin, true),
            new ProductConfig(ProductID.Apricot, true),
            new ProductConfig(ProductID.Strawberry, false, 1),
            new ProductConfig(ProductID.Blueberry, false, 1),
            new ProductConfig(ProductID.AppleYellow, false, 2),
            new ProductConfig(ProductID.JarOfCherry, false, 2),
            new ProductConfig(ProductID.Cranberry, false, 3),
            new ProductConfig(ProductID.Cherry, false, 3),
            new ProductConfig(ProductID.JarOfApples, false, 3),
            new ProductConfig(ProductID.JarOfRaspberry, false, 3),
            new ProductConfig(ProductID.Raspberries, false, 4),
            new ProductConfig(ProductID.AppleRed, false, 4),
            new ProductConfig(ProductID.JarOfBlackberry, false, 4),
            new ProductConfig(ProductID.JarOfStrawberry, false, 4),
            new ProductConfig(ProductID.Grapes, false, 5),
            new ProductConfig(ProductID.PackOfDriedFruits, false, 5),
            new ProductConfig(ProductID.GrapesGreen, false, 5),
            new ProductConfig(ProductID.Pineapple, false, 5),
        };
    }
}

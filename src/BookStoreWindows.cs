using System;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The store: one tile a product, each a batch of bullets or food for coins. A purchase goes to the
/// phone's store; only when it answers "paid" does the batch reach the human player.
/// </summary>
public class BookStoreWindows : BaseInterface
{
    private static readonly FieldInfo ProductField = typeof(UIPurchaseItem).GetField("_product", BindingFlags.Instance | BindingFlags.NonPublic);

    /// <summary>The store's products, as its tiles are set up: one a value of the tile's product type.</summary>
    public static Array Products
    {
        get { return Enum.GetValues(ProductField.FieldType); }
    }

    /// <summary>Sets the product a tile sells, as the store's prefab does.</summary>
    public static void SetProduct(UIPurchaseItem tile, object product)
    {
        ProductField.SetValue(tile, product);
    }

    public void Purchase(UIPurchaseItem tile)
    {
        string product = ProductField.GetValue(tile).ToString();
        InAppStore.Purchase(product, paid =>
        {
            if (paid)
            {
                MapCore.Map.HumanPlayer.AddResourses(Batch(product), 0);
            }
        });
    }

    /// <summary>A product's batch: 1000, 5000 or 10000 bullets or food.</summary>
    private static ResourcesContainer Batch(string product)
    {
        int amount = product.EndsWith("Small") ? 1000 : product.EndsWith("Big") ? 5000 : 10000;
        var batch = new ResourcesContainer();
        if (product.StartsWith("Food"))
        {
            batch.Food = amount;
        }
        else
        {
            batch.Money = amount;
        }
        return batch;
    }
}

/*
 * Holds money and food as floats, offers component-wise arithmetic that always returns a new
 * instance, and clamps stored values.
 */
using System.Xml.Serialization;
/// <summary>
/// Класс для хранения данных о ресурсах.
/// Основные ресурсы: деньги и еда
/// </summary>
[XmlType("Resources")]
public class ResourcesContainer
{
    public float Money;
    public float Food;

    /// <summary>
    /// True when both values are zero or negative, so debt also counts as empty.
    /// </summary>
    public bool IsEmpty()
    {
        return this.Money <= 0 && this.Food <= 0;
    }

    /// <summary>
    /// Money is clamped to 0..Constants.MaxResourceCount, while food is only raised to 0 and has no
    /// upper bound here; Player applies the storage cap on food.
    /// </summary>
    public void CheckBorderValues()
    {
        if (Money < 0)
        {
            Money = 0;
        }
        else if (Money > Constants.MaxResourceCount)
        {
            Money = Constants.MaxResourceCount;
        }

        if (Food < 0)
        {
            Food = 0;
        }
    }

    public static ResourcesContainer operator +(ResourcesContainer left, ResourcesContainer right)
    {
        return new ResourcesContainer
        {
            Money = left.Money + right.Money,
            Food = left.Food + right.Food
        } ;
    }

    public static ResourcesContainer operator -(ResourcesContainer left, ResourcesContainer right)
    {
        return new ResourcesContainer
        {
            Money = left.Money - right.Money,
            Food = left.Food - right.Food
        };
    }

    /// <summary>
    /// Multiplies component-wise; for example, {Money 10, Food 4} * {Money 2, Food 0.5} gives {20,
    /// 2}.
    /// </summary>
    public static ResourcesContainer operator *(ResourcesContainer left, ResourcesContainer right)
    {
        return new ResourcesContainer
        {
            Money = left.Money * right.Money,
            Food = left.Food * right.Food
        };
    }
}

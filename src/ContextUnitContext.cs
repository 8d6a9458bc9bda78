namespace Context
{
    /// <summary>
    /// The unit context as the battle's views name it: what the unit info window shows (the unit)
    /// and what it offers (its action).
    /// </summary>
    public class UnitContext : global::UnitContext
    {
    }
}

/// <summary>
/// Pairs a unit with the hire terms it is offered under. Plain holder with no XML mapping.
/// </summary>
public class HireData
{
    public UnitData Unit { get; set; }
    public UnitToHire HireInfo { get; set; }
}

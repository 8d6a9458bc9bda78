using UnityEngine;

/// <summary>
/// A unit offered for hire: its portrait and its hire cost, with the terms it is offered under.
/// </summary>
public class HireUnitAvatar : UnitAvatar
{
    [SerializeField]
    private UILabel _price;

    public UnitToHire HireInfo { get; private set; }

    /// <summary>
    /// The cost is the unit's HireCost at its level, as the hire takes it.
    /// </summary>
    public void Initialize(UnitData unit, UnitToHire hireInfo)
    {
        Initialize(unit);
        HireInfo = hireInfo;
        _price.text = unit.UnitOriginalData.HireCost[unit.Level].ToString();
    }

    public override void Clear()
    {
        base.Clear();
        HireInfo = null;
    }
}

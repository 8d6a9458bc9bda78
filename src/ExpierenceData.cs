using System.Collections.Generic;

/// <summary>
/// What one side of a battle gained: the experience given to its units in all, and the units
/// that reached a higher level by it.
/// </summary>
public class ExpierenceData
{
    public int OverAllXp;

    public List<UnitData> LeveledUnits = new List<UnitData>();
}

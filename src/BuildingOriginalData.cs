using System.Collections.Generic;

/// <summary>
/// A building row of the campaign's building table, filled by BuildingDataBase.
/// </summary>
public class BuildingOriginalData : Purchasable
{
    /// <summary>
    /// Built only by the game (a settled station's outpost, a quest), never from the build list.
    /// </summary>
    public bool UnConstructableByPlayer;
    public ConstructionType ConstructionType;
    /// <summary>
    /// Positive: workers that live here. Negative: jobs the building needs filled to work.
    /// </summary>
    public int Workers;
    public List<UnitToHire> UnitsToHire;
    /// <summary>
    /// Names of the technologies the building holds.
    /// </summary>
    public List<string> Technologies;
    /// <summary>
    /// Food and money the working building adds each turn; a negative value is its upkeep.
    /// </summary>
    public ResourcesContainer ProductionAdditions;
    /// <summary>
    /// Factors on the station's production while the building works; 0 means no factor.
    /// </summary>
    public ResourcesContainer ProductionMultipliers;
    public List<OtherBonusPair> OtherBonusPairs;
    public int MaxPerStation;
    public int MaxPerPlayer;
    /// <summary>
    /// Food the working building lets its owner keep.
    /// </summary>
    public int StorageCapacity;
    /// <summary>
    /// Turns the construction takes.
    /// </summary>
    public int BuildTime;

    /// <summary>
    /// An outpost: the building a settled station starts with. Told by its name, like
    /// Player.GetFactionForpost does.
    /// </summary>
    public bool IsForpost()
    {
        return SysName.ToLower().Contains("forpost");
    }

    /// <summary>
    /// The buildings an upgrade replaces: its required buildings and, through them, what those
    /// upgrades replaced. Empty for a plain building.
    /// </summary>
    public List<string> GetUpgradeDependences()
    {
        var dependences = new List<string>();
        if (ConstructionType != ConstructionType.upgrade)
        {
            return dependences;
        }

        foreach (var requirement in ConstructionReq)
        {
            dependences.Add(requirement);
            dependences.AddRange(GameCore.DataBase.Buildings[requirement].GetUpgradeDependences());
        }
        return dependences;
    }
}

/// <summary>
/// How a building is put up: on a free slot, or in place of the building it upgrades.
/// </summary>
public enum ConstructionType
{
    building,
    upgrade
}

/// <summary>
/// Kinds of a building's extra bonus (the OtherBonuses column). Nothing applies them yet.
/// </summary>
public enum OtherBonusType
{
    None
}

public class OtherBonusPair
{
    public OtherBonusType Bonus;
    public float Value;
}

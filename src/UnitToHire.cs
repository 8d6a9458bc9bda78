using System;
using System.Linq;

/// <summary>
/// A unit a building offers for hire, and the relation with a faction the hire may need.
/// </summary>
public class UnitToHire
{
    public string SysName;
    public RelationRequirement RelationRequirement;

    public bool HasRealtionReqs
    {
        get { return RelationRequirement != null; }
    }

    /// <summary>
    /// One item of the Hire column: "unit" or "unit@Faction@Relation", e.g. "medic@Red@Neutral".
    /// The unit name is lower-cased like the unit table's keys. Nothing is looked up here, because
    /// the building table loads before the unit table.
    /// </summary>
    public static UnitToHire Parse(string source)
    {
        var parts = source.Split(GlobalParser.SeparatorParameter, StringSplitOptions.RemoveEmptyEntries).Select(x => x.Trim()).ToArray();

        var unitToHire = new UnitToHire();
        unitToHire.SysName = parts[0].ToLower();

        if (parts.Length > 2)
        {
            unitToHire.RelationRequirement = new RelationRequirement
            {
                Faction = GlobalParser.ParseEnumFaction(parts[1]),
                FactionRelation = (FactionRelation)Enum.Parse(typeof(FactionRelation), parts[2], true)
            };
        }

        return unitToHire;
    }
}

/// <summary>
/// A relation the owner of a purchase must have with a faction: at least FactionRelation.
/// </summary>
public class RelationRequirement
{
    public Faction Faction;
    public FactionRelation FactionRelation;
}

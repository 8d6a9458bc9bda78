/*
 * Holds what a station item needs before it can be bought: required buildings, a resource cost,
 * prerequisite technologies and minimum faction relations. Each requirement has its own check
 * against a station or its owner. AvailableForPurchase combines the building check (active
 * buildings only), the technology check and the faction check. The resource cost is checked
 * separately through CheckResourceReq. LeadToBuildings and LeadToTechs go the other way: they scan
 * GameCore.DataBase for entries that list this SysName as a requirement.
 */
using System.Linq;
using System.Collections.Generic;

public class Purchasable
{
    public string SysName;
    public string LocalKey;
    public List<string> ConstructionReq;
    public ResourcesContainer ResourceReq;
    public List<string> TechReq;
    public List<RelationRequirement> RelationRequirements;
    public string SpriteName;

    /// <summary>
    /// Relies on ResourceReq being set, since it is dereferenced without a null check.
    /// </summary>
    public bool IsFree
    {
        get { return ResourceReq.IsEmpty(); }
    }

    public List<string> LeadToBuildings
    {
        get { return GameCore.DataBase.Buildings.Where(x => x.ConstructionReq.Any(y => y == SysName)).Select(z => z.SysName).ToList(); }
    }

    public List<string> LeadToTechs
    {
        get { return GameCore.DataBase.Technologies.Where(x => x.TechReq != null && x.TechReq.Any(y => y == SysName)).Select(z => z.SysName).ToList(); }
    }

    public virtual bool AvailableForPurchase(Station station)
    {
        return CheckConstrunctionReq(station, true) 
            && CheckTechnologyReq(station)
            && CheckFactionReq(station.Owner);
    }

    /// <summary>
    /// Looser than AvailableForPurchase: a required building counts whether or not it is
    /// constructed or active, and technology requirements are ignored.
    /// </summary>
    public virtual bool IsVisible(Station station)
    {
        return (ConstructionReq == null || ConstructionReq.All(x => station.Buildings.Any(y => y.Original.SysName == x || (y.Original.ConstructionType == ConstructionType.upgrade && y.Original.GetUpgradeDependences().Any(z => z == x))))) 
            && CheckFactionReq(station.Owner);
    }

    public bool CheckTechnologyReq(Station station)
    {
        if (TechReq == null || TechReq.Count == 0)
            return true;

        // Every required technology must appear in the Technologies of every building on the
        // station, so one building lacking it fails the whole check; a station with no buildings
        // passes.
        foreach (string req in TechReq)
            foreach (var building in station.Buildings)
                if (building.Technologies.All(x => x.SysName != req))
                    return false;
        return true;
    }

    public virtual bool CheckConstrunctionReq(Station station, bool useOnlyActiveBuildings)
    {
        if (ConstructionReq == null || ConstructionReq.Count == 0)
            return true;

        // An upgrade building also satisfies a requirement when GetUpgradeDependences lists it.
        // Passing false lets constructed but inactive buildings count.
        return ConstructionReq.All(requirement => station.Buildings.Any(x => x.IsConstucted 
            && (!useOnlyActiveBuildings || x.IsActive) 
            && (x.Original.SysName == requirement || (x.Original.ConstructionType == ConstructionType.upgrade && x.Original.GetUpgradeDependences().Any(y => y == requirement)))));
    }

    public bool CheckResourceReq(Player builder)
    {
        // Only Food and Money are compared, and an amount equal to the cost passes.
        return (builder.Resources.Food >= ResourceReq.Food && builder.Resources.Money >= ResourceReq.Money);
    }

    public bool CheckFactionReq(Player builder)
    {
        if (RelationRequirements == null || RelationRequirements.Count == 0)
            return true;

        foreach (RelationRequirement factionRequirement in RelationRequirements)
            if (builder.GetRelation(factionRequirement.Faction) < factionRequirement.FactionRelation)
                return false;
        return true;
    }
}

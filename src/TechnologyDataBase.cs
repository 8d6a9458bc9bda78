/*
 * Loads the campaign's technologies, which are purchasables with extra target and ability lists,
 * from the resource built from FormatPath. Each row is split into fixed columns. List columns use
 * "none" for an empty list and are otherwise split on GlobalParser.SeparatorList. Parsed entries
 * are kept under the loader's key. The indexer logs an error and returns null for an unknown key.
 * PrintDataBase writes the whole table to the log.
 */
using System;
using UnityEngine;
using System.Linq;
using Random = UnityEngine.Random;
using System.Collections.Generic;
using System.IO;

public class TechnologyData : Purchasable
{
    public List<string> Targets;
    public List<string> Abilities;
}

public class TechnologyDataBase : EnumerableEntityDataBase<TechnologyData>
{
    /// <summary>
    /// Replaced by a fresh dictionary in Initialize.
    /// </summary>
    private Dictionary<string, TechnologyData> _technologies = new Dictionary<string, TechnologyData>();

    public enum DataColumns
    {
        SystemName = 0,
        LocalKey,
        RequireConstruction,
        RequireResourses,
        TechnologyRequirements,
        Targets,
        Abilities,
        SpriteName
    }

    public TechnologyDataBase(int campaignIndex) : base(campaignIndex)
    {
    }

    protected override string FormatPath
    {
        get { return "CSV/campaign-{0}/technologies"; }
    }

    public override TechnologyData this[string key]
    {
        get
        {
            if (_technologies.ContainsKey(key))
                return _technologies[key];

            Debug.LogError("There are no such technology: " + key);
            return null;
        }
    }

    protected override void Initialize(int campaignIndex)
    {
        _technologies = new Dictionary<string, TechnologyData>();

        var interimList = ResourceTextLoader.LoadData(Path);
        foreach (var pair in interimList)
        {
            // Dictionary.Add throws if the loader yields the same key twice.
            _technologies.Add(pair.Key, Parse(pair.Value));
        }
    }

    public override IEnumerator<TechnologyData> GetEnumerator()
    {
        return _technologies.Values.GetEnumerator();
    }

    private TechnologyData Parse(string technologyString)
    {
        var tech = new TechnologyData();

        // Empty cells are removed, so every column needs a value; "none" marks an empty one, and a
        // blank cell would shift all later columns.
        var origSplit = technologyString.Split(GlobalParser.SeparatorColumns, StringSplitOptions.RemoveEmptyEntries).Select(x => x.Trim()).ToArray();

        tech.SysName = origSplit[(int)DataColumns.SystemName];
        // A "none" cell leaves LocalKey null; any other value is lowercased.
        if (origSplit[(int)DataColumns.LocalKey] != "none")
            tech.LocalKey = origSplit[(int)DataColumns.LocalKey].ToLower();

        // All lists are created even for "none", so the null checks in Purchasable never fire for
        // technologies and empty lists pass them instead.
        tech.ConstructionReq = new List<string>();
        if (origSplit[(int)DataColumns.RequireConstruction] != "none")
        {
            var subsplit = origSplit[(int)DataColumns.RequireConstruction].Split(GlobalParser.SeparatorList, StringSplitOptions.RemoveEmptyEntries);
            foreach (var parameter in subsplit)
                tech.ConstructionReq.Add(parameter);
        }

        tech.ResourceReq = new ResourcesContainer();
        if (origSplit[(int)DataColumns.RequireResourses] != "none")
        {
            var subsplit = origSplit[(int)DataColumns.RequireResourses].Split(GlobalParser.SeparatorList, StringSplitOptions.RemoveEmptyEntries);
            foreach (var parameter in subsplit)
            {
                // Each entry is a resource name and an amount split by SeparatorParameter. Only
                // the exact lowercase names "food" and "money" are recognised; other names are
                // ignored. Amounts use the invariant culture, so the decimal mark is '.'. A
                // missing amount throws.
                string[] vals = parameter.Split(GlobalParser.SeparatorParameter, StringSplitOptions.RemoveEmptyEntries);
                switch (vals[0])
                {
                    case "food":
                        tech.ResourceReq.Food = Convert.ToSingle(vals[1], System.Globalization.CultureInfo.InvariantCulture);
                        break;
                    case "money":
                        tech.ResourceReq.Money = Convert.ToSingle(vals[1], System.Globalization.CultureInfo.InvariantCulture);
                        break;
                }
            }
        }

        tech.TechReq = new List<string>();
        if (origSplit[(int)DataColumns.TechnologyRequirements] != "none")
        {
            var subsplit = origSplit[(int)DataColumns.TechnologyRequirements].Split(GlobalParser.SeparatorList, StringSplitOptions.RemoveEmptyEntries);
            foreach (var parameter in subsplit)
                tech.TechReq.Add(parameter);
        }

        tech.Targets = new List<string>();
        if (origSplit[(int)DataColumns.Targets] != "none")
        {
            var subsplit = origSplit[(int)DataColumns.Targets].Split(GlobalParser.SeparatorList, StringSplitOptions.RemoveEmptyEntries);
            foreach (var parameter in subsplit)
                tech.Targets.Add(parameter);
        }

        tech.Abilities = new List<string>();
        if (origSplit[(int)DataColumns.Abilities] != "none")
        {
            var subsplit = origSplit[(int)DataColumns.Abilities].Split(GlobalParser.SeparatorList, StringSplitOptions.RemoveEmptyEntries);
            foreach (var parameter in subsplit)
                tech.Abilities.Add(parameter);
        }

        // RelationRequirements is never set here and stays null, so CheckFactionReq always passes
        // for technologies.
        tech.SpriteName = origSplit[(int)DataColumns.SpriteName];

        return tech;
    }

    /// <summary>
    /// Each list is joined with a trailing "|" after every item; resources are shown as f= and m=
    /// values.
    /// </summary>
    public void PrintDataBase()
    {
        Debug.LogWarning("*** TECHNOLOGIES ***");
        foreach (var pair in _technologies)
        {
            string reqConstrVal = string.Empty;
            foreach (var val in pair.Value.ConstructionReq)
                reqConstrVal = reqConstrVal + val + "|";

            string reqResVal = string.Empty;
            reqResVal = "f=" + pair.Value.ResourceReq.Food + " m=" + pair.Value.ResourceReq.Money;

            string reqTechVal = string.Empty;
            foreach (var val in pair.Value.TechReq)
                reqTechVal = reqTechVal + val + "|";

            string targetsVal = string.Empty;
            foreach (var val in pair.Value.Targets)
                targetsVal = targetsVal + val + "|";

            string abilityVal = string.Empty;
            foreach (var val in pair.Value.Abilities)
                abilityVal = abilityVal + val + "|";

            Debug.Log(string.Format("Name= {0} ReqConstr= {1} ReqRes= {2} TechReq= {3} Targets= {4} Abilities= {5}",
                                    pair.Value.SysName, reqConstrVal, reqResVal, reqTechVal, targetsVal, abilityVal));
        }
    }
}

/*
 * Parses every building row of a campaign once, at construction, and keeps the results in a
 * dictionary keyed by lowercased row key for the indexer and for enumeration. Parse splits a row
 * into columns ordered as DataColumns and fills a BuildingOriginalData. Its list columns become
 * requirement, hire, technology, production and bonus collections. Most columns accept 'none' to
 * keep an empty collection or a default value. DebugPrintDatabase logs each parsed building on one
 * line.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.Globalization;

public class BuildingDataBase : EnumerableEntityDataBase<BuildingOriginalData>
{

    /// <summary>
    /// Member values are column indexes within a row, so their order must match the column order of
    /// the data.
    /// </summary>
    public enum DataColumns
    {
        SystemName, LocalKey, UnConstructable, ConstructionType, RequireConstruction, RequireResourses, FactionRequirements, Workers, Hire, Technologies,
        Production, OtherBonuses, MaxPerStation, MaxPerPlayer, Storage, BuidTime, SpriteName
    }

    private Dictionary<string, BuildingOriginalData> _buildings = new Dictionary<string, BuildingOriginalData>();

    public BuildingDataBase(int campaignIndex)
        : base(campaignIndex)
    {
    }

    protected override string FormatPath
    {
        get { return "CSV/campaign-{0}/buildings"; }
    }

    public override BuildingOriginalData this[string key]
    {
        get
        {
            // The lookup is case-sensitive while stored keys are lowercased, so callers must pass
            // the name in lowercase. A miss logs an error and returns null.
            if (_buildings.ContainsKey(key))
            {
                return _buildings[key];
            }

            Debug.LogError("There are no such building: " + key);
            return null;
        }
    }

    protected override void Initialize(int campaignIndex)
    {
        // Initialize runs from the base constructor. The parsed value is stored under the row's
        // key, not under SysName, and duplicate lowercased keys make Add throw.
        _buildings = new Dictionary<string, BuildingOriginalData>();

        Dictionary<string, string> buildings = ResourceTextLoader.LoadData(Path);

        foreach (var building in buildings)
        {
            _buildings.Add(building.Key.ToLower(), Parse(building.Value));
        }
    }

    public override IEnumerator<BuildingOriginalData> GetEnumerator()
    {
        return _buildings.Values.GetEnumerator();
    }

    public BuildingOriginalData Parse(string buildingString)
    {
        BuildingOriginalData buildingData = new BuildingOriginalData();
        string[] parameters;
        // The row is not lowercased as a whole, so 'none', 'yes', 'food' and 'money' only match
        // when written in lowercase. Blank columns are dropped by RemoveEmptyEntries and would
        // shift every later column.
        var buildingParts = buildingString.Split(GlobalParser.SeparatorColumns, StringSplitOptions.RemoveEmptyEntries).Select(x => x.Trim()).ToArray();

        buildingData.SysName = buildingParts[(int)DataColumns.SystemName].ToLower();

        if (buildingParts[(int)DataColumns.LocalKey] != "none")
        {
            buildingData.LocalKey = buildingParts[(int)DataColumns.LocalKey].ToLower();
        }

        // Any value other than exactly 'yes' leaves the building constructable by the player.
        if (buildingParts[(int)DataColumns.UnConstructable] == "yes")
            {buildingData.UnConstructableByPlayer = true;}
        else
            {buildingData.UnConstructableByPlayer = false;}

        buildingData.ConstructionType = (ConstructionType)Enum.Parse(typeof(ConstructionType), buildingParts[(int)DataColumns.ConstructionType], true);

        buildingData.ConstructionReq = new List<string>();

        if (buildingParts[(int)DataColumns.RequireConstruction] != "none")
        {
            parameters = buildingParts[(int)DataColumns.RequireConstruction].ToLower().Split(GlobalParser.SeparatorList, StringSplitOptions.RemoveEmptyEntries);
            foreach (var param in parameters)
            {
                buildingData.ConstructionReq.Add(param);
            }
        }

        buildingData.ResourceReq = new ResourcesContainer();
        if (buildingParts[(int)DataColumns.RequireResourses] != "none")
        {
            parameters = buildingParts[(int)DataColumns.RequireResourses].Split(GlobalParser.SeparatorList, StringSplitOptions.RemoveEmptyEntries);

            foreach (var param in parameters)
            {
                // Each resource entry is a name and an amount split on SeparatorParameter. Only
                // 'food' and 'money' are read, and other names are ignored. The invariant culture
                // makes '2.5' parse the same under any system locale.
                var parts = param.Split(GlobalParser.SeparatorParameter, StringSplitOptions.RemoveEmptyEntries);
                switch (parts[0])
                {
                    case "food":
                        buildingData.ResourceReq.Food = Convert.ToSingle(parts[1], CultureInfo.InvariantCulture);
                        break;
                    case "money":
                        buildingData.ResourceReq.Money = Convert.ToSingle(parts[1], CultureInfo.InvariantCulture);
                        break;
                }
            }
        }


        buildingData.RelationRequirements = new List<RelationRequirement>();
        if (buildingParts[(int)DataColumns.FactionRequirements] != "none")
        {
            parameters = buildingParts[(int)DataColumns.FactionRequirements].Split(GlobalParser.SeparatorList, StringSplitOptions.RemoveEmptyEntries);
            foreach (var param in parameters)
            {
                var newReq = new RelationRequirement();

                var parts = param.Split(GlobalParser.SeparatorParameter, StringSplitOptions.RemoveEmptyEntries);

                // Faction and relation names are matched case-insensitively, and an unknown name
                // makes Enum.Parse throw.
                newReq.Faction = (Faction)Enum.Parse(typeof(Faction), parts[0], true);
                newReq.FactionRelation = (FactionRelation)Enum.Parse(typeof(FactionRelation), parts[1], true);

                buildingData.RelationRequirements.Add(newReq);
            }
        }

        // With 'none', Workers is left unassigned, and the same holds for StorageCapacity and
        // BuildTime below.
        if (buildingParts[(int)DataColumns.Workers] != "none")
        { buildingData.Workers = Int32.Parse(buildingParts[(int)DataColumns.Workers]); }

        buildingData.UnitsToHire = new List<UnitToHire>();
        if (buildingParts[(int)DataColumns.Hire] != "none")
        {
            parameters = buildingParts[(int)DataColumns.Hire].Split(GlobalParser.SeparatorList, StringSplitOptions.RemoveEmptyEntries);
            foreach (var param in parameters)
            {
                // Hire entries are parsed entirely by UnitToHire.Parse.
                var newHire = UnitToHire.Parse(param);

                buildingData.UnitsToHire.Add(newHire);
            }
        }

        buildingData.Technologies = new List<string>();
        if (buildingParts[(int)DataColumns.Technologies] != "none")
        {
            parameters = buildingParts[(int)DataColumns.Technologies].Split(GlobalParser.SeparatorList, StringSplitOptions.RemoveEmptyEntries);
            foreach (var param in parameters)
            {
                buildingData.Technologies.Add(param);
            }
        }

        buildingData.ProductionAdditions = new ResourcesContainer();
        buildingData.ProductionMultipliers = new ResourcesContainer();
        if (buildingParts[(int)DataColumns.Production] != "none")
        {
            parameters = buildingParts[(int)DataColumns.Production].Split(GlobalParser.SeparatorList, StringSplitOptions.RemoveEmptyEntries);

            foreach (var param in parameters)
            {
                var parts = param.Split(GlobalParser.SeparatorParameter, StringSplitOptions.RemoveEmptyEntries);
                bool mult = false;

                // A leading '^' marks a multiplier instead of an addition. A food entry with value
                // '^1.5' sets ProductionMultipliers.Food to 1.5, while '3' sets
                // ProductionAdditions.Food to 3. A later entry for the same resource and kind
                // overwrites an earlier one.
                if (parts[1].StartsWith("^"))
                {
                    mult = true;
                    parts[1] = parts[1].Remove(0, 1);
                }
                switch (parts[0])
                {
                    case "food":
                        if (mult)
                        {
                            buildingData.ProductionMultipliers.Food = Convert.ToSingle(parts[1], CultureInfo.InvariantCulture);
                        }
                        else
                        {
                            buildingData.ProductionAdditions.Food = Convert.ToSingle(parts[1], CultureInfo.InvariantCulture);
                        }
                        break;
                    case "money":
                        if (mult)
                        {
                            buildingData.ProductionMultipliers.Money = Convert.ToSingle(parts[1], CultureInfo.InvariantCulture);
                        }
                        else
                        {
                            buildingData.ProductionAdditions.Money = Convert.ToSingle(parts[1], CultureInfo.InvariantCulture);
                        }
                        break;
                }
            }
        }

        buildingData.OtherBonusPairs = new List<OtherBonusPair>();

        if (buildingParts[(int)DataColumns.OtherBonuses] != "none")
        {
            parameters = buildingParts[(int)DataColumns.OtherBonuses].Split(GlobalParser.SeparatorList, StringSplitOptions.RemoveEmptyEntries);

            foreach (var param in parameters)
            {
                var newBonusPair = new OtherBonusPair();
                var parts = param.Split(GlobalParser.SeparatorParameter, StringSplitOptions.RemoveEmptyEntries);

                // Each bonus entry is an OtherBonusType name and a float value. Bonuses are
                // appended, so repeated bonus types are all kept.
                newBonusPair.Bonus = (OtherBonusType)Enum.Parse(typeof(OtherBonusType), parts[0], true);
                newBonusPair.Value = Convert.ToSingle(parts[1], CultureInfo.InvariantCulture);

                buildingData.OtherBonusPairs.Add(newBonusPair);
            }
        }

        if (buildingParts[(int)DataColumns.MaxPerStation] != "none")
        {
            buildingData.MaxPerStation = Int32.Parse(buildingParts[(int)DataColumns.MaxPerStation]);
        }
        else
        {
            // 'none' falls back to 9000 here and for MaxPerPlayer below.
            buildingData.MaxPerStation = 9000;
        }

        if (buildingParts[(int)DataColumns.MaxPerPlayer] != "none")
        {
            buildingData.MaxPerPlayer = Int32.Parse(buildingParts[(int)DataColumns.MaxPerPlayer]);
        }
        else
        {
            buildingData.MaxPerPlayer = 9000;
        }

        if (buildingParts[(int)DataColumns.Storage] != "none")
        { buildingData.StorageCapacity = Int32.Parse(buildingParts[(int)DataColumns.Storage]); }

        if (buildingParts[(int)DataColumns.BuidTime] != "none")
        { buildingData.BuildTime = Int32.Parse(buildingParts[(int)DataColumns.BuidTime]); }

        // SpriteName is required and is copied without a 'none' check.
        buildingData.SpriteName = buildingParts[(int)DataColumns.SpriteName];

        return buildingData;
    }

    /// <summary>
    /// List fields are joined with '|' and each building becomes one log line.
    /// </summary>
    public void DebugPrintDatabase()
    {
        Debug.LogWarning("*** BUILDINGS ***");

        foreach (var building in _buildings)
        {
            string reqConstructions = string.Empty;
            foreach (var req in building.Value.ConstructionReq)
            { reqConstructions = reqConstructions + req + "|"; }

            string reqRes = string.Empty;
            reqRes = "f=" + building.Value.ResourceReq.Food.ToString() + " m=" + building.Value.ResourceReq.Money.ToString();

            string reqRelations = string.Empty;
            foreach (var req in building.Value.RelationRequirements)
            { reqRelations = reqRelations + req.Faction.ToString() + "=" + req.FactionRelation.ToString() + "|"; }

            string hireString = string.Empty;
            foreach (var hire in building.Value.UnitsToHire)
            { hireString = hireString + hire.SysName + "|"; }

            string techsString = string.Empty;
            foreach (var tech in building.Value.Technologies)
            { techsString = techsString + tech + "|"; }

            string upkeepString = "f=" + building.Value.ProductionAdditions.Food.ToString() + " m=" + building.Value.ProductionAdditions.Money.ToString();

            string upkeepMultiString = "f=" + building.Value.ProductionMultipliers.Food.ToString() + " m=" + building.Value.ProductionMultipliers.Money.ToString();

            string otherBonusString = string.Empty;
            foreach (var bonus in building.Value.OtherBonusPairs)
                { otherBonusString = otherBonusString + bonus.Bonus.ToString() + " " + bonus.Value + "|"; }

            // Placeholder {13}, the last argument, is printed as ReqRes right after ReqConstr, so
            // argument order and placeholder order differ. Adding an argument means keeping both
            // in step.
            Debug.Log(string.Format("Name= {0} Type= {1} ReqConstr= {2} ReqRes= {13} ReqRelations= {3} Workers= {4} hire= {5} techs= {6} upkeepSum= {7} upkeepMulti= {8} otherBonus= {9} maxPS= {10} maxPP= {11} storage= {12}",
                building.Value.SysName, building.Value.ConstructionType, reqConstructions, reqRelations, building.Value.Workers, hireString, techsString, upkeepString, upkeepMultiString, otherBonusString, building.Value.MaxPerStation, building.Value.MaxPerPlayer,
                building.Value.StorageCapacity, reqRes));
        }
    }
}

/*
 * Builds squad compositions for a campaign from rows that hold a system name, an optional AI name
 * and then one column per unit slot. Each slot column lists alternative units. RefreshUnits picks
 * one alternative per slot, then moves surplus units from overfull echelons into later echelons
 * that have room. The database indexer picks one preset at random when several rows share a key,
 * and rerolls its units before returning it. UnitPair turns each alternative token into a unit
 * name, an echelon and an optional experience value.
 */
using System;
using UnityEngine;
using System.Linq;
using Random = UnityEngine.Random;
using System.Collections.Generic;
using System.IO;

public class SquadPreset
{
    public string SysName { get; set; }
    public SquadAiName SquadAiName { get; set; }
    public List<UnitPair> Units { get; private set; }
    /// <summary>
    /// One inner list per unit column, holding that slot's alternatives. The list is empty when
    /// every token in the column was "empty".
    /// </summary>
    public List<List<UnitPair>> AvailableUnits { get; set; }

    public void RefreshUnits()
    {
        Units = new List<UnitPair>();
        // An empty slot adds no unit; any other slot adds exactly one of its alternatives.
        foreach (var list in AvailableUnits)
        {
            if (list.Count > 0)
                Units.Add(list[RuntimeVariables.RandomInteger(0, list.Count)]);
        }
        List<UnitPair> hangarUnits = new List<UnitPair>();
        // Only echelons 0 to EchelonCount/2 - 1 are balanced, in ascending order, so surplus units
        // can only move to higher echelons. For example, with an echelon size of 3: if echelon 0
        // holds 5 units, the first two go to the hangar, and an echelon 1 holding 1 unit then
        // takes both of them. Units still in the hangar after the loop keep their old echelon.
        for (int i = 0; i<Constants.EchelonCount/2; i++)
        {
            var allEchelonUnits = Units.Where(x => x.Echelon == i).ToList();
            if (allEchelonUnits.Count > Constants.EchelonSize)
            {
                for (int j = 0; j < allEchelonUnits.Count - Constants.EchelonSize; j++)
                {
                    hangarUnits.Add(allEchelonUnits[j]);
                    Debug.LogWarning("[" + SysName + "] Too many units at echelon " + i + "! relocating " + allEchelonUnits[j].UnitName + " to another echelon ");
                }
            }
            else
            {
                // An echelon that is already exactly full takes no hangar units.
                if (allEchelonUnits.Count < Constants.EchelonSize && hangarUnits.Count > 0)
                {
                    for (int k = Constants.EchelonSize - allEchelonUnits.Count; k > 0; k--)
                    {
                        if (hangarUnits.Count < 1) break;
                        hangarUnits[0].Echelon = i;
                        hangarUnits.RemoveAt(0);
                    }
                }
            }
        }
    }
}

public class UnitPair
{
    public string UnitName;
    public int Echelon;
    public int Exp;

    /// <summary>
    /// The echelon index must be present or indexing throws. An out-of-range echelon is only logged
    /// and is kept as given.
    /// </summary>
    public static UnitPair Parse(string source, char[] separator, string presetName)
    {
        string[] values = source.Split(separator, StringSplitOptions.RemoveEmptyEntries);
        int xp = values.Length > 2 ? int.Parse(values[2]) : 0;
        int echelonNum = int.Parse(values[1]);
        if (echelonNum < 0 || echelonNum >= Constants.EchelonCount / 2)
        {
            Debug.LogWarning(string.Format("UNIT {0} IN SQUAD {1} STANDS ON WRONG ECHELON {2}", values[0], presetName, echelonNum.ToString()));
        }
        return new UnitPair
               {
                   Echelon = echelonNum,
                   UnitName = values[0],
                   Exp = xp
               };
    }
}

public class SquadPresetDataBase : EnumerableEntityDataBase<SquadPreset>
{
    public enum DataColumns
    {
        SystemName = 0,
        AiName,
        Units,
    }

    public SquadPresetDataBase(int campaignIndex) : base(campaignIndex)
    {
    }

    protected override string FormatPath
    {
        get { return "CSV/campaign-{0}/squadPresets"; }
    }

    public override SquadPreset this[string key]
    {
        get
        {
            // Several rows may share one SysName as variants. The preset returned is the stored
            // object itself, so RefreshUnits overwrites Units for every holder of an earlier
            // reference.
            if (_squadPresets.Any(x => x.SysName == key))
            {
                if (_squadPresets.Count(x => x.SysName == key) > 1)
                {
                    var choice =_squadPresets.Where(x => x.SysName == key).ToList();
                    var preset = choice[RuntimeVariables.RandomInteger(0, choice.Count)];
                    preset.RefreshUnits();
                    return preset;
                }
                else
                {
                    var preset = _squadPresets.FirstOrDefault(x => x.SysName == key);
                    preset.RefreshUnits();
                    return preset;
                }
            }

            Debug.LogError(" no squad with name ***" + key + "*** found");
            return null;
        }
    }

    List<SquadPreset> _squadPresets { get; set; }

    protected override void Initialize(int campaignIndex)
    {
        _squadPresets = new List<SquadPreset>();
        
        var interimList = ResourceTextLoader.LoadData(Path);
        foreach (var pair in interimList)
        {
            _squadPresets.Add(Parse(pair.Value));
        }
    }

    public override IEnumerator<SquadPreset> GetEnumerator()
    {
        return _squadPresets.GetEnumerator();
    }

    SquadPreset Parse(string source)
    {
        SquadPreset sp = new SquadPreset();
        // Unlike the other parsers, empty cells are kept here, so columns keep their positions.
        // Blank unit columns are skipped by the Length check below.
        var origSplit = source.Split(GlobalParser.SeparatorColumns, StringSplitOptions.None).Select(x => x.Trim()).ToArray();
        sp.SysName = origSplit[(int)DataColumns.SystemName];

        sp.AvailableUnits = new List<List<UnitPair>>();

        string aiNameStr = origSplit[(int)DataColumns.AiName];
        // An empty or "none" cell leaves SquadAiName at its enum default. Otherwise the name is
        // matched case-insensitively, and an unknown name throws.
        if(!string.IsNullOrEmpty(aiNameStr) && !string.Equals(aiNameStr, "none", StringComparison.OrdinalIgnoreCase))
        {
            sp.SquadAiName = (SquadAiName)Enum.Parse(typeof (SquadAiName), origSplit[(int)DataColumns.AiName], true);
        }

        for (int iPair = (int)DataColumns.Units; iPair < origSplit.Count();iPair++ )
        {
            var arguments = origSplit[iPair].Split(GlobalParser.SeparatorArguments, StringSplitOptions.RemoveEmptyEntries);
            if (arguments.Length < 1) continue;

            List<UnitPair> echelonUnits = new List<UnitPair>();
            foreach (string value in arguments)
            {
                // "empty" tokens are dropped rather than kept as a no-unit choice, so a column
                // like "a, empty" always yields unit a.
                if (!string.Equals(value, "empty", StringComparison.OrdinalIgnoreCase))
                    echelonUnits.Add(UnitPair.Parse(value, GlobalParser.SeparatorParameter, sp.SysName));

            }
            sp.AvailableUnits.Add(echelonUnits);
        }
        return sp;
    }
}

/*
 * Loads unit definitions for a campaign from the resource built from FormatPath. Each row is
 * lowercased, split into fixed columns and parsed into a UnitOriginalData. Every column from
 * FirstAbility onward becomes an AbilityRequirementsInfo. Keys are lowercased both when stored and
 * when looked up, so lookups ignore case. UnitOriginalData maps experience to a level through
 * XpLvls, and finds the ability tied to a given level.
 */
using System;
using UnityEngine;
using System.Linq;
using Random = UnityEngine.Random;
using System.Collections.Generic;
using System.IO;

public class UnitOriginalData
{
    /// <summary>
    /// Values index the Resistance array; Parse fills slots 0 through Poison, which is 4 values.
    /// </summary>
    public enum ResistanceType
    {
        Physic = 0,
        Fire,
        Electric,
        Poison
    }

    public string SysName;
    public string Tag;
    public string LocalizationKey;
    public string AvatarName;
    public int Health;
    public int Initiative;
    public int Accuracy;
    public int Evasion;
    public int ActionPoints;
    public List<AbilityRequirementsInfo> Abilities;
    public List<int> HireCost;
    public List<int> SellCost;
    public int Salary;
    public List<int> KillXp;
    public List<int> XpLvls;
    public string ModelName;
    public string TextureName;
    public string TakeDamageEffect;
    public float[] Resistance = new float[4];
    public List<AbilityBehavior> AiBehavior;

    /// <summary>
    /// Returns 1 plus the position of the first threshold greater than exp, or Count + 1 when none
    /// is. For example, with XpLvls [100, 250]: exp 50 gives 1, exp 100 gives 2 (100 is not greater
    /// than 100), and exp 300 gives 3.
    /// </summary>
    public int GetLevel(int exp)
    {
        foreach (var threshold in XpLvls)
        {
            if (threshold > exp)
                return XpLvls.IndexOf(threshold) + 1;
        }
        return XpLvls.Count + 1;
    }

    /// <summary>
    /// Returns null when nothing matches. Base, "any" and default abilities all have level 0, so a
    /// query for level 0 returns the first of them.
    /// </summary>
    public AbilityRequirementsInfo GetAbilityForLevel(int level)
    {
        return Abilities.FirstOrDefault(x => x.RequireUnitLevel == level);
    }
}

/// <summary>
/// Parses strings of the form ability part, then optionally '*' and a voice name. The ability part
/// is split on '(', ',' and ')'. Its first token is "name" or "name:startLevel". The second is
/// base, any, default or a required unit level. The remaining tokens are prerequisites written as
/// "name" or "name@level". Example: "gun:2(lvl@3,heal@1)" gives SysName gun, StartLevel 2,
/// RequireUnitLevel 3 and prerequisite heal at level 1.
/// </summary>
public class AbilityRequirementsInfo
{
    private static char[] _voiceSeparator = new char[] {'*'};
    private static char[] _abilitySeparators = new char[] { '(', ',', ')' };
    private static char[] _levelSeparator = new char[] { ':' };
    private static char _parameterSeparators = '@';

    public AbilityRequirementsInfo(string abilityBindingString)
    {
        string[] subString;
        var voiceParsSplit = abilityBindingString.Split(_voiceSeparator);
        string abilityString = voiceParsSplit[0];
        var abilitySplit = abilityString.Split(_abilitySeparators, StringSplitOptions.RemoveEmptyEntries).Select(x => x.Trim()).ToArray();
        subString = abilitySplit[0].Split(_levelSeparator, StringSplitOptions.RemoveEmptyEntries);
        SysName = subString[0];
        if (subString.Length > 1)
            StartLevel = int.Parse(subString[1]);
        if (String.Equals(abilitySplit[1], "base")) // base ability
        {
            IsBaseAbility = true;
            RequireUnitLevel = 0;
        }
        else
            if (String.Equals(abilitySplit[1], "any")) //universal ability
            {
                IsBaseAbility = false;
                RequireUnitLevel = 0;
            }
            else
                if (String.Equals(abilitySplit[1], "default"))
                {
                    IsBaseAbility = true;
                    RequireUnitLevel = 0;
                    IsDefaultAbility = true;
                }
                else
                {
                    IsBaseAbility = false;
                    // The level is the text after the first '@'. With no '@', IndexOf gives -1, so
                    // the whole token is parsed and a bare "3" also works.
                    RequireUnitLevel = int.Parse(abilitySplit[1].Substring(abilitySplit[1].IndexOf(_parameterSeparators) + 1));
                }
        RequireAbilityNames = new List<string>();
        RequireAbilityLevels = new List<int>();
        {
            for (int i = 2; i < abilitySplit.Length; i++)
            {
                int separatorIndex = abilitySplit[i].IndexOf(_parameterSeparators);
                if (separatorIndex < 0)
                {
                    // A prerequisite without '@' is recorded with level 0.
                    RequireAbilityNames.Add(abilitySplit[i]);
                    RequireAbilityLevels.Add(0);
                }
                else
                {
                    RequireAbilityNames.Add(abilitySplit[i].Substring(0, separatorIndex));
                    RequireAbilityLevels.Add(int.Parse(abilitySplit[i].Substring(separatorIndex + 1)));
                }
            }
            // The voice text is trimmed and lowercased, then matched to UnitSounds ignoring case.
            // An empty voice gives None, and an unknown name throws.
            if (voiceParsSplit.Length > 1)
            {
                string voiceString = voiceParsSplit[1].Trim().ToLower();
                if (!string.IsNullOrEmpty(voiceString))
                    VoiceSound = (UnitSounds)Enum.Parse(typeof (UnitSounds), voiceString, true);
                else 
                    VoiceSound = UnitSounds.None;
            }
            else
            {
                VoiceSound = UnitSounds.None;
            }
        }
    }
    public string SysName;
    public int StartLevel = 1;
    public int RequireUnitLevel; //Is for base and normal abilities . Ft: level 4 is required to have ability "máshine gun level 3"
    public List<string> RequireAbilityNames;
    public List<int> RequireAbilityLevels;
    public bool IsBaseAbility;
    public bool IsDefaultAbility;
    public UnitSounds VoiceSound = UnitSounds.None;
    /// <summary>
    /// The original argument is not used. Base and default abilities always pass; "any" abilities
    /// have level 0, so they pass for any non-negative unit level.
    /// </summary>
    public bool Check(UnitOriginalData original, int unitLvl)
    {
        if (IsBaseAbility || IsDefaultAbility)
            return true;

        return unitLvl >= RequireUnitLevel;
    }

    public void PrintDebugString()
    {
        Debug.Log(string.Format("name {0} unitlevel {1} is base {2}", SysName, RequireUnitLevel, IsBaseAbility));
        for (int iReq = 0;iReq < RequireAbilityLevels.Count;iReq++)
        {
            Debug.Log(string.Format("reqarimentAbility {0} with level {1}", RequireAbilityNames[iReq], RequireAbilityLevels[iReq]));
        }

    }
};

public class UnitDataBase : EnumerableEntityDataBase<UnitOriginalData>
{
    public enum DataColumns
    {
        Sysname = 0,
        Tag,
        LocalKey, 
        Health,
        Initiative, 
        HireCost,
        Salary,
        SellCost,
        KillXp, 
        XpLvls,
        ModelName,
        TextureName,
        TakeDamageEffect,
        AvatarName,
        Evesaion,
        Accuracy,
        Resistance,
        ActionPoints,
        AiBehavior,
        FirstAbility
    }

    public UnitDataBase(int campaignIndex) : base(campaignIndex)
    {
    }

    protected override string FormatPath
    {
        get { return "CSV/campaign-{0}/units"; }
    }

    /// <summary>
    /// Builds a new list on each call, so changes to it do not touch the dictionary.
    /// </summary>
    public List<UnitOriginalData> Raw
    {
        get { return _units.Values.ToList(); }
    }

    private Dictionary<string, UnitOriginalData> _units;

    /// <summary>
    /// An unknown key is logged as plain info, not as an error, and null is returned.
    /// </summary>
    public override UnitOriginalData this[string key]
    {
        get
        {
            if (_units.ContainsKey(key.ToLower()))
                return _units[key.ToLower()];

            Debug.Log("There are no such unit: " + key);
            return null;
        }
    }

    protected override void Initialize(int campaignIndex)
    {
        _units = new Dictionary<string, UnitOriginalData>();

        var interimList = ResourceTextLoader.LoadData(Path);
        foreach (var pair in interimList)
            _units.Add(pair.Key.ToLower(), Parse(pair.Value));
    }

    public override IEnumerator<UnitOriginalData> GetEnumerator()
    {
        return _units.Values.GetEnumerator();
    }

    UnitOriginalData Parse(string unitString)
    {
        // The whole row is lowercased first, so names, model, texture, avatar, effect and ability
        // strings are all stored in lowercase.
        unitString = unitString.ToLower();

        var unit = new UnitOriginalData();

        var origSplit = unitString.Split(GlobalParser.SeparatorColumns, StringSplitOptions.RemoveEmptyEntries).Select(x => x.Trim()).ToArray();

        unit.SysName = origSplit[(int)DataColumns.Sysname].ToLower();
        unit.Tag = origSplit[(int)DataColumns.Tag].ToLower();
        unit.LocalizationKey = origSplit[(int)DataColumns.LocalKey].ToLower();
        unit.Health = int.Parse(origSplit[(int)DataColumns.Health]);
        unit.Initiative = int.Parse(origSplit[(int)DataColumns.Initiative]);

        var subsplit = origSplit[(int)DataColumns.HireCost].Split(GlobalParser.SeparatorList, StringSplitOptions.RemoveEmptyEntries);
        unit.HireCost = new List<int>(subsplit.Length);
        // Index in HireCost is the unit level; for example, a cell "100,200" becomes [-1, 100,
        // 200].
        unit.HireCost.Add(-1);// lvl 0 is fictional u cant hire unit of lvl 0
        foreach (var cost in subsplit)
            unit.HireCost.Add(int.Parse(cost));

        unit.Salary = int.Parse(origSplit[(int)DataColumns.Salary]);

        subsplit = origSplit[(int)DataColumns.SellCost].Split(GlobalParser.SeparatorList, StringSplitOptions.RemoveEmptyEntries);
        unit.SellCost = new List<int>(subsplit.Length);
        unit.SellCost.Add(-1);// lvl 0 is fictional u cant sell unit of lvl 0
        foreach (var cost in subsplit)
            unit.SellCost.Add(int.Parse(cost));

        unit.Accuracy = int.Parse(origSplit[(int)DataColumns.Accuracy]);
        unit.Evasion = int.Parse(origSplit[(int)DataColumns.Evesaion]);
        unit.ActionPoints = int.Parse(origSplit[(int)DataColumns.ActionPoints]);
        // Resistance values are split on SeparatorArguments, not SeparatorList. At least four
        // values must be present or indexing throws. Values are parsed with the invariant culture.
        string[] resSplit = origSplit[(int) DataColumns.Resistance].Split(GlobalParser.SeparatorArguments, StringSplitOptions.RemoveEmptyEntries);
        for (int i = 0; i < (int) UnitOriginalData.ResistanceType.Poison + 1; i++)
            unit.Resistance[i] = Convert.ToSingle(resSplit[i], System.Globalization.CultureInfo.InvariantCulture);

        // Unlike the cost lists, KillXp has no placeholder at index 0.
        subsplit = origSplit[(int)DataColumns.KillXp].Split(GlobalParser.SeparatorList, StringSplitOptions.RemoveEmptyEntries);
        unit.KillXp = new List<int>(subsplit.Length);
        foreach (var xp in subsplit)
            unit.KillXp.Add(int.Parse(xp));

        subsplit = origSplit[(int)DataColumns.XpLvls].Split(GlobalParser.SeparatorList, StringSplitOptions.RemoveEmptyEntries);
        unit.XpLvls = new List<int>(subsplit.Length);
        unit.XpLvls = new List<int>();
        foreach (var xp in subsplit)
            unit.XpLvls.Add(int.Parse(xp));

        unit.ModelName = origSplit[(int)DataColumns.ModelName];
        unit.TextureName = origSplit[(int)DataColumns.TextureName];
        unit.TakeDamageEffect = origSplit[(int)DataColumns.TakeDamageEffect];
        unit.AvatarName = origSplit[(int)DataColumns.AvatarName];
        // parse AIBehavior

        string AIString = origSplit[(int)DataColumns.AiBehavior];
        // Each behavior name is matched to AbilityBehavior ignoring case; an unknown name throws.
        var AIBehaviors = AIString.Split(GlobalParser.SeparatorArguments, StringSplitOptions.RemoveEmptyEntries);
        unit.AiBehavior = new List<AbilityBehavior>(AIBehaviors.Count());
        foreach (var aiStr in AIBehaviors)
            unit.AiBehavior.Add((AbilityBehavior)Enum.Parse(typeof(AbilityBehavior), aiStr, true));

        unit.Abilities = new List<AbilityRequirementsInfo>();

        // Every column after the fixed ones is an ability, so a unit can have any number of
        // abilities.
        for (var i = (int)DataColumns.FirstAbility; i < origSplit.Length; i++ )
            unit.Abilities.Add(new AbilityRequirementsInfo(origSplit[i]));

        return unit;
    }
}

/*
 * Loads the spawn definitions of one campaign from the text resource built from FormatPath. Each
 * row becomes a SpawnOriginalData, stored under the key the loader returns. The indexer and the
 * enumerator both read the dictionary that Initialize creates. A lookup with an unknown key logs
 * an error and returns null.
 */
using System;
using UnityEngine;
using System.Linq;
using Random = UnityEngine.Random;
using System.Collections.Generic;
using System.IO;

public class SpawnDataBase : EnumerableEntityDataBase<SpawnOriginalData>
{
    /// <summary>
    /// Each value is the index of its cell in the split row, so the order here must match the
    /// column order of the file.
    /// </summary>
    public enum DataColumns
    {
        Sysname = 0,
        Tag,
        Place,
        OpenCondition,
        CloseCondition,
        Behaviour,
        Delay,
        Period,
        Charges,
        Squad,
        Icon
    }

    private Dictionary<string, SpawnOriginalData> _spawnDatas;

    public SpawnDataBase(int campaignIndex) : base(campaignIndex)
    {
    }

    protected override string FormatPath
    {
        get { return "CSV/campaign-{0}/spawns"; }
    }

    public override SpawnOriginalData this[string key]
    {
        get
        {
            if (_spawnDatas.ContainsKey(key))
                return _spawnDatas[key];

            Debug.LogError("There are no such spawn: " + key);
            return null;
        }
    }

    protected override void Initialize(int campainIndex)
    {
        _spawnDatas = new Dictionary<string, SpawnOriginalData>();

        var interimList = ResourceTextLoader.LoadData(Path);
        foreach (var pair in interimList)
        {
            var parsedSpawn = Parse(pair.Value);
            if (parsedSpawn != null)
                _spawnDatas.Add(pair.Key, parsedSpawn);
        }
    }

    public override IEnumerator<SpawnOriginalData> GetEnumerator()
    {
        return _spawnDatas.Values.GetEnumerator();
    }

    SpawnOriginalData Parse(string source)
    {
        var spawn = new SpawnOriginalData();
        // Empty cells are removed, which shifts every later column left by one. Every cell must
        // therefore hold something, with "none" used for an absent condition.
        var origSplit = source.Split(GlobalParser.SeparatorColumns, StringSplitOptions.RemoveEmptyEntries).Select(x => x.Trim()).ToArray();
        spawn.SystemName = origSplit[(int)DataColumns.Sysname];
        spawn.Tag = origSplit[(int)DataColumns.Tag];
        spawn.Place = origSplit[(int) DataColumns.Place];
        // A "none" cell leaves the condition at its default instead of parsing it.
        if (origSplit[(int) DataColumns.OpenCondition] != "none")
            spawn.OpenCondition = GlobalParser.ParseCondition(origSplit[(int) DataColumns.OpenCondition]);
        if (origSplit[(int) DataColumns.CloseCondition] != "none")
            spawn.CloseCondition = GlobalParser.ParseCondition(origSplit[(int) DataColumns.CloseCondition]);
        spawn.Behaviour = GlobalParser.ParseSquadBehaviour(origSplit[(int)DataColumns.Behaviour]);
        // int.Parse throws on a non-numeric cell, which aborts the whole Initialize.
        spawn.Delay = int.Parse(origSplit[(int)DataColumns.Delay]);
        spawn.Period = int.Parse(origSplit[(int)DataColumns.Period]);
        spawn.Charges = int.Parse(origSplit[(int)DataColumns.Charges]);
        spawn.Squad = origSplit[(int)DataColumns.Squad];
        spawn.Incon = origSplit[(int)DataColumns.Icon];
        return spawn;
    }
}

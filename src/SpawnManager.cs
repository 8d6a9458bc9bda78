using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Runs the campaign's spawns. A spawn opens when its OpenCondition holds (at once when it has
/// none) and belongs to the faction its Tag names. Once opened it stays in Spawns: when its
/// CloseCondition holds it is replaced by an emptied one (no delay, no charges), which is no
/// longer active and is never opened again. Conditions are checked against the quests' global
/// context.
/// </summary>
public class SpawnManager
{
    public SpawnManager()
    {
        SpawnDatas = GameCore.DataBase.Spawns.ToDictionary(x => x.SystemName);
        Spawns = new List<Spawn>();
    }

    /// <summary>
    /// The spawns table by SystemName.
    /// </summary>
    public Dictionary<string, SpawnOriginalData> SpawnDatas { get; private set; }

    /// <summary>
    /// Every spawn opened so far, active or not.
    /// </summary>
    public List<Spawn> Spawns { get; private set; }

    /// <summary>
    /// Runs once in each phase of the human player: opens and closes spawns by their conditions,
    /// then ticks each active spawn's delay and period and lets it spawn.
    /// </summary>
    public void Execute()
    {
        LocalDataContext context = MapCore.QuestManager.DataContext;
        foreach (var data in SpawnDatas.Values)
        {
            Spawn spawn = Spawns.FirstOrDefault(x => x.SpawnData == data);
            if (spawn == null && (data.OpenCondition == null || data.OpenCondition.Check(context)))
            {
                spawn = new Spawn(data, GlobalParser.ParseEnumFaction(data.Tag));
                Spawns.Add(spawn);
            }

            if (spawn != null && spawn.IsActive && data.CloseCondition != null && data.CloseCondition.Check(context))
            {
                Spawns[Spawns.IndexOf(spawn)] = new Spawn(data, spawn.Faction, spawn.Place, spawn.Behaviour, 0, 0);
            }
        }

        foreach (var spawn in Spawns.Where(x => x.IsActive))
        {
            spawn.HandlePeriodAndDelay();
            spawn.SpawnSquads();
        }
    }

    /// <summary>
    /// Replaces the spawns with those of a saved game.
    /// </summary>
    public void Load(List<SpawnSaveData> saves)
    {
        Spawns = saves.Select(x => new Spawn(SpawnDatas[x.Name], x)).ToList();
    }

    public List<SpawnSaveData> GenerateSave()
    {
        return Spawns.Select(x => x.GenerateSave()).ToList();
    }
}

using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The map's side of battles: whether a squad meets enemies at a point, and the fights there, one
/// each battle phase.
/// </summary>
public class BattleManager
{
    private readonly Map _map;

    public BattleManager(Map map)
    {
        _map = map;
    }

    /// <summary>Set while the map waits for a battle's result to come back.</summary>
    public bool IsReturnFromBattle { get; set; }

    /// <summary>Entering the point means a fight: enemies stand there, or it is an enemy's station.</summary>
    public bool ConflictSituation(Squad squad, MapPoint point)
    {
        if (_map.SquadManager.GetHostileSquads(squad, point).Count > 0)
        {
            return true;
        }
        var station = point.GetStation();
        return station != null && station.Owner != squad.Player
            && squad.Player.GetRelation(station.Owner.Faction) == FactionRelation.War;
    }

    /// <summary>The squad fights the strongest enemy squad at the point.</summary>
    public IEnumerator HandleBattlePhase(Squad squad, MapPoint point)
    {
        IsReturnFromBattle = false;
        var enemy = _map.SquadManager.GetHostileSquads(squad, point).OrderByDescending(Strength).FirstOrDefault();
        if (enemy != null)
        {
            AutoResolve(squad, enemy);
            _map.SquadManager.SquadCleanUp();
        }
        yield return null;
    }

    /// <summary>
    /// The stronger squad wins: the loser's units fall, the winner loses health as the loser was
    /// strong, spread over its living units, and gains the fallen units' kill experience.
    /// </summary>
    public static Squad AutoResolve(Squad attacker, Squad defender)
    {
        float attack = Strength(attacker), defence = Strength(defender);
        var winner = attack > defence ? attacker : defender;
        var loser = winner == attacker ? defender : attacker;
        float loss = winner == attacker ? defence : attack;

        int experience = 0;
        foreach (var unit in loser.Units.Where(x => x.IsAlive))
        {
            experience += unit.UnitOriginalData.KillXp[System.Math.Min(unit.Level, unit.UnitOriginalData.KillXp.Count) - 1];
            unit.TakeDamage(-unit.Health * 100f, AbilityData.Source.None);
        }
        List<UnitData> survivors = winner.Units.Where(x => x.IsAlive).ToList();
        foreach (var unit in survivors)
        {
            float damage = System.Math.Min(loss / survivors.Count, unit.Health - 1);
            unit.TakeDamage(-damage, AbilityData.Source.None);
            unit.AddExp(experience / survivors.Count);
        }
        return winner;
    }

    /// <summary>A squad's strength: the health of its living units, weighed by their level.</summary>
    public static float Strength(Squad squad)
    {
        return squad.Units.Where(x => x.IsAlive).Sum(x => x.Health * x.Level);
    }
}

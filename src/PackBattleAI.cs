/*
 * Coordinates a pack through one shared instance, whose PackMaster and MasterTarget persist across
 * calls for different units. When the master is missing or dead, a new one is picked from the
 * acting unit's side. The pick is the highest-level live unit, preferring non-supports. The
 * master's own Attack or Debuff choice sets MasterTarget. Other units act on the master when they
 * can reach it, and otherwise, unless their first behaviour is Summon, focus the master's target.
 * CheckUnitLogic then picks among whatever remains.
 */
using System; 
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PackBattleAI : BasicBattleAI
{
    public UnitCombatController PackMaster { get; private set; }
    public UnitCombatController MasterTarget { get; private set; }
    private bool PackMaserIsAvailable { get { return PackMaster != null && PackMaster.Data.IsAlive; } }
    private bool MasterTargetIsAvalable { get { return MasterTarget != null && MasterTarget.Data.IsAlive; } }

    protected override void CheckSquadLogic()
    {
        if (!PackMaserIsAvailable)
        {
            DelegadeNewPackMaster();
        }

        if (_unit == PackMaster)
        {
            base.CheckSquadLogic();
        }
        else if (PackMaserIsAvailable && _targetSuggestions.Any(x => x.Target == PackMaster))
        {
            // Units whose suggestions include the master act on it alone; the next branch makes
            // the rest focus MasterTarget when it is in reach.
            _targetSuggestions.RemoveAll(x => x.Target != PackMaster);
        }
        else if(MasterTargetIsAvalable && _targetSuggestions.Any(x => x.Target == MasterTarget) 
            && _unit.Data.UnitOriginalData.AiBehavior[0] != AbilityBehavior.Summon)
        {
            _targetSuggestions.RemoveAll(x => x.Target != MasterTarget);
        }
    }

    protected override AbilitySuggestion MakeFinalSuggestion()
    {
        var sugestion = _targetSuggestions.Count > 0 ? _targetSuggestions[0] : null;

        // Only the master's Attack or Debuff choices set MasterTarget, and the value stays until
        // that target dies or the master picks again.
        if (_unit == PackMaster && sugestion != null)
        {
            if (sugestion.Behaviour == AbilityBehavior.Debuff || sugestion.Behaviour == AbilityBehavior.Attack)
            {
                MasterTarget = sugestion.Target;
            }     
        }

        return sugestion;
    }

    private void DelegadeNewPackMaster()
    {
        UnitBattleSide packSide = _unit.Side;
        var all = BattleCore.BattleCore.BattleController.Units.Where(x => x.Data.IsAlive && x.Side == packSide).ToList();
        if(all.Count < 1)
        {
            PackMaster = _unit;
        }
        // Non-support units are preferred as master; a support leads only when no other live unit
        // on that side remains.
        List<UnitCombatController> nonSupport = new List<UnitCombatController>();
        foreach(var u in all)
        {
            if (!UnitIsSupport(u))
            {
                nonSupport.Add(u);
            }
        }
        if (nonSupport.Count > 0)
        {
            all = nonSupport;
        }

        // The highest Level wins, and the earliest unit in Units wins ties.
        UnitCombatController highestLevelUnit = all.Count > 0 ? all[0] : null;
        foreach (var u in all)
        {
            if(highestLevelUnit.Data.Level < u.Data.Level)
            {
                highestLevelUnit = u;
            }
        }

        PackMaster = all.FirstOrDefault(x => x == highestLevelUnit);
    }
}

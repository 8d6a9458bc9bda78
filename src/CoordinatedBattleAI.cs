/*
 * Adds a targeting rule for units whose first AiBehavior is Attack or Debuff: they focus enemy
 * supports, meaning units whose own first behaviour is Heal or Buff. All targets are kept when no
 * such support is in reach. The rule reads AiBehavior[0], so the acting unit needs a non-empty
 * list.
 */
using System.Collections.Generic;
using UnityEngine;

public class CoordinatedBattleAI : BasicBattleAI
{
    protected override void CheckSquadLogic()
    {
        var behaviour = _unit.Data.UnitOriginalData.AiBehavior[0];
        if(behaviour != AbilityBehavior.Attack && behaviour != AbilityBehavior.Debuff)
        {
            return;
        }

        List<AbilitySuggestion> preferedTargets = new List<AbilitySuggestion>();
        foreach (var sugestion in _targetSuggestions)
        {
            if (sugestion.Target.Side != _unit.Side && UnitIsSupport(sugestion.Target))
            {
                preferedTargets.Add(sugestion);
            }
        }

        if (preferedTargets.Count > 0)
        {
            _targetSuggestions = preferedTargets;
        }

        base.CheckSquadLogic();
    }
}

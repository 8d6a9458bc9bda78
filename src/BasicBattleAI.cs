/*
 * Picks an action for one combat unit: an ability and a single target, or a movement command.
 * GetAbilityForUnit gathers the unit's charged manual abilities and makes one suggestion per valid
 * live target. Each suggestion is scored by where its behaviour sits in the unit's AiBehavior
 * list. The suggestions are then sorted and narrowed by CheckSquadLogic, then CheckUnitLogic, then
 * MakeFinalSuggestion, all of which share _unit and _targetSuggestions. Subclasses override these
 * hooks. GetMoveCommand works apart from that path, walking the unit's behaviours in order until
 * one of them asks for a move.
 */
using System; 
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class BasicBattleAI
{
    public const int PRIORITY_STEP = 10;

    /// <summary>
    /// One candidate action, pairing an ability with a single target; Behaviour and Priority stay
    /// unset until SetPriority runs.
    /// </summary>
    public class AbilitySuggestion
    {
        public UnitCombatController Target { get; set; }
        public int Priority { get; set; }
        public AbilityBehavior Behaviour { get; set; }
        public Ability Ability { get; set; }

        /// <summary>
        /// Copies the ability's behaviour and scores it by its rank in the unit's AiBehavior list,
        /// with earlier entries scoring higher. With [Attack, Heal, Buff], Attack scores (3 - 0) *
        /// 10 = 30 and Buff scores (3 - 2) * 10 = 10; a behaviour not in the list scores 0.
        /// </summary>
        public void SetPriority(UnitOriginalData unitOriginalData)
        {
            Behaviour = Ability.Info.OriginalData.Behaviour;
            var rank = unitOriginalData.AiBehavior.Count - unitOriginalData.AiBehavior.IndexOf(Behaviour);
            // IndexOf gives -1 for an absent behaviour, which would make rank Count + 1 and
            // outrank every listed one, so this check sets it to zero.
            if (!unitOriginalData.AiBehavior.Contains(Behaviour))
            {
                rank = 0;
            }
            Priority = rank * PRIORITY_STEP;
        }
    }

    /// <summary>
    /// Per-call working state: GetAbilityForUnit overwrites these on every call, so an instance
    /// handles one unit at a time and the hooks read them during that call.
    /// </summary>
    private List<Ability> _avaiableManualAbilities;
    protected List<AbilitySuggestion> _targetSuggestions;
    protected UnitCombatController _unit;

    /// <summary>
    /// Chance threshold in CheckUnitLogic: a roll above it sends a Heal or Attack at the
    /// lowest-health target, any other roll at a random one.
    /// </summary>
    private float _dumbValue = 0.5f;

    public BasicBattleAI()
    {
    }

    /// <summary>
    /// Returns the chosen suggestion, or null when no charged manual ability has a valid target.
    /// The hooks run in a fixed order: CheckSquadLogic narrows the targets, CheckUnitLogic cuts
    /// down to one behaviour, one ability and usually one target, and MakeFinalSuggestion reads
    /// what is left.
    /// </summary>
    public AbilitySuggestion GetAbilityForUnit(UnitCombatController unit)
    {
        _unit = unit;
        // Only abilities with a charge ready count here, while GetMoveCommand also accepts
        // abilities that still have charges left.
        _avaiableManualAbilities = unit.GetAbilitiesByUsageType(AbilityData.UsageType.Manual, false).Where(x => x.Charged).ToList();
        _targetSuggestions = new List<AbilitySuggestion>();
        foreach(var ability in _avaiableManualAbilities)
        {
            var sugestions = GetTargetsForAbility(ability);

            foreach (var s in sugestions)
            {
                s.SetPriority(unit.Data.UnitOriginalData);
                _targetSuggestions.Add(s);
            }
        }

        if (_targetSuggestions.Count < 1)
        {
            return null;
        }

        // Ascending order puts the highest priority last, where CheckUnitLogic reads the top
        // behaviour; OrderBy is stable, so equal priorities keep their collection order.
        _targetSuggestions = _targetSuggestions.OrderBy(x => x.Priority).ToList();

        CheckSquadLogic();
        CheckUnitLogic();

        return MakeFinalSuggestion();
    }

    /// <summary>
    /// For Heal, Attack, Buff and Debuff, CheckUnitLogic leaves a single suggestion; for other
    /// behaviours several can remain, and the first one wins.
    /// </summary>
    protected virtual AbilitySuggestion MakeFinalSuggestion()
    {
        return _targetSuggestions.Count > 0 ? _targetSuggestions[0] : null;
    }

    protected virtual void CheckUnitLogic()
    {
        if(_targetSuggestions.Count < 1)
        {
            return;
        }

        var mostPriorityBehaviour = _targetSuggestions[_targetSuggestions.Count - 1].Behaviour;

        // A top Heal gives way when the unit also has a non-Attack, non-Heal option and every heal
        // target is above half health, for example 60 of 100; with only Attack and Heal options
        // the heal stays.
        if (mostPriorityBehaviour == AbilityBehavior.Heal)
        {
            if (_targetSuggestions.Any(x => x.Behaviour != AbilityBehavior.Attack && x.Behaviour != AbilityBehavior.Heal))
            {
                var healSuggestions = _targetSuggestions.Where(x => x.Behaviour == AbilityBehavior.Heal).ToList();
                if (healSuggestions.All(y => y.Target.Data.Health / y.Target.Data.MaxHealth > 0.5f))
                {
                    _targetSuggestions.RemoveAll(x => x.Behaviour == AbilityBehavior.Heal);
                }

                mostPriorityBehaviour = _targetSuggestions[_targetSuggestions.Count - 1].Behaviour; // чтобы поведение с наибольшим приоритетом получалось уже после всех отсевов
            }
        }

        // Only the top behaviour survives, so the weighted draw below chooses among abilities of
        // that behaviour alone.
        _targetSuggestions.RemoveAll(x => x.Behaviour != mostPriorityBehaviour);

        Ability chousenAbility = GetRandomAbilityByWeight();
        _targetSuggestions = _targetSuggestions.Where(x => x.Ability == chousenAbility).ToList();

        // Heal and Attack choose one target by health, Buff and Debuff by the target's role,
        // echelon and level; other behaviours keep every target of the chosen ability.
        if(chousenAbility.Info.OriginalData.Behaviour == AbilityBehavior.Heal ||
            chousenAbility.Info.OriginalData.Behaviour == AbilityBehavior.Attack)
        {
            float chance = RuntimeVariables.RandomDecimal(0f, 1f);
            UnitCombatController weakestTarget = null;
            if (chance > _dumbValue)
            {
                // Finds the lowest Health among the targets, then takes the first suggestion with
                // that value, so ties go to the earliest.
                float minHp = _targetSuggestions[0].Target.Data.Health;
                foreach (var s in _targetSuggestions)
                {
                    var currentHp = s.Target.Data.Health;
                    if(minHp > currentHp)
                    {
                        minHp = currentHp;
                    }
                }

                weakestTarget = _targetSuggestions.FirstOrDefault(x => x.Target.Data.Health == minHp).Target;
            }
            else
            {
                weakestTarget = _targetSuggestions[RuntimeVariables.RandomInteger(0, _targetSuggestions.Count)].Target;
            }

            // Collapses the list to the first suggestion aimed at the picked target.
            _targetSuggestions = new List<AbilitySuggestion>() { _targetSuggestions.FirstOrDefault(x => x.Target == weakestTarget) };

        }
        else if(chousenAbility.Info.OriginalData.Behaviour == AbilityBehavior.Buff ||
                chousenAbility.Info.OriginalData.Behaviour == AbilityBehavior.Debuff)
        {
            List<AbilitySuggestion> preferedTargets = new List<AbilitySuggestion>();
            foreach (var s in _targetSuggestions)
            {
                // Prefers targets whose own first AiBehavior is Attack; when none qualifies, every
                // target stays.
                var priorityBehaviourForUnit = GetPriorityBehaviourForUnit(s.Target);

                if (priorityBehaviourForUnit == AbilityBehavior.Attack)
                {
                    preferedTargets.Add(s);
                }          
            }

            if (preferedTargets.Count > 0)
            {
                _targetSuggestions = preferedTargets;
            }

            if (chousenAbility.Info.OriginalData.Behaviour == AbilityBehavior.Buff)
            {
                // A player-side unit buffs the highest echelon among its targets, and a unit on
                // any other side the lowest. For example, with echelons 1, 3 and 3, a player unit
                // keeps both echelon-3 targets.
                int searchEchelon = _targetSuggestions[0].Target.Echelon;

                if(_unit.Side == UnitBattleSide.Player)
                {
                    foreach (var s in _targetSuggestions)
                    {
                        if (searchEchelon < s.Target.Echelon)
                        {
                            searchEchelon = s.Target.Echelon;
                        }
                    }
                }
                else
                {
                    foreach (var s in _targetSuggestions)
                    {
                        if (searchEchelon > s.Target.Echelon)
                        {
                            searchEchelon = s.Target.Echelon;
                        }
                    }
                }

                _targetSuggestions = _targetSuggestions.Where(x => x.Target.Echelon == searchEchelon).ToList();
            }

            // Among the remaining targets, the first one with the highest Level wins.
            int maxLvl = _targetSuggestions[0].Target.Data.Level;

            foreach (var s in _targetSuggestions)
            {
                var level = s.Target.Data.Level;
                if(maxLvl < level)
                {
                    maxLvl = level;
                }
            }

            _targetSuggestions = new List<AbilitySuggestion>() { _targetSuggestions.FirstOrDefault(x => x.Target.Data.Level == maxLvl) };
        }
    }

    /// <summary>
    /// Draws one distinct ability from the suggestions with weight Level + 1. For abilities at
    /// levels 0 and 2, the weights are 1 and 3 out of 4, the borders are 0.25 and 1, and a roll of
    /// 0.6 lands on the second ability.
    /// </summary>
    public virtual Ability GetRandomAbilityByWeight()
    {
        int complextWeight = 0;
        List<Ability> variants = new List<Ability>();
        foreach(var s in _targetSuggestions)
        {
            // Collects each ability once, in order of first appearance, so an ability with many
            // targets gets no extra weight.
            if(variants.All(x => x != s.Ability))
            {
                variants.Add(s.Ability);
            }
        }

        foreach (var ability in variants)
        {
            complextWeight += ability.Level + 1;
        }

        float step = 1f / complextWeight;
        float current = 0;

        List<float> controlePoints = new List<float>(variants.Count);
        for(int i = 0; i < variants.Count; i++)
        {
            float weightBorder = current + ((variants[i].Level + 1) * step);
            controlePoints.Add(weightBorder);
            current = weightBorder;
        }
        // The last border is 1 whatever the float sums gave, so every roll finds one.
        controlePoints[controlePoints.Count - 1] = 1f;

        float rundomValue = RuntimeVariables.RandomDecimal(0f, 1f);

        // The first border at or above the roll marks the drawn ability; with non-negative levels
        // the borders rise strictly, so IndexOf finds the matching slot.
        float bordersPoint = controlePoints.FirstOrDefault(x => x >= rundomValue);

        return variants[controlePoints.IndexOf(bordersPoint)];
    }

    /// <summary>
    /// Leaves the suggestions as they are; subclasses override this hook to narrow targets before
    /// CheckUnitLogic runs.
    /// </summary>
    protected virtual void CheckSquadLogic()
    {
        foreach (var sugestion in _targetSuggestions)
        {
        }
    }

    /// <summary>
    /// A unit's first AiBehavior entry counts as its role, and an empty list yields None.
    /// </summary>
    protected AbilityBehavior GetPriorityBehaviourForUnit(UnitCombatController unit)
    {
        return unit.Data.UnitOriginalData.AiBehavior.Count > 0 ? unit.Data.UnitOriginalData.AiBehavior[0] : AbilityBehavior.None;
    }

    protected bool UnitIsSupport(UnitCombatController unit)
    {
        var priority = GetPriorityBehaviourForUnit(unit);
        return priority == AbilityBehavior.Heal || priority == AbilityBehavior.Buff;
    }

    /// <summary>
    /// Builds one suggestion per live target from the ability's own selection, skipping targets the
    /// ability cannot serve. It skips a Buff or Debuff when the target already carries every
    /// secondary effect, a Heal when the target's Damage is not negative, and a Summon when there
    /// is no room to spawn.
    /// </summary>
    private List<AbilitySuggestion> GetTargetsForAbility(Ability ability)
    {
        var sugestions = new List<AbilitySuggestion>();
        foreach (var target in ability.SelectUnitsForExecute())
        {
            if (!target.Data.IsAlive)
            {
                continue;
            }

            var behavior = ability.Info.OriginalData.Behaviour;

            if (behavior == AbilityBehavior.Buff || behavior == AbilityBehavior.Debuff)
            {
                // A null SecondaryEffects leaves every live target in, while an empty list makes
                // All true, so then every target is skipped.
                if (ability.Info.SecondaryEffects != null && ability.Info.SecondaryEffects.All(x => target.Abilities.Any(y => y.Info.OriginalData.SystemName == x.EffectSystemName)))
                {
                    continue;
                }
            }
            else if (behavior == AbilityBehavior.Heal)
            {
                if (target.Data.Damage >= 0)
                {
                    continue;
                }
            }
            else if (behavior == AbilityBehavior.Summon)
            {
                // A spawn object whose name contains "cover", in any letter case, is checked
                // against cover room at the acting unit's echelon; other summons go through the
                // general spawn check for _unit.
                if (ability.Info.SpawnObjects.SpawnObject.ToLower().Contains("cover"))
                {
                    if (!BattleCore.BattleCore.BattleController.BattleFieldView.CanSpawnCover(_unit.Echelon))
                    {
                        continue;
                    }
                }
                else
                {
                    if (!BattleCore.BattleCore.BattleController.CanSpawn(_unit))
                    {
                        continue;
                    }
                }

            }

            var suggestion = new AbilitySuggestion();

            suggestion.Ability = ability;
            suggestion.Target = target;
            sugestions.Add(suggestion);
        }
        return sugestions;
    }

    /// <summary>
    /// Walks the unit's AiBehavior list in order and returns the first move any behaviour asks for,
    /// or Whait when none does. Heal and Buff move toward the nearest live ally, Attack and Debuff
    /// advance, and Summon backs off while its ability is charged. The Attack, Debuff and Summon
    /// checks use _unit, which the latest GetAbilityForUnit call set.
    /// </summary>
    public PlayerCommands GetMoveCommand(UnitCombatController unit)
    {
        var priorityBehaviourForUnit = unit.Data.UnitOriginalData.AiBehavior;
        foreach (var currentbeaviour in priorityBehaviourForUnit)
        {
            var abilitiesTmp = unit.GetAbilitiesByUsageType(AbilityData.UsageType.Manual, false);
            abilitiesTmp = abilitiesTmp.Where(x => x.Info.OriginalData.Behaviour == currentbeaviour).ToList();
            // Charged abilities are preferred; when there are none, abilities with charges left or
            // infinite charges count, so a healer still moves toward allies while recharging.
            var avalableAbilitiesByBehaviour = abilitiesTmp.Where(x => x.Charged).ToList();

            if (avalableAbilitiesByBehaviour.Count < 1)
            {
                avalableAbilitiesByBehaviour = abilitiesTmp.Where(x => x.InfiniteCharges || x.ChargesLeft > 0).ToList();
            }
            switch (currentbeaviour)
            {
                case AbilityBehavior.Heal:
                case AbilityBehavior.Buff:
                    {
                        if (BattleCore.BattleCore.BattleController.Units.Any(x => x.Data.IsAlive && x.Side == unit.Side && x != unit)
                            && avalableAbilitiesByBehaviour.Count > 0)
                        {
                            var neabyUnits = BattleCore.BattleCore.BattleController.Units.Where(x => x.Data.IsAlive && x != unit && x.Side == unit.Side).ToList();
                            if (neabyUnits.Count > 0)
                            {
                                var closestUnit = neabyUnits[0];
                                // Finds the nearest ally by echelon distance, and ties keep the
                                // earlier unit in Units; with the unit at echelon 2 and allies at
                                // 4 and 1, the ally at 1 wins.
                                foreach (var ally in neabyUnits)
                                {
                                    if (Math.Abs(ally.Echelon - unit.Echelon) < Math.Abs(closestUnit.Echelon - unit.Echelon))
                                    {
                                        closestUnit = ally;
                                    }
                                }

                                // When already level with that ally, the unit holds its place by
                                // taking cover if it can, or waiting otherwise.
                                if (closestUnit.Echelon == unit.Echelon)
                                {
                                    if (BattleCore.BattleCore.BattleController.CanCover(unit))
                                        return PlayerCommands.GetInCover;
                                    else
                                        return PlayerCommands.Whait;
                                }

                                // Otherwise the unit steps toward the ally's echelon, falling back
                                // to cover and then to waiting when that way is blocked.
                                var forwardDirection = BattleCore.BattleCore.BattleController.GetDirrectionForMove(unit, closestUnit.Echelon);
                                if (BattleCore.BattleCore.BattleController.CanMoveAtDirection(forwardDirection, unit))
                                {
                                    if (forwardDirection == MoveDirection.Forward)
                                        return PlayerCommands.MoveForward;
                                    else
                                        return PlayerCommands.MoveBackward;
                                }
                                else if (BattleCore.BattleCore.BattleController.CanCover(unit))
                                    return PlayerCommands.GetInCover;
                                else
                                    return PlayerCommands.Whait;

                            }
                        }
                        
                    }
                    // Without a live ally or a usable ability, the loop goes on to the next
                    // behaviour.
                    break;
                case AbilityBehavior.Attack:
                case AbilityBehavior.Debuff:
                    {
                        // Advances whenever it can, whether or not an ability of this behaviour is
                        // usable.
                        if (BattleCore.BattleCore.BattleController.CanMoveAtDirection(MoveDirection.Forward, _unit))
                        {
                            return PlayerCommands.MoveForward;
                        }
                    }
                    break;
                case AbilityBehavior.Summon:
                    {
                        var summonAbility = abilitiesTmp.FirstOrDefault(x => x.Info.OriginalData.Behaviour == AbilityBehavior.Summon);
                        // A charged summon pulls the unit back, moving forward only when backward
                        // is blocked; otherwise the unit tries forward first.
                        if(summonAbility != null && summonAbility.Charged)
                        {
                            if (BattleCore.BattleCore.BattleController.CanMoveAtDirection(MoveDirection.Backward, _unit))
                            {
                                return PlayerCommands.MoveBackward;
                            }
                            else if(BattleCore.BattleCore.BattleController.CanMoveAtDirection(MoveDirection.Forward, _unit))
                            {
                                return PlayerCommands.MoveForward;
                            }
                        }
                        else
                        {
                            if (BattleCore.BattleCore.BattleController.CanMoveAtDirection(MoveDirection.Forward, _unit))
                            {
                                return PlayerCommands.MoveForward;
                            }
                            else if (BattleCore.BattleCore.BattleController.CanMoveAtDirection(MoveDirection.Backward, _unit))
                            {
                                return PlayerCommands.MoveBackward;
                            }
                        }
                    }
                    break;
                default:
                    break;
            }
        }

        return PlayerCommands.Whait;
    }
}

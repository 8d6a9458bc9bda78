using System.Collections.Generic;
using System.Linq;

/// <summary>
/// An aura: while its owner lives, the units its effect is for (the owner's allies, or its
/// enemies) standing no more echelons away from the owner than its range hold the effect as an
/// affector; a unit that leaves the reach, or dies, loses it. Refresh follows the units' moves.
/// </summary>
public class AuraAbility : Ability
{
    private readonly Dictionary<UnitCombatController, Ability> _given = new Dictionary<UnitCombatController, Ability>();

    public AuraAbility(AbilityInfo info, UnitCombatController owner, UnitCombatController initiator)
        : base(info, owner, initiator)
    {
    }

    /// <summary>Gives the effect to the units now in reach and takes it from those out of it.</summary>
    public void Refresh()
    {
        if (!Owner.Data.IsAlive)
        {
            ClearGeivenBuffes();
            return;
        }
        bool friendly = Info.OriginalData.Target != AbilityData.TargetType.Enemy;
        var reach = BattleController.Units
            .Where(x => x != Owner && x.Data.IsAlive && (x.Side == Owner.Side) == friendly && Distance(x) <= Info.Range)
            .ToList();

        foreach (var pair in _given.ToList())
        {
            if (!reach.Contains(pair.Key))
            {
                Remove(pair.Key, pair.Value);
                _given.Remove(pair.Key);
            }
        }
        foreach (var unit in reach.Where(x => !_given.ContainsKey(x)))
        {
            _given[unit] = unit.AddAbilityByAura(AsAffector(unit.Data), Owner, this);
        }
    }

    /// <summary>Takes the effect back from every unit that holds it.</summary>
    public void ClearGeivenBuffes()
    {
        foreach (var pair in _given)
        {
            Remove(pair.Key, pair.Value);
        }
        _given.Clear();
    }

    public override void OnDelete()
    {
        ClearGeivenBuffes();
        base.OnDelete();
    }
}

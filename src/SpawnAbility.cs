/*
 * A combat ability that, when executed as a coroutine, places either a cover object or a unit on
 * the target's echelon through BattleController. It also builds a positive spawn preview that
 * names what will appear.
 */
using System;
using System.Collections;

public class SpawnAbility : Ability
{
    public SpawnAbility(AbilityInfo info, UnitCombatController owner, UnitCombatController initiator)
        : base(info, owner, initiator)
    {
    }

    public override IEnumerator Execute(UnitCombatController target, bool triggerSecondaryEffects = true, bool applyDamage = true)
    {
        // With no charge available, nothing happens and no charge is consumed.
        if (!Charged)
            yield break;
        if (!Condition(target))
        {
            // If the condition fails, a charge is still spent even though nothing is spawned.
            DecreaseCharges();
            yield break;
        }
        var spawnObject = Info.SpawnObjects;
        // The "cover" keyword is matched without regard to case; any other value is treated as a
        // unit template name.
        if (spawnObject.SpawnObject.ToLower() == "cover")
        {
            yield return BattleController.StartCoroutine(BattleController.SpawnCover(target.Echelon));
        }
        else
        {
            yield return
                BattleController.StartCoroutine(BattleController.SpawnUnit(Owner, spawnObject.SpawnObject, Owner.Side,
                    target.Echelon, Info.ActionAnimation, Info.OriginalData.MoveToSpawn,spawnObject.Level));
        }
        // The cooldown is set only for a positive Recharge, and the charge is spent after the
        // spawn coroutine finishes.
        if(Info.Recharge > 0)
            Cooldown = Info.Recharge;
        DecreaseCharges();
    }

    /// <summary>
    /// Предварительный просмотр способности
    /// </summary>
    public override AbilityHitDefinition PreviewEffect(UnitCombatController target)
    {
        var result = new AbilityHitDefinition();
        result.Positive = true;
        result.IsSpawn = true;
        result.AbilityName = Info.OriginalData.LocalizationKey;
        // The main hit points at the caster rather than the target, and SpawnName holds either
        // "Cover" or the unit template's localization key.
        result.MainHit = new SingleHitDefinition {Target = Owner};
        var spawnObject = Info.SpawnObjects;
        if (spawnObject.SpawnObject.ToLower() == "cover")
        {
            result.SpawnName = "Cover";
        }
        else
        {
            var unitTemplate = GameCore.DataBase.Units[spawnObject.SpawnObject];
            result.SpawnName = unitTemplate.LocalizationKey;
        }
        return result;
    }
}

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// An ability a battle unit holds (Owner), given by Initiator (the owner itself for the unit's own
/// abilities). A manual ability is used in the owner's turn on a target chosen among
/// SelectUnitsForExecute; an affector works on its owner at the start of each of the owner's turns
/// while it has charges, and leaves when they are spent. An ability waits Cooldown turns before
/// it can be used (PreCharge at first, Recharge after each use) and can be used as many times as
/// it has charges (no limit when the table gives none).
/// </summary>
public class Ability
{
    private const float ShotInterval = 0.2f;
    private const string MissKey = "battle-popup-miss";
    private const string CoverKey = "battle-popup-cover";
    private const string EvadeKey = "battle-popup-evade";

    /// <summary>The health change the last hit made (negative for damage), which the status bar shows.</summary>
    public static float megarealdamage;

    public Ability(AbilityInfo info, UnitCombatController owner, UnitCombatController initiator)
    {
        Info = info;
        Owner = owner;
        Initiator = initiator;
        ChargesLeft = info.Charges;
        Cooldown = info.PreCharge;
    }

    public AbilityInfo Info { get; private set; }

    public UnitCombatController Owner { get; private set; }

    public UnitCombatController Initiator { get; private set; }

    /// <summary>Counted from 0, as AbilityInfo.Level.</summary>
    public int Level
    {
        get { return Info.Level; }
    }

    public int ChargesLeft { get; protected set; }

    /// <summary>An ability without charges in the table is never spent.</summary>
    public bool InfiniteCharges
    {
        get { return Info.Charges <= 0; }
    }

    /// <summary>Turns left before the ability can be used again.</summary>
    public int Cooldown { get; protected set; }

    /// <summary>Ready for use: no cooldown left and a charge to spend.</summary>
    public bool Charged
    {
        get { return Cooldown <= 0 && (InfiniteCharges || ChargesLeft > 0); }
    }

    /// <summary>It helps its target: every ability but those aimed at enemies.</summary>
    public bool Positive
    {
        get { return Info.OriginalData.Target != AbilityData.TargetType.Enemy; }
    }

    protected BattleController BattleController
    {
        get { return BattleCore.BattleCore.BattleController; }
    }

    /// <summary>
    /// Spends a charge; an affector whose charges are spent leaves its owner.
    /// </summary>
    public void DecreaseCharges()
    {
        if (InfiniteCharges)
        {
            return;
        }
        ChargesLeft--;
        if (ChargesLeft <= 0 && Info.OriginalData.Type == AbilityData.UsageType.Affector)
        {
            Remove(Owner, this);
        }
    }

    /// <summary>
    /// Takes the ability from the unit; when what it gave back on leaving (see
    /// UnitCombatController.RemoveAbility) takes the unit's last health, the unit falls.
    /// </summary>
    protected static void Remove(UnitCombatController unit, Ability ability)
    {
        bool alive = unit.Data.IsAlive;
        unit.RemoveAbility(ability);
        if (alive && !unit.Data.IsAlive)
        {
            unit.View.StartCoroutine(unit.TakeDamage(0f, null));
        }
    }

    /// <summary>
    /// The start of the owner's turn: the cooldown runs down, and an affector on health hurts or
    /// heals its owner by its effect.
    /// </summary>
    public virtual void OnTurnStart()
    {
        if (Cooldown > 0)
        {
            Cooldown--;
        }
        var effect = Info.PrimaryEffect;
        if (Info.OriginalData.Type != AbilityData.UsageType.Affector || effect == null
            || effect.Characteristic != CharacteristicType.Health || !Owner.Data.IsAlive
            || (!InfiniteCharges && ChargesLeft <= 0))
        {
            return;
        }
        float value = Mathf.Round(effect.EffectParameter.Value);
        megarealdamage = value;
        float health = Owner.Data.Health;
        Owner.View.StartCoroutine(Owner.TakeDamage(value, null, Info.OriginalData.DamageSource));
        Popup(Owner, FormatValue(Owner.Data.Health - health), value >= 0);
    }

    /// <summary>
    /// The ability leaves its owner: what it added to the owner's initiative is taken back, so the
    /// turn order follows.
    /// </summary>
    public virtual void OnDelete()
    {
        var effect = Info.PrimaryEffect;
        if (Info.OriginalData.Type == AbilityData.UsageType.Affector && effect != null
            && effect.Characteristic == CharacteristicType.Initiative && Owner.OnInitiativeChanged != null)
        {
            Owner.OnInitiativeChanged(Owner, -(int)effect.EffectParameter.Value);
        }
    }

    /// <summary>
    /// The living units the ability may be used on now: enemies or allies (the owner among them)
    /// no more echelons away than its range, or the owner itself for abilities on the initiator
    /// and summons.
    /// </summary>
    public List<UnitCombatController> SelectUnitsForExecute()
    {
        var living = BattleController.Units.Where(x => x.Data.IsAlive);
        switch (Info.OriginalData.Target)
        {
            case AbilityData.TargetType.Enemy:
                return living.Where(x => x.Side != Owner.Side && Distance(x) <= Info.Range).ToList();
            case AbilityData.TargetType.Friend:
                return living.Where(x => x.Side == Owner.Side && Distance(x) <= Info.Range).ToList();
            default:
                return new List<UnitCombatController> { Owner };
        }
    }

    /// <summary>
    /// Every condition of the ability holds: for the unit it names (0 the owner, 1 the target),
    /// Factor × the characteristic + Term compares with zero by the condition's sign.
    /// </summary>
    public bool Condition(UnitCombatController target)
    {
        foreach (var condition in Info.OriginalData.Condition)
        {
            var unit = (int)condition.Target.Value == 0 ? Owner : target;
            float value = condition.Factor.Value * Characteristic(unit, (CharacteristicType)(int)condition.Parameter.Value) + condition.Term.Value;
            bool holds = condition.Sign == ConditionSignType.Less ? value < 0
                : condition.Sign == ConditionSignType.Greater ? value > 0
                : Mathf.Approximately(value, 0);
            if (!holds)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Uses the ability on the target: the owner turns to it and acts, then each shot goes at each
    /// unit the effect spreads to. A shot at an enemy may miss, strike the cover or be evaded (see
    /// UnitCombatController.CheckHit); a shot that hits changes the unit's characteristic by the
    /// effect, in whole points (damage lessened by the unit's resistance to the source) and, with
    /// triggerSecondaryEffects, gives the unit each secondary effect whose chance comes up. Then
    /// the cooldown starts and a charge is spent. An ability that is not charged does nothing; a
    /// failed condition spends a charge only.
    /// </summary>
    public virtual IEnumerator Execute(UnitCombatController target, bool triggerSecondaryEffects = true, bool applyDamage = true)
    {
        if (!Charged)
        {
            yield break;
        }
        if (!Condition(target))
        {
            DecreaseCharges();
            yield break;
        }

        var animation = Owner.View.AnimationController;
        if (target != Owner)
        {
            yield return Owner.View.StartCoroutine(animation.RotateTo(target.View.transform.position));
        }
        animation.PlayAnimation(Info.ActionAnimation, 1f);
        yield return new WaitForSeconds(animation.ActionDelayForAnimation(Info.ActionAnimation));
        ShowEffect(Info.VisualShoot, EffectType.Attack, Owner.View.AttackTransforms.FirstOrDefault() ?? Owner.View.transform);

        var targets = AffectedUnits(target);
        int shots = Math.Max(1, Info.Shots);
        for (int shot = 0; shot < shots; shot++)
        {
            foreach (var unit in targets.Where(x => x.Data.IsAlive).ToList())
            {
                var hit = Positive ? HitType.Hit : unit.CheckHit(HitChance(unit), Info.OriginalData.IsMeele, true);
                if (!string.IsNullOrEmpty(Info.Projectiles))
                {
                    yield return BattleController.StartCoroutine(Shoot(unit, hit));
                }
                yield return BattleController.StartCoroutine(ApplyHit(unit, hit, triggerSecondaryEffects, applyDamage));
            }
            yield return new WaitForSeconds(ShotInterval);
        }

        if (Info.Recharge > 0)
        {
            Cooldown = Info.Recharge;
        }
        DecreaseCharges();
    }

    /// <summary>
    /// What the ability would do to the target: the effect of a shot, the shots, and the chance a
    /// shot reaches it (certain for helping abilities).
    /// </summary>
    public virtual AbilityHitDefinition PreviewEffect(UnitCombatController target)
    {
        var effect = Info.PrimaryEffect;
        float value = effect == null ? 0f : effect.EffectParameter.MaximumValue;
        return new AbilityHitDefinition
        {
            AbilityName = Info.OriginalData.LocalizationKey,
            Positive = Positive,
            MainHit = new SingleHitDefinition
            {
                Target = target,
                MinValue = value,
                MaxValue = value,
                Hits = Math.Max(1, Info.Shots),
                Probability = Positive ? 100f : target.CalculateHitChance(HitChance(target), Info.OriginalData.IsMeele, true)
            }
        };
    }

    /// <summary>
    /// The chance in percent that a shot hits the unit before its cover and evasion: the mean of
    /// the ability's and the owner's accuracy, less the fading for each echelon beyond the first.
    /// </summary>
    public float HitChance(UnitCombatController unit)
    {
        float accuracy = (Info.Accuracy + Owner.Data.Accuracy) / 2f;
        return accuracy - Info.AccuracyFading * Math.Max(0, Distance(unit) - 1);
    }

    /// <summary>
    /// The units the effect reaches from the target: the target alone (point), the living units
    /// of its side on its echelon (line), or also on the echelons within the spreading parameter
    /// of it (splash).
    /// </summary>
    protected List<UnitCombatController> AffectedUnits(UnitCombatController target)
    {
        var effect = Info.PrimaryEffect;
        if (effect == null || effect.Spreading == SpreadingType.Point)
        {
            return new List<UnitCombatController> { target };
        }
        int reach = effect.Spreading == SpreadingType.Line || effect.SpreadingParameter == null
            ? 0
            : Math.Max(1, (int)effect.SpreadingParameter.Value);
        return BattleController.Units
            .Where(x => x.Data.IsAlive && x.Side == target.Side && Math.Abs(x.Echelon - target.Echelon) <= reach)
            .ToList();
    }

    /// <summary>
    /// Echelons from the owner to the unit; an echelon between them where no living unit stands
    /// does not count, as the lines close up when an echelon is cleared.
    /// </summary>
    protected int Distance(UnitCombatController unit)
    {
        int from = Math.Min(unit.Echelon, Owner.Echelon);
        int to = Math.Max(unit.Echelon, Owner.Echelon);
        int empty = Enumerable.Range(from + 1, Math.Max(0, to - from - 1))
            .Count(x => !BattleController.Units.Any(y => y.Data.IsAlive && y.Echelon == x));
        return to - from - empty;
    }

    /// <summary>
    /// The ability as an affector of the same effect (for the buffs auras give and the lasting
    /// effects of manual abilities), under its own name, so it never replaces the ability itself.
    /// </summary>
    protected AbilityInfo AsAffector(UnitData owner)
    {
        var data = GameCore.DataBase.Abilities[Info.OriginalData.SystemName];
        data.SystemName += "-effect";
        data.Type = AbilityData.UsageType.Affector;
        return new AbilityInfo(data, owner, Info.Level);
    }

    /// <summary>One shot's end on the unit: a popup for a miss, else the effect and the secondary effects.</summary>
    private IEnumerator ApplyHit(UnitCombatController unit, HitType hit, bool triggerSecondaryEffects, bool applyDamage)
    {
        switch (hit)
        {
            case HitType.Miss:
                Popup(unit, GlobalSettings.Localization[MissKey], false);
                yield break;
            case HitType.CoverHit:
                Popup(unit, GlobalSettings.Localization[CoverKey], false);
                yield break;
            case HitType.Evade:
                Popup(unit, GlobalSettings.Localization[EvadeKey], false);
                yield break;
        }

        ShowEffect(Info.VisualHit, EffectType.Other, unit.View.DamageRecieverTransform);
        if (triggerSecondaryEffects)
        {
            foreach (var binding in Info.SecondaryEffects)
            {
                if (RuntimeVariables.RandomDecimal(0f, 100f) < binding.EffectsChance.Value)
                {
                    int level = binding.Parameters.Count > 0 ? Math.Max(0, (int)binding.Parameters[0].Value - 1) : 0;
                    var info = new AbilityInfo(GameCore.DataBase.Abilities[binding.EffectSystemName], unit.Data, level);
                    unit.AddAbility(info, Owner);
                    Popup(unit, GlobalSettings.Localization[info.OriginalData.LocalizationKey], unit.Side == Owner.Side);
                }
            }
        }
        if (!applyDamage || Info.PrimaryEffect == null)
        {
            yield break;
        }

        var effect = Info.PrimaryEffect;
        if (effect.Characteristic != CharacteristicType.Health)
        {
            unit.AddAbility(AsAffector(unit.Data), Owner);
            yield break;
        }
        float value = Mathf.Round(effect.EffectParameter.Value);
        megarealdamage = value;
        if (value < 0)
        {
            unit.View.StartCoroutine(unit.View.RecieveDamage(effect.Spreading != SpreadingType.Point, true));
        }
        float health = unit.Data.Health;
        var taking = unit.View.StartCoroutine(unit.TakeDamage(value, null, Info.OriginalData.DamageSource));
        Popup(unit, FormatValue(unit.Data.Health - health), value >= 0);
        yield return taking;
    }

    /// <summary>The ability's projectile flies from the owner to where the shot ends.</summary>
    private IEnumerator Shoot(UnitCombatController unit, HitType hit)
    {
        var original = ResourceLoader.LoadOriginal("Projectiles", Info.Projectiles);
        var projectile = Pool.Pull(original, null).GetComponent<Projectile>();
        var start = Owner.View.ExtractAttackTransforms(projectile.Point).FirstOrDefault() ?? Owner.View.transform;
        projectile.transform.position = start.position;
        var response = new Response();
        projectile.Spawn(unit, hit, x => { }, response);
        while (!response.IsDone)
        {
            yield return null;
        }
    }

    private static float Characteristic(UnitCombatController unit, CharacteristicType characteristic)
    {
        switch (characteristic)
        {
            case CharacteristicType.Health:
                return unit.Data.Health;
            case CharacteristicType.MaxHealth:
                return unit.Data.MaxHealth;
            case CharacteristicType.Initiative:
                return unit.Data.Initiative;
            default:
                return (int)unit.Data.MovementType;
        }
    }

    private static void ShowEffect(string name, EffectType type, Transform place)
    {
        if (string.IsNullOrEmpty(name) || place == null)
        {
            return;
        }
        var effect = Pool.Instantiate(ResourceLoader.LoadOriginal(type, name), null);
        effect.transform.position = place.position;
    }

    private static string FormatValue(float value)
    {
        int shown = Mathf.RoundToInt(value);
        return shown > 0 ? "+" + shown : shown.ToString();
    }

    private static void Popup(UnitCombatController unit, string text, bool positive)
    {
        var colors = ColorPalet.Instance.PopupTextColors;
        unit.View.StartCoroutine(PopupManager.Instance.PopupString(text, unit.View.GUIPopupTransform, positive ? colors.PositiveEffects : colors.NegativeEffect));
    }
}

using System.Collections.Generic;

/// <summary>
/// What an ability is for; the battle AI and the ability views read it.
/// </summary>
public enum AbilityBehavior
{
    None,
    Attack,
    Heal,
    Buff,
    Debuff,
    Summon
}

/// <summary>
/// One row of the abilities table (see AbilityDataBase.DataColumns). The per-level lists hold one
/// entry for each level of the ability.
/// </summary>
public class AbilityData
{
    /// <summary>When the ability works: used by the unit (Manual), on its own in battle (Action),
    /// on the unit it was given to (Affector), or on the units around (Aura).</summary>
    public enum UsageType
    {
        Manual,
        Action,
        Affector,
        Aura
    }

    public enum TargetType
    {
        Enemy,
        Friend,
        Initiator,
        Spawn
    }

    /// <summary>The kind of damage; each has a resistance in UnitOriginalData's order (None is
    /// physical).</summary>
    public enum Source
    {
        None,
        Fire,
        Electric,
        Poison
    }

    public enum AbilityRangeType
    {
        Ranged,
        Meele
    }

    public enum AbilityVisibility
    {
        Hidden,
        Visible
    }

    /// <summary>Whether the sound plays once for the ability or for each shot.</summary>
    public enum SoundPlayType
    {
        Once,
        EachShot
    }

    /// <summary>When the sound plays: as the ability starts or as it hits.</summary>
    public enum SoundTime
    {
        Start,
        Hit
    }

    /// <summary>How a unit moves between echelons: freely, never leaving its cover (Cover), or
    /// from cover to cover (Covered).</summary>
    public enum MovementType
    {
        Normal,
        Cover,
        Covered
    }

    /// <summary>How the ability is shown to the player.</summary>
    public enum VisualType
    {
        ManualEnemy,
        ManualFriend,
        AffectorPositive,
        AffectorNegative,
        AuraPositive,
        AuraNegative,
        TriggerAggressive,
        TriggerDefensive,
        Summon
    }

    public string SystemName;
    public string LocalizationKey;
    public int Levels;
    public UsageType Type;
    public TargetType Target;
    public bool MoveToSpawn;
    public List<SpawnObjectData> SpawnObjects;
    public List<EffectData> PrimaryEffect;
    public Source DamageSource;
    public List<ValuePicker> Shots;
    public List<ValuePicker> TrigerChances;
    public List<ValuePicker> Accuracy;
    public List<ValuePicker> AccuracyFading;
    public List<ValuePicker> Charges;
    public List<List<AbilityBinding>> SecondaryEffects;
    public List<string> VisualShoot;
    public List<string> VisualTrace;
    public List<string> VisualHit;
    public List<UnitAnimationType> ActionAnimation;
    public List<ValuePicker> PreCharge;
    public List<ValuePicker> Recharge;
    public List<ValuePicker> Range;
    public List<ConditionDefinition> Condition;
    public List<string> Icon;
    public List<string> Projectiles;
    public List<string> AuraEffects;
    public List<string> HitIcon;
    public bool IsMeele;
    public bool IsVisible;
    public string Sound;
    public SoundPlayType SoundPlay;
    public SoundTime SoundTimeType;
    public AbilityBehavior Behaviour;

    /// <summary>
    /// Summons show as Summon; manual abilities by their target; the others by their usage, as
    /// positive when they heal or buff.
    /// </summary>
    public VisualType Visual
    {
        get
        {
            if (Target == TargetType.Spawn || Behaviour == AbilityBehavior.Summon)
            {
                return VisualType.Summon;
            }

            bool positive = Behaviour == AbilityBehavior.Heal || Behaviour == AbilityBehavior.Buff;
            switch (Type)
            {
                case UsageType.Manual:
                    return Target == TargetType.Enemy ? VisualType.ManualEnemy : VisualType.ManualFriend;
                case UsageType.Affector:
                    return positive ? VisualType.AffectorPositive : VisualType.AffectorNegative;
                case UsageType.Aura:
                    return positive ? VisualType.AuraPositive : VisualType.AuraNegative;
                default:
                    return positive ? VisualType.TriggerDefensive : VisualType.TriggerAggressive;
            }
        }
    }
}

/// <summary>The unit characteristic an effect changes.</summary>
public enum CharacteristicType
{
    Health,
    MaxHealth,
    Initiative,
    Movement
}

/// <summary>How far an effect spreads from its target: the target alone, its echelon, or the
/// target's echelon and the ones beside it.</summary>
public enum SpreadingType
{
    Point,
    Line,
    Splash
}

/// <summary>One effect of an ability: a change of a characteristic, spread from the target.</summary>
public class EffectData
{
    public CharacteristicType Characteristic;
    public SpreadingType Spreading;
    public ValuePicker SpreadingParameter;
    public ValuePicker EffectParameter;
}

/// <summary>A secondary effect: another ability (by system name) given with some chance.</summary>
public class AbilityBinding
{
    public ValuePicker EffectsChance;
    public string EffectSystemName;
    public List<ValuePicker> Parameters;
}

public enum ConditionSignType
{
    Less,
    Equal,
    Greater
}

/// <summary>A condition on an ability's use, as the abilities table gives it: sign, target,
/// parameter, factor and term.</summary>
public class ConditionDefinition
{
    public ConditionSignType Sign;
    public ValuePicker Target;
    public ValuePicker Parameter;
    public ValuePicker Factor;
    public ValuePicker Term;
}

/// <summary>A unit a summoning ability brings, at a level.</summary>
public class SpawnObjectData
{
    public string SpawnObject;
    public int Level;
}

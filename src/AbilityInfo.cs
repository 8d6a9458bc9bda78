using System.Collections.Generic;
using System.Linq;

/// <summary>
/// One ability of a unit at one level. Each per-level value is the level's entry of the matching
/// list in OriginalData, or its last entry when the list is shorter (Extensions.Extract), or
/// null when the table gave "none". Numbers are read from their ValuePicker on each use, so a
/// range ("2~4") gives a new value each time.
/// </summary>
public class AbilityInfo
{
    public AbilityInfo(AbilityData originalData, UnitData owner, int level)
    {
        OriginalData = originalData;
        Owner = owner;
        Level = level;
    }

    public AbilityData OriginalData { get; private set; }

    public UnitData Owner { get; private set; }

    /// <summary>
    /// Counted from 0, an index into the per-level lists.
    /// </summary>
    public int Level { get; private set; }

    /// <summary>
    /// Set by UnitCombatController.AddAbility: true for the unit's own abilities, false for those
    /// given to it in battle.
    /// </summary>
    public bool Raw { get; set; }

    /// <summary>
    /// Set when an aura gave the ability.
    /// </summary>
    public bool IsAura { get; set; }

    public EffectData PrimaryEffect
    {
        get { return OriginalData.PrimaryEffect.Extract(Level); }
    }

    /// <summary>
    /// Never null: the table gives an empty list for "none".
    /// </summary>
    public List<AbilityBinding> SecondaryEffects
    {
        get { return OriginalData.SecondaryEffects.Extract(Level); }
    }

    /// <summary>
    /// What a summoning ability brings; null for other abilities.
    /// </summary>
    public SpawnObjectData SpawnObjects
    {
        get { return OriginalData.SpawnObjects.Extract(Level); }
    }

    public int Shots
    {
        get { return (int)OriginalData.Shots.Extract(Level).Value; }
    }

    /// <summary>
    /// In percent.
    /// </summary>
    public float TriggerChances
    {
        get { return OriginalData.TrigerChances.Extract(Level).Value; }
    }

    /// <summary>
    /// In percent.
    /// </summary>
    public float Accuracy
    {
        get { return OriginalData.Accuracy.Extract(Level).Value; }
    }

    /// <summary>
    /// The accuracy lost, in percent.
    /// </summary>
    public float AccuracyFading
    {
        get { return OriginalData.AccuracyFading.Extract(Level).Value; }
    }

    public int Charges
    {
        get { return (int)OriginalData.Charges.Extract(Level).Value; }
    }

    /// <summary>
    /// Turns to wait before the first use.
    /// </summary>
    public int PreCharge
    {
        get { return (int)OriginalData.PreCharge.Extract(Level).Value; }
    }

    /// <summary>
    /// Turns to wait after a use.
    /// </summary>
    public int Recharge
    {
        get { return (int)OriginalData.Recharge.Extract(Level).Value; }
    }

    public int Range
    {
        get { return (int)OriginalData.Range.Extract(Level).Value; }
    }

    /// <summary>
    /// The animation the unit plays to use the ability; Idle when the table gives none.
    /// </summary>
    public UnitAnimationType ActionAnimation
    {
        get
        {
            if (OriginalData.ActionAnimation == null)
            {
                return UnitAnimationType.Idle;
            }
            return Level < OriginalData.ActionAnimation.Count ? OriginalData.ActionAnimation[Level] : OriginalData.ActionAnimation.Last();
        }
    }

    public string Icon
    {
        get { return OriginalData.Icon.Extract(Level); }
    }

    public string VisualShoot
    {
        get { return OriginalData.VisualShoot.Extract(Level); }
    }

    public string VisualTrace
    {
        get { return OriginalData.VisualTrace.Extract(Level); }
    }

    public string VisualHit
    {
        get { return OriginalData.VisualHit.Extract(Level); }
    }

    public string Projectiles
    {
        get { return OriginalData.Projectiles.Extract(Level); }
    }

    public string AuraEffects
    {
        get { return OriginalData.AuraEffects.Extract(Level); }
    }

    public string HitIcon
    {
        get { return OriginalData.HitIcon.Extract(Level); }
    }
}

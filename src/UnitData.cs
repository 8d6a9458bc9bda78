using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// A unit in a squad: its template, its saved state (XmlData) and the abilities it has. Its level
/// comes from its experience (UnitOriginalData.GetLevel), its health is MaxHealth plus the saved
/// Damage, and its abilities are the bindings of its template that its level and its other
/// abilities allow (see RefreshAbilities). Abilities given in battle are added to the same list
/// by UnitCombatController.
/// </summary>
public class UnitData
{
    /// <summary>
    /// Raised when health, experience or abilities change, so the views showing the unit redraw.
    /// </summary>
    public Action OnParametrChanges;

    /// <summary>
    /// A new level 1 unit of the template: unhurt, on echelon 0, free to move this turn.
    /// </summary>
    public UnitData(UnitOriginalData originalData)
        : this(new UnitXMLData(originalData, 1, true, null), originalData, 0)
    {
    }

    /// <summary>
    /// A unit from its saved part, put on the given echelon. Without a template, the one named by
    /// xmlData.Name is taken from the database.
    /// </summary>
    public UnitData(UnitXMLData xmlData, UnitOriginalData originalData, int echelon)
    {
        XmlData = xmlData;
        XmlData.Echelon = echelon;
        UnitOriginalData = originalData ?? GameCore.DataBase.Units[xmlData.Name];
        Abilities = new List<AbilityInfo>();
        RefreshAbilities();
    }

    public UnitOriginalData UnitOriginalData { get; private set; }

    public UnitXMLData XmlData { get; private set; }

    public List<AbilityInfo> Abilities { get; private set; }

    public string Name
    {
        get { return XmlData.Name; }
    }

    /// <summary>
    /// Counted from 1.
    /// </summary>
    public int Level
    {
        get { return UnitOriginalData.GetLevel(XmlData.Exp); }
    }

    /// <summary>
    /// Zero when unhurt, negative when wounded.
    /// </summary>
    public float Damage
    {
        get { return XmlData.Damage; }
    }

    public float Health
    {
        get { return MaxHealth + XmlData.Damage; }
    }

    /// <summary>
    /// The template's health plus what the unit's max-health affectors add.
    /// </summary>
    public float MaxHealth
    {
        get { return UnitOriginalData.Health + AffectorSum(CharacteristicType.MaxHealth); }
    }

    public bool IsAlive
    {
        get { return Health > 0; }
    }

    /// <summary>
    /// The template's initiative plus what the unit's initiative affectors add.
    /// </summary>
    public int Initiative
    {
        get { return UnitOriginalData.Initiative + AffectorSum(CharacteristicType.Initiative); }
    }

    /// <summary>
    /// Chance in percent to evade a hit.
    /// </summary>
    public float Evasion
    {
        get { return UnitOriginalData.Evasion; }
    }

    /// <summary>
    /// In percent.
    /// </summary>
    public float Accuracy
    {
        get { return UnitOriginalData.Accuracy; }
    }

    /// <summary>
    /// Given by the last of the unit's abilities whose primary effect is Movement, its effect value
    /// being the MovementType; Normal without one.
    /// </summary>
    public AbilityData.MovementType MovementType
    {
        get
        {
            var movement = Abilities.LastOrDefault(x => x.PrimaryEffect != null && x.PrimaryEffect.Characteristic == CharacteristicType.Movement);
            if (movement == null)
            {
                return AbilityData.MovementType.Normal;
            }
            return (AbilityData.MovementType)(int)movement.PrimaryEffect.EffectParameter.Value;
        }
    }

    /// <summary>
    /// The resistances in percent; the template holds them as fractions (0.5 is 50%).
    /// </summary>
    public float PhysicResistance
    {
        get { return ResistancePercent(UnitOriginalData.ResistanceType.Physic); }
    }

    public float FireResistance
    {
        get { return ResistancePercent(UnitOriginalData.ResistanceType.Fire); }
    }

    public float ElectricResistance
    {
        get { return ResistancePercent(UnitOriginalData.ResistanceType.Electric); }
    }

    public float PoisonResistance
    {
        get { return ResistancePercent(UnitOriginalData.ResistanceType.Poison); }
    }

    /// <summary>
    /// A negative value hurts, lessened by the resistance to the source (Source.None is physical):
    /// -20 against a resistance of 0.25 takes 15. A positive value heals. Health stays between 0
    /// and MaxHealth.
    /// </summary>
    public void TakeDamage(float value, AbilityData.Source source)
    {
        if (value < 0)
        {
            value *= 1 - UnitOriginalData.Resistance[(int)source];
        }
        XmlData.Damage = Mathf.Clamp(XmlData.Damage + value, -MaxHealth, 0);

        if (OnParametrChanges != null)
        {
            OnParametrChanges();
        }
    }

    /// <summary>
    /// Adds experience; on reaching a higher level the unit gains what that level allows. Returns
    /// whether the level rose.
    /// </summary>
    public bool AddExp(int exp)
    {
        int oldLevel = Level;
        XmlData.Exp += exp;
        bool leveled = Level > oldLevel;
        if (leveled)
        {
            RefreshAbilities();
        }

        if (OnParametrChanges != null)
        {
            OnParametrChanges();
        }
        return leveled;
    }

    /// <summary>
    /// Gives the unit each binding of its template that passes AbilityRequirementsInfo.Check at the
    /// unit's level and whose required abilities the unit has (at the required level or above; a
    /// binding's levels count from 1), at the binding's StartLevel. A binding at a higher level
    /// replaces the same ability at a lower one, so each ability is held once; nothing is taken
    /// away. Repeats until nothing changes, as one ability may open another.
    /// </summary>
    private void RefreshAbilities()
    {
        bool changed = true;
        while (changed)
        {
            changed = false;
            foreach (var binding in UnitOriginalData.Abilities)
            {
                if (!binding.Check(UnitOriginalData, Level) || !HasRequiredAbilities(binding))
                {
                    continue;
                }

                int level = binding.StartLevel - 1;
                var current = Abilities.FirstOrDefault(x => x.OriginalData.SystemName == binding.SysName);
                if (current != null && current.Level >= level)
                {
                    continue;
                }

                var info = new AbilityInfo(GameCore.DataBase.Abilities[binding.SysName], this, level);
                if (current != null)
                {
                    Abilities[Abilities.IndexOf(current)] = info;
                }
                else
                {
                    Abilities.Add(info);
                }
                changed = true;
            }
        }
    }

    private bool HasRequiredAbilities(AbilityRequirementsInfo binding)
    {
        for (int i = 0; i < binding.RequireAbilityNames.Count; i++)
        {
            var owned = Abilities.FirstOrDefault(x => x.OriginalData.SystemName == binding.RequireAbilityNames[i]);
            if (owned == null || owned.Level + 1 < binding.RequireAbilityLevels[i])
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// The effect values of the unit's affectors that change the characteristic.
    /// </summary>
    private int AffectorSum(CharacteristicType characteristic)
    {
        return Abilities.Where(x => x.OriginalData.Type == AbilityData.UsageType.Affector &&
                                    x.PrimaryEffect != null && x.PrimaryEffect.Characteristic == characteristic)
            .Sum(x => (int)x.PrimaryEffect.EffectParameter.Value);
    }

    private float ResistancePercent(UnitOriginalData.ResistanceType type)
    {
        return UnitOriginalData.Resistance[(int)type] * 100;
    }
}

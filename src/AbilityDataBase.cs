/*
 * Loads the raw ability rows for one campaign into a dictionary keyed by lowercased name when the
 * object is constructed, and turns a row into an AbilityData only when the indexer asks for it.
 * Parse splits the row into columns ordered as DataColumns, then fills each field from its column.
 * List items go to ParseEffectData, ParseAbilityBinding, ParseConditionDefinition or
 * ValuePicker.Parse. Most columns hold entries separated by GlobalParser.SeparatorList, and many
 * accept 'none' to leave the field null or empty. Nothing is cached, so each lookup re-parses the
 * row and returns a new object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.IO;

public class AbilityDataBase : EntityDataBase<AbilityData>
{

    public AbilityDataBase(int campaignIndex)
        : base(campaignIndex)
    {
    }

    /// <summary>
    /// Initialize fills this from the base constructor. That works only because this field
    /// initializer runs before the base constructor does. Keys are lowercased names and values are
    /// the unparsed row text.
    /// </summary>
    private Dictionary<string, string> _abilitiesXmlData = new Dictionary<string, string>();

    protected override string FormatPath
    {
        get { return "CSV/campaign-{0}/abilities"; }
    }

    public override AbilityData this[string key]
    {
        get
        {
            // The key is lowercased to match how Initialize stored it, so 'Fireball' and
            // 'fireball' find the same row. A missing key logs an error and returns null rather
            // than throwing.
            if (_abilitiesXmlData.ContainsKey(key.ToLower()))
            {
                string stringAbility = _abilitiesXmlData[key.ToLower()];

                return Parse(stringAbility);
            }

            Debug.LogError("There are no such ability: " + key);
            return null;
        }
    }

    /// <summary>
    /// The numeric value of each member is the column index that Parse reads. Reordering members,
    /// or inserting one in the middle, shifts every later column.
    /// </summary>
    public enum DataColumns
    {
        Sysname, Localiation, Levels, Type, Target, Effect, Source, Shots, TrigerChance, Accuracy, Charge, AddAbility,
        VisualShoot, VisualTrace, VisualHit, Animation, Recharge, Range, Condition, Icon, Projectile, AuraEffect, HitIcon,
        IsMeele, ShowToUser, Sound, SoundPlayType, SoundTime, Behaviour
    }

    protected override void Initialize(int campaignIndex)
    {
        // Dictionary.Add throws on duplicate keys, so two rows whose names differ only in case
        // make loading fail.
        Dictionary<string, string> abilities = ResourceTextLoader.LoadData(Path);

        foreach (var ability in abilities)
        {
            _abilitiesXmlData.Add(ability.Key.ToLower(), ability.Value);
        }
    }

    private AbilityData Parse(string abilityString)
    {
        // Lowercasing the whole row first makes the 'none' checks effectively case-insensitive. It
        // also lowercases every name, effect and sound string stored in the result.
        abilityString = abilityString.ToLower();
        // RemoveEmptyEntries drops blank columns, which would shift every later column onto the
        // wrong DataColumns index; unused columns therefore need a placeholder such as 'none'. A
        // row with too few columns makes the indexing below throw.
        string[] abilityParts = abilityString.Split(GlobalParser.SeparatorColumns, StringSplitOptions.RemoveEmptyEntries).Select(x => x.Trim()).ToArray();

        AbilityData abilityData = new AbilityData();

        abilityData.SystemName = abilityParts[(int)DataColumns.Sysname];
        abilityData.LocalizationKey = abilityParts[(int)DataColumns.Localiation];
        abilityData.Levels = int.Parse(abilityParts[(int)DataColumns.Levels]);
        abilityData.Type = (AbilityData.UsageType)Enum.Parse(typeof(AbilityData.UsageType), abilityParts[(int)DataColumns.Type], true);
        abilityData.Target = (AbilityData.TargetType)Enum.Parse(typeof(AbilityData.TargetType), abilityParts[(int)DataColumns.Target], true);

        // Spawn abilities use the Effect column for spawn entries instead of effects.
        // PrimaryEffect therefore stays null for them, and SpawnObjects stays null for every other
        // target type.
        if (abilityData.Target == AbilityData.TargetType.Spawn)
        {
            if (!string.Equals(abilityParts[(int)DataColumns.Effect], "none"))
            {
                // A leading SeparatorParameter character sets MoveToSpawn. The '@' is then removed
                // from the column before the list is split.
                if (abilityParts[(int)DataColumns.Effect][0] == GlobalParser.SeparatorParameter[0])
                {
                    abilityData.MoveToSpawn = true;
                    abilityParts[(int)DataColumns.Effect] = abilityParts[(int)DataColumns.Effect].Replace("@", String.Empty);
                }
                else
                {
                    abilityData.MoveToSpawn = false;
                }

                var spawnsDataArray = abilityParts[(int)DataColumns.Effect].Split(GlobalParser.SeparatorList, StringSplitOptions.RemoveEmptyEntries);

                abilityData.SpawnObjects = new List<SpawnObjectData>();
                foreach (var data in spawnsDataArray)
                {
                    // Each spawn entry loses one character at each end, and the rest is split into
                    // name and level at the first ':'. For example, 'Ximp:2Y' gives SpawnObject
                    // 'imp' and Level 2. An entry without ':' makes IndexOf return -1, and
                    // Substring then throws.
                    string trimLevel = data.Substring(1, data.Length - 2);
                    int index = trimLevel.IndexOf(':');

                    SpawnObjectData spawnObject = new SpawnObjectData();
                    spawnObject.SpawnObject = trimLevel.Substring(0, index);
                    spawnObject.Level = int.Parse(trimLevel.Substring(index + 1));

                    abilityData.SpawnObjects.Add(spawnObject);
                }
            }
        }
        else
        {
            if (!string.Equals(abilityParts[(int)DataColumns.Effect], "none"))
            {
                var effectsArray = abilityParts[(int)DataColumns.Effect].Split(GlobalParser.SeparatorList, StringSplitOptions.RemoveEmptyEntries);

                // One EffectData is created per list entry, each parsed by ParseEffectData from
                // its own argument list.
                abilityData.PrimaryEffect = new List<EffectData>(effectsArray.Length);
                foreach (var effect in effectsArray)
                {
                    abilityData.PrimaryEffect.Add(ParseEffectData(effect));
                }
            }
        }

        abilityData.DamageSource = (AbilityData.Source)Enum.Parse(typeof(AbilityData.Source), abilityParts[(int)DataColumns.Source], true);

        // Shots, trigger chances, charges and range each become one ValuePicker per list entry.
        // Their lengths are not checked against Levels or against each other.
        var shotsArray = abilityParts[(int)DataColumns.Shots].Split(GlobalParser.SeparatorList, StringSplitOptions.RemoveEmptyEntries);

        abilityData.Shots = new List<ValuePicker>(shotsArray.Length);
        foreach (var shot in shotsArray)
        {
            abilityData.Shots.Add(ValuePicker.Parse(shot));
        }

        var triggerArray = abilityParts[(int)DataColumns.TrigerChance].Split(GlobalParser.SeparatorList, StringSplitOptions.RemoveEmptyEntries);

        abilityData.TrigerChances = new List<ValuePicker>(triggerArray.Length);
        foreach (var trigger in triggerArray)
        {
            abilityData.TrigerChances.Add(ValuePicker.Parse(trigger));
        }

        // Each accuracy entry must carry two arguments, accuracy then fading, which fill Accuracy
        // and AccuracyFading at the same index. An entry with only one argument makes args[1]
        // throw.
        var accuracyArray = abilityParts[(int)DataColumns.Accuracy].Split(GlobalParser.SeparatorList, StringSplitOptions.RemoveEmptyEntries);

        abilityData.Accuracy = new List<ValuePicker>(accuracyArray.Length);
        abilityData.AccuracyFading = new List<ValuePicker>(accuracyArray.Length);
        foreach (var accuracy in accuracyArray)
        {
            var args = accuracy.Split(GlobalParser.SeparatorArguments, StringSplitOptions.RemoveEmptyEntries);
            abilityData.Accuracy.Add(ValuePicker.Parse(args[0]));
            abilityData.AccuracyFading.Add(ValuePicker.Parse(args[1]));
        }

        var chargeArray = abilityParts[(int)DataColumns.Charge].Split(GlobalParser.SeparatorList, StringSplitOptions.RemoveEmptyEntries);

        abilityData.Charges = new List<ValuePicker>(chargeArray.Length);
        foreach (var charge in chargeArray)
        {
            abilityData.Charges.Add(ValuePicker.Parse(charge));
        }

        // Each list entry is one group, and bindings inside a group are separated by
        // SeparatorTrigger. 'none' items inside a group are skipped, so a group can end up empty,
        // but it is still added to keep group positions aligned.
        if (!string.Equals(abilityParts[(int)DataColumns.AddAbility], "none"))
        {
            abilityData.SecondaryEffects = new List<List<AbilityBinding>>();
            var secondaryEffects = abilityParts[(int)DataColumns.AddAbility].Split(GlobalParser.SeparatorList, StringSplitOptions.RemoveEmptyEntries);
            foreach (var levelEffects in secondaryEffects)
            {
                var effectsList = new List<AbilityBinding>();
                var eachEffect = levelEffects.Split(GlobalParser.SeparatorTrigger, StringSplitOptions.RemoveEmptyEntries);
                foreach (var secondEffect in eachEffect)
                {
                    var effect = secondEffect.Trim();
                    if (!effect.Equals("none"))
                    {
                        var binding = ParseAbilityBinding(effect);
                        if (binding != null)
                        {
                            effectsList.Add(binding);
                        }
                    }
                }
                abilityData.SecondaryEffects.Add(effectsList);
            }
        }
        else
        {
            // With no secondary effects the result still holds one empty group, so reading
            // SecondaryEffects[0] finds a list rather than failing.
            abilityData.SecondaryEffects = new List<List<AbilityBinding>>()
            {
                new List<AbilityBinding>()
            };
        }

        // The visual, icon, projectile, aura and hit-icon columns copy their list entries
        // unchanged. 'none' leaves the field null, whereas Condition becomes an empty list.
        if (!string.Equals(abilityParts[(int)DataColumns.VisualShoot], "none"))
        {
            var visualShotArray = abilityParts[(int)DataColumns.VisualShoot].Split(GlobalParser.SeparatorList, StringSplitOptions.RemoveEmptyEntries);

            abilityData.VisualShoot = new List<string>(visualShotArray.Length);
            foreach (var visual in visualShotArray)
            {
                abilityData.VisualShoot.Add(visual);
            }
        }

        if (!string.Equals(abilityParts[(int)DataColumns.VisualTrace], "none"))
        {
            var visualTraceArray = abilityParts[(int)DataColumns.VisualTrace].Split(GlobalParser.SeparatorList, StringSplitOptions.RemoveEmptyEntries);
            abilityData.VisualTrace = new List<string>(visualTraceArray.Length);
            foreach (var visual in visualTraceArray)
            {
                abilityData.VisualTrace.Add(visual);
            }
        }

        if (!string.Equals(abilityParts[(int)DataColumns.VisualHit], "none"))
        {
            var visualHitArray = abilityParts[(int)DataColumns.VisualHit].Split(GlobalParser.SeparatorList, StringSplitOptions.RemoveEmptyEntries);
            abilityData.VisualHit = new List<string>(visualHitArray.Length);
            foreach (var visual in visualHitArray)
            {
                abilityData.VisualHit.Add(visual);
            }
        }

        if (!string.Equals(abilityParts[(int)DataColumns.Animation], "none"))
        {
            var animations = abilityParts[(int)DataColumns.Animation].Split(GlobalParser.SeparatorList, StringSplitOptions.RemoveEmptyEntries);

            abilityData.ActionAnimation = new List<UnitAnimationType>(animations.Length);
            foreach (var anim in animations)
            {
                // Animation names are matched case-insensitively against UnitAnimationType, and an
                // unknown name makes Enum.Parse throw.
                abilityData.ActionAnimation.Add((UnitAnimationType)Enum.Parse(typeof(UnitAnimationType), anim, true));
            }
        }


        var rechargeArray = abilityParts[(int)DataColumns.Recharge].Split(GlobalParser.SeparatorList, StringSplitOptions.RemoveEmptyEntries);

        abilityData.Recharge = new List<ValuePicker>(rechargeArray.Length);
        abilityData.PreCharge = new List<ValuePicker>(rechargeArray.Length);
        foreach (var item in rechargeArray)
        {
            // A recharge entry holds either two arguments, precharge then recharge, or a single
            // recharge value.
            var rechargeChunk = item.Split(GlobalParser.SeparatorArguments, StringSplitOptions.RemoveEmptyEntries);

            if (rechargeChunk.Length > 1)
            {
                abilityData.PreCharge.Add(ValuePicker.Parse(rechargeChunk[0]));
                abilityData.Recharge.Add(ValuePicker.Parse(rechargeChunk[1]));
            }
            else
            {
                // Without an explicit precharge a zero NumericValuePicker is added, so PreCharge
                // and Recharge always stay the same length and aligned by index. For example, an
                // entry holding just 5 gives PreCharge 0 and Recharge 5.
                var prechargeValues = new NumericValuePicker();
                prechargeValues.NumericValue = 0f;
                abilityData.PreCharge.Add(prechargeValues);
                abilityData.Recharge.Add(ValuePicker.Parse(item));
            }
        }

        var rangeArray = abilityParts[(int)DataColumns.Range].Split(GlobalParser.SeparatorList, StringSplitOptions.RemoveEmptyEntries);

        abilityData.Range = new List<ValuePicker>(rangeArray.Length);
        foreach (var item in rangeArray)
        {
            abilityData.Range.Add(ValuePicker.Parse(item));
        }

        if (!string.Equals(abilityParts[(int)DataColumns.Condition], "none"))
        {
            var conditionsArray = abilityParts[(int)DataColumns.Condition].Split(GlobalParser.SeparatorList, StringSplitOptions.RemoveEmptyEntries);

            abilityData.Condition = new List<ConditionDefinition>(conditionsArray.Length);
            foreach (var condition in conditionsArray)
            {
                // Each condition is a five-argument entry parsed by ParseConditionDefinition.
                abilityData.Condition.Add(ParseConditionDefinition(condition));
            }
        }
        else
        {
            abilityData.Condition = new List<ConditionDefinition>();
        }

        if (!string.Equals(abilityParts[(int)DataColumns.Icon], "none"))
        {
            var iconArray = abilityParts[(int)DataColumns.Icon].Split(GlobalParser.SeparatorList, StringSplitOptions.RemoveEmptyEntries);

            abilityData.Icon = new List<string>(iconArray.Length);
            foreach (var item in iconArray)
            {
                abilityData.Icon.Add(item);
            }
        }

        if (!string.Equals(abilityParts[(int)DataColumns.Projectile], "none"))
        {
            var projectilesArray = abilityParts[(int)DataColumns.Projectile].Split(GlobalParser.SeparatorList, StringSplitOptions.RemoveEmptyEntries);

            abilityData.Projectiles = new List<string>(projectilesArray.Length);
            foreach (var projectile in projectilesArray)
            {
                abilityData.Projectiles.Add(projectile);
            }
        }

        if (!string.Equals(abilityParts[(int)DataColumns.AuraEffect], "none"))
        {
            var visualAuraArray = abilityParts[(int)DataColumns.AuraEffect].Split(GlobalParser.SeparatorList, StringSplitOptions.RemoveEmptyEntries);

            abilityData.AuraEffects = new List<string>(visualAuraArray.Length);
            foreach (var visualAura in visualAuraArray)
            {
                abilityData.AuraEffects.Add(visualAura);
            }
        }

        if (!string.Equals(abilityParts[(int)DataColumns.HitIcon], "none"))
        {
            var hitIconArray = abilityParts[(int)DataColumns.HitIcon].Split(GlobalParser.SeparatorList, StringSplitOptions.RemoveEmptyEntries);

            abilityData.HitIcon = new List<string>(hitIconArray.Length);
            foreach (var hitIcon in hitIconArray)
            {
                abilityData.HitIcon.Add(hitIcon);
            }
        }

        // The range and visibility columns hold enum names, but only a boolean is kept. IsMeele is
        // true only for Meele, and IsVisible only for Visible.
        var range = abilityParts[(int)DataColumns.IsMeele];
        AbilityData.AbilityRangeType rangeType = (AbilityData.AbilityRangeType)Enum.Parse(typeof(AbilityData.AbilityRangeType), range, true);
        abilityData.IsMeele = rangeType == AbilityData.AbilityRangeType.Meele;

        var showToUser = abilityParts[(int)DataColumns.ShowToUser];
        AbilityData.AbilityVisibility visibility = (AbilityData.AbilityVisibility)Enum.Parse(typeof(AbilityData.AbilityVisibility), showToUser, true);
        abilityData.IsVisible = visibility == AbilityData.AbilityVisibility.Visible;

        var soundParams = abilityParts[(int)DataColumns.Sound];
        // The sound column has no 'none' check, so the text is stored as written, including a
        // literal 'none'.
        abilityData.Sound = soundParams.Trim();

        var soundType = abilityParts[(int)DataColumns.SoundPlayType];
        abilityData.SoundPlay = (AbilityData.SoundPlayType)Enum.Parse(typeof(AbilityData.SoundPlayType), soundType, true);

        var soundTime = abilityParts[(int)DataColumns.SoundTime];
        abilityData.SoundTimeType = (AbilityData.SoundTime)Enum.Parse(typeof(AbilityData.SoundTime), soundTime, true);

        var behaviour = abilityParts[(int)DataColumns.Behaviour];
        abilityData.Behaviour = (AbilityBehavior)Enum.Parse(typeof(AbilityBehavior), behaviour, true);
        return abilityData;
    }

    /// <summary>
    /// Expects at least three arguments: characteristic, spreading and effect parameter. The
    /// spreading argument may carry a value after a SeparatorParameter character; for a spreading
    /// name followed by that separator and 2, Spreading is that name and SpreadingParameter parses
    /// 2. Without a value, SpreadingParameter is null.
    /// </summary>
    private EffectData ParseEffectData(string source)
    {
        EffectData result = new EffectData();
        var args = source.Split(GlobalParser.SeparatorArguments, StringSplitOptions.RemoveEmptyEntries);

        result.Characteristic = (CharacteristicType)Enum.Parse(typeof(CharacteristicType), args[0], true);

        // Get the parameters for effect's spreading
        if (args[1].Contains("@"))
        {
            result.Spreading = (SpreadingType)Enum.Parse(typeof(SpreadingType), args[1].Substring(0, args[1].IndexOf(GlobalParser.SeparatorParameter[0])), true);
            result.SpreadingParameter = ValuePicker.Parse(args[1].Substring(args[1].IndexOf(GlobalParser.SeparatorParameter[0]) + 1));
        }
        else
        {
            result.Spreading = (SpreadingType)Enum.Parse(typeof(SpreadingType), args[1], true);
            result.SpreadingParameter = null;
        }

        result.EffectParameter = ValuePicker.Parse(args[2]);

        return result;
    }

    /// <summary>
    /// Arguments are a chance, the bound effect's system name, and then any number of extra
    /// ValuePicker parameters. Fewer than two arguments makes the indexing throw, and Parameters is
    /// empty when only two are given.
    /// </summary>
    private AbilityBinding ParseAbilityBinding(string source)
    {
        var args = source.Split(GlobalParser.SeparatorArguments, StringSplitOptions.RemoveEmptyEntries);

        AbilityBinding result = new AbilityBinding();

        result.EffectsChance = ValuePicker.Parse(args[0]);
        result.EffectSystemName = args[1];
        result.Parameters = new List<ValuePicker>();
        for (int i = 2; i < args.Length; i++)
        {
            result.Parameters.Add(ValuePicker.Parse(args[i]));
        }

        return result;
    }

    /// <summary>
    /// Arguments are positional: sign, target, parameter, factor and term. Fewer than five throws,
    /// and any extra ones are ignored.
    /// </summary>
    private ConditionDefinition ParseConditionDefinition(string source)
    {
        ConditionDefinition result = new ConditionDefinition();

        var args = source.Split(GlobalParser.SeparatorArguments, StringSplitOptions.RemoveEmptyEntries);

        result.Sign = (ConditionSignType)Enum.Parse(typeof(ConditionSignType), args[0], true);
        result.Target = ValuePicker.Parse(args[1]);
        result.Parameter = ValuePicker.Parse(args[2]);
        result.Factor = ValuePicker.Parse(args[3]);
        result.Term = ValuePicker.Parse(args[4]);

        return result;
    }
}

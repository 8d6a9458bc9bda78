/*
 * Fills an ability detail panel from an AbilityInfo. PushContext sets the header labels, hides
 * every block through HideAll, then calls the Fill methods chosen by the ability's visual type.
 * Each Fill method activates its own block and pushes a localized title and value, and some skip
 * themselves when the data has nothing to show. After that the story text is set, the table is
 * repositioned to close the gaps left by hidden blocks, and the scroll view is reset.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;
public class UIAbilityView : MonoBehaviour 
{
    [SerializeField]
    private UILabel _name;
    [SerializeField]
    private UILabel _level;
    [SerializeField]
    private UILabel _type;

    //blocks
    [SerializeField]
    private UIValueView _triggerType;
    [SerializeField]
    private UIValueView _triggerTarget;
    [SerializeField]
    private UIValueView _triggerChances;
    [SerializeField]
    private UIValueView _aoeType;
    [SerializeField]
    private UIValueView _characteristic;
    [SerializeField]
    private UIEffectView _effect;
    [SerializeField]
    private UIValueView _accuracy;
    [SerializeField]
    private UIValueView _range;
    [SerializeField]
    private UIValueView _duration;
    [SerializeField]
    private UIValueView _cooldown;
    [SerializeField]
    private UILabel _additionalLabel;
    [SerializeField]
    private List<UIAbilityAdditionalEffect> _additionalEffects = new List<UIAbilityAdditionalEffect>();
    [SerializeField]
    private UISummonView _summons;

    [SerializeField]
    private UILabel _story;

    [SerializeField]
    private UITable _table;

    [SerializeField]
    private UIScrollView _abilityScrollView;

    /// <summary>
    /// Immutable pair of a secondary ability and its trigger chance, gathered before any row is
    /// filled so the post-effects label appears only when at least one visible effect exists.
    /// </summary>
    private class SecondaryAbilityBinding
    {
        public readonly AbilityInfo Info;
        public readonly float Chances;

        public SecondaryAbilityBinding(AbilityInfo info, float chances)
        {
            Info = info;
            Chances = chances;
        }
    }

    public void PushContext(AbilityInfo abilityInfo)
    {
        // The scroll view is reset both before and after the layout change; the second reset lets
        // it use the repositioned table.
        _abilityScrollView.ResetPosition();
        
        Color typeColor = ColorPalet.Instance.AbilityIconColors.SearchForType(abilityInfo);

        _name.text = GlobalSettings.Localization.LocalizeString(abilityInfo.OriginalData.LocalizationKey);
        // Level is stored from zero and shown from one, so Level 0 displays as the localized level
        // word followed by " 1".
        _level.text = GlobalSettings.Localization.LocalizeString(Constants.Strings.Level) + " " + (abilityInfo.Level + 1);
        _type.color = typeColor;
        _type.text = GlobalSettings.Localization.LocalizeString(Constants.Strings.CreateAbilityVisualKey(abilityInfo.OriginalData));

        // Hiding first keeps blocks from a previously shown ability from staying visible when the
        // new type does not fill them.
        HideAll();

        // Positive and negative affectors share one block set, and so do the two aura types.
        // Summon shows only the summon list and no post-effects, and an unlisted type shows just
        // the header and story.
        switch (abilityInfo.OriginalData.Visual)
        {
            case AbilityData.VisualType.AffectorPositive:
                FillCharacteristic(abilityInfo);
                FillEffect(abilityInfo);
                FillDuration(abilityInfo);
                FillAdditional(abilityInfo);
                break;
            case AbilityData.VisualType.AuraPositive:
                FillRange(abilityInfo);
                FillAdditional(abilityInfo);
                break;
            case AbilityData.VisualType.AffectorNegative:
                FillCharacteristic(abilityInfo);
                FillEffect(abilityInfo);
                FillDuration(abilityInfo);
                FillAdditional(abilityInfo);
                break;
            case AbilityData.VisualType.AuraNegative:
                FillRange(abilityInfo);
                FillAdditional(abilityInfo);
                break;
            case AbilityData.VisualType.ManualEnemy:
                FillAoe(abilityInfo);
                FillEffect(abilityInfo);
                FillAccuracy(abilityInfo);
                FillRange(abilityInfo);
                FillCooldown(abilityInfo);
                FillAdditional(abilityInfo);
                break;
            case AbilityData.VisualType.ManualFriend:
                FillAoe(abilityInfo);
                FillEffect(abilityInfo);
                FillRange(abilityInfo);
                FillCooldown(abilityInfo);
                FillAdditional(abilityInfo);
                break;
            case AbilityData.VisualType.Summon:
                FillSummon(abilityInfo);
                break;
            case AbilityData.VisualType.TriggerDefensive:
                FillTriggerChances(abilityInfo);
                FillTriggerType(abilityInfo);
                FillTriggerTarget(abilityInfo);
                FillEffect(abilityInfo);
                FillAdditional(abilityInfo);
                break;
            case AbilityData.VisualType.TriggerAggressive:
                FillTriggerChances(abilityInfo);
                FillTriggerType(abilityInfo);
                FillAoe(abilityInfo);
                FillEffect(abilityInfo);
                FillAccuracy(abilityInfo);
                FillRange(abilityInfo);
                FillAdditional(abilityInfo);
                break;
            default:
                break;
        }

        _story.text = GlobalSettings.Localization.LocalizeString(GlobalSettings.CreateAbilityStoryKey(abilityInfo));

        // Reposition is needed because block visibility changed above.
        _table.Reposition();
        
        _abilityScrollView.ResetPosition();
    }



    void FillTriggerChances(AbilityInfo abilityInfo)
    {
        _triggerChances.gameObject.SetActive(true);
        _triggerChances.PushTitle(GlobalSettings.Localization[Constants.Strings.UIAbilityTriggerChances]);
        _triggerChances.PushValue(abilityInfo.TriggerChances + "%");
    }

    void FillTriggerTarget(AbilityInfo abilityInfo)
    {
        _triggerTarget.gameObject.SetActive(true);
        _triggerTarget.PushTitle(GlobalSettings.Localization.LocalizeString(Constants.Strings.UIAbilityTriggerTarget));

        bool targetsSelf = false;
        // Enemy and Initiator targets show the enemy text; every other target type shows the self
        // text.
        switch (abilityInfo.OriginalData.Target)
        {
            case AbilityData.TargetType.Enemy:
            case AbilityData.TargetType.Initiator:
                targetsSelf = false;
                break;
            default:
                targetsSelf = true;
                break;
        }

        var key = targetsSelf ? Constants.Strings.UIAbilityTriggerTargetSelf : Constants.Strings.UIAbilityTriggerTargetEnemy;

        _triggerTarget.PushValue(GlobalSettings.Localization[key]);
    }

    void FillTriggerType(AbilityInfo abilityInfo)
    {
        _triggerType.gameObject.SetActive(true);
        _triggerType.PushTitle(GlobalSettings.Localization.LocalizeString(Constants.Strings.UIAbilityTriggerType));

        var key = Constants.Strings.CreateTriggerTypeKey(abilityInfo.OriginalData.Type);

        _triggerType.PushValue(GlobalSettings.Localization[key]);
    }
    
    void FillSummon(AbilityInfo abilityInfo)
    {
        _summons.gameObject.SetActive(true);

        _summons.PushInfo(abilityInfo.SpawnObjects);
    }

    void FillCooldown(AbilityInfo abilityInfo)
    {
        _cooldown.gameObject.SetActive(true);

        _cooldown.PushTitle(GlobalSettings.Localization.LocalizeString(Constants.Strings.UIAbilityCooldown));
        
        // A positive recharge is formatted with the invariant culture, so 1.5 reads "1.5" in any
        // locale; zero or less shows the localized zero-cooldown text instead.
        var value = abilityInfo.Recharge > 0 ? abilityInfo.Recharge.ToString(CultureInfo.InvariantCulture) : GlobalSettings.Localization[Constants.Strings.UIZeroCooldown];

        _cooldown.PushValue(value);
    }

    void FillAccuracy(AbilityInfo abilityInfo)
    {
        _accuracy.gameObject.SetActive(true);
        _accuracy.PushTitle(GlobalSettings.Localization.LocalizeString(Constants.Strings.UIAbilityAccuracy));

        // With fading, accuracy 80 and fading 10 render as "80% ( -10% )"; without fading only
        // "80%" is shown.
        if (abilityInfo.AccuracyFading > 0)
        {
            string accuracyString = string.Format("{0}% ( -{1}% )", abilityInfo.Accuracy, abilityInfo.AccuracyFading);
            _accuracy.PushValue(accuracyString);
        }
        else
        {
            _accuracy.PushValue(abilityInfo.Accuracy + "%");    
        }
        
    }

    void FillAoe(AbilityInfo abilityInfo)
    {
        _aoeType.gameObject.SetActive(true);
        _aoeType.PushTitle(GlobalSettings.Localization.LocalizeString(Constants.Strings.UIAbilityAoeType));
        
        var key = Constants.Strings.CreateAoeTypeKey(abilityInfo.PrimaryEffect.Spreading);
        _aoeType.PushValue(GlobalSettings.Localization[key]);
    }

    void FillRange(AbilityInfo abilityInfo)
    {
        _range.gameObject.SetActive(true);
        _range.PushTitle(GlobalSettings.Localization.LocalizeString(Constants.Strings.UIAbilityRange));
        _range.PushValue(abilityInfo.Range.ToString(CultureInfo.InvariantCulture));
    }

    void FillAdditional(AbilityInfo abilityInfo)
    {
        var secondaries = new List<SecondaryAbilityBinding>();

        // Each secondary effect is looked up by system name in the ability database, and only
        // visible ones are kept; the temporary AbilityInfo is built with the parent's owner and
        // level, so the row describes the effect at the parent's level.
        foreach (var info in abilityInfo.SecondaryEffects)
        {
            var data = GameCore.DataBase.Abilities[info.EffectSystemName];

            if (data.IsVisible)
            {
                var tempInfo = new AbilityInfo(data, abilityInfo.Owner, abilityInfo.Level);

                secondaries.Add(new SecondaryAbilityBinding(tempInfo, info.EffectsChance.Value));
            }
        }

        // With no visible secondaries, the post-effects label stays hidden from HideAll.
        if (secondaries.Count == 0)
        {
            return;
        }

        _additionalLabel.gameObject.SetActive(true);

        _additionalLabel.text = GlobalSettings.Localization[Constants.Strings.UIAbilityPosteffects] + ":";

        // Rows are filled up to the smaller of the secondary count and the configured row count,
        // so three secondaries with two rows show only the first two. The float chance is
        // truncated, so 33.7 becomes 33.
        for (int i = 0; i < secondaries.Count && i < _additionalEffects.Count; i++)
        {
            _additionalEffects[i].gameObject.SetActive(true);
            _additionalEffects[i].PushContext(secondaries[i].Info, (int)secondaries[i].Chances);
        }

    }

    void FillDuration(AbilityInfo abilityInfo)
    {
        // Duration appears only for a positive charge count.
        if (abilityInfo.Charges > 0)
        {
            _duration.gameObject.SetActive(true);
            _duration.PushTitle(GlobalSettings.Localization.LocalizeString(Constants.Strings.UIAbilityDuration));
            _duration.PushValue(abilityInfo.Charges.ToString(CultureInfo.InvariantCulture));
        }
    }

    void FillEffect(AbilityInfo abilityInfo)
    {
        if (abilityInfo.PrimaryEffect == null)
        {
            return;
        }

        // The effect block is skipped when there is no primary effect or when its parameter's
        // maximum is zero.
        if (abilityInfo.PrimaryEffect.EffectParameter.MaximumValue == 0)
        {
            return;
        }

        _effect.gameObject.SetActive(true);

        _effect.PushEffect(abilityInfo);
    }

    void FillCharacteristic(AbilityInfo abilityInfo)
    {
        // Without a primary effect there is no characteristic to name, so the block stays hidden.
        if(abilityInfo.PrimaryEffect == null)
        {
            return;
        }

        _characteristic.gameObject.SetActive(true);

        _characteristic.PushTitle(GlobalSettings.Localization.LocalizeString(Constants.Strings.UIAbilityCharacteristic));

        var key = Constants.Strings.CreateCharacteristicKey(abilityInfo.PrimaryEffect.Characteristic);

        _characteristic.PushValue(GlobalSettings.Localization[key]);
    }

    /// <summary>
    /// Covers every block field, each additional-effect row and the summon view. A block added to
    /// the panel must also be hidden here, or it will stay visible from a previously shown ability.
    /// </summary>
    void HideAll()
    {
        _triggerType.gameObject.SetActive(false);
        _triggerTarget.gameObject.SetActive(false);
        _triggerChances.gameObject.SetActive(false);
        _aoeType.gameObject.SetActive(false);
        _characteristic.gameObject.SetActive(false);
        _effect.gameObject.SetActive(false);
        _accuracy.gameObject.SetActive(false);
        _range.gameObject.SetActive(false);
        _duration.gameObject.SetActive(false);
        _cooldown.gameObject.SetActive(false);
        _additionalLabel.gameObject.SetActive(false);

        foreach (var effect in _additionalEffects)
        {
            effect.gameObject.SetActive(false);
        }

        _summons.gameObject.SetActive(false);
    }
}

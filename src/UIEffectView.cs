using System.Globalization;
using UnityEngine;

/// <summary>
/// The effect block of the ability card: the characteristic the ability changes and by how much
/// at most, green when it helps and red when it harms.
/// </summary>
public class UIEffectView : MonoBehaviour
{
    [SerializeField]
    private UILabel _title;

    [SerializeField]
    private UILabel _value;

    public void PushEffect(AbilityInfo abilityInfo)
    {
        var effect = abilityInfo.PrimaryEffect;
        _title.text = GlobalSettings.Localization[Constants.Strings.CreateCharacteristicKey(effect.Characteristic)];

        float value = effect.EffectParameter.MaximumValue;
        _value.text = (value > 0 ? "+" : string.Empty) + value.ToString(CultureInfo.InvariantCulture);
        _value.color = value > 0 ? ColorPalet.Instance.AbilityIconColors.Positive : ColorPalet.Instance.AbilityIconColors.Negative;
    }
}

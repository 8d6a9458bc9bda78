/*
 * Fills one secondary-effect row with the icon tinted by ability type, the trigger chance as a
 * percent label and the localized ability name; the ability is kept in Context.
 */
using UnityEngine;

public class UIAbilityAdditionalEffect : MonoBehaviour {

    [SerializeField]
    private UILabel _chances;
    [SerializeField]
    private UISprite _icon;
    [SerializeField]
    private UILabel _name;

    public AbilityInfo Context { get; private set; }

    public void PushContext(AbilityInfo info, int chances)
    {
        Context = info;

        _icon.spriteName = Context.Icon;
        _icon.color = ColorPalet.Instance.AbilityIconColors.SearchForType(Context);

        // A chance of 25 is shown as "25%".
        _chances.text = chances.ToString() + "%";
        _name.text = GlobalSettings.Localization.LocalizeString(info.OriginalData.LocalizationKey);
    }

}

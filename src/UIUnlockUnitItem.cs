using UnityEngine;

/// <summary>
/// A unit that a building lets its station hire: its portrait and name.
/// </summary>
public class UIUnlockUnitItem : MonoBehaviour
{
    [SerializeField]
    private UISprite _icon;
    [SerializeField]
    private UILabel _name;

    public void Initialize(UnitOriginalData unit)
    {
        _icon.spriteName = unit.AvatarName;
        _name.text = GlobalSettings.Localization.LocalizeString(unit.LocalizationKey);
    }
}

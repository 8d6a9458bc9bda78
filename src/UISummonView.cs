using UnityEngine;

/// <summary>
/// The summon block of the ability card: who the ability brings onto the field, at what level.
/// </summary>
public class UISummonView : MonoBehaviour
{
    [SerializeField]
    private UILabel _name;

    [SerializeField]
    private UILabel _level;

    [SerializeField]
    private UISprite _icon;

    public void PushInfo(SpawnObjectData spawnObject)
    {
        if (spawnObject.SpawnObject.ToLower() == "cover")
        {
            _name.text = GlobalSettings.Localization["ui-ability-summon-cover"];
            _level.text = string.Empty;
            _icon.spriteName = string.Empty;
            return;
        }
        var unit = GameCore.DataBase.Units[spawnObject.SpawnObject];
        _name.text = GlobalSettings.Localization[unit.LocalizationKey];
        _level.text = GlobalSettings.Localization[Constants.Strings.Level] + " " + spawnObject.Level;
        _icon.spriteName = unit.AvatarName;
    }
}

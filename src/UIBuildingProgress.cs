using UnityEngine;

/// <summary>
/// The building a station is putting up: its icon, name, the turns left and how far the
/// construction has come. A tap selects it in its selection group.
/// </summary>
[RequireComponent(typeof(UISelector))]
public class UIBuildingProgress : MonoBehaviour
{
    [SerializeField]
    private UISprite _icon;
    [SerializeField]
    private UILabel _name;
    [SerializeField]
    private UILabel _turnsLeft;
    [SerializeField]
    private UIProgressBar _progress;

    public Building Building { get; private set; }

    public void PushContext(Building building, SelectionGroup selectionGroup)
    {
        Building = building;
        _icon.spriteName = GlobalSettings.CreateBuildingIconName(building.Original);
        _name.text = GlobalSettings.Localization.LocalizeString(building.Original.LocalKey);
        _turnsLeft.text = string.Format(GlobalSettings.Localization.LocalizeString("building-state-construction"), building.TurnsLeft);
        _progress.value = building.Original.BuildTime > 0
            ? 1f - (float)building.TurnsLeft / building.Original.BuildTime
            : 1f;

        var selector = GetComponent<UISelector>();
        selector.Enabled = true;
        selector.PushSelectionGroup(selectionGroup);
    }

    public void OnClick()
    {
        GetComponent<UISelector>().Select();
    }
}

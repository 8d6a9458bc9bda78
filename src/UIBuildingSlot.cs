using UnityEngine;

/// <summary>
/// One building slot of a station: the building it holds (finished or under construction), or a
/// free or a blocked slot. A tap selects it in the selection group it was given.
/// </summary>
[RequireComponent(typeof(UISelector))]
public class UIBuildingSlot : MonoBehaviour
{
    private const string FreeSlotSprite = "ui-building-slot-free";
    private const string BlockedSlotSprite = "ui-building-slot-blocked";

    [SerializeField]
    private UISprite _icon;
    [SerializeField]
    private UILabel _name;
    [SerializeField]
    private UILabel _state;

    /// <summary>
    /// The building in the slot; null for a free or blocked slot.
    /// </summary>
    public Building Context { get; private set; }

    public Building Building
    {
        get { return Context; }
    }

    /// <summary>
    /// Shows the building: its icon, name and what keeps it from working (construction turns
    /// left, the player's stop, hunger, missing workers). With a selection group the slot can be
    /// selected.
    /// </summary>
    public void PushContext(Building building, SelectionGroup selectionGroup = null)
    {
        Context = building;
        _icon.spriteName = GlobalSettings.CreateBuildingIconName(building.Original);
        _icon.color = Color.white;
        _name.text = GlobalSettings.Localization.LocalizeString(building.Original.LocalKey);

        if (!building.IsConstucted)
        {
            _state.text = string.Format(GlobalSettings.Localization.LocalizeString("building-state-construction"), building.TurnsLeft);
        }
        else if (building.IsStarving)
        {
            _state.text = GlobalSettings.Localization.LocalizeString("building-state-starving");
        }
        else if (building.StopedByPlayer)
        {
            _state.text = GlobalSettings.Localization.LocalizeString("building-state-stopped");
        }
        else if (building.NotEnouthWorkers)
        {
            _state.text = GlobalSettings.Localization.LocalizeString("building-state-no-workers");
        }
        else
        {
            _state.text = string.Empty;
        }

        var selector = GetComponent<UISelector>();
        selector.Enabled = selectionGroup != null;
        if (selectionGroup != null)
        {
            selector.PushSelectionGroup(selectionGroup);
        }
    }

    /// <summary>
    /// A slot where a building can be put up.
    /// </summary>
    public void MakeFree()
    {
        MakeEmpty(FreeSlotSprite, Color.white);
    }

    /// <summary>
    /// A slot the station does not have.
    /// </summary>
    public void MakeBlocked()
    {
        MakeEmpty(BlockedSlotSprite, ColorPalet.Instance.JournalColors.DisabledBuildingSlot);
    }

    private void MakeEmpty(string sprite, Color color)
    {
        Context = null;
        _icon.spriteName = sprite;
        _icon.color = color;
        _name.text = string.Empty;
        _state.text = string.Empty;
        GetComponent<UISelector>().Enabled = false;
    }

    public void OnClick()
    {
        GetComponent<UISelector>().Select();
    }
}

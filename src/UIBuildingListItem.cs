using System;
using UnityEngine;

/// <summary>
/// A row of a build list: a building the station may put up, with its cost and build time. A tap
/// raises ItemClick and selects the row in the selection group it was given.
/// </summary>
[RequireComponent(typeof(UISelector))]
public class UIBuildingListItem : MonoBehaviour
{
    [SerializeField]
    private UISprite _icon;
    [SerializeField]
    private UILabel _name;
    [SerializeField]
    private UILabel _bulletsCost;
    [SerializeField]
    private UILabel _foodCost;
    [SerializeField]
    private UILabel _buildTime;

    public event Action<UIBuildingListItem> ItemClick;

    public BuildingOriginalData Context { get; private set; }

    public void PushContext(BuildingOriginalData building, SelectionGroup selectionGroup = null)
    {
        Context = building;
        _icon.spriteName = GlobalSettings.CreateBuildingIconName(building);
        _name.text = GlobalSettings.Localization.LocalizeString(building.LocalKey);
        _bulletsCost.text = building.ResourceReq.Money.ToString();
        _foodCost.text = building.ResourceReq.Food.ToString();
        _buildTime.text = string.Format(GlobalSettings.Localization.LocalizeString("building-build-time"), building.BuildTime);

        var selector = GetComponent<UISelector>();
        selector.Enabled = selectionGroup != null;
        if (selectionGroup != null)
        {
            selector.PushSelectionGroup(selectionGroup);
        }
    }

    /// <summary>
    /// Forgets the building and the listeners before the row is removed.
    /// </summary>
    public void Clean()
    {
        ItemClick = null;
        Context = null;
    }

    public void OnClick()
    {
        if (ItemClick != null)
        {
            ItemClick(this);
        }
        GetComponent<UISelector>().Select();
    }
}

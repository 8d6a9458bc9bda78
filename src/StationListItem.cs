/*
 * One row of the station list: line color, name, slot, worker and upkeep figures and status
 * indicators, plus a selector joined to the page's selection group. The page calls Initialize
 * again whenever the row is given a new station.
 */
using System.Linq;

using UnityEngine;

public class StationListItem : MonoBehaviour
{
    [SerializeField]
    private UISprite _colorIcon;
    [SerializeField]
    private UILabel _stationName;
    [SerializeField]
    private UILabel _slotText;
    [SerializeField]
    private UILabel _workersText;
    [SerializeField]
    private UILabel _bulletsText;
    [SerializeField]
    private UILabel _foodText;
    [SerializeField]
    private GameObject _starvationIndicator;
    [SerializeField]
    private GameObject _buildIndicator;

    public UISelector UiSelector;

    public Station Station { get; private set; }

    public void Initialize(Station station, SelectionGroup selectionGroup)
    {
        Station = station;

        var stationTags = GlobalSettings.StationTags.TagsByStation(station.Position.SysName);

	    // The station's first tag, minus its first character, is the color name looked up in the
	    // map palette; at least one tag is needed.
	    var colorName = stationTags[0].Remove(0, 1);
        _colorIcon.color = MapCore.MapColorPalette.GetMetroLineColor(colorName);

        _stationName.text = GlobalSettings.Localization.LocalizeStationName(station.Position.SysName);
        // Free slots over total slots, so 2 free of 5 shows "2/5".
        _slotText.text = string.Format("{0}/{1}", station.FreeSlotCount, station.Slots.Count);
        _workersText.text = station.Workers.Count.ToString();

        var upkeep = station.UpkeepResources();
        _bulletsText.text = upkeep.Money.ToString();
        var foodAmount = upkeep.Food;
        _foodText.text = foodAmount.ToString();
        // Food upkeep of zero or more uses the positive color, anything below zero the negative
        // one.
        _foodText.color = foodAmount >= 0 ? ColorPalet.Instance.JournalColors.PositiveIncome : ColorPalet.Instance.JournalColors.NegativeIncome;

		Debug.Log("HERE HERE!");
        _starvationIndicator.gameObject.SetActive(station.IsStarving);
        _buildIndicator.gameObject.SetActive(station.BuildingInProgress);

        // The selector is reset to unselected before joining the group, so a reused row carries
        // over no earlier selection.
        UiSelector.Selected = false;
        UiSelector.PushSelectionGroup(selectionGroup);
        UiSelector.Enabled = true;
    }
}

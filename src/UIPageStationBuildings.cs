/*
 * Shows a station's building slots and, for the human player's station, a paged list of buildings
 * that can be constructed. The slots, list items and progress widget share one SelectionGroup.
 * Choosing any of them runs OnSelectionChanged, which raises ConstructedBuildingSelected with a
 * demolish action or UnConstructedBuildingSelected with a construct action.
 * UIPaperStationBuildings subscribes to both before calling Initialize.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UISetTools;

public class UIPageStationBuildings : UIPaperPage<Station>
{
    [UnityEngine.SerializeField]
    private List<UIBuildingSlot> _slots;
    [UnityEngine.SerializeField]
    private List<UIBuildingListItem> _listItems;
    [UnityEngine.SerializeField]
    private UnityEngine.GameObject _buildList;
    [UnityEngine.SerializeField]
    private UIBuildingProgress _buildingProgress;
    [UnityEngine.SerializeField]
    private UILabel _navLabel;
    [UnityEngine.SerializeField]
    private UIButton _nextButton;
    [UnityEngine.SerializeField]
    private UIButton _prevButton;


    private int _currentPage;
    /// <summary>
    /// Shared by every slot, list item and the progress widget, so all of them report to
    /// OnSelectionChanged.
    /// </summary>
    private SelectionGroup _buildingSelectionGroup = new SelectionGroup();

    public Action<BuildingOriginalData, BuildingActionDefinition> UnConstructedBuildingSelected;
    public Action<Building, List<BuildingActionDefinition>> ConstructedBuildingSelected;

    protected override void OnInitialized(Station station)
    {
        _buildingSelectionGroup.SelectionChanged += OnSelectionChanged;
        _buildingProgress.gameObject.SetActive(false);

        // UI slots are filled in order: buildings first, then free slots up to the station's slot
        // count, then blocked slots. With 8 widgets, 3 buildings and 5 station slots, widgets 0 to
        // 2 show buildings, 3 to 4 are free and 5 to 7 are blocked.
        for (int i = 0; i < _slots.Count; i++)
        {
            if (i < station.Buildings.Count)
            {
                var building = station.Buildings[i];
                _slots[i].PushContext(building, _buildingSelectionGroup);

                // An unfinished building also goes to the progress widget. With several, the last
                // one in the list ends up there.
                if (!building.IsConstucted)
                {
                    _buildingProgress.gameObject.SetActive(true);
                    _buildingProgress.PushContext(building, _buildingSelectionGroup);
                }
            }
            else if (i < station.Slots.Count)
            {
                _slots[i].MakeFree();
            }
            else
            {
                _slots[i].MakeBlocked();
            }
        }

        if (ContextArg1.Owner == MapCore.Map.HumanPlayer)
        {
            ShowConstructionPage(0);
        }
        else
        {
            _buildList.gameObject.SetActive(false);
        }
    }

    private void ShowConstructionPage(int page)
    {
        _currentPage = page;
        var items = ContextArg1.GetBuildingsForConstruction();

        // Rounds up: 7 buildings and 3 list items give 3 pages.
        var pagesCount = UnityEngine.Mathf.CeilToInt(items.Count / (float)_listItems.Count);

        // Out-of-range requests clamp to the first or last page. With no items, pagesCount is 0
        // and the first branch sets the page to -1, so the label reads 0/0 and both buttons are
        // disabled.
        if (page >= pagesCount - 1)
            _currentPage = pagesCount - 1;
        else if (page < 0)
            _currentPage = 0;

        // Skips whole pages: page 2 with 3 items per page shows items 6 to 8.
        var itemsToShow = items.Skip(_currentPage * _listItems.Count).Take(_listItems.Count).ToList();

        for (int i = 0; i < _listItems.Count; i++)
        {
            if (i < itemsToShow.Count)
            {
                _listItems[i].gameObject.SetActive(true);
                _listItems[i].PushContext(itemsToShow[i], _buildingSelectionGroup);
            }
            else
            {
                _listItems[i].gameObject.SetActive(false);
            }
        }

        _navLabel.text = String.Format("{0}/{1}", _currentPage + 1, pagesCount);
        
        _prevButton.isEnabled = _currentPage > 0;
        _nextButton.isEnabled = _currentPage < pagesCount - 1;
    }

    public void ShowNextPage()
    {
        ShowConstructionPage(_currentPage + 1);
    }

    public void ShowPrevPage()
    {
        ShowConstructionPage(_currentPage - 1);
    }

    public void OnSelectionChanged(UISelector selector)
    {
        // The picked widget is identified by its component. Anything that is neither a slot nor a
        // list item is taken to be the progress widget.
        var slot = selector.GetComponent<UIBuildingSlot>();
        var item = selector.GetComponent<UIBuildingListItem>();
        if (slot != null)
            ShowConstructedBuilding(slot.Building);
        else if (item != null)
            ShowBuildingToConstruct(item.Context);
        else
            ShowProgressBuilding(_buildingProgress.Building);
    }

    /// <summary>
    /// A building on the station offers demolition; an outpost cannot be demolished.
    /// </summary>
    public void ShowConstructedBuilding(Building building)
    {
        var demolish = new BuildingActionDefinition { Action = BuildingAction.Demolish };
        if (building.Original.IsForpost())
            demolish.Constraints.Add("building-error-forpost");
        if (ConstructedBuildingSelected != null)
            ConstructedBuildingSelected(building, new List<BuildingActionDefinition> { demolish });
    }

    public void ShowBuildingToConstruct(BuildingOriginalData building)
    {
        // The construct action carries no constraints here.
        if (UnConstructedBuildingSelected != null)
            UnConstructedBuildingSelected(building, new BuildingActionDefinition { Action = BuildingAction.Constuct });
    }

    public void ShowProgressBuilding(Building building)
    {
        // A building under construction gets the same demolish action as a finished one.
        ShowConstructedBuilding(building);
    }

    public override void Cleanup()
    {
        // Drops the subscribers that UIPaperStationBuildings added.
        UnConstructedBuildingSelected = null;
        ConstructedBuildingSelected = null;
    }
}

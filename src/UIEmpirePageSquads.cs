/*
 * Paged list of the human player's visible squads, sorted by name and then reversed so names run
 * in descending order. Each page fills as many rows as there are list items and hides the rest,
 * and the nav label and buttons follow the current page. Picking a row closes the journal, focuses
 * the squad on the map and then raises SquadSelected.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

public class UIEmpirePageSquads : UIPaperPage<int>
{
    [SerializeField]
    private List<UIEmpireSingleSquadItem> _listItems;
    [SerializeField]
    private UIButton _prevButton;
    [SerializeField]
    private UIButton _nextButton;
    [SerializeField]
    private UILabel _navLabel;

    /// <summary>
    /// Zero-based index of the shown page, set by ShowPage after clamping.
    /// </summary>
    private int _currentPage;

    /// <summary>
    /// One group shared by every row so that a single change event drives OnSelectionChanged.
    /// </summary>
    private SelectionGroup _selectionGroup = new SelectionGroup();
    public Action<Squad> SquadSelected;
    protected override void OnInitialized(int context)
    {
        _selectionGroup.SelectionChanged += OnSelectionChanged;
        ShowPage(0);
    }

    private void ShowPage(int page)
    {
        _currentPage = page;
        var squads = MapCore.Map.HumanPlayer.Squads;

		var visibleSquads = squads.Where(x => x.IsVisible).OrderBy(y => y.SquadName).ToList();
        visibleSquads.Reverse();

        // Pages needed, rounded up: 7 squads over 3 rows give ceil(2.33) = 3 pages.
        var pagesCount = Mathf.CeilToInt(visibleSquads.Count/(float)_listItems.Count);
        // Requests at or past the last page land on it and negative ones on page 0; with 3 pages,
        // ShowPage(5) shows page index 2.
        if (page >= pagesCount - 1)
        {
            _currentPage = pagesCount - 1;
        }
        else if (page < 0)
        {
            _currentPage = 0;
        }
        
        // Page index 2 with 3 rows skips 6 squads and takes the 7th alone, so rows 1 and 2 are
        // hidden below.
        var viewSquads = visibleSquads.Skip(_currentPage * _listItems.Count).Take(_listItems.Count).ToList();

        for (var i = 0; i < _listItems.Count; i++)
        {
            if (i < viewSquads.Count)
            {
                _listItems[i].gameObject.SetActive(true);
                _listItems[i].SetSquad(viewSquads[i], _selectionGroup);
            }
            else
            {
                // A hidden row's selector is disabled before the row is deactivated.
                _listItems[i].UiSelector.Enabled = false;
                _listItems[i].gameObject.SetActive(false);
            }
        }
        // Shown one-based, so page index 2 of 3 reads "3/3".
        _navLabel.text = string.Format("{0}/{1}", _currentPage + 1, pagesCount);
        _prevButton.isEnabled = _currentPage > 0;
        _nextButton.isEnabled = _currentPage < pagesCount - 1;
    }

    public void ShowNextPage()
    {
        ShowPage(_currentPage + 1);
        // The selection is refreshed after the rows have been refilled with other squads.
        this._selectionGroup.ForceRefreshSelection();
    }

    public void ShowPrevPage()
    {
        ShowPage(_currentPage - 1);
        this._selectionGroup.ForceRefreshSelection();
    }

    private void OnSelectionChanged(UISelector selector)
    {
        // The first row whose selector is selected wins; with no selected row nothing happens.
        var selected = _listItems.FirstOrDefault(x => x.UiSelector.Selected);
        if (selected != null)
        {
            CloseAndSelectSquad(selected.Squad);
            if (SquadSelected != null)
            {
                SquadSelected(selected.Squad);
            }
        }
    }

    private void CloseAndSelectSquad(Squad squad)
    {
        var notepad = MapCore.InterfaceManager.GetInterface<UIJournalOverview>();
        notepad.OnButtonBackPush();
        // Stationary squad groups are selected through the map GUI by name; other squads select
        // their current map point in a coroutine run on the map.
        if (squad.SquadType == SquadType.SquadGroupStationary)
        {
            MapCore.Map.MapGui.OnSquadClick(squad.SquadName);
        }
        else
        {
            MapCore.Map.StartCoroutine(MapCore.Map.OnlySelectMapPoint(squad.CurrentPoint));
        }
    }


    public override void Cleanup()
    {
        // Drops the selection callback; the selection group handler stays attached.
        SquadSelected = null;
    }
}

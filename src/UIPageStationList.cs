/*
 * Paged list of the human player's stations in their list order, one StationListItem per row.
 * ShowPage clamps the requested page, fills rows from that page's slice, hides the rest and sets
 * the nav label and buttons. Choosing a row closes the journal, selects the station's point on the
 * map and then raises StationSelected.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Assets.Scripts.Map;

using UnityEngine;

public class UIPageStationList : UIPaperPage<int>
{
    /// <summary>
    /// Raised after the journal is closed and the map selection is started; cleared by Cleanup.
    /// </summary>
    public Action<Station> StationSelected;

    [SerializeField]
    private List<StationListItem> _listItems;
    [SerializeField]
    private UIButton _prevButton;
    [SerializeField]
    private UIButton _nextButton;
    [SerializeField]
    private UILabel _navLabel;

    private int _currentPage;

    /// <summary>
    /// One group for all rows, so any row's selection is reported through a single change event.
    /// </summary>
    private SelectionGroup _selectionGroup = new SelectionGroup();

    protected override void OnInitialized(int context)
    {
        _selectionGroup.SelectionChanged += OnSelectionChanged;
        ShowPage(0);
    }

    private void ShowPage(int page)
    {
        _currentPage = page;
        var stations = MapCore.Map.HumanPlayer.Stations;

        // Rounded-up page count: 10 stations over 4 rows give 3 pages, the last showing 2
        // stations.
        var pagesCount = Mathf.CeilToInt(stations.Count/(float)_listItems.Count);
        // Requests at or past the last page land on it, negative ones on page 0.
        if (page >= pagesCount - 1)
        {
            _currentPage = pagesCount - 1;
        }
        else if(page < 0)
        {
            _currentPage = 0;
        }

        // Page index 1 with 4 rows skips 4 stations and shows the 5th to the 8th.
        var viewStations = stations.Skip(_currentPage * _listItems.Count).Take(_listItems.Count).ToList();

        for (var i = 0; i < _listItems.Count; i++)
        {
            if (i < viewStations.Count)
            {
                _listItems[i].gameObject.SetActive(true);
                _listItems[i].Initialize(viewStations[i], _selectionGroup);
            }
            else
            {
                _listItems[i].UiSelector.Enabled = false;
                _listItems[i].gameObject.SetActive(false);
            }

        }

        _navLabel.text = string.Format("{0}/{1}", _currentPage + 1, pagesCount);
        _prevButton.isEnabled = _currentPage > 0;
        // Next stays enabled only while a later page exists.
        _nextButton.isEnabled = _currentPage < pagesCount - 1;
    }

    public void ShowNextPage()
    {
        ShowPage(_currentPage + 1);
        // The selection is refreshed after the rows show different stations.
        this._selectionGroup.ForceRefreshSelection();
    }

    public void ShowPrevPage()
    {
        ShowPage(_currentPage - 1);
        this._selectionGroup.ForceRefreshSelection();
    }

    private void OnSelectionChanged(UISelector selector)
    {
        // The first selected row is used; if none is selected the change is ignored.
        var selected = _listItems.FirstOrDefault(x => x.UiSelector.Selected);
        if (selected != null)
        {
            CloseNotepadAndSelectStation(selected.Station);
            if (StationSelected != null)
            {
                StationSelected(selected.Station);
            }
        }
    }

    private void CloseNotepadAndSelectStation(Station station)
    {
        var notepad = MapCore.InterfaceManager.GetInterface<UIJournalOverview>();
        notepad.OnButtonBackPush();
        // The map selection runs as a coroutine started on the map object.
        MapCore.Map.StartCoroutine(MapCore.Map.OnlySelectMapPoint(station.Position));
    }

    public override void Cleanup()
    {
        StationSelected = null;
    }
}

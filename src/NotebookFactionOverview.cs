/*
 * Builds one notebook entry per station of the human player by cloning a template under a grid,
 * then lays out the grid and resets the scroll view. Picking any entry cleans up all entries and
 * closes the parent interface through its back action.
 */
using System.Collections.Generic;

using UnityEngine;

public class NotebookFactionOverview : MonoBehaviour
{
    [SerializeField]
    private UIGrid _stationsGrid;
    [SerializeField]
    private GameObject _stationInfoOriginal;
    [SerializeField]
    private UIScrollView _scrollViewStation;

    private List<NotebookStationItem> _stationItems;

    private BaseInterface _parent;

    public UILabel nostationslabel;

    public void Initialize(BaseInterface parent)
    {
        _parent = parent;

        _stationItems = new List<NotebookStationItem>();
        var stations = MapCore.Map.HumanPlayer.Stations;
        // The no-stations label is hidden only when there are two or more stations; with one or
        // none it keeps its scene state.
        if(stations.Count > 1)
        {
            nostationslabel.gameObject.SetActive(false);
        }

        foreach (var station in stations)
        {
	        // A station whose Index is 208 gets no entry.
	        if (station.Index != 208)
	        {
		        var stationItem = NGUITools.AddChild(_stationsGrid.gameObject, _stationInfoOriginal);
		        var item = stationItem.GetComponent<NotebookStationItem>();
		        item.Initialize(station, OnStationSelected);
		        _stationItems.Add(item);
	        }
        }

        // Reposition runs after every child is added so the grid lays out the full set, and the
        // scroll view is reset to its start for the new content.
        _stationsGrid.Reposition();
        _scrollViewStation.ResetPosition();
    }

    private void OnStationSelected()
    {
        foreach (var item in _stationItems)
        {
            item.Cleanup();
        }

        _parent.OnButtonBackPush();
        // The parent is cleared after its back push so this panel keeps no reference to it.
        _parent = null;
    }
}

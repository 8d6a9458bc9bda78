using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The help window's map page, the player's notebook: the human player's stations and visible
/// squads. A tap on one closes the window and finds it on the map.
/// </summary>
public class GlobalHelpMapUI : MonoBehaviour
{
    [SerializeField]
    private NotebookFactionOverview _stations;
    [SerializeField]
    private List<NotebookSquadItem> _squads;

    public void Initialize()
    {
        var window = GetComponentInParent<GlobalHelpNGUI>();
        _stations.Initialize(window);
        var squads = MapCore.Map.HumanPlayer.Squads.Where(x => x.IsVisible).ToList();
        for (int i = 0; i < _squads.Count; i++)
        {
            _squads[i].gameObject.SetActive(i < squads.Count);
            if (i < squads.Count)
            {
                _squads[i].Initialize(squads[i], window.OnButtonBackPush);
            }
        }
    }
}

using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The station window's squads tab: the squads on the point, each with its icon, name and unit
/// count. A tap on a squad opens its formation window, editable for the human player's squads.
/// </summary>
public class StationSquadOverview : MonoBehaviour
{
    [SerializeField]
    private List<SquadIcon> _squadIcons;
    [SerializeField]
    private List<UILabel> _squadNames;
    [SerializeField]
    private List<UILabel> _unitCounts;
    [SerializeField]
    private UILabel _noSquadsLabel;

    /// <summary>
    /// The squads with units on the point, the human player's first, garrisons before the
    /// squads that walk; icons past their count are hidden.
    /// </summary>
    public void Initialize(MapPoint mapPoint)
    {
        var squads = mapPoint.Squads
            .Where(x => x.Units.Count > 0)
            .OrderByDescending(x => x.Player.IsHuman)
            .ThenBy(x => x.SquadType)
            .ThenBy(x => x.SquadName)
            .ToList();

        for (int i = 0; i < _squadIcons.Count; i++)
        {
            _squadIcons[i].Clear();
            if (i < squads.Count)
            {
                _squadIcons[i].gameObject.SetActive(true);
                _squadIcons[i].Initialize(squads[i]);
                _squadIcons[i].Click += OnSquadClick;
                _squadNames[i].text = GlobalSettings.Localization.LocalizeString(squads[i].GetLocalizedName());
                _unitCounts[i].text = squads[i].Units.Count + "/" + Constants.MaxSquadCapacity;
            }
            else
            {
                _squadIcons[i].gameObject.SetActive(false);
                _squadNames[i].text = string.Empty;
                _unitCounts[i].text = string.Empty;
            }
        }

        _noSquadsLabel.text = squads.Count == 0 ? GlobalSettings.Localization.LocalizeString("station-no-squads") : string.Empty;
    }

    private void OnSquadClick(GameObject icon)
    {
        var squad = icon.GetComponent<SquadIcon>().Squad;
        MapCore.InterfaceManager.ShowInterface<SquadOverviewWindowNGUI>(false).Initiazlise(squad);
    }
}

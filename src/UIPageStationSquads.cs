/*
 * Fills fixed rows from the station's human squads and forwards a tapped unit to OnUnitSelected.
 * Each row gets a squad or is hidden, and the row's slice of the flat avatar list shows one avatar
 * per unit. Cleanup drops the listener and clears every avatar and icon.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The human player's squads on the station, a row each: the squad's icon and name and its
/// units (Constants.MaxSquadCapacity avatars a row). A tap on a unit raises OnUnitSelected.
/// </summary>
public class UIPageStationSquads : UIPaperPage<Station>
{
    public Action<UnitData> OnUnitSelected;

    [SerializeField]
    private List<SquadIcon> _squadIcons;
    [SerializeField]
    private List<UILabel> _squadNames;
    [SerializeField]
    private List<UnitAvatar> _units;

    protected override void OnInitialized(Station station)
    {
        // Human squads that are visible or garrisoned, sorted by name. Squads beyond the number of
        // rows get no row.
        var squads = station.Position.Squads
            .Where(x => x.Player.IsHuman && (x.IsVisible || x.SquadType == SquadType.Garissoned))
            .OrderBy(x => x.SquadName)
            .ToList();

        for (int row = 0; row < _squadIcons.Count; row++)
        {
            var squad = row < squads.Count ? squads[row] : null;
            _squadIcons[row].Clear();
            _squadIcons[row].gameObject.SetActive(squad != null);
            _squadNames[row].text = squad != null ? GlobalSettings.Localization.LocalizeString(squad.GetLocalizedName()) : string.Empty;
            if (squad != null)
            {
                _squadIcons[row].Initialize(squad);
            }

            for (int i = 0; i < Constants.MaxSquadCapacity; i++)
            {
                // Avatars form one flat list, row after row: with a capacity of 6, row 2 starts at
                // index 12. So the list needs rows times capacity entries.
                var avatar = _units[row * Constants.MaxSquadCapacity + i];
                if (squad != null && i < squad.Units.Count)
                {
                    avatar.gameObject.SetActive(true);
                    avatar.Initialize(squad.Units[i]);
                    avatar.Click += OnUnitClick;
                }
                else
                {
                    avatar.Clear();
                    avatar.gameObject.SetActive(false);
                }
            }
        }
    }

    private void OnUnitClick(GameObject avatar)
    {
        // Nothing is raised for an avatar without a unit or when no one listens.
        var unit = avatar.GetComponent<UnitAvatar>().Unit;
        if (unit != null && OnUnitSelected != null)
        {
            OnUnitSelected(unit);
        }
    }

    public override void Cleanup()
    {
        // Drops the listener, so a reused page raises nothing until OnUnitSelected is set again.
        OnUnitSelected = null;
        foreach (var avatar in _units)
        {
            avatar.Clear();
        }
        foreach (var icon in _squadIcons)
        {
            icon.Clear();
        }
    }
}

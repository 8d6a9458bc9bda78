/*
 * Paper control holding the faction list page. A faction chosen on the page, or one chosen by name
 * through SelectFaction, is passed on through FactionSelected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIPaperFactionList : UIPaperControl<int>
{
    #region Base

    public Action<Player> FactionSelected;

    protected override void OnPageShow(UIPaperPage page, string pageTitle)
    {
        var list = page as UIPageFactionList;
        if (list != null)
        {
            list.FactionSelected += OnFactionSelected;
            list.Initialize();
        }
    }

    private void OnFactionSelected(Player player)
    {
        if (FactionSelected != null)
        {
            FactionSelected(player);
        }
    }

    public void SelectFaction(string factionName)
    {
        // The name is parsed case-insensitively, and Enum.Parse throws ArgumentException for a
        // name that does not exist in Faction.
        var faction = (Faction)Enum.Parse(typeof (Faction), factionName, true);
        RefreshList(faction);
        // The list is refreshed before the selection is raised. If no player has that faction,
        // listeners receive null.
        OnFactionSelected(MapCore.Map.Players.FirstOrDefault(x => x.Faction == faction));
    }

    public void RefreshList(Faction faction)
    {
        // Nothing happens unless the list page is the one currently shown.
        var list = CurrentPage as UIPageFactionList;
        if (list != null)
        {
            list.Refresh(faction);
        }
    }

    protected override void CleanupEvents()
    {
        FactionSelected = null;
    }

    protected override Dictionary<string, Type> Pages
    {
        get
        {
            return new Dictionary<string, Type>()
            {
                {"Factions", typeof(UIPageFactionList)},
            };
        }
    }

    #endregion
}

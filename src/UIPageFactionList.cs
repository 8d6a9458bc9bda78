/*
 * Lists the map's players as clickable faction items in a fixed display order and passes a click
 * on to FactionSelected. Refresh filters out the Emerald, Science and None factions, sorts the
 * rest by their position in _factionList, destroys the previous items and builds new ones from the
 * prefab.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIPageFactionList : UIPaperPage
{
    #region Inspector

    [SerializeField]
    private UIGrid _list;

    [SerializeField]
    private UIFactionItem _factionItemPrefab;

    public List<UIFactionItem> allitems;

    #endregion

    public Action<Player> FactionSelected;

    private int _currentPage;

    /// <summary>
    /// This sets the display order used by FactionSort. A faction missing from this list gets index
    /// -1 and sorts before every listed faction.
    /// </summary>
    private List<Faction> _factionList = new List<Faction>()
    {     
        Faction.Hanse,      
       
        Faction.Red,
        Faction.Reich,
        Faction.State,
        Faction.Trockist,
        
        Faction.Arbat,
        Faction.VDNH,
        Faction.Bauman,
        Faction.Konfederation,
        Faction.BanditsPike,
        Faction.BanditsHearts,
        Faction.BanditsCross,
        Faction.Paveleckaya,
        Faction.Most,
        Faction.Printers,
        Faction.Factories,
        Faction.Oktyabarskaya,
        Faction.Savelovskaya,  
        
        Faction.Wild,
        Faction.Satan,
        Faction.Mutants,
        Faction.Botanist,     
    };

    SelectionGroup _selectionGroup = new SelectionGroup();

    public void Initialize()
    {
        Refresh();
       
    }

    /// <summary>
    /// The comparison is by position in _factionList. For example, Hanse (0) comes before Red (1).
    /// </summary>
    public int FactionSort(Player first, Player second)
    {
        int firstIndex = _factionList.IndexOf(first.Faction);
        int secondIndex = _factionList.IndexOf(second.Faction);

        if (firstIndex == secondIndex)
        {
            return 0;
        }
        return firstIndex < secondIndex ? -1 : 1;
    }

    public Faction GetFirstFaction()
    {
        // This is the first entry of the display order, not the first player actually shown.
        return _factionList[0];
    }

    /// <summary>
    /// Players with diplomacy available sort before those without, and players with equal
    /// availability compare as equal.
    /// </summary>
    public int FactionAvalabilitySort(Player first, Player second)
    {
        if (first.DiplomacyAvailable == second.DiplomacyAvailable)
        {
            return 0;
        }

        return !first.DiplomacyAvailable && second.DiplomacyAvailable ? 1 : -1;
    }

    public void Refresh()
    {
        var players = new List<Player>();
        foreach (var player in MapCore.Map.Players)
        {
            if(player.Faction != Faction.Emerald && player.Faction != Faction.Science && player.Faction != Faction.None)
                players.Add(player);
        }
        players.Sort(FactionSort);
        
        var gridChilds = _list.GetComponentsInChildren<UIFactionItem>();
        foreach (var item in gridChilds)
        {
            item.Clear();
            // Destroy would wait until the end of the frame, leaving the old items as grid
            // children when Reposition lays out the grid. DestroyImmediate removes them at once.
            GameObject.DestroyImmediate(item.gameObject);
            
        }
        
        allitems.Clear();
        foreach (var player in players)
        {
            var instance = NGUITools.AddChild(_list.gameObject, _factionItemPrefab.gameObject);
            var factionItem = instance.GetComponent<UIFactionItem>();
            allitems.Add(factionItem);
            factionItem.PushContext(player);
            factionItem.FactionClick += OnFactionSelected;

        }
        _list.Reposition();
    }

    public void OnFactionSelected(Player selected)
    {
        if (FactionSelected != null)
        {
            FactionSelected(selected);
        }
    }

    /// <summary>
    /// The faction argument is ignored, and the whole list is rebuilt.
    /// </summary>
    public void Refresh(Faction faction)
    {
        Refresh();
    }

    public override void Cleanup()
    {
        FactionSelected = null;
    }
}

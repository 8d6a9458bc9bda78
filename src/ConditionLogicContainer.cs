/*
 * Game-state queries and commands keyed by faction and by station or object system names, all
 * reading and changing the global MapCore.Map. The bool and int methods answer questions about
 * players, stations, squads, units, resources and relations, and the void methods change that
 * state. When a player or station lookup fails, bool queries return false, Reputation, Bullets and
 * Food return -1, the income and count methods return 0, and commands return without doing
 * anything. The class also keeps its own name-to-integer variable store, written by SetVariable
 * and ChangeVariable.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class ConditionLogicContainer
{
    /// <summary>
    /// Named integer variables; keys use the default case-sensitive string comparison, so "Gold"
    /// and "gold" are separate entries.
    /// </summary>
    private Dictionary<string,int> _variabls = new Dictionary<string, int>();

    public bool IsPlayer(Faction faction)
    {
        // False both when the faction has no player and when its player is not human.
        Player player = MapCore.Map.GetPlayer(faction);
        return player != null && player.IsHuman;
    }

    public bool Persistance(string stationName, Faction faction)
    {
        // True only when the faction's player has at least one Assault squad standing at the named
        // point; an unknown point, an unknown faction, or a null or empty squad list all give
        // false.
        MapPoint point = MapCore.Map.GetPoint(stationName);
        Player player = MapCore.Map.GetPlayer(faction);
        if (point==null || player == null)
            return false;
        var squads = MapCore.Map.SquadManager.GetPlayerSquadsAtPoint(player,point, SquadType.Assault);
        if (squads == null || squads.Count < 1)
            return false;
        return true;
    }
    public bool OwnStation(string stationName, Faction faction)
    {
        // The station is found by its Position's SysName, and the first match wins; ownership is
        // then compared by reference with the faction's player.
        Station station = MapCore.Map.Stations.FirstOrDefault(x => x.Position.SysName == stationName);
        Player player = MapCore.Map.GetPlayer(faction);
        if(station == null || player == null)
            return false;
        return station.Owner == player;
    }
    public bool Quest(string questName, QuestState questState)
    {
        return false;
    }
    public bool GotBuilding(string stationName, string buildingName)
    {
        Station station = MapCore.Map.Stations.FirstOrDefault(x => x.Position.SysName == stationName);
        if (station == null)
            return false;
        // Buildings are matched by the SysName of their Original template, so any instance of that
        // building type counts.
        return station.Buildings.Any(x => x.Original.SysName == buildingName);
    }
    public bool Hunger(Faction faction)
    {
        Player player = MapCore.Map.GetPlayer(faction);
        if (player == null)
            return false;
        // True if any station the faction holds is starving; a faction with no stations gives
        // false.
        return player.Stations.Any(x => x.IsStarving);
    }
    public bool SpawnOpenOnStation(string station)
    {
        return false;
    }
    public bool SpawnOpen(string spawn)
    {
        return false;
    }
    public int Reputation(Faction faction1, Faction faction2)
    {
        Player player = MapCore.Map.GetPlayer(faction1);
        if (player == null)
            return (-1);
        // Returns faction1's stored relation value toward faction2, so the result can differ if
        // the factions are given in the other order.
        return player.GetRelationValue(faction2);
    }
    public int Bullets(Faction faction)
    {
        Player player = MapCore.Map.GetPlayer(faction);
            if (player == null)
            return (-1);
        // The money resource is reported as bullets; the int cast drops any fractional part, and
        // -1 marks a missing player, unlike the 0 the income and count methods return.
        return (int)player.Resources.Money;
    }
    public int Food(Faction faction)
    {
        Player player = MapCore.Map.GetPlayer(faction);
        if (player == null)
            return (-1);
        return (int)player.Resources.Food;
    }
    public int BulletIncome(Faction faction)
    {
        Player player = MapCore.Map.GetPlayer(faction);
        if (player == null)
            return 0;
        // A missing player gives 0, which cannot be told apart from real zero income.
        return (int) player.GetIncome().Money;
    }
    public int FoodIncome(Faction faction)
    {
        Player player = MapCore.Map.GetPlayer(faction);
        if (player == null)
            return 0;
        return (int) player.GetIncome().Food;
    }
    public int StationCount(Faction faction)
    {
        Player player = MapCore.Map.GetPlayer(faction);
        if (player == null)
            return 0;
        return player.Stations.Count;
    }
    public int SquadCount(Faction faction)
    {
        Player player = MapCore.Map.GetPlayer(faction);
        if (player == null)
            return 0;
        return player.Squads.Count;
    }
    public int UnitsCountAll(Faction faction)
    {
        Player player = MapCore.Map.GetPlayer(faction);
        if (player == null)
            return 0;
        // Aggregate flattens every squad's Units into one list and counts each UnitData without
        // checking IsAlive; for example, squads of 4 and 6 units give 10.
        var units = player.Squads.Aggregate(new List<UnitData>(), (x, y) =>
        {
            x.AddRange(y.Units);
            return x;
        });
        return units.Count;
    }
    public int UnitsCountByName(string sysName, Faction faction)
    {
        Player player = MapCore.Map.GetPlayer(faction);
        if (player == null)
            return 0;
        var units = player.Squads.Aggregate(new List<UnitData>(), (x, y) =>
        {
            x.AddRange(y.Units);
            return x;
        });
        // Uses the same flattening, then matches the unit template's SysName exactly.
        return units.Count(x=>x.UnitOriginalData.SysName == sysName);
    }
    public int UnitsCountByTag(string tagName, Faction faction)
    {
        Player player = MapCore.Map.GetPlayer(faction);
        if (player == null)
            return 0;
        var units = player.Squads.Aggregate(new List<UnitData>(), (x, y) =>
        {
            x.AddRange(y.Units);
            return x;
        });
        // Each unit has a single Tag string, which must equal tagName exactly to be counted.
        return units.Count(x => x.UnitOriginalData.Tag == tagName);
    }
    public void SetVariable(string variable, int value)
    {
        // Overwrites an existing variable or creates a new one.
        if (_variabls.ContainsKey(variable))
            _variabls[variable] = value;
        else
            _variabls.Add(variable,value);
    }
    public void ChangeVariable(string variable, int value)
    {
        // A missing variable starts at value, as if it had been 0; calling ChangeVariable("x", 3)
        // twice on a new key gives 3 and then 6.
        if (_variabls.ContainsKey(variable))
            _variabls[variable]+= value;
        else
            _variabls.Add(variable, value);

    }

    public void SetReputation(Faction faction1, Faction faction2, int value)
    {
        Player player1 = MapCore.Map.GetPlayer(faction1);
        Player player2 = MapCore.Map.GetPlayer(faction2);
        // If either faction has no player, nothing changes, so these relation commands never
        // update only one side.
        if (player1 == null || player2 == null)
            return;
        // Both directions get the same value, keeping the relation symmetric.
        player1.SetRelations(faction2, value);
        player2.SetRelations(faction1, value);
    }
    public void ChangeRelations(Faction faction1, Faction faction2, int value)
    {
        Player player1 = MapCore.Map.GetPlayer(faction1);
        Player player2 = MapCore.Map.GetPlayer(faction2);
        if (player1 == null || player2 == null)
            return;
        // Adds the same amount on both sides, so existing differences between the two directions
        // are kept.
        player1.IncreaseRelation(faction2, value);
        player2.IncreaseRelation(faction1, value);
    }
    public void AddUnit(string unitName, string stationName, Faction faction, int count)
    {
        var unitTemplate = GameCore.DataBase.Units[unitName];
        if(unitTemplate==null)
            return;
        // Candidate squads belong to the faction, are alive or garrisoned, and stand at the named
        // point; they are ordered by their SquadType enum value.
        var squads = MapCore.Map.Squads.Where(x =>
                x.Player.Faction == faction && (x.Alive||x.SquadType == SquadType.Garissoned) 
                                         && x.CurrentPoint.SysName == stationName).OrderBy(x=>x.SquadType).ToList(); //гаран идет первым в списке
        if (squads.Count < 1)
            return;
        Squad squad = squads[0];
        // Units go into the current squad until it is full, and then the search restarts from the
        // start of the list for the first squad with room. For count 5 with room for 3 in the
        // first squad, three go there and two go to the next non-full squad; if every squad is
        // full, the remaining units are dropped.
        for (int i = 0; i < count; i++)
        {
            if (squad.IsFull)
            {
                squad = squads.FirstOrDefault(x => !x.IsFull);
                if (squad == null)
                    return;
            }
            squad.AddNewUnit(new UnitData(unitTemplate),-1, null);
        }
    }
    public void AddStation(string stationName, Faction faction)
    {
       var station = MapCore.Map.Stations.FirstOrDefault(x => x.Position.SysName == stationName);
        var player = MapCore.Map.GetPlayer(faction);
        if (player == null || station == null)
            return;
        // A station that is already settled only changes owner; an unsettled one is settled for
        // the player, with false passed as SettleStation's flag.
        if (station.IsSettled())
        {
            station.ChangeOwner(player);
        }
        else
        {
            station.SettleStation(player, false);
        }

    }
    public void AddExp(string unitName, string stationName, Faction faction, int value)
    {
        var squads = MapCore.Map.Squads.Where(x =>
                x.Player.Faction == faction && (x.Alive || x.SquadType == SquadType.Garissoned)
                                         && x.CurrentPoint.SysName == stationName).OrderBy(x => x.SquadType).ToList(); //гаран идет первым в списке
        // Every alive unit built from the named template in the faction's alive or garrisoned
        // squads at that point gets the experience; if no unit matches, nothing happens.
        var units = squads.SelectMany(x => x.Units.Where(y => y.IsAlive && y.UnitOriginalData.SysName == unitName)).ToList();
        foreach (var unit in units)
        {
            unit.AddExp(value);
        }
    }
    public void ChangeBullets(Faction faction, int value)
    {
        var player = MapCore.Map.GetPlayer(faction);
        if (player != null)
            player.Resources +=  new ResourcesContainer { Food = 0, Money = value };
    }
    public void ChangeFood(Faction faction, int value)
    {
        var player = MapCore.Map.GetPlayer(faction);
        // The added container has Money set to 0, so only food changes.
        if (player != null)
            player.Resources +=  new ResourcesContainer { Food = value, Money = 0 };
    }

    public void OpenSpawn(string spawn, Faction faction, SquadBehaviour behaviour)
    {
        
    }

    public void CloseSpawn(string spawn, Faction faction, SquadBehaviour behaviour)
    {
        
    }
}

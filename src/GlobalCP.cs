/*
 * Tests map objects against parsed "suggestion" filters and picks matching objects from live game
 * state. The Check methods answer yes or no for one station, squad, spawn, unit or faction. The
 * Pick methods gather matches from MapCore.Map, MapCore.SpawnManager or GameCore.DataBase. Most
 * methods follow the same precedence. A non-empty explicit list (Names or Factions) decides alone,
 * then the flags are tried one by one, and an empty suggestion yields false or an empty list. The
 * order of the flags differs between methods, so two similar-looking checks can disagree when
 * several flags are set.
 */
using System.Collections.Generic;
using System.Linq;

public static class GlobalCP
{
    //query comparer
    public static bool CheckStationByFaction(Station station, FactionSuggestion factionSuggestion)
    {
        // A non-empty Factions list overrides every flag. After that the order is Any, then
        // Playable, then Human, so with both Any and Human set, every station passes.
        if ((factionSuggestion.Factions != null) && (factionSuggestion.Factions.Count > 0))
        {
            return factionSuggestion.Factions.Any(x => x == station.Owner.Faction);
        }
        if (factionSuggestion.Any) return true;
        // Playable means every faction except Faction.Wild.
        if (factionSuggestion.Playable) return station.Owner.Faction != Faction.Wild;
        if (factionSuggestion.Human) return station.Owner.IsHuman;
        return false;
    }

    /// <summary>
    /// Only visible assault squads standing at the station's position are considered. With Any set,
    /// one matching squad is enough; otherwise every such squad must match. With no Factions list,
    /// CheckSquadByFaction passes every squad under Any, so Any then only requires that at least
    /// one visible assault squad is present.
    /// </summary>
    public static bool CheckStationByFactionPersistance(Station station, FactionSuggestion factionSuggestion)
    {
        List<Squad> assaults = station.Position.Squads.Where(x => x.IsVisible && x.SquadType == SquadType.Assault).ToList();
        // With no visible assault squad present, the result is false whatever the suggestion says.
        if (assaults == null || assaults.Count < 1) return false;
        if (factionSuggestion.Any) return assaults.Any(x => CheckSquadByFaction(x, factionSuggestion));
        return assaults.All(x => CheckSquadByFaction(x, factionSuggestion));
    }

    public static bool CheckStationByBuilding(Station station, FactionSuggestion factionSuggestion, string buildingName)
    {
        // The faction test runs first and short-circuits the building search. Names are compared
        // case-insensitively through ToLower, and only constructed buildings count.
        return CheckStationByFaction(station, factionSuggestion) &&
            station.Buildings.Any(x => (buildingName.ToLower() == x.Original.SysName.ToLower()) && x.IsConstucted);
    }

    public static bool CheckStationByUnitOfFaction(Station station, FactionSuggestion faction, UnitSuggestion unit)
    {
        // Passes if at least one living squad at the station's position matches the faction
        // suggestion and holds at least one unit accepted by CheckUnit.
        return station.Position.Squads.Any(x =>
            x.Alive &&
            CheckSquadByFaction(x, faction) &&
            x.Units.Any(y => CheckUnit(y, unit)));
    }

    /// <summary>
    /// Unlike the station and squad versions, Human is tested before Playable and Any. Human also
    /// compares the spawn's faction with the human player's faction instead of reading an IsHuman
    /// flag.
    /// </summary>
    public static bool CheckSpawnByFaction(Spawn spawn, FactionSuggestion factionSuggestion)
    {
        if ((factionSuggestion.Factions != null) && (factionSuggestion.Factions.Count > 0))
        {
            return factionSuggestion.Factions.Any(x => x == spawn.Faction);
        }

        if (factionSuggestion.Human) return (MapCore.Map.GetHumanPlayer().Faction == spawn.Faction);
        if (factionSuggestion.Playable) return spawn.Faction != Faction.Wild;
        if (factionSuggestion.Any) return true;
        return false;
    }

    public static bool CheckSpawnByBehaviour(Spawn spawn, SquadBehaviourSuggestion squadBehaviourSuggestion)
    {
        if ((squadBehaviourSuggestion.Behaviours != null) && (squadBehaviourSuggestion.Behaviours.Count > 0))
        {
            // Behaviour definitions are compared by their Behaviour field, not by reference.
            return squadBehaviourSuggestion.Behaviours.Any(x => x.Behaviour == spawn.Behaviour.Behaviour);
        }

        if (squadBehaviourSuggestion.Any) return true;
        return false;
    }

    /// <summary>
    /// Precedence here is names, then tag, then Any, so a set Tag overrides Any.
    /// </summary>
    public static bool CheckSpawnByStation(Spawn spawn, StationSuggestion stationSuggestion)
    {
        if ((stationSuggestion.Names != null) && (stationSuggestion.Names.Count > 0))
        {
            return stationSuggestion.Names.Any(x => x == spawn.Place.SysName);
        }
        if (!string.IsNullOrEmpty(stationSuggestion.Tag))
        {
            // Only the first tag that TagsByStation returns is compared. A station that carries
            // the wanted tag in second place does not match, and a station without tags gives
            // null, which never equals a non-empty Tag.
            return GlobalSettings.StationTags.TagsByStation(spawn.Place.SysName).FirstOrDefault() == stationSuggestion.Tag;
        }
        if (stationSuggestion.Any) return true;
        return false;
    }

    public static bool CheckSquadByStation(Squad squad, StationSuggestion stationSuggestion)
    {
        if ((stationSuggestion.Names != null) && (stationSuggestion.Names.Count > 0))
        {
            return stationSuggestion.Names.Any(x => x == squad.CurrentPoint.SysName);
        }

        // Here Any comes before Tag, the reverse of CheckSpawnByStation.
        if (stationSuggestion.Any) return true;
        if (!string.IsNullOrEmpty(stationSuggestion.Tag))
        {
            return GlobalSettings.StationTags.TagsByStation(squad.CurrentPoint.SysName).FirstOrDefault() == stationSuggestion.Tag;
        }
        return false;
    }

    public static bool CheckSquadByFaction(Squad squad, FactionSuggestion factionSuggestion)
    {
        if ((factionSuggestion.Factions != null) && (factionSuggestion.Factions.Count > 0))
        {
            return factionSuggestion.Factions.Any(x => x == squad.Player.Faction);
        }

        if (factionSuggestion.Any) return true;
        if (factionSuggestion.Playable) return squad.Player.Faction != Faction.Wild;
        if (factionSuggestion.Human) return squad.Player.IsHuman;
        return false;
    }

    public static bool CheckSquadByBehaviour(Squad squad, SquadBehaviourSuggestion behaviourSuggestion)
    {
        if ((behaviourSuggestion.Behaviours != null) && (behaviourSuggestion.Behaviours.Count > 0))
        {
            return behaviourSuggestion.Behaviours.Any(x => x.Behaviour == squad.SquadBehaviour.Behaviour);
        }

        if (behaviourSuggestion.Any) return true;
        return false;
    }

    /// <summary>
    /// Names must be non-null here because its Count is read directly. With Any and names, one unit
    /// named in the list is enough. With Any and no names, the squad only needs to be non-empty.
    /// </summary>
    public static bool CheckSquadByUnits(Squad squad, UnitSuggestion unit)
    {
        if (unit.Any)
        {
            if (unit.Names.Count > 0)
            {
                return squad.Units.Any(x => CheckUnit(x, unit));
            }
            else if (squad.Units.Count > 0)
                return true;
        }
        else
        {
            // Without Any, every listed name must be present at least as often as it repeats in
            // the list. For example, Names [a, a, b] needs two or more units named a and one or
            // more named b. An empty list passes any squad, because All over nothing is true.
            return unit.Names.All(unitName => squad.Units.Count(x => x.UnitOriginalData.SysName == unitName) >= unit.Names.Count(x => x == unitName));
        }
        return false;
    }

    public static bool CheckFactionByStation(Faction faction, StationSuggestion station)
    {
        // Fails when the faction has no player on the map or that player has no station list.
        Player player = MapCore.Map.GetPlayer(faction);
        if (player == null) return false;
        List<Station> playerStations = player.Stations;
        if (playerStations == null) return false;
        if (station.Any)
        {
            // With Any, owning one station accepted by CheckStation is enough, or owning any
            // station at all when no names are given.
            if (station.Names.Count > 0)
            {
                return playerStations.Any(x => CheckStation(x, station));
            }
            else if (playerStations.Count > 0)
                return true;
            return false;
        }
        // Without Any, the player must own every named station, matched by position name. An empty
        // Names list passes.
        return station.Names.All(stationName => playerStations.Any(x => x.Position.SysName == stationName));
    }

    public static bool CheckStation(Station station, StationSuggestion stationSuggestion)
    {
        if ((stationSuggestion.Names != null) && (stationSuggestion.Names.Count > 0))
        {
            return stationSuggestion.Names.Any(x => x == station.Position.SysName);
        }
        if (stationSuggestion.Any) return true;
        if (!string.IsNullOrEmpty(stationSuggestion.Tag))
        {
            return GlobalSettings.StationTags.TagsByStation(station.Position.SysName).FirstOrDefault() == stationSuggestion.Tag;
        }
        return false;
    }

    public static bool CheckUnit(UnitData unit, UnitSuggestion unitSuggestion)
    {
        return CheckUnit(unit.UnitOriginalData.SysName, unit.UnitOriginalData.Tag, unitSuggestion);
    }

    /// <summary>
    /// Precedence is names, then Any, then tag. A unit whose tag differs still passes when Any is
    /// set.
    /// </summary>
    public static bool CheckUnit(string unitName, string unitTag, UnitSuggestion unitSuggestion)
    {
        if ((unitSuggestion.Names != null) && (unitSuggestion.Names.Count > 0))
        {
            return unitSuggestion.Names.Any(x => x == unitName);
        }
        if (unitSuggestion.Any) return true;
        if (!string.IsNullOrEmpty(unitSuggestion.Tag))
        {
            return unitTag == unitSuggestion.Tag;
        }
        return false;
    }

    public static bool CheckFaction(Faction faction, FactionSuggestion factionSuggestion)
    {
        if ((factionSuggestion.Factions != null) && (factionSuggestion.Factions.Count > 0))
        {
            return factionSuggestion.Factions.Any(x => x == faction);
        }
        if (factionSuggestion.Any) return true;
        if (factionSuggestion.Playable) return faction != Faction.Wild;
        // Human compares against the human player's faction, the same as in CheckSpawnByFaction.
        if (factionSuggestion.Human) return (MapCore.Map.GetHumanPlayer().Faction == faction);
        return false;
    }

    public static bool CheckSpawn(Spawn spawn, SpawnSuggestion spawnSuggestion)
    {
        // Spawns are matched by the SystemName of their SpawnData, then by its Tag, then by Any.
        if ((spawnSuggestion.Names != null) && (spawnSuggestion.Names.Count > 0))
        {
            return spawnSuggestion.Names.Any(x => x == spawn.SpawnData.SystemName);
        }
        if (!string.IsNullOrEmpty(spawnSuggestion.Tag))
        {
            return spawn.SpawnData.Tag == spawnSuggestion.Tag;
        }
        if (spawnSuggestion.Any) return true;
        return false;
    }

    //querypicker
    public static List<string> PickSquadPresets(SquadSuggestion squadSuggestion)
    {
        // Hands back the suggestion's own Names list, so changes a caller makes to the result also
        // change the suggestion.
        return squadSuggestion.Names;
    }

    public static List<Squad> PickSquadByTag(List<string> tag)
    {
        // An empty tag list returns a fresh empty list without scanning the map.
        if (tag.Count < 1)
            return new List<Squad>();
        return MapCore.Map.Squads.Where(x => x.IsVisible && tag.Any(y => y == x.Tag)).ToList();
    }

    public static List<Squad> PickSquads()
    {
        return MapCore.Map.Squads.Where(x => x.IsVisible).ToList();
    }

    public static Station PickStation(string stationname)
    {
        List<MapPoint> mapPoints = MapCore.Map.MapPoints;
        // The first map point whose SysName equals the given name wins. The result is null when no
        // point matches.
        foreach (MapPoint mapPoint in mapPoints)
        {
            if (mapPoint.SysName == stationname)
            {
                return mapPoint.GetStation();
            }
        }
        return null;
    }

    public static List<Station> PickStations(StationSuggestion stationSuggestion)
    {
        // Precedence is names, then Any, then tag, then RandomCount (which uses RandomizedNames),
        // then Closest. Only the first of these that applies is used.
        List<Station> allStations = MapCore.Map.Stations;
        //name list
        if ((stationSuggestion.Names != null) && (stationSuggestion.Names.Count > 0))
        {
            return allStations.Where(x => stationSuggestion.Names.Any(y => y == x.Position.SysName)).ToList();
        }
        //any
        if (stationSuggestion.Any) return allStations;
        //tag
        if (!string.IsNullOrEmpty(stationSuggestion.Tag))
        {
            return allStations.Where(x => GlobalSettings.StationTags.TagsByStation(x.Position.SysName).FirstOrDefault() == stationSuggestion.Tag).ToList();
        }
        if (stationSuggestion.RandomCount > 0)
        {
            return allStations.Where(x => stationSuggestion.RandomizedNames.Any(y => y == x.Position.SysName)).ToList();
        }
        if (stationSuggestion.Closest)
        {
            // The source set is the positions of stations owned by FactionFrom, and the
            // destination set is those owned by FactionTo. The path finder picks one point from
            // these sets.
            List<MapPoint> source = MapCore.Map.Stations.Where(x => x.Owner.Faction == stationSuggestion.FactionFrom).Select(x => x.Position).ToList();
            List<MapPoint> destination = MapCore.Map.Stations.Where(x => x.Owner.Faction == stationSuggestion.FactionTo).Select(x => x.Position).ToList();
            MapPoint closest = MapCore.Map.PathFinder.FindClosest(source, destination, null, true);
            Station closestStation = null;
            if (closest != null)
            {
                closestStation = MapCore.Map.Stations.FirstOrDefault(x => x.Position == closest);
            }
            // This branch always returns a one-element list, and that element is null when no
            // closest point or station was found.
            return new List<Station> { closestStation };
        }
        return new List<Station>();
    }

    public static List<Faction> PickFactions(FactionSuggestion factionSuggestion)
    {
        List<Faction> allFactions = MapCore.Map.OrderList;
        if ((factionSuggestion.Factions != null) && (factionSuggestion.Factions.Count > 0))
        {
            // The result follows the order of MapCore.Map.OrderList, not the order of the
            // suggestion. Factions absent from OrderList are dropped.
            return allFactions.Where(x => factionSuggestion.Factions.Any(y => x == y)).ToList();
        }
        if (factionSuggestion.Any) return allFactions;
        if (factionSuggestion.Human) return new List<Faction> { MapCore.Map.GetHumanPlayer().Faction };
        if (factionSuggestion.Playable) return allFactions.Where(x => x != Faction.Wild).ToList();
        return new List<Faction>();
    }

    public static List<UnitOriginalData> PickUnits(UnitSuggestion unitSuggestion)
    {
        // RandomizedNames is used whenever RandomCount is positive; otherwise Names is used. Each
        // name is looked up in GameCore.DataBase.Units, keeping order and duplicates.
        List<string> units = unitSuggestion.RandomCount > 0 ? unitSuggestion.RandomizedNames : unitSuggestion.Names;
        return units.Select(unit => GameCore.DataBase.Units[unit]).ToList();
    }

    public static List<SquadBehaviourSuggestion.SquadBehaviourDefinition> PickBehaviour(SquadBehaviourSuggestion behaviourSuggestion)
    {
        return behaviourSuggestion.Behaviours;
    }

    public static List<Spawn> PickSpawn(SpawnSuggestion suggestion)
    {
        // Inactive spawns are excluded before any filter runs.
        List<Spawn> spawns = MapCore.SpawnManager.Spawns.Where(x => x.IsActive).ToList();
        if ((suggestion.Names != null) && (suggestion.Names.Count > 0))
        {
            return spawns.Where(x => suggestion.Names.Any(y => y == x.SpawnData.SystemName)).ToList();
        }
        if (!string.IsNullOrEmpty(suggestion.Tag))
        {
            return spawns.Where(x => x.SpawnData.Tag == suggestion.Tag).ToList();
        }
        if (suggestion.Any) return spawns;
        return new List<Spawn>();
    }

    public static List<SpawnOriginalData> PickSpawnDatas(SpawnSuggestion suggestion)
    {
        // Unlike PickSpawn, this takes every spawn definition, active or not, from the SpawnDatas
        // values.
        List<SpawnOriginalData> spawns = MapCore.SpawnManager.SpawnDatas.Values.ToList();
        if ((suggestion.Names != null) && (suggestion.Names.Count > 0))
        {
            return spawns.Where(x => suggestion.Names.Any(y => y == x.SystemName)).ToList();
        }
        if (!string.IsNullOrEmpty(suggestion.Tag))
        {
            return spawns.Where(x => x.Tag == suggestion.Tag).ToList();
        }
        if (suggestion.Any) return spawns;
        return new List<SpawnOriginalData>();
    }
}

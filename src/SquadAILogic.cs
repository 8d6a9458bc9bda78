/*
 * Chooses the next map point for an Assault squad according to its behaviour. Mad squads go for
 * the nearest point that holds any squad or station of a faction at war with them. Patrol squads
 * pick a random neighbouring station of their own and avoid recently visited ones. Raid squads go
 * for the nearest station of one named faction. Only patrol targets are remembered in a short
 * history, which is saved and loaded as map point indices.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using UnityEngine;
using Random = System.Random;
[XmlType("SquadLogicSaveData")]
public class SquadLogicSaveData
{
    [XmlArray("OldWaypoints")]
    public List<int> OldWaypointIndexes;
}
public class SquadAILogic
{
    #region fields

    /// <summary>
    /// At most this many patrol points are remembered; once the list grows past it, the oldest is
    /// dropped.
    /// </summary>
    private const int MaxMemory = 5;
    private Squad _squad;
    private List<MapPoint> _oldWaypoints;
    #endregion
    #region constructors

    public SquadAILogic(Squad squad)
    {
        _squad = squad;
        _oldWaypoints = new List<MapPoint>();
    }

    #endregion
    #region public methods

    public SquadLogicSaveData Save()
    {
        var save = new SquadLogicSaveData();
        save.OldWaypointIndexes = new List<int>();
        foreach (var oldWaypoint in _oldWaypoints)
        {
            // Points are stored by Index, which Load uses to find them again on the map.
            save.OldWaypointIndexes.Add(oldWaypoint.Index);
        }
        return save;
    }
    public void Load(SquadLogicSaveData data)
    {
        // Loaded points are added to the current list, and indices with no matching map point are
        // skipped.
        foreach (var oldWaypointIndex in data.OldWaypointIndexes)
        {
            var point = MapCore.Map.MapPoints.FirstOrDefault(x => x.Index == oldWaypointIndex);
            if (point != null)
            {
                _oldWaypoints.Add(point);
            }
        }

    }

    /// <summary>
    /// Получение цели
    /// </summary>
    public MapPoint GetTarget()
    {
        // Squads of any other type get no target.
        if (_squad.SquadType != SquadType.Assault)
            return null;
        MapPoint result;
        switch (_squad.SquadBehaviour.Behaviour)
        {
            case SquadBehaviour.Mad:
                result = GetMadTarget();
                break;
            case SquadBehaviour.Patrol:
                result = GetPatrolTarget();
                // Only patrol targets are recorded, so mad and raid choices never affect the
                // patrol history.
                if(result!= null)
                {
                    RememberPoint(result);
                }
                break;
            case SquadBehaviour.Raid:
                result  = GetRaidTarget();
                break;
            case SquadBehaviour.Guard:
            default:
                result = null;
                break;
        }
        return result;
    }
    /// <summary>
    /// Новая логика бандитского искателя целей
    /// </summary>
    private MapPoint GetMadTarget()
    {
        // Collects the positions of all squads and all stations whose faction is at war with this
        // squad's player and removes duplicate points; the pathfinder then picks the closest one
        // from the current point.
        var targets = MapCore.Map.Squads
            .Where(x => _squad.Player.GetRelation(x.Player.Faction) == FactionRelation.War)
            .Select(x => x.CurrentPoint).ToList();
        targets.AddRange(MapCore.Map.Stations
            .Where(x => _squad.Player.GetRelation(x.Owner.Faction) == FactionRelation.War)
            .Select(x => x.Position).ToList());
        targets = targets.Distinct().ToList();

        return MapCore.Map.PathFinder.FindClosest(new List<MapPoint> { _squad.CurrentPoint }, targets, _squad, true);
    }
    /// <summary>
    /// Логика патруля
    /// </summary>
    private MapPoint GetPatrolTarget()
    {
        MapPoint endPoint = null;
        // Candidates are neighbours reached through normal passable connections that hold a
        // station whose owner has the Owner relation to this squad's player.
        var targets = _squad.CurrentPoint.GetNormalPassableConnections()
            .Where(x => x.GetStation()!=null
                        && _squad.Player.GetRelation(x.GetStation().Owner.Faction) == FactionRelation.Owner).ToList();
        if (targets.Count < 1)
            return null;
        
        var nextTarget = targets.Except(_oldWaypoints).ToList();
        // When every candidate was visited recently, the history is cleared and the choice is made
        // among all candidates.
        if (nextTarget.Count < 1)
        {
            _oldWaypoints = new List<MapPoint>(); 
            endPoint = targets[RuntimeVariables.RandomInteger(0,targets.Count)];   
        }
        else
        {
            endPoint = nextTarget[RuntimeVariables.RandomInteger(0, nextTarget.Count)];
        }
        return endPoint;
    }
    /// <summary>
    /// Логика рейдера
    /// </summary>
    private MapPoint GetRaidTarget()
    {
        // The raid target faction comes from parsing the behaviour's Target string; unless this
        // squad's player is at war with it, there is no target.
        var raidFaction = GlobalParser.ParseEnumFaction(_squad.SquadBehaviour.Target);
        if (_squad.Player.GetRelation(raidFaction) != FactionRelation.War)
            return null;
        List<MapPoint> targets = MapCore.Map.Stations.Where(x => x.Owner.Faction == raidFaction).Select(x => x.Position).ToList();
        if (targets.Count < 1)
            return null;
        return MapCore.Map.PathFinder.FindClosest(new List<MapPoint> { _squad.CurrentPoint }, targets, _squad, true);
    }
    #endregion

    #region private methods

    private void RememberPoint(MapPoint mapPoint)
    {
        // A point already in memory is not added again, so its place in the removal order stays
        // the same.
        if (_oldWaypoints.Any(x => x == mapPoint))
            return;

        _oldWaypoints.Add(mapPoint);

        // When a sixth distinct point is added to five remembered points, the first one added is
        // removed.
        if (_oldWaypoints.Count > MaxMemory)
            _oldWaypoints.RemoveAt(0);
    }

    #endregion
}

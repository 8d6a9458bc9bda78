/*
 * Searches the map's point graph Dijkstra-style, with link costs taken from each connection's
 * type. The constructor wraps every MapPoint in a private node holding a tentative cost and a back
 * link; both searches reset these shared nodes, then repeatedly take the cheapest open node and
 * relax its neighbours. FindWay turns the back links into a list of connections, while FindClosest
 * returns only the nearest target. A squad's faction relations can close off points held by other
 * factions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

public class MapPathFinder
{
    /// <summary>
    /// One node per MapPoint; each search stores its costs and back links in these shared nodes and
    /// resets them first.
    /// </summary>
    private List<APoint> _graph;
    private List<MapPoint> _mapPoints;

    public MapPathFinder(List<MapPoint> points)
    {
        _mapPoints = points;
        GenerateGraph();
    }

    private void GenerateGraph()
    {
        _graph = new List<APoint>();
        foreach (MapPoint mapPoint in _mapPoints)
        {
            // 9999 marks a node as not yet reached.
            _graph.Add(new APoint { Back = null, pathLength = 9999, Position = mapPoint });
        }
    }

    private void RefreshGraph()
    {
        foreach (APoint graphPoint in _graph)
        {
            graphPoint.Refresh();
        }
    }

    /// <summary>
    /// Normal and OnlyPlayer links cost 1, NoMoveEffect 0 and anything else 9999. A 9999 link never
    /// improves an unreached neighbour: from a node at cost 0 it gives 0 + 9999 = 9999, which is
    /// not below the neighbour's 9999.
    /// </summary>
    private int GetPathWeight(Connection connection)
    {
        switch (connection.ConnectionType)
        {
            case ConnectionType.Normal:
            case ConnectionType.OnlyPlayer:

                return 1;
            case ConnectionType.NoMoveEffect:
                return 0;
            case ConnectionType.Impassable:
            default:
                return 9999;
        }
    }

    /// <summary>
    /// Returns the connections from startPoint to finishPoint in walking order, or an empty list
    /// when the finish is not reached or startPoint equals finishPoint.
    /// </summary>
    public List<Connection> FindWay(MapPoint startPoint, MapPoint finishPoint, Squad squad = null, bool checkRelations = true)
    {
        RefreshGraph();
        var openPoints = new List<APoint>(_graph);        
        _graph.FirstOrDefault(x => x.Position == startPoint).pathLength = 0;
        // Caps the rounds at the square of the node count, 400 for 20 points; each round closes
        // one node, so a full search needs only as many rounds as there are nodes.
        int pathIter = _graph.Count * _graph.Count;
        int iter = 0;
        bool findWay = false;
        bool wayAwail = true;
        APoint cur = null;
        while (!findWay && wayAwail && (iter < pathIter))
        {
            iter++;
            #region Выбор следующей точки 
            // The open list is re-sorted each round to take the cheapest node; nodes never reached
            // are still taken once the reached ones run out, with cost 9999.
            openPoints = openPoints.OrderBy(x => x.pathLength).ToList();
            var selectedPoint = openPoints.FirstOrDefault();
            if (selectedPoint == null)
            {
                wayAwail = false;
                continue;
            }
            if (selectedPoint.Position == finishPoint)
            {
                findWay = true;
                wayAwail = false;
                cur = selectedPoint;
                continue;
            }            
            #endregion
            #region Обработка выбраной точки
            var updatePoints = new List<APoint>();
            foreach (var connection in selectedPoint.Position.Connections)
            {
                // OnlyPlayer links are skipped whenever the current player is not human, whichever
                // squad is being routed.
                if (connection.ConnectionType == ConnectionType.OnlyPlayer && MapCore.Map.CurrentPlayer.IsHuman == false)
                {
                    continue;
                }
                if (checkRelations && squad != null)
                {
                    var station = connection.End.GetStation();
                    if (station != null)
                    {
                        FactionRelation relation = squad.Player.GetRelation(station.Owner.Faction);
                        // Neutral and Friendly-or-better owners can be entered. Any lower relation
                        // blocks the point, except a finish at war, which the squad attacks.
                        if (relation != FactionRelation.Neutral && relation < FactionRelation.Friendly
                            && !(relation == FactionRelation.War && connection.End == finishPoint))
                        {
                            continue;
                        }
                    }
                }
                // Only neighbours still open can be improved; closed nodes keep their cost.
                var graphPoint = openPoints.FirstOrDefault(x => x.Position == connection.End);
                if (graphPoint != null)
                {
                    updatePoints.Add(graphPoint);
                }
            }
            if (updatePoints.Count > 0)
            {
                updatePoints = updatePoints.OrderBy(x => x.pathLength).ToList();
                foreach (var updatePoint in updatePoints)
                {                    
                    // If the selected node costs 2 and the link is Normal, a neighbour at 9999 or
                    // 4 drops to 3 and records the selected node as Back; a neighbour already at 3
                    // is left as it is.
                    int newPathLength = GetPathWeight(selectedPoint.Position.GetConnection(updatePoint.Position)) +
                                        selectedPoint.pathLength;
                    if (newPathLength < updatePoint.pathLength)
                    {
                        updatePoint.pathLength = newPathLength;
                        updatePoint.Back = selectedPoint;
                    }
                }
            }
            openPoints.Remove(selectedPoint);
            #endregion
        }
        if (findWay)
        {                       
            var result = new List<Connection>();
            iter = 0;
            // Walks Back links from the finish to the start, collecting the link into each node. A
            // finish taken with cost 9999 has no Back, so the warning is logged and an empty list
            // returned.
            while (cur.Position != startPoint && iter < pathIter)
            {
                iter++;
                if (cur.Back == null)
                {
                    Debug.LogWarning("no way!=(");
                    return new List<Connection>();
                }
                result.Add(cur.Back.Position.GetConnection(cur.Position));
                cur = cur.Back;
            }
            // Links were gathered finish-first, so reversing gives walking order.
            result.Reverse();
            return result;
        }
        return new List<Connection>();
    }

    /// <summary>
    /// Runs the same search from every start point at once, each at cost 0, and returns the first
    /// finish point taken from the open list, or null when no finish point is among the graph's
    /// points.
    /// </summary>
    public MapPoint FindClosest(List<MapPoint> startPoints, List<MapPoint> finishPoints, Squad squad = null, bool checkRelations = true)
    {
        RefreshGraph();
        MapPoint finish = null;
        var openPoints = new List<APoint>(_graph);        
        foreach (var point in _graph.Where(x => startPoints.Contains(x.Position)))
        {
            point.pathLength = 0;
        }
        int pathIter = _graph.Count*_graph.Count;
        int iter = 0;
        bool findWay = false;
        bool wayAwail = true;
        while (!findWay && wayAwail && (iter < pathIter))
        {
            iter++;
            #region Выбор следующей точки 
            openPoints = openPoints.OrderBy(x => x.pathLength).ToList();
            var selectedPoint = openPoints.FirstOrDefault();
            
            if (selectedPoint == null)
            {
                wayAwail = false;
                continue;
            }
            if (finishPoints.Contains(selectedPoint.Position))
            {
                findWay = true;
                wayAwail = false;
                finish = selectedPoint.Position;
                continue;
            }
            #endregion
            #region Обработка выбраной точки
            var updatePoints = new List<APoint>();
            foreach (var connection in selectedPoint.Position.Connections)
            {
                if (checkRelations && squad != null)
                {
                    var station = connection.End.GetStation();
                    if (station != null)
                    {
                        FactionRelation relation = squad.Player.GetRelation(station.Owner.Faction);
                        // Same relation rule as FindWay, with war allowed toward any of
                        // finishPoints.
                        if (relation != FactionRelation.Neutral && relation < FactionRelation.Friendly
                            && !(relation == FactionRelation.War && finishPoints.Contains(connection.End)))
                        {
                            continue;
                        }
                    }
                }

                var graphPoint = openPoints.FirstOrDefault(x => x.Position == connection.End);
                if (graphPoint != null)
                {
                    updatePoints.Add(graphPoint);
                }
            }
            if (updatePoints.Count > 0)
            {
                updatePoints = updatePoints.OrderBy(x => x.pathLength).ToList();
                foreach (var updatePoint in updatePoints)
                {
                    int newPathLength = GetPathWeight(selectedPoint.Position.GetConnection(updatePoint.Position)) +
                                        selectedPoint.pathLength;
                    if (newPathLength < updatePoint.pathLength)
                    {
                        updatePoint.pathLength = newPathLength;
                        updatePoint.Back = selectedPoint;
                    }
                }
            }
            openPoints.Remove(selectedPoint);
            #endregion
        }
        return finish;
    }

    /// <summary>
    /// Search node: a MapPoint with its tentative cost and the node it was reached from; Refresh
    /// returns it to the unreached state.
    /// </summary>
    private class APoint
    {
        public MapPoint Position;
        public int pathLength = 9999;
        public APoint Back { get; set; }

        public void Refresh()
        {
            Back = null;
            pathLength = 9999;
        }
    }
}

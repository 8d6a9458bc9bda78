/*
 * Defines a map node that is loaded from XML data, links to other nodes through Connection
 * objects, and reacts to taps. MapPointData and ConnectionData are the serialized form.
 * InitializeConnections turns the ConnectionData list into Connection objects whose Start is this
 * point, and OnPoolActivation sets Start again and subscribes OnClick each time the pooled object
 * is reused. Squads at a point are not stored here; every call filters them from
 * MapCore.Map.Squads by CurrentPoint. The pathing helpers pass through non-Normal points to find
 * the Normal points that can be reached, and OnDrawGizmos draws the graph in the editor.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using UnityEngine;


/// <summary>
/// Serialized shape of one point: Index, SysName and PointType as XML attributes, and its outgoing
/// connections as a nested array.
/// </summary>
[XmlType("MapPointData")]
public class MapPointData
{
    [XmlAttribute("index")]
    public int Index;

    [XmlAttribute("SysName")]
    public string SysName;

    [XmlArray]
    [XmlArrayItem(typeof(ConnectionData))]
    public List<ConnectionData> ConnectionDatas;

    [XmlAttribute("point_type")]
    public PointType PointType;
}


[XmlType("ConnectionData")]
public class ConnectionData
{
    /// <summary>
    /// Identifies the target point by its index rather than by reference.
    /// </summary>
    public int PointIndex;
    public ConnectionType ConnectionType;
}

public class MapPoint : PoolComponent
{
    #region Global

    #region Vars
    /// <summary>
    /// Static, so it holds the name of the last clicked point across all instances; OnClick sets it
    /// from the GameObject name.
    /// </summary>
    public static string CurrentStation = string.Empty;
    private bool doweshowper = false;

    public GameObject Perehod;
    //UI
    public tk2dUIItem UiItem;
    //Settings
    public int Index;
    public string SysName;
    //Population
    private Station _station;
    //Connections
    [SerializeField]
    public List<Connection> Connections;
    //Some info
    [SerializeField]
    private List<Encounter> _encounters;
    #endregion

    #region Properties
    /// <summary>
    /// Recomputed on every read by filtering the map's full squad list, dead squads included;
    /// GetSquards adds the Alive filter.
    /// </summary>
    public List<Squad> Squads
    {
        get
        {
            return MapCore.Map.Squads.Where(x => x.CurrentPoint == this).ToList();
        }
    }

    public PointType PointType;
    #endregion

    #endregion

    #region Methods

    /// <summary>
    /// Returns a random entry of _encounters picked with RuntimeVariables.RandomInteger(0, Count),
    /// or null when the list is null or empty.
    /// </summary>
    public Encounter GetEncounter(Squad squad)
    {
        if (_encounters != null && _encounters.Count > 0)
        {
            return _encounters[RuntimeVariables.RandomInteger(0, _encounters.Count)];
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// First outgoing connection whose End is the target, or null if there is none.
    /// </summary>
    public Connection GetConnection(MapPoint targetMapPoint)
    {
        return Connections.FirstOrDefault(x => x.End == targetMapPoint);
    }


    public List<MapPoint> GetNormalPassableConnections()
    {
        List<MapPoint> allPoints = new List<MapPoint>();
        return GetNormalPassableConnections(out allPoints);
    }

    /// <summary>
    /// Collects the nearest Normal points reachable from here. Each passable neighbour is searched
    /// depth-first, passing through non-Normal points until a Normal one is hit. overallPoints
    /// starts with this point so the search never loops back to it, and it comes back as allPoints,
    /// listing every point visited. Example: A links to hidden H and then to normal C, and H links
    /// to normal B; the result is [B, C] and allPoints is [A, H, B, C].
    /// </summary>
    public List<MapPoint> GetNormalPassableConnections(out List<MapPoint> allPoints)
    {
        List<MapPoint> normalPassablePoints = new List<MapPoint>();
        List<MapPoint> overallPoints = new List<MapPoint> { this };

        foreach (var connection in Connections)
        {
            // Impassable links and links with no End are never followed.
            if (connection.ConnectionType == ConnectionType.Impassable) continue;
            if (connection.End == null) continue;

            connection.End.GetNormalConnections(normalPassablePoints, overallPoints);
        }

        allPoints = overallPoints;
        return normalPassablePoints;
    }

    private void GetNormalConnections(List<MapPoint> points, List<MapPoint> overallPoints)
    {
        // Visited check: each point is expanded at most once per search, which also stops cycles.
        if (overallPoints.Any(x => x == this)) return;
        overallPoints.Add(this);

        // A Normal point ends this branch: it is a destination, so its own connections are not
        // explored.
        if (PointType == PointType.Normal)
        {
            points.Add(this);
        }
        else
        {
            foreach (var connection in Connections)
            {
                if (connection.ConnectionType == ConnectionType.Impassable) continue;
                if (connection.End == null) continue;
                // Skips targets already collected as destinations.
                if (points.Any(x => x == connection.End))
                {
                    continue;
                }

                connection.End.GetNormalConnections(points, overallPoints);
            }
        }
    }

    public List<Squad> GetSquards()
    {
        return MapCore.Map.Squads.Where(x => x.CurrentPoint == this && x.Alive).ToList();
    }

    public void SetStation(Station station)
    {
        _station = station;
    }

    public Station GetStation()
    {
        return _station;
    }

    private float timeclick = 0;

    /// <summary>
    /// Treats a press held longer than 0.3 s, timed from OnDown, as a squad pick: it selects the
    /// first squad at the selected point whose player is human.
    /// </summary>
    private void OnRelease()
    {
        if ((Time.time - timeclick) > 0.3f)
        {
            if (MapCore.Map.SelectedMapPoint.Squads == null)
            {

            }
            else
            {
                List<Squad> squads = MapCore.Map.SelectedMapPoint.Squads;
                for (int i = 0; i < squads.Count; i++)
                {
                    Debug.Log(squads[i].SquadName);
                    if (squads[i].Player.IsHuman)
                    {
                        // Select squad
                        Debug.Log("Select SQUAD ES MF");
                        MapCore.Map.SelectSquad(squads[i]);
                        break;
                    }
                }
            }
        }
    }
    private void OnDown()
    {
        timeclick = Time.time;
    }
    /// <summary>
    /// Ignored while the map camera is being dragged, so a pan does not select a point. Otherwise
    /// it selects this point and records its name. The station view is highlighted in both
    /// branches, but the squad GUI is refreshed only when no squad is already selected.
    /// </summary>
    private void OnClick()
    {
        if (MapCore.MapCamera.IsDragging)
            return;
        MapCore.Map.SelectMapPoint(this);
        CurrentStation = this.name;
        if (MapCore.Map.SelectedSquad == null)
        {
            if (MapCore.Map.SelectedMapPoint.Squads != null)
            {
                Debug.Log("here-1");
                MapCore.Map.MapGui.RefreshSquads();
                MapCore.Map.MapGui.CheckAndSelectSquads(this);
                MapCore.Map.SelectedMapPoint._station.View.SelectPoint();
            }
            else
            {
                // No squads here
            }
        }
        else
        {
            MapCore.Map.SelectedMapPoint._station.View.SelectPoint();
        }
        Debug.Log(MapCore.Map.SelectedMapPoint);
    }

    /// <summary>
    /// Replaces any existing connections with new ones built from data, each starting at this
    /// point.
    /// </summary>
    public void InitializeConnections(MapPointData data)
    {
        Connections = new List<Connection>();
        foreach (var connectionData in data.ConnectionDatas)
        {
            Connection connection = new Connection(connectionData);
            connection.Start = this;
            Connections.Add(connection);
        }
    }

    /// <summary>
    /// Both toggles do nothing when no Perehod object is assigned.
    /// </summary>
    public void ShowPerehod()
    {
        if (Perehod != null)
        {
            Perehod.SetActive(true);
        }
    }
    public void HidePerehod()
    {
        if (Perehod != null)
        {
            Perehod.SetActive(false);
        }
    }

    #endregion


    #region Actions
    /// <summary>
    /// Registering and unregistering both just redraw this point in the map GUI.
    /// </summary>
    public void UnRegisterSquad()
    {
        MapCore.Map.MapGui.RefreshMapPoint(this);
    }
    public void RegisterSquad()
    {
        MapCore.Map.MapGui.RefreshMapPoint(this);
    }
    #endregion

    #region Pulling
    public override void OnPoolInitialization()
    {

    }

    /// <summary>
    /// Pooled objects are reused, so Start is reassigned on every activation. OnClick is also
    /// subscribed again each time, and unsubscribed on each deactivation.
    /// </summary>
    public override void OnPoolActivation()
    {
        foreach (var connection in Connections)
        {
            connection.Start = this;
        }
        UiItem.OnClick += OnClick;
    }

    /// <summary>
    /// Removes the handler added in OnPoolActivation so that a reused instance does not receive
    /// each click twice.
    /// </summary>
    public override void OnPoolDeactivation()
    {
        UiItem.OnClick -= OnClick;
    }
    #endregion

    public bool IsHidden()
    {
        return PointType == PointType.Hidden;
    }

    /// <summary>
    /// Editor gizmo: a green sphere for visible points and a yellow one for hidden points, then one
    /// coloured line per connection.
    /// </summary>
    private void OnDrawGizmos()
    {
        if (!IsHidden())
        {
            Gizmos.color = Color.green;
            Gizmos.DrawSphere(transform.position, 0.0185f);
        }
        else
        {
            Gizmos.color = Color.yellow;
            Gizmos.DrawSphere(transform.position, 0.0185f);
        }


        foreach (var connection in Connections)
        {
            if (connection != null && connection.End != null)
            {
                // Normal sets yellow, and the else-if chain below may then set OnlyPlayer (white),
                // NoMoveEffect (green) or Impassable (red).
                if (connection.ConnectionType == ConnectionType.Normal)
                {
                    Gizmos.color = Color.yellow;      //Normal  
                }
                if (connection.ConnectionType == ConnectionType.OnlyPlayer)
                {
                    Gizmos.color = Color.white;
                }
                else if (connection.ConnectionType == ConnectionType.NoMoveEffect)
                {
                    Gizmos.color = Color.green;
                }
                else if (connection.ConnectionType == ConnectionType.Impassable)
                {
                    Gizmos.color = Color.red;
                }

                Gizmos.DrawLine(this.transform.position, connection.End.transform.position);
                // A small cube one fifth of the way toward End shows which direction the link
                // goes.
                Gizmos.DrawCube(this.transform.position + (connection.End.transform.position - this.transform.position) / 5f, new Vector3(0.005f, 0.005f, 0.005f));
            }
        }
    }
}

/*
 * Describes a typed link between two map points; only End and the type are serialized, and loading
 * finds End by matching the saved point index in the map's point list.
 */
using System;
using System.Linq;
using UnityEngine;

[Serializable]
public class Connection 
{
    [NonSerialized]
    public MapPoint Start;

    public MapPoint End;

    public ConnectionType ConnectionType;

    public Connection()
    {
        
    }

    public Connection(ConnectionData connectionData)
    {
        End = MapCore.Map.MapPoints.FirstOrDefault(x => x.Index == connectionData.PointIndex);
        ConnectionType = connectionData.ConnectionType;
    }

    public int Index
    {
        get { return End.Index; }
    }

    public bool IsPassable
    {
        get { return ConnectionType != ConnectionType.Impassable; }
    }
}

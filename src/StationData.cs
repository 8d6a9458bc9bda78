/*
 * XML save record for one station: settle status, owner faction, map point index, lists of
 * workers, buildings and build slots, and whether building is active.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

[XmlType("StationData")]
public class StationData
{
    [XmlAttribute("SettleStatus")]
    public SettleStatus settleStatus;

    [XmlAttribute("Faction")]
    public Faction Owner;

    [XmlAttribute("Position")]
    public int MapPointIndex;

    [XmlArray("WorkerDatas")]
    [XmlArrayItem(typeof(WorkerData))]
    public List<WorkerData> WorkerDatas;

    [XmlArray("Buildings")]
    [XmlArrayItem(typeof(BuildingSaveData))]
    public List<BuildingSaveData> BuildingSaves;

    [XmlArray("BuildSlots")]
    [XmlArrayItem(typeof(SlotData))]
    public List<SlotData> Slots;

    [XmlAttribute("BuildIsActive")]
    public bool BuildIsActive;
}

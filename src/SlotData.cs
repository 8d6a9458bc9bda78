/*
 * Maps a build slot index to a building index as XML attributes.
 */
using System.Xml.Serialization;

[XmlType("SlotData")]
public class SlotData
{
    [XmlAttribute("SlotIndex")]
    public int SlotIndex;

    [XmlAttribute("BuildingIndex")]
    public int BuildingIndex;
}

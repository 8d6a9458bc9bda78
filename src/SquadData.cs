using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

/// <summary>
/// A squad as it is saved: whose it is, where it stands and goes, and its units.
/// </summary>
[XmlType("SquadData")]
public class SquadData
{
    [XmlAttribute("index")]
    public int Index;

    [XmlAttribute("faction")]
    public Faction Faction;

    [XmlAttribute("name")]
    public SquadName SquadName;

    [XmlAttribute("type")]
    public SquadType SquadType;

    [XmlAttribute("stage")]
    public Squad.Stage Stage;

    [XmlAttribute("ai")]
    public SquadAiName AiName;

    [XmlAttribute("tag")]
    public string Tag;

    [XmlAttribute("point")]
    public int PointIndex;

    /// <summary>The points of the squad's order, from where it was given to the destination;
    /// empty when the squad has no order.</summary>
    [XmlArray("Path")]
    [XmlArrayItem("Point")]
    public List<int> PathPoints = new List<int>();

    [XmlAttribute("steps")]
    public int StepsLeft;

    public SquadBehaviourSuggestion.SquadBehaviourDefinition Behaviour;

    public SquadLogicSaveData Logic;

    [XmlArray("Units")]
    [XmlArrayItem(typeof(UnitXMLData))]
    public List<UnitXMLData> Units = new List<UnitXMLData>();

    /// <summary>A copy that shares nothing with the source, units included: the source read back
    /// from its XML.</summary>
    public static SquadData CopyData(SquadData source)
    {
        var serializer = new XmlSerializer(typeof(SquadData));
        using (var stream = new MemoryStream())
        {
            serializer.Serialize(stream, source);
            stream.Position = 0;
            return (SquadData)serializer.Deserialize(stream);
        }
    }
}

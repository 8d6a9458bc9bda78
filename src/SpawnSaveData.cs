using System.Xml.Serialization;

/// <summary>
/// One spawn's saved state (Spawn.GenerateSave): its template by name, its faction and map point,
/// its behaviour and its counters as they stood.
/// </summary>
[XmlType("SpawnSaveData")]
public class SpawnSaveData
{
    [XmlAttribute("Name")]
    public string Name;

    [XmlAttribute("Faction")]
    public Faction Faction;

    /// <summary>
    /// The SysName of the map point.
    /// </summary>
    [XmlAttribute("Place")]
    public string Place;

    [XmlAttribute("Delay")]
    public int Delay;

    [XmlAttribute("Charges")]
    public int Charges;

    [XmlAttribute("Period")]
    public int Period;

    [XmlAttribute("IsInfinite")]
    public bool IsInfinite;

    [XmlElement("Behaviour")]
    public SquadBehaviourSuggestion.SquadBehaviourDefinition Behaviour;
}

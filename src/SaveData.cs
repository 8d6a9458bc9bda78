using System.Collections.Generic;
using System.Xml.Serialization;

/// <summary>
/// A whole game as it is saved: the campaign and turn, the players, stations and squads, and the
/// state of the quests, news, spawns and station blocks.
/// </summary>
[XmlType("SaveData")]
public class SaveData
{
    [XmlAttribute("campaign")]
    public int CampaignIndex;

    [XmlAttribute("turn")]
    public int TurnNumber;

    /// <summary>When the game was saved (local time), shown in the slot's name.</summary>
    [XmlAttribute("saved")]
    public string SaveTime;

    [XmlElement("IndexData")]
    public IndexData IndexData;

    [XmlArray("Players")]
    [XmlArrayItem(typeof(PlayerData))]
    public List<PlayerData> PlayerDatas;

    [XmlArray("Stations")]
    [XmlArrayItem(typeof(StationData))]
    public List<StationData> StationDatas;

    [XmlArray("Squads")]
    [XmlArrayItem(typeof(SquadData))]
    public List<SquadData> SquadDatas;

    [XmlElement("Quests")]
    public QuestSaveData QuestData;

    [XmlArray("News")]
    [XmlArrayItem(typeof(NewsSaveData))]
    public List<NewsSaveData> NewsDatas;

    [XmlArray("Spawns")]
    [XmlArrayItem(typeof(SpawnSaveData))]
    public List<SpawnSaveData> SpawnDatas;

    [XmlArray("StationBlocks")]
    [XmlArrayItem(typeof(StationBlockData))]
    public List<StationBlockData> StationBlocks;
}

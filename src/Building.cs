using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

/// <summary>
/// A building standing on a station, finished or under construction. The station drives it:
/// construction, starvation and the player's stop go through Station.
/// </summary>
public class Building
{
    private readonly Station _station;

    /// <summary>
    /// Unique among the station's buildings; workers and slots refer to it in saves.
    /// </summary>
    public int Index { get; private set; }
    public BuildingOriginalData Original { get; private set; }

    public bool IsConstucted { get; private set; }
    /// <summary>
    /// Turns of construction left; 0 once built.
    /// </summary>
    public int TurnsLeft { get; private set; }

    public bool StopedByPlayer { get; set; }

    public bool IsStarving { get; private set; }
    /// <summary>
    /// Turns the building has starved; past Constants.StarvingTime it is destroyed.
    /// </summary>
    public int StarveCounter { get; private set; }

    /// <summary>
    /// A building with jobs (negative Workers) that the station's workers do not all fill.
    /// </summary>
    public bool NotEnouthWorkers
    {
        get { return Original.Workers < 0 && _station.Workers.Count(x => x.WorkPlace == this) < -Original.Workers; }
    }

    /// <summary>
    /// Built, not stopped by the player and with its jobs filled: only then it produces, stores
    /// food, houses new workers and offers units.
    /// </summary>
    public bool IsActive
    {
        get { return IsConstucted && !StopedByPlayer && !NotEnouthWorkers; }
    }

    public List<TechnologyData> Technologies
    {
        get { return Original.Technologies.Select(x => GameCore.DataBase.Technologies[x]).ToList(); }
    }

    /// <summary>
    /// A new building; it starts under construction for Original.BuildTime turns.
    /// </summary>
    public Building(Station station, BuildingOriginalData original, int index)
    {
        _station = station;
        Original = original;
        Index = index;
        TurnsLeft = original.BuildTime;
    }

    public Building(Station station, BuildingSaveData data)
    {
        _station = station;
        Original = GameCore.DataBase.Buildings[data.SysName];
        Index = data.Index;
        IsConstucted = data.IsConstucted;
        TurnsLeft = data.TurnsLeft;
        StopedByPlayer = data.StopedByPlayer;
        IsStarving = data.IsStarving;
        StarveCounter = data.StarveCounter;
    }

    /// <summary>
    /// One turn of construction; true when this turn finished it.
    /// </summary>
    public bool ContinueConstruction()
    {
        TurnsLeft--;
        return TurnsLeft <= 0;
    }

    public void CompleteConstruction()
    {
        TurnsLeft = 0;
        IsConstucted = true;
    }

    /// <summary>
    /// One more turn without food.
    /// </summary>
    public void Starve()
    {
        IsStarving = true;
        StarveCounter++;
    }

    public void StopStarving()
    {
        IsStarving = false;
        StarveCounter = 0;
    }

    public BuildingSaveData GenerateSaveData()
    {
        return new BuildingSaveData
        {
            Index = Index,
            SysName = Original.SysName,
            IsConstucted = IsConstucted,
            TurnsLeft = TurnsLeft,
            StopedByPlayer = StopedByPlayer,
            IsStarving = IsStarving,
            StarveCounter = StarveCounter
        };
    }
}

/// <summary>
/// One building's saved state, inside StationData. The XML names are the save format.
/// </summary>
[XmlType("BuildingSaveData")]
public class BuildingSaveData
{
    [XmlAttribute("Index")]
    public int Index;

    [XmlAttribute("SysName")]
    public string SysName;

    [XmlAttribute("IsConstucted")]
    public bool IsConstucted;

    [XmlAttribute("TurnsLeft")]
    public int TurnsLeft;

    [XmlAttribute("StopedByPlayer")]
    public bool StopedByPlayer;

    [XmlAttribute("IsStarving")]
    public bool IsStarving;

    [XmlAttribute("StarveCounter")]
    public int StarveCounter;
}

/// <summary>
/// What the player can do with a building from its info page.
/// </summary>
public enum BuildingAction
{
    Constuct,
    Demolish
}

/*
 * XML-serializable records of one turn's upkeep, filled in by Player.UpKeep and by the logs that
 * stations return.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

[XmlType("StationUpkeepLog")]
public class StationUpkeepLog
{
    public string Station;
    public List<string> ConstructedBuildings;
    public int FoodConsume;
    public ResourcesContainer BuildingIncome;
}

[XmlType("StarvationLog")]
public class StarvationLog
{
    public string Station;
    public string StarvingBuilding;
    public string DestroedBuildings;
}

[XmlType("UnitUpkeepLog")]
public class UnitUpkeepLog
{
    public int Salary;
}

[XmlType("UpkeepLog")]
public class UpkeepLog
{
    public bool Viewed;
    public ResourcesContainer OverAllIncome;
    public ResourcesContainer ClearIncome;
    public List<StationUpkeepLog> StationUpkeepLogs;
    public int Salary;
    public StarvationLog StarvationLog;

    /// <summary>
    /// Starts unviewed, with empty income, station list and starvation record so callers can add
    /// entries directly; ClearIncome stays null until it is set.
    /// </summary>
    public UpkeepLog()
    {
        this.Viewed = false;
        OverAllIncome = new ResourcesContainer();
        StationUpkeepLogs = new List<StationUpkeepLog>();
        Salary = 0;
        StarvationLog = new StarvationLog();
    }
}

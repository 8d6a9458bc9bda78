/// <summary>
/// Builds every data table for one campaign index and exposes each through a property that only
/// this constructor sets. Tables derived from EntityDataBase load their data inside their own
/// constructors, so creating a DataBase does all loading at once. A parse error in any row stops
/// construction.
/// </summary>
public class DataBase
{
    public UnitDataBase Units { get; private set; }
    public AbilityDataBase Abilities { get; private set; }
    public BuildingDataBase Buildings { get; private set; }
    public TechnologyDataBase Technologies { get; private set; }
    public SpawnDataBase Spawns { get; private set; }
    public SquadPresetDataBase Squads { get; private set; }
    public NewsDataBase News { get; private set; }
    public QuestsDataBase Quests { get; private set; }
    public MapTransitionData MapTransitionData { get; private set; }

    public DataBase(int campaignIndex)
    {
        Buildings = new BuildingDataBase(campaignIndex);
        Technologies = new TechnologyDataBase(campaignIndex);
        Units = new UnitDataBase(campaignIndex);
        Abilities = new AbilityDataBase(campaignIndex);
        Squads = new SquadPresetDataBase(campaignIndex);
        News = new NewsDataBase(campaignIndex);
        Spawns = new SpawnDataBase(campaignIndex);
        Quests = new QuestsDataBase(campaignIndex);

        MapTransitionData = new MapTransitionData();
    }
}

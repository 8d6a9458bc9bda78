/*
 * Holds one faction's runtime state (resources, relations, turn phase and upkeep log) and runs its
 * per-turn economy. Squads and stations are not stored; each access looks them up by owner in
 * MapCore.Map. UpKeep is the turn step: it adds station income and unit salaries to the resources,
 * runs each station's upkeep, caps food by storage using the static ExtraFood allowance, starts or
 * stops starvation, and then pays squads. Relations is a list indexed by the integer value of
 * Faction; SetRelations and IncreaseRelation start a war when a value drops from above zero to
 * zero or below. PlayerData is the XML form used to build and save a Player.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using UnityEngine;

public class Player
{

    public Faction Faction;
    /// <summary>
    /// One int per Faction, indexed by (int)faction; GetRelation maps each value to a
    /// FactionRelation band.
    /// </summary>
    public List<int> Relations;

    /// <summary>
    /// Static, so the food allowance above storage capacity is shared by all players rather than
    /// kept per player.
    /// </summary>
    public static float ExtraFood;
    #region Properties
    private ResourcesContainer _resources;
    public TurnPhase Phase { get; private set; }

    public List<Squad> Squads
    {
        get { return MapCore.Map.SquadManager.GetSquads(this); }
    }

    /// <summary>
    /// The setter clamps the assigned container in place through CheckBorderValues and raises
    /// OnResourceChange. Code that uses += on _resources or sets fields of Resources skips both, so
    /// it must clamp and notify itself, as UpKeep and AddResourses do.
    /// </summary>
    public ResourcesContainer Resources
    {
        get { return _resources; }
        set
        {
            _resources = value;
            _resources.CheckBorderValues();

            if (OnResourceChange != null)
            {
                OnResourceChange(_resources);
            }
        }
    }

    public List<Station> Stations
    {
        get { return MapCore.Map.Stations.Where(x => x.Owner == this).ToList(); }
    }

    public int StorageCapacity { get { return GetStoregaCapacity(); } }

    public bool IsHuman { get; set; }

    public bool IsStarving { get { return Stations.Any(x => x.IsStarving); } }

    public UpkeepLog UpkeepLog;

    public bool HasMarket { get; set; }
    /// <summary>
    /// enables player to do diplomacy acts
    /// </summary>
    public bool DiplomacyAvailable
    {
        get
        {
            return Faction != Faction.Squirrels &&
                   Faction != Faction.Satan &&
                   Faction != Faction.Factories &&
                   Faction != Faction.Science &&
                   Faction != Faction.Botanist &&
                   Faction != Faction.Printers &&
                   MapCore.Map.OrderList.Any(x => x == Faction);
        }
    }
    #endregion

    #region Events

    public Action<ResourcesContainer> OnResourceChange;
    #endregion

    #region Constructors
    /// <summary>
    /// Copies state from saved data; Resources goes through the property, so the loaded values are
    /// clamped.
    /// </summary>
    public Player(PlayerData data)
    {
        this.Faction = data.Faction;
        this.Relations = data.Relations;
        this.Phase = data.Phase;
        this.IsHuman = data.IsHuman;
        this.Resources = data.Resources;
        this.UpkeepLog = data.UpkeepLog;
        this.HasMarket = data.HasMarket;
    }

    private Player()
    {

    }
    #endregion

    #region Methods

    public int GetStoregaCapacity()
    {
        int storageCapacity = 0;
        foreach (Station station in Stations)
        {
            storageCapacity += station.StorageCapacity;
        }
        return storageCapacity;
    }

    /// <summary>
    /// Recomputes and caches HasMarket: true when any owned station has a building whose original
    /// SysName matches the market name, ignoring case.
    /// </summary>
    public bool CheckMarket()
    {
        HasMarket = Stations.Any(x => x.Buildings.Any(y => String.Equals(y.Original.SysName, Constants.MarketBuildingName, StringComparison.InvariantCultureIgnoreCase)));
        return HasMarket;
    }

    /// <summary>
    /// Builds a player with 50 food and 200 money. Relations gets one entry per Faction value in
    /// Enum.GetValues order: War if either that faction or the new player's own faction is
    /// Squirrels, otherwise Neutral. The player's own entry is then overwritten with Owner.
    /// </summary>
    public static Player GenerateNewPlayer(Faction playerFaction, bool isHuman)
    {
        Player player = new Player();
        List<Faction> factions = Enum.GetValues(typeof(Faction)).Cast<Faction>().ToList();

        player.IsHuman = isHuman;
        player.Refresh();
        player.Faction = playerFaction;
        player.Relations = new List<int>();
        player.Resources = new ResourcesContainer { Food = 50, Money = 200 };
        player.UpkeepLog = new UpkeepLog();
        foreach (Faction faction in factions)
        {
            if (faction != Faction.Squirrels && playerFaction != Faction.Squirrels)
            {
                player.Relations.Add((int)FactionRelation.Neutral);
            }
            else
            {
                player.Relations.Add((int)FactionRelation.War);
            }
        }
        player.Relations[(int)player.Faction] = (int)FactionRelation.Owner;

        return player;

    }

    /// <summary>
    /// Same relation setup as GenerateNewPlayer, but it returns serializable data with the given
    /// start resources and resets the shared ExtraFood to 0.
    /// </summary>
    public static PlayerData GenerateNewPlayerData(Faction playerFaction, bool isHuman, int startMoney, int startFood)
    {
        PlayerData player = new PlayerData();
        List<Faction> factions = Enum.GetValues(typeof(Faction)).Cast<Faction>().ToList();

        player.IsHuman = isHuman;
        player.Faction = playerFaction;
        player.Relations = new List<int>();

        player.Resources = new ResourcesContainer();

        player.Resources.Food = startFood;
        player.Resources.Money = startMoney;

        ExtraFood = 0;

        player.UpkeepLog = new UpkeepLog();

        player.Relations = new List<int>();
        foreach (Faction faction in factions)
        {
            if (faction != Faction.Squirrels && playerFaction != Faction.Squirrels)
            {
                player.Relations.Add((int)FactionRelation.Neutral);
            }
            else
            {
                player.Relations.Add((int)FactionRelation.War);
            }
        }

        player.Relations[(int)playerFaction] = (int)FactionRelation.Owner;
        return player;
    }

    /// <summary>
    /// Sums UpkeepResources over all owned stations; with no stations the result is zero.
    /// </summary>
    public ResourcesContainer GetStationsIncome()
    {
        List<Station> playerStations = Stations;
        ResourcesContainer generalResources = new ResourcesContainer();
        foreach (Station playerStation in playerStations)
            generalResources += playerStation.UpkeepResources();
        return generalResources;
    }

    /// <summary>
    /// Subtracts each unit's salary from Money for living squads only, so the result's Money is
    /// zero or negative and its Food stays 0.
    /// </summary>
    public ResourcesContainer GetUnitSalary()
    {
        ResourcesContainer generalResources = new ResourcesContainer();
        foreach (Squad squad in Squads)
        {
            if (squad != null && squad.Alive)
            {
                foreach (var unit in squad.Units)
                {
                    generalResources.Money -= unit.UnitOriginalData.Salary;
                }
            }
        }

        return generalResources;
    }

    public ResourcesContainer GetIncome()
    {
        ResourcesContainer resourcesIncome = new ResourcesContainer();
        resourcesIncome += GetStationsIncome();
        resourcesIncome += GetUnitSalary();
        return resourcesIncome;
    }

    /// <summary>
    /// Order matters. The fresh UpkeepLog must exist before station and starvation logs are written
    /// to it, and income is added before the food checks so that they see this turn's total. Food
    /// cap example: with capacity 100, ExtraFood 20 and food 150, 150 - 20 = 130 is over 100, so
    /// food becomes 100 + 20 = 120.
    /// </summary>
    public void UpKeep()
    {
        UpkeepLog = new UpkeepLog();
        var stationsIncome = GetStationsIncome();
        var unitSalary = GetUnitSalary();

        this.UpkeepLog.OverAllIncome = stationsIncome;
        this.UpkeepLog.ClearIncome = stationsIncome + unitSalary;

        // Uses the field, so there is no clamp or event here; both happen after the food checks.
        _resources += this.UpkeepLog.ClearIncome;

        foreach (Station station in Stations)
        {
            UpkeepLog.StationUpkeepLogs.Add(station.Upkeep());
        }

        // Negative food is set to zero, and only human players go on to further starvation.
        if (Resources.Food < 0)
        {
            Resources.Food = 0;
            if (IsHuman)
                ContinueStarving();
        }
        else
        {
            var resfood = (this.Resources.Food - ExtraFood);

            // For the human player, once food fits in storage the shared ExtraFood allowance is
            // cleared; resfood was already computed with the old allowance.
            if (Resources.Food <= StorageCapacity && MapCore.Map.GetHumanPlayer() == this)
            {
                ExtraFood = 0;
            }

            if (resfood > StorageCapacity)
            {
                Resources.Food = StorageCapacity + ExtraFood;
                if (MapCore.Map.GetHumanPlayer() == this)
                {
                }

            }
            StopStarving();
        }

        Resources.CheckBorderValues();


        if (OnResourceChange != null)
        {
            OnResourceChange(Resources);
        }

        // Squad upkeep runs after the resource event, and its total is only logged.
        int summarySalary = 0;
        foreach (Squad squad in Squads)
            summarySalary += squad.UpKeep();
        UpkeepLog.Salary = summarySalary;
    }

    /// <summary>
    /// Adds add to the resources, grows the shared ExtraFood by _extrafood, caps food as UpKeep
    /// does, then adds _extrafood to Food once more. Example: with capacity 100, ExtraFood 0 and
    /// food 95, adding 10 food with _extrafood 5 gives food 105 and ExtraFood 5. resfood is 100,
    /// which is not over capacity, so no cap applies, and food then becomes 110.
    /// </summary>
    public void AddResourses(ResourcesContainer add, float _extrafood = 0)
    {
        _resources += add;

        ExtraFood += _extrafood;

        float resfood = (this.Resources.Food - ExtraFood);

        if (Resources.Food <= StorageCapacity && _extrafood == 0 && MapCore.Map.GetHumanPlayer() == this)
        {
            ExtraFood = 0;
        }

        if (resfood > StorageCapacity)
        {
            Resources.Food = StorageCapacity + ExtraFood;
        }

        if (_extrafood != 0)
        {
            Resources.Food = Resources.Food + _extrafood;
        }
        _resources.CheckBorderValues();

        if (OnResourceChange != null)
        {
            OnResourceChange(Resources);
        }
    }

    /// <summary>
    /// Picks an already-starving station, or else the one with the lowest food upkeep (the first
    /// such station on ties). It makes that station continue starving, stores the log, and redraws
    /// the station if it belongs to the selected point.
    /// </summary>
    private void ContinueStarving()
    {
        var starvingStation = Stations.FirstOrDefault(x => x.IsStarving);
        if (Stations.Count > 0 && starvingStation == null)
        {
            starvingStation = Stations[0];
            foreach (Station station in Stations)
            {
                if (station.UpkeepResources().Food < starvingStation.UpkeepResources().Food)
                {
                    starvingStation = station;
                }
            }

        }

        if (starvingStation != null)
        {
            this.UpkeepLog.StarvationLog = starvingStation.ContinueStarving();

            if (MapCore.Map.SelectedMapPoint != null)
            {
                Station station = MapCore.Map.SelectedMapPoint.GetStation();
                if (station != null && station == starvingStation)
                {
                    MapCore.Map.MapGui.RefreshMapPoint(station.Position);
                }
            }
        }
    }

    /// <summary>
    /// Ends starvation on every starving station and refreshes the selected one in the GUI.
    /// </summary>
    private void StopStarving()
    {
        var starvingStations = Stations.Where(x => x.IsStarving);
        foreach (Station station in starvingStations)
        {
            station.StopStarving();
            if (MapCore.Map.SelectedMapPoint != null)
            {
                Station selectedStation = MapCore.Map.SelectedMapPoint.GetStation();
                if (selectedStation != null && selectedStation == station)
                {
                    MapCore.Map.MapGui.RefreshMapPoint(selectedStation.Position);
                }
            }
        }
    }

    public bool HaveUnit(UnitData data)
    {
        return Squads.Any(x => x.Units.Any(y => y == data));
    }

    #region Serialization
    /// <summary>
    /// Relations and Resources are passed as the same instances, not copies; UpkeepLog is kept only
    /// for human players.
    /// </summary>
    public PlayerData GenerateData()
    {
        return new PlayerData
        {
            Faction = Faction,
            Phase = Phase,

            Relations = Relations,
            Resources = Resources,
            IsHuman = IsHuman,
            UpkeepLog = IsHuman ? UpkeepLog : null,
            HasMarket = HasMarket,
        };
    }
    #endregion

    #region Actions

    public void EndPhase()
    {
        this.Phase = TurnPhase.Ended;
    }
    public void Refresh()
    {
        this.Phase = TurnPhase.Start;
    }
    public void ContinueTurn()
    {
        this.Phase = TurnPhase.InProgress;
    }

    #region Diplomacy
    /// <summary>
    /// Finds the band whose lower bound is the largest threshold not above the value and casts that
    /// bound to FactionRelation. Example: 50 is not below 40 but is below 60, so the result is
    /// (FactionRelation)40. Any value below 40, negatives included, gives (FactionRelation)0, and
    /// 110 or more gives Owner.
    /// </summary>
    public FactionRelation GetRelation(Faction faction)
    {
        if (faction == this.Faction) return FactionRelation.Owner;
        var list = new List<int>() { 0, 40, 60, 100, 110 };
        var relation = this.Relations[(int)faction];
        for (int i = 1; i < list.Count; i++)
        {
            if (relation < list[i])
                return (FactionRelation)list[i - 1];
        }

        return FactionRelation.Owner;
    }

    public int GetRelationValue(Faction faction)
    {
        return Relations[(int)faction];
    }

    /// <summary>
    /// Setting the relation to one's own faction is ignored. The value is stored unclamped, and a
    /// drop from above zero to zero or below starts a war.
    /// </summary>
    public void SetRelations(Faction faction, int relation)
    {
        if (this.Faction == faction)
            return;

        int previousRelation = Relations[(int)faction];
        Relations[(int)faction] = relation;
        if (IsHuman)
            MapCore.Map.MapGui.RefreshIndicators(MapCore.Map.Stations);
        if (previousRelation > 0 && relation <= 0)
            OnWarStart(faction);
    }
    public void SetRelations(Faction faction, FactionRelation relation)
    {
        SetRelations(faction, (int)relation);
    }
    /// <summary>
    /// Clamps the result to 0..100, except that the player's own faction may go above 100. A change
    /// that takes the value from above zero to zero calls OnWarStart.
    /// </summary>
    public void IncreaseRelation(Faction faction, int value)
    {
        int previousRelation = Relations[(int)faction];
        Relations[(int)faction] += value;
        if (Relations[(int)faction] > 100 && faction != this.Faction)
            Relations[(int)faction] = 100;
        else if (Relations[(int)faction] < 0)
            Relations[(int)faction] = 0;
        if (IsHuman)
            MapCore.Map.MapGui.RefreshIndicators(MapCore.Map.Stations);
        if (previousRelation > 0 && Relations[(int)faction] <= 0)
            OnWarStart(faction);
    }

    private void OnWarStart(Faction opponentFaction)
    {
        Player opponentPlayer = MapCore.Map.GetPlayer(opponentFaction);
        MapCore.Map.SquadManager.DepartSquads(opponentPlayer, this);
    }

    #endregion

    /// <summary>
    /// Returns the first building whose SysName contains "forpost" in any letter case and whose
    /// faction requirement this player meets, or null.
    /// </summary>
    public BuildingOriginalData GetFactionForpost()
    {
        var factionForpost = GameCore.DataBase.Buildings.Where(x => x.SysName.ToLower().Contains("forpost"));
        foreach (BuildingOriginalData building in factionForpost)
        {
            BuildingOriginalData forpost = GameCore.DataBase.Buildings[building.SysName];
            if (forpost.CheckFactionReq(this))
                return forpost;
        }
        return null;
    }

    public string GetLocalizedName()
    {
        return GlobalSettings.CreateFactionNameKey(Faction);
    }
    #endregion
    #endregion
}

#region Data
[XmlType("PlayerData")]
public class PlayerData
{
    [XmlAttribute("faction")]
    public Faction Faction;
    [XmlArray, XmlArrayItem(typeof(int))]
    public List<int> Relations;
    [XmlAttribute("phase")]
    public TurnPhase Phase;
    /// <summary>
    /// The XML element name is Resorces, so saved data is read and written under that exact
    /// spelling.
    /// </summary>
    [XmlElement("Resorces")]
    public ResourcesContainer Resources;
    [XmlAttribute("isHuman")]
    public bool IsHuman;
    /// <summary>
    /// Written as TurnLog; it is null for non-human players, as GenerateData sets it.
    /// </summary>
    [XmlElement("TurnLog")]
    public UpkeepLog UpkeepLog;
    [XmlAttribute("hasMarket")]
    public bool HasMarket;
}
#endregion

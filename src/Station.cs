using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// A settlement on a map point: its owner, building slots, buildings, workers and garrison. Built
/// from StationData when the map loads, after the players; the map sets View.
/// </summary>
public class Station
{
    /// <summary>
    /// Whether the human player's market works. Set when a market is finished; the building tab
    /// clears and sets it when the market is demolished or switched, and keeps it in PlayerPrefs.
    /// </summary>
    public static bool isMarketEnabled;

    private Squad _garrison;

    public MapPoint Position { get; private set; }

    /// <summary>
    /// The index of the station's map point.
    /// </summary>
    public int Index
    {
        get { return Position.Index; }
    }

    public Player Owner { get; private set; }
    public SettleStatus SettleStatus { get; private set; }

    /// <summary>
    /// The station's marker on the map, created by the map.
    /// </summary>
    public StationView View { get; set; }

    /// <summary>
    /// Building slots. Slot i holds Buildings[i]; the slots after the buildings are free.
    /// </summary>
    public List<Slot> Slots { get; private set; }
    public List<Building> Buildings { get; private set; }

    /// <summary>
    /// Everyone living on the station. Each eats one food a turn.
    /// </summary>
    public List<WorkerData> Workers { get; private set; }

    /// <summary>
    /// Workers without a job.
    /// </summary>
    public List<WorkerData> FreeWorkers
    {
        get { return Workers.Where(x => x.WorkPlace == null).ToList(); }
    }

    public int FreeSlotCount
    {
        get { return Slots.Count - Buildings.Count; }
    }

    /// <summary>
    /// A building is under construction. One is built at a time.
    /// </summary>
    public bool BuildingInProgress
    {
        get { return Buildings.Any(x => !x.IsConstucted); }
    }

    /// <summary>
    /// Food the working buildings let the owner keep.
    /// </summary>
    public int StorageCapacity
    {
        get { return Buildings.Where(x => x.IsActive).Sum(x => x.Original.StorageCapacity); }
    }

    /// <summary>
    /// A building of the station starves for lack of food.
    /// </summary>
    public bool IsStarving
    {
        get { return Buildings.Any(x => x.IsStarving); }
    }

    /// <summary>
    /// Same as IsStarving; the map marker reads this name.
    /// </summary>
    public bool Starve
    {
        get { return IsStarving; }
    }

    /// <summary>
    /// Buildings are put in the order of the saved slots, and the saved workers get their
    /// buildings back by index.
    /// </summary>
    public Station(StationData data)
    {
        Position = MapCore.Map.GetPoint(data.MapPointIndex);
        Position.SetStation(this);

        Owner = MapCore.Map.GetPlayer(data.Owner);
        SettleStatus = data.settleStatus;

        Slots = data.Slots.Select(x => new Slot()).ToList();
        Buildings = data.BuildingSaves
            .Select(x => new Building(this, x))
            .OrderBy(x =>
            {
                var slot = data.Slots.FirstOrDefault(y => y.BuildingIndex == x.Index);
                return slot != null ? slot.SlotIndex : data.Slots.Count;
            })
            .ToList();

        Workers = data.WorkerDatas;
        foreach (var worker in Workers)
        {
            worker.SetNewWorkPlace(Buildings.FirstOrDefault(x => x.Index == worker.WorkPlaceIndex));
            worker.SetNewLivingPlace(Buildings.FirstOrDefault(x => x.Index == worker.LivingPlaceIndex));
        }
        DistributeWorkers();
    }

    #region Economy

    /// <summary>
    /// The station's income for one turn: what the working buildings produce, less one food for
    /// every worker.
    /// </summary>
    public ResourcesContainer UpkeepResources()
    {
        var income = GetProduction();
        income.Food -= Workers.Count;
        return income;
    }

    /// <summary>
    /// The station's turn, after its owner has taken the income: construction goes on one turn.
    /// The log tells the turn's production, the food eaten and the buildings finished.
    /// </summary>
    public StationUpkeepLog Upkeep()
    {
        var log = new StationUpkeepLog();
        log.Station = Position.SysName;
        log.BuildingIncome = GetProduction();
        log.FoodConsume = Workers.Count;
        log.ConstructedBuildings = new List<string>();

        foreach (var building in Buildings.Where(x => !x.IsConstucted).ToList())
        {
            if (building.ContinueConstruction())
            {
                CompleteConstruction(building);
                log.ConstructedBuildings.Add(building.Original.SysName);
            }
        }
        return log;
    }

    /// <summary>
    /// Each week every working building with room for residents gets one new worker, and free
    /// workers take the open jobs.
    /// </summary>
    public void WeekRefresh()
    {
        foreach (var building in Buildings.Where(x => x.IsActive && x.Original.Workers > 0).ToList())
        {
            if (Workers.Count(x => x.LivingPlace == building) < building.Original.Workers)
            {
                var worker = new WorkerData();
                worker.SetNewLivingPlace(building);
                worker.SetNewWorkPlace(null);
                Workers.Add(worker);
            }
        }
        DistributeWorkers();
    }

    /// <summary>
    /// Production of the working buildings: their additions summed, times the factors of those
    /// that have one.
    /// </summary>
    private ResourcesContainer GetProduction()
    {
        var additions = new ResourcesContainer();
        var multipliers = new ResourcesContainer { Food = 1, Money = 1 };

        foreach (var building in Buildings.Where(x => x.IsActive))
        {
            additions += building.Original.ProductionAdditions;

            if (building.Original.ProductionMultipliers.Food > 0)
            {
                multipliers.Food *= building.Original.ProductionMultipliers.Food;
            }
            if (building.Original.ProductionMultipliers.Money > 0)
            {
                multipliers.Money *= building.Original.ProductionMultipliers.Money;
            }
        }
        return additions * multipliers;
    }

    /// <summary>
    /// Free workers fill the open jobs of the finished buildings the player has not stopped, in
    /// slot order.
    /// </summary>
    private void DistributeWorkers()
    {
        foreach (var building in Buildings.Where(x => x.IsConstucted && !x.StopedByPlayer && x.Original.Workers < 0))
        {
            var openJobs = -building.Original.Workers - Workers.Count(x => x.WorkPlace == building);
            foreach (var worker in FreeWorkers.Take(openJobs))
            {
                worker.SetNewWorkPlace(building);
            }
        }
    }

    #endregion

    #region Buildings

    /// <summary>
    /// What the owner may start building here: nothing while a building is under construction;
    /// otherwise the buildings the player can build whose required buildings stand here and whose
    /// faction requirements the owner meets, within the limits per station and per player, and
    /// only upgrades when no slot is free.
    /// </summary>
    public List<BuildingOriginalData> GetBuildingsForConstruction()
    {
        if (BuildingInProgress)
        {
            return new List<BuildingOriginalData>();
        }

        return GameCore.DataBase.Buildings
            .Where(x => !x.UnConstructableByPlayer
                && x.IsVisible(this)
                && (FreeSlotCount > 0 || x.ConstructionType == ConstructionType.upgrade)
                && Buildings.Count(y => y.Original.SysName == x.SysName) < x.MaxPerStation
                && Owner.Stations.Sum(y => y.Buildings.Count(z => z.Original.SysName == x.SysName)) < x.MaxPerPlayer)
            .ToList();
    }

    /// <summary>
    /// Starts a building. spendResources takes its cost from the owner; instantly finishes it at
    /// once. An upgrade takes the slot of the building it upgrades, whose residents move in and
    /// whose workers are freed. The caller checks slots and requirements.
    /// </summary>
    public void ConstructBuilding(BuildingOriginalData original, bool spendResources, bool instantly)
    {
        if (spendResources)
        {
            Owner.Resources = Owner.Resources - original.ResourceReq;
        }

        var building = new Building(this, original, Buildings.Count == 0 ? 0 : Buildings.Max(x => x.Index) + 1);

        var upgraded = original.ConstructionType == ConstructionType.upgrade
            ? Buildings.FirstOrDefault(x => original.ConstructionReq.Contains(x.Original.SysName))
            : null;
        if (upgraded != null)
        {
            Buildings[Buildings.IndexOf(upgraded)] = building;
            foreach (var worker in Workers)
            {
                if (worker.LivingPlace == upgraded)
                {
                    worker.SetNewLivingPlace(building);
                }
                if (worker.WorkPlace == upgraded)
                {
                    worker.SetNewWorkPlace(null);
                }
            }
        }
        else
        {
            Buildings.Add(building);
        }

        if (instantly || building.TurnsLeft <= 0)
        {
            CompleteConstruction(building);
        }
        else
        {
            DistributeWorkers();
        }
    }

    /// <summary>
    /// Removes a building: its residents leave the station and its workers lose their jobs.
    /// Unless loseResources, the owner gets its cost back.
    /// </summary>
    public void DestroyBuilding(Building building, bool loseResources)
    {
        Buildings.Remove(building);

        Workers.RemoveAll(x => x.LivingPlace == building);
        foreach (var worker in Workers.Where(x => x.WorkPlace == building))
        {
            worker.SetNewWorkPlace(null);
        }

        if (!loseResources)
        {
            Owner.AddResourses(building.Original.ResourceReq);
        }

        DistributeWorkers();
        Owner.CheckMarket();
    }

    /// <summary>
    /// The player's stop (stop true) or restart of a building. A stopped building frees its
    /// workers for other jobs; a restarted one takes free workers again.
    /// </summary>
    public void SetProductionStatus(Building building, bool stop)
    {
        building.StopedByPlayer = stop;

        if (stop)
        {
            foreach (var worker in Workers.Where(x => x.WorkPlace == building))
            {
                worker.SetNewWorkPlace(null);
            }
        }
        DistributeWorkers();
    }

    /// <summary>
    /// A finished building takes workers, and a finished market of the human player enables the
    /// market.
    /// </summary>
    private void CompleteConstruction(Building building)
    {
        building.CompleteConstruction();
        DistributeWorkers();

        if (building.Original.SysName.Contains(Constants.MarketBuildingName) && Owner.IsHuman)
        {
            isMarketEnabled = true;
            PlayerPrefs.SetInt("isMarketEnabled", 1);
        }
        Owner.CheckMarket();
    }

    /// <summary>
    /// The units the working buildings offer, each a new unit of its kind.
    /// </summary>
    public List<HireData> GetUnitsForHire()
    {
        return Buildings
            .Where(x => x.IsActive)
            .SelectMany(x => x.Original.UnitsToHire)
            .Select(x => new HireData { Unit = new UnitData(GameCore.DataBase.Units[x.SysName]), HireInfo = x })
            .ToList();
    }

    #endregion

    #region Starvation

    /// <summary>
    /// One more turn without food. The starving building, or else the finished building with the
    /// most residents, starves on; past Constants.StarvingTime turns it is destroyed with its
    /// residents.
    /// </summary>
    public StarvationLog ContinueStarving()
    {
        var log = new StarvationLog();
        log.Station = Position.SysName;

        var building = Buildings.FirstOrDefault(x => x.IsStarving)
            ?? Buildings.Where(x => x.IsConstucted)
                .OrderByDescending(x => Workers.Count(y => y.LivingPlace == x))
                .FirstOrDefault();

        if (building != null)
        {
            building.Starve();
            log.StarvingBuilding = building.Original.SysName;

            if (building.StarveCounter > Constants.StarvingTime)
            {
                DestroyBuilding(building, true);
                log.DestroedBuildings = building.Original.SysName;
            }
        }

        View.SetIcon();
        return log;
    }

    public void StopStarving()
    {
        foreach (var building in Buildings.Where(x => x.IsStarving))
        {
            building.StopStarving();
        }
        View.SetIcon();
    }

    #endregion

    #region Owner

    public bool IsSettled()
    {
        return SettleStatus == SettleStatus.Settled;
    }

    /// <summary>
    /// The player settles the station and it gets the player's outpost at once, paid for when
    /// spendResources.
    /// </summary>
    public void SettleStation(Player player, bool spendResources)
    {
        SettleStatus = SettleStatus.Settled;
        SetOwner(player);

        var forpost = player.GetFactionForpost();
        if (forpost != null)
        {
            ConstructBuilding(forpost, spendResources, true);
        }

        View.SettleAnim();
    }

    /// <summary>
    /// A settled station passes to another player with its buildings and workers. The human
    /// player is told when the station was theirs.
    /// </summary>
    public void ChangeOwner(Player newOwner)
    {
        var oldOwner = Owner;
        SetOwner(newOwner);

        if (oldOwner.IsHuman)
        {
            View.ShowStationCaptureDialog(newOwner);
        }
    }

    /// <summary>
    /// The old owner's garrison goes and the new owner gets the station's garrison, quests hear of
    /// the capture, and the marker and the map's colours follow.
    /// </summary>
    private void SetOwner(Player newOwner)
    {
        var oldOwner = Owner;
        Owner = newOwner;

        oldOwner.CheckMarket();
        newOwner.CheckMarket();

        MapCore.Map.Squads.Remove(_garrison);
        InitializeGarison();
        MapCore.QuestManager.HandleStationCapture(oldOwner.Faction, newOwner.Faction);

        View.SetIcon();
        MapCore.Map.ReColorMap();
    }

    /// <summary>
    /// Finds the owner's garrisoned squad on the station, or forms an empty one.
    /// </summary>
    public void InitializeGarison()
    {
        _garrison = MapCore.Map.Squads.FirstOrDefault(x => x.Player == Owner && x.CurrentPoint == Position && x.SquadType == SquadType.Garissoned)
            ?? MapCore.Map.SquadManager.GenerateNewSquad(Owner, Position, SquadType.Garissoned);
    }

    public Squad GetGarrison()
    {
        return _garrison;
    }

    /// <summary>
    /// The station's journal opens unless its owner is at war with the human player.
    /// </summary>
    public StationCommands GetActionCommand()
    {
        if (MapCore.Map.HumanPlayer.GetRelation(Owner.Faction) > FactionRelation.War)
        {
            return StationCommands.Enter;
        }
        return StationCommands.None;
    }

    /// <summary>
    /// One paint for each link leaving the station, in the owner's faction.
    /// </summary>
    public IEnumerable<TransitionPaint> GetColorBorders()
    {
        return Position.Connections
            .Where(x => x.End != null)
            .Select(x => new TransitionPaint { Start = Position, End = x.End, Faction = Owner.Faction })
            .ToList();
    }

    #endregion

    /// <summary>
    /// The station's state for a save. Slot i records the index of the building it holds, or -1.
    /// </summary>
    public StationData GenerateStationData()
    {
        var data = new StationData();
        data.settleStatus = SettleStatus;
        data.Owner = Owner.Faction;
        data.MapPointIndex = Position.Index;
        data.WorkerDatas = Workers;
        data.BuildingSaves = Buildings.Select(x => x.GenerateSaveData()).ToList();
        data.Slots = new List<SlotData>();
        for (int i = 0; i < Slots.Count; i++)
        {
            data.Slots.Add(new SlotData { SlotIndex = i, BuildingIndex = i < Buildings.Count ? Buildings[i].Index : -1 });
        }
        data.BuildIsActive = BuildingInProgress;
        return data;
    }
}

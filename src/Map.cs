/*
 * Runs the strategic map: it loads players, stations and squads from a save, drives each player's
 * phase through coroutines, moves squads stage by stage through walking and battles, turns
 * interface clicks into selections and orders, and writes a save back. The _moveInProgress flag,
 * set and cleared by MoveSquad, makes new orders and phase ends wait or back off while a squad
 * walks. Initialize creates the station list, managers and path finder used elsewhere, so it has
 * to finish before turns or saves.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

public partial class Map : MonoBehaviour
{
    #region Fields & Properties

	public const int WEEK_LENGTH = 7;

    public GameObject StationPrefab;
    public MapGUI MapGui;

    /// <summary>
    /// Serialized list of map points; Initialize builds the path finder from it, and GetPoint
    /// searches it in order, returning null when nothing matches.
    /// </summary>
    public List<MapPoint> MapPoints;
    public List<Station> Stations { get; set; }

    private MapPathFinder _mapPathFinder;
    public MapPathFinder PathFinder
    {
        get { return _mapPathFinder; }
    }

    private List<Squad> _squads = new List<Squad>();
    public List<Squad> Squads
    {
        get { return _squads; }
    }

    private List<Player> _players = new List<Player>();
    public List<Player> Players
    {
        get { return _players; }
    }
    public List<Faction> AllFactions { get; private set; }

    public Squad SelectedSquad { get; private set; }
    public MapPoint SelectedMapPoint { get; private set; }

    public Player HumanPlayer { get; private set; }

    private Player _currentPlayer;
    public Player CurrentPlayer
    {
        get { return _currentPlayer; }
    }

    public SquadManager SquadManager { get; private set; }
    public BattleManager BattleManager { get; private set; }

    /// <summary>
    /// Marked NonSerialized so Unity keeps the initializer's faction sequence instead of storing a
    /// copy of it with the component.
    /// </summary>
    [NonSerialized]
    public List<Faction> OrderList = new List<Faction>()
    {
        Faction.Red, Faction.Reich, Faction.Hanse, Faction.Wild, Faction.Botanist, 
        Faction.State, Faction.Arbat, Faction.VDNH, Faction.Bauman, Faction.Konfederation, 
        Faction.Trockist, Faction.Factories,
        Faction.BanditsCross, Faction.BanditsHearts, Faction.BanditsPike, 
        Faction.Satan, Faction.Printers, Faction.Science
    };

    private int _turnNumber = 1;
    public int TurnNumber
    {
        get { return _turnNumber; }
    }


    public int TutCount
    {
        get
        {
            return _tutCount;
        }
    }

    public bool SquadsOnMove
    {
        get { return _moveInProgress; }
    }

    /// <summary>
    /// Set by MoveSquad as a squad begins walking and cleared in its Completed stage once the squad
    /// has reached its destination, cannot move or has died; HandleMoveSquadCommand waits on it and
    /// EndPlayerPhase ignores calls while it is set.
    /// </summary>
    private bool _moveInProgress;
    private bool _startPLayerAutoMove;
    private bool _gameInProgress;

    /// <summary>
    /// Player input is accepted only when no squad is moving, no interface is open and the current
    /// player exists and is human.
    /// </summary>
    public bool MapControllsIsActive
    {
        get
        {
            return !_moveInProgress
                && !MapCore.InterfaceManager.InterfaceOpened
                && CurrentPlayer != null
                && CurrentPlayer.IsHuman;
        }
    }
    #endregion

    #region Start/Save

    private int _tutCount;


    public bool playerwinbattle;

    public void SetWinBonus()
    {
        StartCoroutine(SetBonusForWin());
    }

    /// <summary>
    /// Waits four seconds, then gives the human player food and money equal to BattleController's
    /// static totals as they stand when the wait ends.
    /// </summary>
    IEnumerator SetBonusForWin()
    {
        yield return new WaitForSeconds(4);
        ResourcesContainer reward = new ResourcesContainer();


        reward.Food = BattleController.mushroomsformatch;
        reward.Money = BattleController.bulletaformatch;

       MapCore.Map.GetHumanPlayer().AddResourses(reward, 0);

    }


    /// <summary>
    /// Rebuilds the map from a save in a fixed order: index generator, players, stations, squads,
    /// path finder, battle manager, garrisons and colours. The coroutine yields during the station
    /// loop, so callers should wait for it to finish.
    /// </summary>
    public IEnumerator Initialize(SaveData saveData)
    {
        AllFactions = Enum.GetValues(typeof (Faction)).Cast<Faction>().ToList();

        MapCore.IndexGenerator.Init(saveData.IndexData);

        _players = new List<Player>();
        _turnNumber = saveData.TurnNumber;
        #region Players
        if (saveData.PlayerDatas != null)
        {
            foreach (var playerData in saveData.PlayerDatas)
            {
                var player = new Player(playerData);
                _players.Add(player);
                if (player.IsHuman)
                {
                    HumanPlayer = player;
                }
            }            
        }
        #endregion
        int iter = 0;
        Stations = new List<Station>();
        #region Stations
        if (saveData.StationDatas != null)
        {
            foreach (var stationData in saveData.StationDatas)
            {
                // Every eleventh station the loop waits for the end of the frame: iter reaches 11
                // after the eleventh Add, so the twelfth station is built a frame later and the
                // count starts again.
                if (iter > 10)
                {
                    yield return new WaitForEndOfFrame();
                    iter = 0;
                }
                Stations.Add(new Station(stationData));
                iter++;
            }           
        }
        #endregion
        _squads = new List<Squad>();
        // SquadManager has to exist before squads are created from data; AfterLoadStuff then runs
        // once after all of them, and only when the save has a squad list.
        SquadManager = new SquadManager(this);
        #region Squads
        if (saveData.SquadDatas != null)
        {
            foreach (var squadData in saveData.SquadDatas)
            {
                // Squads with no units are skipped unless they are garrisons, which are loaded
                // even when empty.
                if (squadData.Units.Count > 0 || squadData.SquadType==SquadType.Garissoned)
                {
                    SquadManager.CreateSquadFromData(squadData);
                }
            }
            
            SquadManager.AfterLoadStuff();
        }
        #endregion
        
        _mapPathFinder = new MapPathFinder(MapPoints);

        BattleManager = new BattleManager(this);

        foreach (var station in Stations)
        {
            station.InitializeGarison();
        }
        ReColorMap();
    }

    public void StartGame()
    {
        StartCoroutine(GameLoop());
        StartCoroutine(MapCore.QuestManager.CheckQuests());
    }

    public SaveData CreateSave()
    {
        var save = new SaveData();

        save.IndexData = MapCore.IndexGenerator.GenerateSave();

        save.TurnNumber = _turnNumber;
        #region Players
        save.PlayerDatas = new List<PlayerData>(Players.Count);
        foreach (var player in _players)
        {
            save.PlayerDatas.Add(player.GenerateData());
        }

        #endregion
        #region Squads
        save.SquadDatas = new List<SquadData>(Squads.Count);
        foreach (var squad in _squads)
        {
            // Dead squads are left out of the save, while every player and station is written.
            if (squad.Alive)
            {
                save.SquadDatas.Add(squad.GenerateData());   
            }
        }
        #endregion
        #region Stations
        save.StationDatas = new List<StationData>();
        foreach (var stationScript in Stations)
        {
            save.StationDatas.Add(stationScript.GenerateStationData());
        }
        #endregion        

        return save;
    }
    #endregion
    #region Cycle

    void WeekRefresh()
    {
        foreach (Station station in Stations)
        {
            station.WeekRefresh();
        }
    }

    public IEnumerator HandlePlayerPhaseStart(Player player)
    {
        // Squads are refreshed when they belong to _currentPlayer; upkeep then runs for the given
        // player, and only a human phase also triggers spawning and quest turn handling.
        foreach (Squad squad in _squads)
        {
            if (squad.Player == _currentPlayer)
            {
                squad.Refresh();
            }
        }
        yield return StartCoroutine(HandleUpkeep(player));
        if (player.IsHuman)
        {
            MapCore.SpawnManager.Execute();
            MapCore.QuestManager.HadleEndTurn();
        }
        yield return null;
    }

    public IEnumerator HandleUpkeep(Player player)
    {
        player.UpKeep();
        yield return null;
    }

    public IEnumerator HandleAutoMoveSquards(Player player)
    {
        SquadManager.SquadCleanUp();
        // Matching is by faction rather than by player object, and only squads with no stage yet
        // are taken. ToList fixes the set before moving, so squads created during the moves are
        // not included.
        List<Squad> autoSquads = _squads.Where(x => x.Player.Faction == player.Faction && x.SquadStage == Squad.Stage.None && x.Alive).ToList();
        foreach (Squad squad in autoSquads)
        {
            if (squad.CanMove && squad.OnMove && squad.Alive)
            {
                squad.SquadStage = Squad.Stage.Movement;
                yield return StartCoroutine(MoveSquad(squad));
            }
        }
        SquadManager.SquadCleanUp();
    }

    public IEnumerator HandleContinueMovement(Player player)
    {
        SquadManager.SquadCleanUp();
        // Picks the player's living default squads that MoveSquad left part-way, for example in
        // Wait, and runs MoveSquad again to resume them.
        var squads = Squads.Where(x => x.Player == player && x.SquadStage != Squad.Stage.None && x.SquadStage != Squad.Stage.Ended && x.SquadType == SquadType.Default && x.Alive).ToList();
        foreach (Squad squad in squads)
        {
            if (squad.Alive)
            {
                yield return StartCoroutine(MoveSquad(squad));
            }
        }
        yield return 0;
        SquadManager.SquadCleanUp();
    }

    public IEnumerator HandleMoveSquadCommand(Squad squad, MapPoint destination)
    {
        // For the selected human squad the camera finishes centring on it before the order is
        // applied.
        if (squad == SelectedSquad && squad.Player.IsHuman)
        {
            yield return StartCoroutine(MapGui.MapCameraControlls.CentrateOn(squad.SquadView.transform, true));
        }

        if (squad.SetNewCommand(destination) && squad.Alive)
        {
            // Waits frame by frame while a move is in progress, so this squad starts only after
            // that move has ended.
            while (_moveInProgress)
            {
                yield return 0;
            }

            if (squad.CanMove)
            {
                // An order onto the squad's own point skips walking: with destination equal to
                // CurrentPoint the stage is Battle, so MoveSquad fights any hostiles there; any
                // other destination starts at Movement.
                squad.SquadStage = destination == squad.CurrentPoint ? Squad.Stage.Battle : Squad.Stage.Movement;
                // MoveSquad is not awaited; Unity runs it up to its first yield at once, which
                // from Movement comes after _moveInProgress is set.
                StartCoroutine(MoveSquad(squad));
            }
        }
        SquadManager.SquadCleanUp();
        if (squad == SelectedSquad && squad.Player.IsHuman)
        {
            MapGui.IndicatorGui.Refresh();
        }
    }
    public IEnumerator HandlePlayerPhaseEnd(Player player)
    {
        player.EndPhase();
        yield return null;
    }

    public void EndPlayerPhase()
    {
        // Ending the phase is ignored while a squad is moving; the caller has to try again later.
        if (_moveInProgress)
        {
            return;
        }
        if (_currentPlayer.IsHuman)
        {
            _startPLayerAutoMove = true;
        }
    }

    public void RefreshPlayers()
    {
        foreach (var player in _players)
        {
            player.Refresh();
        }
    }

    #endregion
    #region Squads

    /// <summary>
    /// Runs a squad through Movement, Battle, Encounter and Completed, then either back to Movement
    /// or out of the loop. Wait breaks out while keeping the stage, so HandleContinueMovement can
    /// resume the squad later: a waiting squad with an order and steps left walks on, else it keeps
    /// waiting. Ended stops it for good.
    /// </summary>
    public IEnumerator MoveSquad(Squad squad)
    {
        if (MenuLoader.CampaignIndex == 1)
        {
            if (GlobalTutorial.tutorialcount == 2)
            {
                TutoralObject.DestroyObjects(true, false);
            }
            if (GlobalTutorial.tutorialcount == 45)
            {
                TutoralObject.DestroyObjects(true, false);
            }
            if (GlobalTutorial.tutorialcount == 62)
            {
                TutoralObject.DestroyObjects(true, true);
            }
        }
        // Dead or immovable squads return at once with their stage unchanged, and the station
        // frame is not switched.
        if (!squad.Alive || !squad.Movable)
        {
            yield break;
        }
        if (squad.Player.IsHuman)
        {
            // A human squad's move hides the station frame buttons; they are restored after the
            // loop ends, whether by Ended, Wait or death.
            MapGui.StationFrameGui.SetMode(StationFrameGui.ViewMode.NoButtons);
        }
        while (squad.Alive && squad.SquadStage != Squad.Stage.Ended)
        {            
            if (squad.SquadStage == Squad.Stage.Wait)
            {
                if (!squad.OnMove || !squad.CanMove)
                {
                    break;
                }
                squad.SquadStage = Squad.Stage.Movement;
            }
            if (squad.SquadStage == Squad.Stage.Movement)
            {
                // The flag is raised before the first yield of MoveOnPath, so commands started
                // meanwhile wait in HandleMoveSquadCommand.
                _moveInProgress = true;
                yield return StartCoroutine(squad.MoveOnPath());
                squad.SquadStage = Squad.Stage.Battle;
            }
            
            if (squad.SquadStage == Squad.Stage.Battle)
            {
                // Battles repeat on the current point until no hostile squad is left and the
                // battle manager no longer reports a return from battle; with neither true the
                // stage passes straight to Encounter.
                if (BattleManager.IsReturnFromBattle
                    || SquadManager.GetHostileSquads(squad, squad.CurrentPoint).Count > 0)
                {
                    while (SquadManager.GetHostileSquads(squad, squad.CurrentPoint).Count > 0 || BattleManager.IsReturnFromBattle)
                    {
						yield return StartCoroutine(BattleManager.HandleBattlePhase(squad, squad.CurrentPoint));
                    }
                }
                squad.SquadStage = Squad.Stage.Encounter;
            }            

            if (squad.SquadStage == Squad.Stage.Encounter)
            {
                if (squad.Alive && EncounterCheck(squad))
                {
                    yield return StartCoroutine(HandleEncounter(squad));
                }
                squad.SquadStage = Squad.Stage.Completed;
            }
            if (squad.SquadStage == Squad.Stage.Completed)
            {
                // _moveInProgress is cleared once the squad stands on its destination, can no
                // longer move or has died; a squad still heading elsewhere keeps it set through
                // the next Movement round.
                if (squad.Destination == squad.CurrentPoint || (!squad.CanMove || !squad.Alive))
                {
                    _moveInProgress = false;
                }
                if (squad.Alive && squad.IsVisible)
                {
                    squad.MakeStationEnterAction();
                }
                // Back to Movement needs both OnMove and CanMove; without OnMove a squad that can
                // still move goes to Wait, and a squad that cannot move goes to Ended.
                if (squad.OnMove && squad.CanMove)
                {
                    squad.SquadStage = Squad.Stage.Movement;
                }
                else
                {
                    if (squad.CanMove)
                    {
                        squad.SquadStage = Squad.Stage.Wait;
                        break;
                    }
                    squad.SquadStage = Squad.Stage.Ended;
                }
            }
        }
        
        if (squad.Player.IsHuman)
        {
            MapGui.StationFrameGui.SetMode(StationFrameGui.ViewMode.Normal);
        }
        yield return 0;
    }
    /// <summary>
    /// Starts each squad at the Battle stage, skipping Movement, so it fights any hostiles on its
    /// current point and then runs its remaining stages; squads are handled one after another.
    /// </summary>
    public IEnumerator ForceBattleCheck(List<Squad> squads)
    {
        foreach (Squad squad in squads)
        {
            squad.SquadStage = Squad.Stage.Battle;
            yield return StartCoroutine(MoveSquad(squad));
        }
        yield return 0;
    }

    /// <summary>
    /// Does nothing on a human turn. For a bot, each living, movable squad with no stage is ordered
    /// once: FindTarget picks a destination and the command is awaited, though the walk itself runs
    /// on.
    /// </summary>
    public IEnumerator HandleBotsCommands()
    {
        if (_currentPlayer.IsHuman)
        {
            yield break;
        }
        var movedSquads = new List<Squad>();        
        // The loop ends when FirstOrDefault finds no eligible squad or no living movable squad of
        // the player is left unhandled; movedSquads keeps a squad with a null target from being
        // picked again.
        do
        {            
            Squad squad = _squads
            .FirstOrDefault(x =>
                x != null && x.Alive
                && x.Player == _currentPlayer
                && x.SquadStage == Squad.Stage.None
                && x.Movable
                && movedSquads.All(y => x != y));
            if (squad != null)
            {
                movedSquads.Add(squad);            
                MapPoint destanation = squad.FindTarget();
                if (destanation != null)
                {
                    yield return StartCoroutine(HandleMoveSquadCommand(squad, destanation));
                }
                yield return null;
            }
            else
            {
                break;
            }
            
        } while (_squads.Any(x => x != null && x.Alive && x.Player == _currentPlayer && x.Movable && movedSquads.All(y => x != y)));
        _startPLayerAutoMove = true;
    }

    public bool EncounterCheck(Squad squad)
    {
        return false;
    }

    public IEnumerator HandleEncounter(Squad squad)
    {
        squad.CurrentPoint.GetEncounter(squad);
        yield return 0;
    }
    #endregion
    #region MapController

    /// <summary>
    /// Also drops the selected squad's planned path and refreshes the squad GUI; does nothing when
    /// no squad is selected.
    /// </summary>
    public void DeselectSquad()
    {
        if (SelectedSquad != null)
        {
            SelectedSquad.Deselect();
            SelectedSquad.ResetPath();
            SelectedSquad = null;
            MapGui.SquadSelect();
        }
    }
    /// <summary>
    /// Returns true only when the selection changed: null squads, squads of another player,
    /// immovable squads and the already selected squad return false. The previous squad is
    /// deselected first, so its path is reset.
    /// </summary>
    public bool SelectSquad(Squad squad)
    {
        if (squad == null || squad.Player != _currentPlayer || !squad.Movable)
        {
            return false;
        }
        if (SelectedSquad != squad)
        {
            if (SelectedSquad != null)
            {
                DeselectSquad();
            }
            SelectedSquad = squad;
            SelectedSquad.Select();
            SelectedMapPoint = squad.CurrentPoint;
            MapGui.SquadSelect();
            return true;
        }
        return false;
    }

    /// <summary>
    /// Applies an indicator action to the selected squad, which must be set. Diplomacy shows the
    /// owner's faction, Blockage explains the blocked path, Attack and Move play a sound and start
    /// the move order; other actions do nothing.
    /// </summary>
    public void MakeAction(MapPoint mapPoint, IndicatorGUI.MapAction action)
    {
        var station = mapPoint.GetStation();
        if (action == IndicatorGUI.MapAction.Diplomacy)
        {
            if (station != null)
            {
                MapGui.ShowFaction(station.Owner.Faction);
            }
            SelectedSquad.ResetPath();
        }
        else
        {
            if (action == IndicatorGUI.MapAction.Blockage)
            {
                var blockagePoint = SelectedSquad.GetPathBlockage(mapPoint);
                if (blockagePoint != null)
                {
                    var message = MapCore.StationBlockManager.GetBlockMessage(blockagePoint.SysName, StationBlockData.BlockType.MovementBlock);
                    var interfaceGui = MapCore.InterfaceManager.ShowInterface<DialogWindowNGUI>(false);
                    interfaceGui.Initialize(string.Empty, message, GlobalSettings.Localization.LocalizeString("ui-yes"));
                }
                SelectedSquad.ResetPath();
            }
            else
            {
                if (action == IndicatorGUI.MapAction.Attack || action == IndicatorGUI.MapAction.Move)
                {
                    if (action == IndicatorGUI.MapAction.Attack)
                    {
                        Persistant.Sounds.PlayAbstractUnitSound(SelectedSquad.GetBoss, UnitSounds.Hit);    
                    }
                    else
                    {
                        // Moving onto a station owned by the human plays the Cover sound; any
                        // other move plays the Move sound.
                        if (station != null && station.Owner.IsHuman)
                        {
                            Persistant.Sounds.PlayAbstractUnitSound(SelectedSquad.GetBoss, UnitSounds.Cover);        
                        }
                        else
                        {
                            Persistant.Sounds.PlayAbstractUnitSound(SelectedSquad.GetBoss, UnitSounds.Move);        
                        }                        
                    }
                    
                    StartCoroutine(HandleMoveSquadCommand(SelectedSquad, mapPoint));                                
                    
                }
            }
        }
    }
    /// <summary>
    /// Ignored unless map controls are active, and only Normal points respond.
    /// </summary>
    public void SelectMapPoint(MapPoint point)
    {
        if (!MapControllsIsActive)
        {
            return;
        }
        if (point.PointType == PointType.Normal)
        {
            if (SelectedSquad == null)
            {
                MapCameraControlls.Instance.CancelFocus();
                StartCoroutine(MapCameraControlls.Instance.CentrateOn(point.transform));
            }
            // A second click on the selected point opens the journal when no squad is selected or
            // the squad stands there, and the station's command is Enter.
            if (SelectedMapPoint != null && SelectedMapPoint == point)
            {
                if (SelectedSquad == null || SelectedSquad.CurrentPoint == SelectedMapPoint)
                {
                    var station = point.GetStation();
                    if (station.GetActionCommand() == StationCommands.Enter)
                    {
                        MapGui.OpenJournal(point);
                    }
                }
            }
            SelectedMapPoint = point;
            MapGui.MapPointSelect(point);            
        }
    }

    public void DeselectMapPoint()
    {
        MapGui.StationFrameGui.SetMode(StationFrameGui.ViewMode.NoButtons);
    }

    /// <summary>
    /// Centres the camera and waits for it, then selects the point if it differs from the current
    /// selection; forceCentrate re-centres an already selected point without reselecting it.
    /// </summary>
    public IEnumerator OnlySelectMapPoint(MapPoint point, bool forceCentrate = false)
    {
        if (forceCentrate || point != SelectedMapPoint)
        {
            yield return StartCoroutine(MapCameraControlls.Instance.CentrateOn(point.transform));
            if (point != SelectedMapPoint)
            {
                SelectedMapPoint = point;
                MapGui.MapPointSelect(point);
            }                        
        }
    }

    public Player GetHumanPlayer()
    {
        return Players.FirstOrDefault(x => x.IsHuman);
    }

    public Player GetPlayer(Faction faction)
    {
        return Players.FirstOrDefault(x => x.Faction == faction);
    }

    public MapPoint GetPoint(int index)
    {
        return MapPoints.FirstOrDefault(x => x.Index == index);
    }

    public MapPoint GetPoint(string sysName)
    {
        return MapPoints.FirstOrDefault(x => x.SysName == sysName);
    }

    public void ReColorMap()
    {
        // Border paint commands are collected from stations whose owner is not Neutral, and the
        // painter is called only when there is at least one.
        var commandList = new List<TransitionPaint>();
        foreach (var station in Stations)
        {
            if (station.Owner.Faction != Faction.Neutral)
            {
                commandList.AddRange(station.GetColorBorders());
            }
        }
        if (commandList.Count > 0)
        {
            MapCore.MapTransition.Paint(commandList);
        }
    }
    #endregion

}

using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// A squad of units that belongs to a player and stands on a map point: a station's garrison, a
/// squad that walks the tunnels, or a stationary group. A moving squad follows the path to its
/// destination, a number of links each turn.
/// </summary>
public class Squad
{
    /// <summary>Where the squad is in Map.MoveSquad's run.</summary>
    public enum Stage
    {
        None,
        Movement,
        Battle,
        Encounter,
        Completed,
        Wait,
        Ended
    }

    /// <summary>Links a squad walks in one turn.</summary>
    public const int StepsPerTurn = 1;

    private readonly SquadAILogic _logic;
    private int _stepsLeft;

    public Squad(int index, Player player, SquadType type, MapPoint point)
    {
        Index = index;
        Player = player;
        SquadType = type;
        CurrentPoint = point;
        Units = new List<UnitData>();
        SquadBehaviour = new SquadBehaviourSuggestion.SquadBehaviourDefinition { Behaviour = global::SquadBehaviour.Guard, Target = string.Empty };
        Tag = string.Empty;
        _logic = new SquadAILogic(this);
        _stepsLeft = StepsPerTurn;
    }

    /// <summary>A squad from its save; its points are looked up on the map.</summary>
    public Squad(SquadData data)
        : this(data.Index, MapCore.Map.GetPlayer(data.Faction), data.SquadType, MapCore.Map.GetPoint(data.PointIndex))
    {
        SquadName = data.SquadName;
        SquadStage = data.Stage;
        AiName = data.AiName;
        Tag = data.Tag ?? string.Empty;
        _stepsLeft = data.StepsLeft;
        if (data.Behaviour != null)
        {
            SquadBehaviour = data.Behaviour;
        }
        if (data.Logic != null)
        {
            _logic.Load(data.Logic);
        }
        foreach (var unit in data.Units)
        {
            Units.Add(new UnitData(unit, null, unit.Echelon));
        }
        if (data.PathPoints.Count > 1)
        {
            var points = data.PathPoints.Select(x => MapCore.Map.GetPoint(x)).ToList();
            Path = points.Zip(points.Skip(1), (from, to) => from.GetConnection(to)).ToList();
            Destination = points.Last();
        }
    }

    public int Index { get; private set; }
    public Player Player { get; private set; }
    public SquadName SquadName { get; set; }
    public SquadType SquadType { get; private set; }
    public Stage SquadStage { get; set; }
    /// <summary>The battle AI the squad fights with when a bot leads it.</summary>
    public SquadAiName AiName { get; set; }
    /// <summary>The tag of the spawn or script that made the squad.</summary>
    public string Tag { get; set; }
    public List<UnitData> Units { get; private set; }
    public MapPoint CurrentPoint { get; private set; }
    public MapPoint Destination { get; private set; }
    /// <summary>The links from the point the order was given at to the destination.</summary>
    public List<Connection> Path { get; private set; }
    public SquadBehaviourSuggestion.SquadBehaviourDefinition SquadBehaviour { get; set; }
    public SquadView SquadView { get; set; }

    public bool Alive
    {
        get { return Units.Any(x => x.IsAlive); }
    }

    /// <summary>Squads that walk the map; garrisons and stationary groups stay where they are.</summary>
    public bool Movable
    {
        get { return Alive && SquadType != SquadType.Garissoned && SquadType != SquadType.SquadGroupStationary; }
    }

    /// <summary>The squad can still walk this turn.</summary>
    public bool CanMove
    {
        get { return Movable && _stepsLeft > 0; }
    }

    /// <summary>The squad has an order it has not finished.</summary>
    public bool OnMove
    {
        get { return Destination != null && Destination != CurrentPoint && NextConnection != null; }
    }

    /// <summary>The squad is walking a link right now.</summary>
    public bool IsMoving { get; private set; }

    /// <summary>Garrisons are inside their stations and not seen on the map.</summary>
    public bool IsVisible
    {
        get { return SquadType != SquadType.Garissoned; }
    }

    public bool IsFull
    {
        get { return Units.Count >= Constants.MaxSquadCapacity; }
    }

    public Station CurrentStation
    {
        get { return CurrentPoint == null ? null : CurrentPoint.GetStation(); }
    }

    /// <summary>The unit that speaks for the squad: its most experienced living unit.</summary>
    public UnitData GetBoss
    {
        get { return Units.Where(x => x.IsAlive).OrderByDescending(x => x.XmlData.Exp).FirstOrDefault(); }
    }

    private Connection NextConnection
    {
        get { return Path == null ? null : Path.FirstOrDefault(x => x.Start == CurrentPoint); }
    }

    public string GetLocalizedName()
    {
        return SquadName != SquadName.None
            ? GlobalSettings.CreateSquadNameKey(SquadName)
            : "faction-" + Player.Faction.ToString().ToLower();
    }

    /// <summary>
    /// Adds a unit on an echelon of the squad's half of the field, or on the first echelon with room
    /// when echelon is -1; a unit that comes from another squad leaves it.
    /// </summary>
    public void AddNewUnit(UnitData unit, int echelon, Squad fromSquad = null)
    {
        if (fromSquad != null)
        {
            fromSquad.Units.Remove(unit);
        }
        if (echelon < 0)
        {
            echelon = Enumerable.Range(0, Constants.EchelonCount / 2)
                .FirstOrDefault(e => Units.Count(x => x.XmlData.Echelon == e) < Constants.EchelonSize);
        }
        unit.XmlData.Echelon = echelon;
        Units.Add(unit);
        if (CurrentPoint != null)
        {
            CurrentPoint.RegisterSquad();
        }
    }

    /// <summary>A new turn: the squad may walk again, and a run that ended or waited is over.</summary>
    public void Refresh()
    {
        _stepsLeft = StepsPerTurn;
        if (SquadStage == Stage.Ended || SquadStage == Stage.Wait)
        {
            SquadStage = Stage.None;
        }
        foreach (var unit in Units)
        {
            unit.XmlData.CanMoveThisTurn = true;
        }
        if (SquadView != null && SquadType != SquadType.Garissoned)
        {
            SquadView.CheckMoveAbility();
        }
    }

    /// <summary>
    /// Gives the squad a new destination and finds its path. An order to its own point means a
    /// fight there. False when no path leads there.
    /// </summary>
    public bool SetNewCommand(MapPoint destination)
    {
        if (destination == CurrentPoint)
        {
            Destination = destination;
            Path = new List<Connection>();
            return true;
        }
        var path = MapCore.Map.PathFinder.FindWay(CurrentPoint, destination, this);
        if (path == null || path.Count == 0)
        {
            return false;
        }
        Destination = destination;
        Path = path;
        if (SquadView != null)
        {
            SquadView.VisualizePath();
        }
        return true;
    }

    /// <summary>Takes the drawn path off the map; the order stands.</summary>
    public void ResetPath()
    {
        if (SquadView != null)
        {
            SquadView.ClearMarkers();
        }
    }

    /// <summary>
    /// Walks the path for the steps the turn leaves. The squad stops on a point where it meets
    /// enemies, so the map can resolve the fight there.
    /// </summary>
    public IEnumerator MoveOnPath()
    {
        IsMoving = true;
        while (_stepsLeft > 0 && OnMove)
        {
            var connection = NextConnection;
            var from = CurrentPoint;
            if (SquadView != null)
            {
                yield return SquadView.StartCoroutine(SquadView.Move(from.transform.position, connection.End.transform.position));
            }
            CurrentPoint = connection.End;
            from.UnRegisterSquad();
            CurrentPoint.RegisterSquad();
            if (connection.ConnectionType != ConnectionType.NoMoveEffect)
            {
                _stepsLeft--;
            }
            if (MapCore.Map.BattleManager.ConflictSituation(this, CurrentPoint))
            {
                break;
            }
        }
        IsMoving = false;
        if (SquadView != null)
        {
            SquadView.CheckMoveAbility();
            SquadView.VisualizePath();
        }
    }

    /// <summary>Puts the squad on another point at once, forgetting its order.</summary>
    public void Relocate(MapPoint point)
    {
        var from = CurrentPoint;
        CurrentPoint = point;
        Destination = null;
        Path = null;
        from.UnRegisterSquad();
        point.RegisterSquad();
        if (SquadView != null)
        {
            SquadView.transform.position = point.transform.position;
        }
    }

    /// <summary>The first point on the way to the destination that a block closes, or null.</summary>
    public MapPoint GetPathBlockage(MapPoint destination)
    {
        var path = MapCore.Map.PathFinder.FindWay(CurrentPoint, destination, this, false);
        if (path == null)
        {
            return null;
        }
        var blocked = path.FirstOrDefault(x => MapCore.StationBlockManager.IsBlocked(x.End.SysName, StationBlockData.BlockType.MovementBlock));
        return blocked == null ? null : blocked.End;
    }

    public MapPoint FindTarget()
    {
        return _logic.GetTarget();
    }

    /// <summary>
    /// Entering a station: a station of a faction at war with the squad's player, left without
    /// defenders, is taken.
    /// </summary>
    public void MakeStationEnterAction()
    {
        var station = CurrentStation;
        if (station == null || station.Owner == Player)
        {
            return;
        }
        if (Player.GetRelation(station.Owner.Faction) == FactionRelation.War
            && !MapCore.Map.SquadManager.GetHostileSquads(this, CurrentPoint).Any())
        {
            station.ChangeOwner(Player);
        }
    }

    /// <summary>The squad can leave a fight with enemy: it can walk to a point the enemy did not come from.</summary>
    public bool CanRetreat(Squad enemy)
    {
        return Movable && CurrentPoint.GetNormalPassableConnections()
            .Any(x => x != enemy.CurrentPoint && !MapCore.Map.BattleManager.ConflictSituation(this, x));
    }

    /// <summary>The salaries of the squad's units, for the turn's log.</summary>
    public int UpKeep()
    {
        return Alive ? Units.Sum(x => x.UnitOriginalData.Salary) : 0;
    }

    public void Select()
    {
        if (SquadView != null)
        {
            SquadView.ShowSelection();
            SquadView.VisualizePath();
        }
    }

    public void Deselect()
    {
        if (SquadView != null)
        {
            SquadView.HideSelection();
        }
    }

    public SquadData GenerateData()
    {
        return new SquadData
        {
            Index = Index,
            Faction = Player.Faction,
            SquadName = SquadName,
            SquadType = SquadType,
            Stage = SquadStage,
            AiName = AiName,
            Tag = Tag,
            PointIndex = CurrentPoint.Index,
            PathPoints = OnMove ? new[] { Path[0].Start }.Concat(Path.Select(x => x.End)).Select(x => x.Index).ToList() : new List<int>(),
            StepsLeft = _stepsLeft,
            Behaviour = SquadBehaviour,
            Logic = _logic.Save(),
            Units = Units.Select(x => x.XmlData).ToList()
        };
    }
}

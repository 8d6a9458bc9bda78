using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Makes the map's squads (from saves, presets or anew), with their views, and answers who stands
/// where and who is hostile to whom.
/// </summary>
public class SquadManager
{
    private readonly Map _map;

    public SquadManager(Map map)
    {
        _map = map;
    }

    public Squad CreateSquadFromData(SquadData data)
    {
        return Add(new Squad(data));
    }

    /// <summary>A bot's squad of the preset's units, with a behaviour, on a point.</summary>
    public Squad CreateSquadFromPreset(SquadPreset preset, Faction faction, SquadBehaviourSuggestion.SquadBehaviourDefinition behaviour, MapPoint point)
    {
        var player = _map.GetPlayer(faction);
        if (player == null)
        {
            return null;
        }
        var squad = new Squad(MapCore.IndexGenerator.GenerateIndex(), player, SquadType.Assault, point)
        {
            SquadBehaviour = behaviour,
            AiName = preset.SquadAiName,
            Tag = preset.SysName
        };
        foreach (var pair in preset.Units)
        {
            var unit = new UnitData(new UnitXMLData(GameCore.DataBase.Units[pair.UnitName], 1, true, null), null, pair.Echelon);
            unit.XmlData.Exp = pair.Exp;
            squad.Units.Add(unit);
        }
        Add(squad);
        squad.SquadStage = Squad.Stage.None;
        return squad;
    }

    /// <summary>An empty squad of the player on the point; the human's moving squads get a free name.</summary>
    public Squad GenerateNewSquad(Player player, MapPoint point, SquadType type)
    {
        var squad = new Squad(MapCore.IndexGenerator.GenerateIndex(), player, type, point);
        if (player.IsHuman && type != SquadType.Garissoned)
        {
            squad.SquadName = GetUnusedNames().FirstOrDefault();
        }
        return Add(squad);
    }

    /// <summary>The squad names the human player has not given to a living squad.</summary>
    public List<SquadName> GetUnusedNames()
    {
        var used = GetSquads(_map.HumanPlayer).Where(x => x.Alive).Select(x => x.SquadName).ToList();
        return System.Enum.GetValues(typeof(SquadName)).Cast<SquadName>()
            .Where(x => x != SquadName.None && !used.Contains(x)).Distinct().ToList();
    }

    /// <summary>After a load: each point shows the squads on it.</summary>
    public void AfterLoadStuff()
    {
        foreach (var point in _map.Squads.Select(x => x.CurrentPoint).Distinct())
        {
            point.RegisterSquad();
        }
    }

    public List<Squad> GetSquads(Player player)
    {
        return _map.Squads.Where(x => x.Player == player).ToList();
    }

    public List<Squad> GetPlayerSquadsAtPoint(Player player, MapPoint point, SquadType type)
    {
        return _map.Squads.Where(x => x.Player == player && x.CurrentPoint == point && x.SquadType == type).ToList();
    }

    /// <summary>The living squads on the point whose players are at war with the squad's player;
    /// a fallen squad has no enemies left.</summary>
    public List<Squad> GetHostileSquads(Squad squad, MapPoint point)
    {
        if (!squad.Alive)
        {
            return new List<Squad>();
        }
        return _map.Squads.Where(x => x.CurrentPoint == point && x.Alive && x.Player != squad.Player
            && squad.Player.GetRelation(x.Player.Faction) == FactionRelation.War).ToList();
    }

    /// <summary>
    /// When two players go to war, the squads of each that stand on the other's stations leave for
    /// the nearest point that is not the enemy's.
    /// </summary>
    public void DepartSquads(Player opponent, Player self)
    {
        if (opponent == null)
        {
            return;
        }
        foreach (var squad in _map.Squads.Where(x => x.Movable).ToList())
        {
            var enemy = squad.Player == self ? opponent : squad.Player == opponent ? self : null;
            var station = squad.CurrentStation;
            if (enemy == null || station == null || station.Owner != enemy)
            {
                continue;
            }
            var refuge = squad.CurrentPoint.GetNormalPassableConnections()
                .FirstOrDefault(x => x.GetStation() == null || x.GetStation().Owner != enemy);
            if (refuge != null)
            {
                squad.Relocate(refuge);
            }
        }
    }

    /// <summary>Removes the squads that died, with their views; garrisons stay with their stations.</summary>
    public void SquadCleanUp()
    {
        foreach (var squad in _map.Squads.Where(x => !x.Alive && x.SquadType != SquadType.Garissoned).ToList())
        {
            _map.Squads.Remove(squad);
            if (squad.SquadView != null)
            {
                squad.SquadView.DestroySquard();
                squad.SquadView = null;
            }
            squad.CurrentPoint.UnRegisterSquad();
            if (_map.SelectedSquad == squad)
            {
                _map.DeselectSquad();
            }
        }
    }

    private Squad Add(Squad squad)
    {
        _map.Squads.Add(squad);
        if (squad.SquadType != SquadType.Garissoned)
        {
            var view = Pool.Pull(MapCore.SquadViewTemplate, _map.transform).GetComponent<SquadView>();
            squad.SquadView = view;
            view.Initialize(squad);
        }
        squad.CurrentPoint.RegisterSquad();
        return squad;
    }
}

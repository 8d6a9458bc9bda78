/*
 * Scripted conditions that parse positional arguments on the first Check and then test map state
 * each time. Most subclasses resolve a station suggestion to stations through GlobalCP, keep those
 * passing a per-station test (faction ownership, faction presence, a unit, a building), then
 * combine. With the suggestion's Any flag one matching station suffices; otherwise every picked
 * station must match. Other conditions compare the human player's faction, a quest state,
 * factions' starvation, or spawns filtered by place, faction and behaviour. PushSource must come
 * before the first Check to be parsed.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public abstract class GlobalCondition
{
	private string _source = string.Empty;

	/// <summary>
	/// Set only after Init returns, so a throwing Init is retried on the next Check.
	/// </summary>
	private bool _initialized = false;

	protected abstract void Init(string source);
	protected abstract bool InternalCheck(LocalDataContext context);

	public bool Check(LocalDataContext context)
	{
		if(!_initialized)
		{
			Init(_source);
			_initialized = true;
		}
		return InternalCheck(context);
	}

	public void PushSource(string source)
	{
		_source = source;
	}
}

public class IsPlayerCondition : GlobalCondition
{
	private Faction _faction;

	protected override void Init(string source)
	{
		var arguments = source.Split(GlobalParser.SeparatorArguments, System.StringSplitOptions.RemoveEmptyEntries);
		_faction = GlobalParser.ParseEnumFaction(arguments[0]);
	}

	protected override bool InternalCheck(LocalDataContext context)
	{
		var player = MapCore.Map.GetHumanPlayer();
		// Without a human player on the map the condition is false rather than comparing factions.
		if(player == null)
		{
			return false;
		}
		return player.Faction == _faction;
	}
}

public class SquadPersistanceCondition : GlobalCondition
{
	private StationSuggestion _station;
	private FactionSuggestion _faction;
	private SquadSuggestion _squad;

	protected override void Init(string source)
	{
		var arguments = source.Split(GlobalParser.SeparatorArguments, System.StringSplitOptions.RemoveEmptyEntries);
		_station = GlobalParser.ParseSuggestionStation(arguments[0]);
		_faction = GlobalParser.ParseSuggestionFaction(arguments[1]);
		_squad = GlobalParser.ParseSuggestionSquad(arguments[2]);
	}

	protected override bool InternalCheck(LocalDataContext context)
	{
		var stations = GlobalCP.PickStations(_station);
		if (stations.Count < 1)
		{
			return false;
		}

		// persistance is taken from all picked stations, before the squad filter below narrows
		// stations.
		var persistance = stations.Where(x => GlobalCP.CheckStationByFactionPersistance(x, _faction)).ToList();

		if (persistance.Count < 1)
		{
			return false;
		}

		// The squad filter runs only when squad names were given. With Any, a station stays if at
		// least one squad there is among the tagged squads. Otherwise every squad there must be
		// tagged, so a station with no squads passes because All over an empty set is true.
		if (_squad.Names != null && _squad.Names.Count > 0)
		{
			var squads = GlobalCP.PickSquadByTag(_squad.Names);

			if (_squad.Any)
			{
				stations = stations.Where(x => x.Position.Squads.Any(y => squads.Any(z => z == y))).ToList();
			}
			else
			{
				stations = stations.Where(x => x.Position.Squads.All(y => squads.Any(z => z == y))).ToList();
			}

			if (stations.Count < 1)
			{
				return false;
			}
		}

		// With Any, one match is enough, among the stations the squad filter left. Without Any,
		// every picked station must match.
		if (_station.Any)
		{
			if (_station.Names.Count > 0)
			{
				return stations.Any(station => persistance.Any(x => x == station));
			}
			else
			{
				return stations.Any(station => persistance.Any(x => x == station));
			}
		}
		else
		{
			// Example: stations A and B picked, only A in persistance: this returns false.
			return stations.All(station => persistance.Any(x => x == station));
		}
	}
}

public class UnitPersistanceCondition : GlobalCondition
{
	private UnitSuggestion _unit;
	private StationSuggestion _station;
	private FactionSuggestion _faction;

	protected override void Init(string source)
	{
		var arguments = source.Split(GlobalParser.SeparatorArguments, System.StringSplitOptions.RemoveEmptyEntries);
		_unit = GlobalParser.ParseSuggestionUnit(arguments[0]);
		_station = GlobalParser.ParseSuggestionStation(arguments[1]);
		_faction = GlobalParser.ParseSuggestionFaction(arguments[2]);
	}

	protected override bool InternalCheck(LocalDataContext context)
	{
		var stations = GlobalCP.PickStations(_station);
		if (stations.Count < 1)
		{
			return false;
		}

		var persistance = stations.Where(x => GlobalCP.CheckStationByUnitOfFaction(x, _faction, _unit)).ToList();

		if (persistance.Count < 1)
		{
			return false;
		}

		// With Any and no station names, persistance is already known to be non-empty, so the
		// result is true. With names, one picked station in persistance suffices.
		if (_station.Any)
		{
			if (_station.Names.Count > 0)
			{
				return stations.Any(station => persistance.Any(x => x == station));
			}
			else
			{
				return true;
			}
		}
		else
		{
			// Each picked station must pass the unit check; A passing and B failing gives false.
			return stations.All(station => persistance.Any(x => x == station));
		}
	}
}

public class OwnStationCondition : GlobalCondition
{
	private StationSuggestion _station;
	private FactionSuggestion _faction;

	protected override void Init(string source)
	{
		var arguments = source.Split(GlobalParser.SeparatorArguments, System.StringSplitOptions.RemoveEmptyEntries);
		_station = GlobalParser.ParseSuggestionStation(arguments[0]);
		_faction = GlobalParser.ParseSuggestionFaction(arguments[1]);
	}

	protected override bool InternalCheck(LocalDataContext context)
	{
		var stations = GlobalCP.PickStations(_station);
		if (stations.Count < 1)
		{
			return false;
		}

		// Per-station ownership test; the Any/All combination below matches
		// UnitPersistanceCondition.
		var stationByFaction = stations.Where(x => GlobalCP.CheckStationByFaction(x, _faction)).ToList();

		if (stationByFaction.Count < 1)
		{
			return false;
		}

		if (_station.Any)
		{
			if (_station.Names.Count > 0)
			{
				return stations.Any(station => stationByFaction.Any(x => x == station));
			}
			else
			{
				// Reaching here means at least one station passed, which is all Any needs without
				// names.
				return true;
			}
		}
		else
		{
			return stations.All(station => stationByFaction.Any(x => x == station));
		}
	}
}

public class QuestCondition : GlobalCondition
{
	private QuestState _state;
	private string _quest = string.Empty;

	protected override void Init(string source)
	{
		var arguments = source.Split(GlobalParser.SeparatorArguments, System.StringSplitOptions.RemoveEmptyEntries);
		// First argument is the quest name as written; the second is parsed into the state to
		// compare.
		_quest = arguments[0];
		_state = GlobalParser.ParseEnumQuestState(arguments[1]);
	}

	protected override bool InternalCheck(LocalDataContext context)
	{
		return MapCore.QuestManager.CheckQuestState(_quest, _state);
	}
}

public class BuildingCondition : GlobalCondition
{
	private StationSuggestion _station;
	private FactionSuggestion _faction;
	private string _building = string.Empty;

	protected override void Init(string source)
	{
		var arguments = source.Split(GlobalParser.SeparatorArguments, System.StringSplitOptions.RemoveEmptyEntries);
		_station = GlobalParser.ParseSuggestionStation(arguments[0]);
		_faction = GlobalParser.ParseSuggestionFaction(arguments[1]);
		_building = arguments[2];
	}

	protected override bool InternalCheck(LocalDataContext context)
	{
		var stations = GlobalCP.PickStations(_station);
		if (stations.Count < 1)
		{
			return false;
		}

		// A station counts when CheckStationByBuilding accepts it for the faction and building
		// key.
		var stationByBuilding = stations.Where(x => GlobalCP.CheckStationByBuilding(x, _faction, _building)).ToList();

		if (stationByBuilding.Count < 1)
		{
			return false;
		}

		if (_station.Any)
		{
			// Null and empty Names both take the true branch.
			if (_station.Names != null && _station.Names.Count > 0)
			{
				return stations.Any(station => stationByBuilding.Any(x => x == station));
			}
			else
			{
				return true;
			}
		}
		else
		{
			return stations.All(station => stationByBuilding.Any(x => x == station));
		}
	}
}

public class HungerCondition : GlobalCondition
{
	private FactionSuggestion _faction;

	protected override void Init(string source)
	{
		var arguments = source.Split(GlobalParser.SeparatorArguments, System.StringSplitOptions.RemoveEmptyEntries);
		_faction = GlobalParser.ParseSuggestionFaction(arguments[0]);
	}

	protected override bool InternalCheck(LocalDataContext context)
	{
		var factions = GlobalCP.PickFactions(_faction);
		// With Any, one starving player among the resolved factions is enough; otherwise all must
		// starve. An empty faction list gives false with Any and true without, as LINQ Any and All
		// do on empty input.
		if (_faction.Any)
		{
			return factions.Select(faction => MapCore.Map.GetPlayer(faction)).Any(player => player.IsStarving);
		}
		else
		{
			return factions.Select(faction => MapCore.Map.GetPlayer(faction)).All(player => player.IsStarving);
		}
	}
}
public class SpawnCondition : GlobalCondition
{
	private SpawnSuggestion _spawn;
	private List<MapPoint> _mapPoints;
	private FactionSuggestion _faction;
	private SquadBehaviourSuggestion _behaviour;
	protected override void Init(string source)
	{
		var arguments = source.Split(GlobalParser.SeparatorArguments, System.StringSplitOptions.RemoveEmptyEntries);
		_spawn = GlobalParser.ParseSuggestionSpawn(arguments[0]);
		_mapPoints = GlobalParser.ParseMapPoints(arguments[1]);
		_faction = GlobalParser.ParseSuggestionFaction(arguments[2]);
		_behaviour = GlobalParser.ParseSuggestionSquadBehaviour(arguments[3]);
	}

	protected override bool InternalCheck(LocalDataContext context)
	{
		var spawns = GlobalCP.PickSpawn(_spawn);
		// An empty map point list means no place filter; otherwise only spawns at a listed point
		// remain.
		if(_mapPoints.Count > 0)
		{
			spawns = spawns.Where(x => _mapPoints.Any(y => y == x.Place)).ToList();
		}
		if (spawns.Count < 1)
		{
			return false;
		}

		// With Any, at least one listed faction must still have a spawn, and a null or empty list
		// skips the test. Without Any, each listed faction needs a spawn.
		spawns = spawns.Where(x => GlobalCP.CheckSpawnByFaction(x, _faction)).ToList();

		if (_faction.Any)
		{
			if(_faction.Factions != null && _faction.Factions.Count > 0)
			{
				if (!_faction.Factions.Any(x => spawns.Any(y => y.Faction == x)))
				{
					return false;
				}
			}
		}
		else
		{
			if (! _faction.Factions.All(x => spawns.Any(y => y.Faction == x)))
			{
				return false;
			}
		}
		// Behaviours are tested the same way on the spawns the faction filter left, comparing each
		// Behaviour field.
		spawns = spawns.Where(x => GlobalCP.CheckSpawnByBehaviour(x, _behaviour)).ToList();

		if (_behaviour.Any)
		{
			if(_behaviour.Behaviours != null && _behaviour.Behaviours.Count > 0)
			{
				if (!_behaviour.Behaviours.Any(x => spawns.Any(y => y.Behaviour.Behaviour == x.Behaviour)))
				{
					return false;
				}
			}

		}
		else
		{
			if (!_behaviour.Behaviours.All(x => spawns.Any(y => y.Behaviour.Behaviour == x.Behaviour)))
			{
				return false;
			}
		}

		// Because Any with an empty list skips its test, the result can be true even when the
		// faction and behaviour filters left no spawn.
		return true;
	}
}

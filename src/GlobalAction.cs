/*
 * Scripted map actions that parse a positional argument string once and then act on the map each
 * time they run. Each subclass's Init splits its source on GlobalParser.SeparatorArguments and
 * turns the parts into suggestion objects or raw keys. InternalExecute then resolves those through
 * GlobalCP to concrete stations, squad presets and behaviours. It then calls MapCore or GameCore
 * services to spawn squads, construct buildings, block or unblock stations, toggle signs, show end
 * screens or news, or start side quests. Parsed values stay on the instance, so a reused action
 * keeps its first parse.
 */
using UnityEngine;
using System.Linq;

/// <summary>
/// Base for scripted actions. PushSource only stores the string, and it is parsed on the first
/// Execute, when the map exists. PushSource must therefore come before that Execute, and a later
/// push is never parsed.
/// </summary>
public abstract class GlobalAction
{
	private string _source = string.Empty;

	/// <summary>
	/// Set only after Init returns, so if Init throws, the next Execute parses again.
	/// </summary>
	private bool _initialized = false;

	protected abstract void Init(string source);
	protected abstract void InternalExecute(LocalDataContext context);

	public void Execute(LocalDataContext context)
	{
		if (!_initialized)
		{
			Init(_source);
			_initialized = true;
		}
		InternalExecute(context);
	}

	public void PushSource(string source)
	{
		_source = source;
	}
}

public class AddSquadOfFactionAction : GlobalAction
{
	private SquadSuggestion _squad;
	private FactionSuggestion _faction;
	private SquadBehaviourSuggestion _behaviour;
	private StationSuggestion _station;

	protected override void InternalExecute(LocalDataContext context)
	{
		// Only the first listed faction is used: it owns the new squads and is the faction
		// stations are matched against. With no faction parsed, nothing spawns.
		if (_faction == null || _faction.Factions.Count < 1)
		{
			return;
		}

		var stations = GlobalCP.PickStations(_station);
		if (stations.Count < 1)
		{
			return;
		}

		var squadPresets = GlobalCP.PickSquadPresets(_squad);
		// Only the first behaviour the suggestion resolves to is given to every squad created.
		var behaviour = GlobalCP.PickBehaviour(_behaviour).FirstOrDefault();
		if (behaviour == null)
		{
			return;
		}

		// Each eligible station gets one squad per preset, so 2 stations and 3 presets give up to
		// 6 squads. A null station or preset returns from the whole action, so stations not yet
		// visited get nothing.
		foreach (var station in stations)
		{
			foreach (var squadPreset in squadPresets)
			{
				var preset = GameCore.DataBase.Squads[squadPreset];
				if(station == null || preset == null){ return;}

				// Stations owned by another faction are skipped; unowned ones (Faction.None)
				// qualify.
				if ((station.Owner.Faction != Faction.None) && (station.Owner.Faction != _faction.Factions[0]))
				{
					continue;
				}

				// A visible squad of another faction at the station's position also skips it;
				// hidden squads do not.
				if (station.Position.Squads.Any(x => x.IsVisible && x.Player.Faction != _faction.Factions[0]))
				{
					continue;
				}

				MapCore.Map.SquadManager.CreateSquadFromPreset(preset, _faction.Factions[0], behaviour, station.Position);
			}
		}
	}

	protected override void Init(string source)
	{
		var arguments = source.Split(GlobalParser.SeparatorArguments, System.StringSplitOptions.RemoveEmptyEntries);
		_squad = GlobalParser.ParseSuggestionSquad(arguments[0]);
		_station = GlobalParser.ParseSuggestionStation(arguments[1]);
		_faction = GlobalParser.ParseSuggestionFaction(arguments[2]);
		_behaviour = GlobalParser.ParseSuggestionSquadBehaviour(arguments[3]);
	}
}

public class AddSquadAction : GlobalAction
{
	private SquadSuggestion _squad;
	private FactionSuggestion _faction;
	private SquadBehaviourSuggestion _behaviour;
	private StationSuggestion _station;

	protected override void InternalExecute(LocalDataContext context)
	{
		var stations = GlobalCP.PickStations(_station);
		if (stations.Count < 1)
		{
			return;
		}

		// Here the faction only filters stations, and each squad takes its station's owner
		// faction. An empty filtered list is not rejected, so the loops simply create nothing.
		stations = stations.Where(x => GlobalCP.CheckStationByFaction(x, _faction)).ToList();

		var squadPresets = GlobalCP.PickSquadPresets(_squad);
		var behaviour = GlobalCP.PickBehaviour(_behaviour).FirstOrDefault();
		if (behaviour == null)
		{
			return;
		}

		foreach (var station in stations)
		{
			foreach (var squadPreset in squadPresets)
			{
				var preset = GameCore.DataBase.Squads[squadPreset];
				if (station == null || preset == null)
				{
					return;
				}

				MapCore.Map.SquadManager.CreateSquadFromPreset(preset, station.Owner.Faction, behaviour, station.Position);
			}
		}
	}

	protected override void Init(string source)
	{
		var arguments = source.Split(GlobalParser.SeparatorArguments, System.StringSplitOptions.RemoveEmptyEntries);
		_squad = GlobalParser.ParseSuggestionSquad(arguments[0]);
		_station = GlobalParser.ParseSuggestionStation(arguments[1]);
		_faction = GlobalParser.ParseSuggestionFaction(arguments[2]);
		_behaviour = GlobalParser.ParseSuggestionSquadBehaviour(arguments[3]);
	}
}

public class AddBuildingAction : GlobalAction
{
	private StationSuggestion _station;
	/// <summary>
	/// Raw key into GameCore.DataBase.Buildings, looked up on every Execute.
	/// </summary>
	private string _building;

	protected override void InternalExecute(LocalDataContext context)
	{
		var stations = GlobalCP.PickStations(_station);
		if (stations.Count < 1)
		{
			return;
		}

		var building = GameCore.DataBase.Buildings[_building];

		foreach (var station in stations)
		{
			// Stations without a free slot are passed over, and the others still get the building.
			if (station.FreeSlotCount > 0)
			{
				station.ConstructBuilding(building, false, true);
			}
		}
	}

	protected override void Init(string source)
	{
		var arguments = source.Split(GlobalParser.SeparatorArguments, System.StringSplitOptions.RemoveEmptyEntries);
		_station = GlobalParser.ParseSuggestionStation(arguments[0]);
		_building = arguments[1];
	}
}

public class BlockStation : GlobalAction
{
	private StationSuggestion _station;
	private string _messageLocalKey;
	private StationBlockData.BlockType _blockType;

	protected override void InternalExecute(LocalDataContext context)
	{
		var stations = GlobalCP.PickStations(_station);
		if (stations.Count < 1)
		{
			return;
		}

		foreach (var station in stations)
		{
			// Blocking is keyed by the system name of the station's position, with the same
			// message key and block type for all.
			MapCore.StationBlockManager.BlockStation(station.Position.SysName, _messageLocalKey, _blockType);
		}
	}


	protected override void Init(string source)
	{
		var arguments = source.Split(GlobalParser.SeparatorArguments, System.StringSplitOptions.RemoveEmptyEntries);
		_station = GlobalParser.ParseSuggestionStation(arguments[0]);
		_messageLocalKey = arguments[1];
		_blockType = GlobalParser.ParseEnumBlockType(arguments[2]);
	}
}

public class UnBlockStation : GlobalAction
{
	private StationSuggestion _station;
	private StationBlockData.BlockType _blockType;

	protected override void InternalExecute(LocalDataContext context)
	{
		var stations = GlobalCP.PickStations(_station);
		if (stations.Count < 1)
		{
			return;
		}

		foreach (var station in stations)
		{
			// Takes no message key, only the position's system name and the block type.
			MapCore.StationBlockManager.UnBlockStation(station.Position.SysName, _blockType);
		}
	}

	protected override void Init(string source)
	{
		var arguments = source.Split(GlobalParser.SeparatorArguments, System.StringSplitOptions.RemoveEmptyEntries);
		_station = GlobalParser.ParseSuggestionStation(arguments[0]);
		_blockType = GlobalParser.ParseEnumBlockType(arguments[1]);
	}
}


public class CloseSign : GlobalAction
{
	protected override void InternalExecute(LocalDataContext context)
	{
	}

	/// <summary>
	/// The work is in Init, and InternalExecute is empty. The sign flag therefore changes only on
	/// this instance's first Execute. The whole source is passed to PickStation without splitting.
	/// </summary>
	protected override void Init(string source)
	{
		var station = GlobalCP.PickStation(source);
		station.View._signActivate = false;
	}
}

public class AddSign : GlobalAction
{
	protected override void InternalExecute(LocalDataContext context)
	{
	}
	/// <summary>
	/// Same as CloseSign but sets the flag to true, again only on first Execute.
	/// </summary>
	protected override void Init(string source)
	{
		var station = GlobalCP.PickStation(source);
		station.View._signActivate = true;
	}
}

public class PlayerWin : GlobalAction
{
	protected override void InternalExecute(LocalDataContext context)
	{
		// CampaignIndex 1 takes the tutorial path: the tutorial is marked complete and the
		// tutorial win screen is shown. Any other index shows WinScreen. Analytics are sent only
		// when a GoogleAnalyticsV4 instance exists.
		if (MenuLoader.CampaignIndex == 1)
		{
            GlobalTutorial.CompleteTutorial();

            MapCore.InterfaceManager.ShowInterface<TutorialWinScreen>(false);
            if (GoogleAnalyticsV4.instance)
            {
                GoogleAnalyticsV4.instance.LogEvent("User with id: " + GoogleAnalytics.id, "Successfully end tutorial!", "tmp", 0L);
            }
        }
		else
        {
            MapCore.InterfaceManager.ShowInterface<WinScreen>(false);
            if (GoogleAnalyticsV4.instance)
            {
                // The reported turn is read from the quest manager's data context under "turn".
                GoogleAnalyticsV4.instance.LogEvent("User with id: " + GoogleAnalytics.id, "Successfully Win the game!", "And his global turn is: " + MapCore.QuestManager.DataContext.GetValue("turn"), 0L);
            }
        }
	}

	protected override void Init(string source)
	{
	}
}

public class PlayerLose : GlobalAction
{
	protected override void InternalExecute(LocalDataContext context)
	{
		MapCore.InterfaceManager.ShowInterface<LooseScreen>(false);
	}

	protected override void Init(string source)
	{
	}
}

public class ShowNews : GlobalAction
{
	private string _name;

	protected override void InternalExecute(LocalDataContext context)
	{
		MapCore.NewsManger.Show(_name);
	}

	protected override void Init(string source)
	{
		// The whole source is the news name, unsplit, so any separators stay in it.
		_name = source;
	}
}

public class StartSideQuest : GlobalAction
{
	private string _name;

	protected override void InternalExecute(LocalDataContext context)
	{
		MapCore.QuestManager.TriggerSideQuest(_name);
	}

	protected override void Init(string source)
	{
		// The unsplit source is the side quest name.
		_name = source;
	}
}

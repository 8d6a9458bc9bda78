using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The separators of the game's text tables and the parsers of their cells. A row's columns are
/// split by SeparatorColumns; a cell's list items by SeparatorList; an item's arguments by
/// SeparatorArguments; a value's parameter follows SeparatorParameter; a kind and its concrete
/// value are joined by SeparatorConcrete; a cell's groups (triggers, effect groups) are split by
/// SeparatorTrigger.
///
/// A suggestion (which stations, factions, squads, units, spawns or behaviours an action or a
/// condition means) is one argument: "any", a list of names ("a|b"), "tag@T", "random@N@a|b"
/// (N of the names at random), and for stations "closest@A@B" (the station of faction A closest
/// to faction B); factions also take "playable" and "human"; behaviours are "kind[@target]".
///
/// Scripts name their kind by a keyword, the class name in lower case without its suffix
/// ("ownstation", "addsquadoffaction", "shownews", "bullets", "killunit"), and give its
/// arguments after SeparatorConcrete, split by SeparatorArguments:
///   condition = kind ":" arguments            e.g. "ownstation:bridge,human"
///   value     = kind ":" arguments            e.g. "bullets:hanse"
///   actions   = "none" | action {"+" action}, action = kind [":" arguments]
///               e.g. "shownews:news_bridge+startsidequest:c1_tunnel"
///   triggers  = "none" | trigger {"&amp;" trigger}, trigger = kind [":" arguments] "=" actions
///               e.g. "turn=shownews:news_raid&amp;killunit:ratking,any=playerwin"
///   map points = "any" | names                e.g. "ruins|tunnel"
/// "none" (or an empty cell) is no condition (null) and no actions or triggers (an empty list).
/// Parsing only creates the objects and pushes their sources; each reads its arguments on its
/// first use, when the map exists.
/// </summary>
public static class GlobalParser
{
    public static readonly char[] SeparatorColumns = { ';' };
    public static readonly char[] SeparatorList = { '|' };
    public static readonly char[] SeparatorArguments = { ',' };
    public static readonly char[] SeparatorParameter = { '@' };
    public static readonly char[] SeparatorConcrete = { ':' };
    public static readonly char[] SeparatorTrigger = { '&' };
    /// <summary>Splits a cell's actions.</summary>
    public static readonly char[] SeparatorActions = { '+' };
    /// <summary>Parts a trigger from the actions it runs.</summary>
    public static readonly char[] SeparatorTriggerActions = { '=' };

    private static readonly Dictionary<string, Func<GlobalCondition>> Conditions = new Dictionary<string, Func<GlobalCondition>>(StringComparer.OrdinalIgnoreCase)
    {
        { "isplayer", () => new IsPlayerCondition() },
        { "squadpersistance", () => new SquadPersistanceCondition() },
        { "unitpersistance", () => new UnitPersistanceCondition() },
        { "ownstation", () => new OwnStationCondition() },
        { "quest", () => new QuestCondition() },
        { "building", () => new BuildingCondition() },
        { "hunger", () => new HungerCondition() },
        { "spawn", () => new SpawnCondition() }
    };

    private static readonly Dictionary<string, Func<GlobalValue>> Values = new Dictionary<string, Func<GlobalValue>>(StringComparer.OrdinalIgnoreCase)
    {
        { "reputation", () => new ReputationValue() },
        { "bullets", () => new BulletsValue() },
        { "food", () => new FoodValue() },
        { "bulletsincome", () => new BulletsIncomeValue() },
        { "foodincome", () => new FoodIncomeValue() },
        { "stationscount", () => new StationsCountValue() },
        { "squadscount", () => new SquadsCountValue() }
    };

    private static readonly Dictionary<string, Func<GlobalAction>> Actions = new Dictionary<string, Func<GlobalAction>>(StringComparer.OrdinalIgnoreCase)
    {
        { "addsquadoffaction", () => new AddSquadOfFactionAction() },
        { "addsquad", () => new AddSquadAction() },
        { "addbuilding", () => new AddBuildingAction() },
        { "blockstation", () => new BlockStation() },
        { "unblockstation", () => new UnBlockStation() },
        { "closesign", () => new CloseSign() },
        { "addsign", () => new AddSign() },
        { "playerwin", () => new PlayerWin() },
        { "playerlose", () => new PlayerLose() },
        { "shownews", () => new ShowNews() },
        { "startsidequest", () => new StartSideQuest() }
    };

    private static readonly Dictionary<string, Func<GlobalTrigger>> Triggers = new Dictionary<string, Func<GlobalTrigger>>(StringComparer.OrdinalIgnoreCase)
    {
        { "turn", () => new TurnTrigger() },
        { "killunit", () => new KillUnitTrigger() },
        { "capturestation", () => new CaptureStationTrigger() }
    };

    /// <summary>A condition "kind:arguments"; "none" gives null.</summary>
    public static GlobalCondition ParseCondition(string source)
    {
        if (IsNone(source))
        {
            return null;
        }
        string arguments;
        var condition = Create(source, Conditions, out arguments);
        condition.PushSource(arguments);
        return condition;
    }

    /// <summary>A value "kind:arguments".</summary>
    public static GlobalValue ParseValue(string source)
    {
        string arguments;
        var value = Create(source, Values, out arguments);
        value.PushSource(arguments);
        return value;
    }

    /// <summary>Actions "kind[:arguments]" split by SeparatorActions; "none" gives an empty list.</summary>
    public static List<GlobalAction> ParseGlobalActions(string source)
    {
        var actions = new List<GlobalAction>();
        if (IsNone(source))
        {
            return actions;
        }
        foreach (var item in source.Split(SeparatorActions, StringSplitOptions.RemoveEmptyEntries))
        {
            string arguments;
            var action = Create(item, Actions, out arguments);
            action.PushSource(arguments);
            actions.Add(action);
        }
        return actions;
    }

    /// <summary>
    /// Triggers "kind[:arguments]=actions" split by SeparatorTrigger; "none" gives an empty list.
    /// A trigger without actions runs none.
    /// </summary>
    public static List<GlobalTrigger> ParseTriggers(string source)
    {
        var triggers = new List<GlobalTrigger>();
        if (IsNone(source))
        {
            return triggers;
        }
        foreach (var item in source.Split(SeparatorTrigger, StringSplitOptions.RemoveEmptyEntries))
        {
            var parts = item.Split(SeparatorTriggerActions, 2);
            string arguments;
            var trigger = Create(parts[0], Triggers, out arguments);
            trigger.PushSource(arguments, parts.Length > 1 ? parts[1] : "none");
            triggers.Add(trigger);
        }
        return triggers;
    }

    /// <summary>
    /// The map points of the names, or every point for "any". It reads the map, so only a
    /// condition's Init calls it.
    /// </summary>
    public static List<MapPoint> ParseMapPoints(string source)
    {
        if (source.Trim() == "any")
        {
            return new List<MapPoint>(MapCore.Map.MapPoints);
        }
        return Names(source).Select(x => MapCore.Map.GetPoint(x)).ToList();
    }

    /// <summary>A faction by name, ignoring case; an unknown name throws.</summary>
    public static Faction ParseEnumFaction(string source)
    {
        return ParseEnum<Faction>(source);
    }

    public static QuestState ParseEnumQuestState(string source)
    {
        return ParseEnum<QuestState>(source);
    }

    public static StationBlockData.BlockType ParseEnumBlockType(string source)
    {
        return ParseEnum<StationBlockData.BlockType>(source);
    }

    public static StationSuggestion ParseSuggestionStation(string source)
    {
        var parts = source.Split(SeparatorParameter);
        if (parts[0] == "closest")
        {
            var closest = new StationSuggestion
            {
                Names = new List<string>(),
                Closest = true,
                FactionFrom = ParseEnumFaction(parts[1]),
                FactionTo = ParseEnumFaction(parts[2])
            };
            closest.Init();
            return closest;
        }
        return ParseListSuggestion<StationSuggestion>(source);
    }

    public static UnitSuggestion ParseSuggestionUnit(string source)
    {
        return ParseListSuggestion<UnitSuggestion>(source);
    }

    public static SquadSuggestion ParseSuggestionSquad(string source)
    {
        return ParseListSuggestion<SquadSuggestion>(source);
    }

    public static SpawnSuggestion ParseSuggestionSpawn(string source)
    {
        return ParseListSuggestion<SpawnSuggestion>(source);
    }

    public static FactionSuggestion ParseSuggestionFaction(string source)
    {
        var result = new FactionSuggestion { Factions = new List<Faction>() };
        switch (source.Trim())
        {
            case "any":
                result.Any = true;
                break;
            case "playable":
                result.Playable = true;
                break;
            case "human":
                result.Human = true;
                break;
            default:
                result.Factions = Names(source).Select(ParseEnumFaction).ToList();
                break;
        }
        result.Init();
        return result;
    }

    public static SquadBehaviourSuggestion ParseSuggestionSquadBehaviour(string source)
    {
        var result = new SquadBehaviourSuggestion { Behaviours = new List<SquadBehaviourSuggestion.SquadBehaviourDefinition>() };
        if (source.Trim() == "any")
        {
            result.Any = true;
        }
        else
        {
            result.Behaviours = Names(source).Select(ParseSquadBehaviour).ToList();
        }
        result.Init();
        return result;
    }

    /// <summary>A behaviour and its target: "raid@reich", "patrol".</summary>
    public static SquadBehaviourSuggestion.SquadBehaviourDefinition ParseSquadBehaviour(string source)
    {
        var parts = source.Trim().Split(SeparatorParameter);
        return new SquadBehaviourSuggestion.SquadBehaviourDefinition
        {
            Behaviour = ParseEnum<SquadBehaviour>(parts[0]),
            Target = parts.Length > 1 ? parts[1] : string.Empty
        };
    }

    /// <summary>"any", "tag@T" and "random@N@names" where the suggestion takes them, else names.</summary>
    private static T ParseListSuggestion<T>(string source) where T : IListSuggestion, new()
    {
        var result = new T { Names = new List<string>() };
        var parts = source.Trim().Split(SeparatorParameter);
        if (parts[0] == "any" && result is IAnySuggestion)
        {
            ((IAnySuggestion)result).Any = true;
        }
        else if (parts[0] == "tag" && result is ITagSuggestion)
        {
            ((ITagSuggestion)result).Tag = parts[1];
        }
        else if (parts[0] == "random" && result is IRandomSuggestion)
        {
            ((IRandomSuggestion)result).RandomCount = int.Parse(parts[1]);
            result.Names = Names(parts[2]);
        }
        else
        {
            result.Names = Names(source);
        }
        result.Init();
        return result;
    }

    private static bool IsNone(string source)
    {
        return string.IsNullOrEmpty(source) || source.Trim().Equals("none", StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// The object of the keyword before SeparatorConcrete; the rest of the source is its
    /// arguments. An unknown keyword throws.
    /// </summary>
    private static T Create<T>(string source, Dictionary<string, Func<T>> kinds, out string arguments)
    {
        var parts = source.Trim().Split(SeparatorConcrete, 2);
        arguments = parts.Length > 1 ? parts[1] : string.Empty;
        Func<T> create;
        if (!kinds.TryGetValue(parts[0], out create))
        {
            throw new ArgumentException("Unknown script keyword: " + parts[0]);
        }
        return create();
    }

    private static List<string> Names(string source)
    {
        return source.Split(SeparatorList, StringSplitOptions.RemoveEmptyEntries).Select(x => x.Trim()).ToList();
    }

    private static T ParseEnum<T>(string source)
    {
        return (T)Enum.Parse(typeof(T), source.Trim(), true);
    }
}

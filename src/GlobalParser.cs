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
/// </summary>
public static class GlobalParser
{
    public static readonly char[] SeparatorColumns = { ';' };
    public static readonly char[] SeparatorList = { '|' };
    public static readonly char[] SeparatorArguments = { ',' };
    public static readonly char[] SeparatorParameter = { '@' };
    public static readonly char[] SeparatorConcrete = { ':' };
    public static readonly char[] SeparatorTrigger = { '&' };

    /// <summary>A faction by name, ignoring case; an unknown name throws.</summary>
    public static Faction ParseEnumFaction(string source)
    {
        return ParseEnum<Faction>(source);
    }

    public static QuestState ParseEnumQuestState(string source)
    {
        return ParseEnum<QuestState>(source);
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

    private static List<string> Names(string source)
    {
        return source.Split(SeparatorList, StringSplitOptions.RemoveEmptyEntries).Select(x => x.Trim()).ToList();
    }

    private static T ParseEnum<T>(string source)
    {
        return (T)Enum.Parse(typeof(T), source.Trim(), true);
    }
}

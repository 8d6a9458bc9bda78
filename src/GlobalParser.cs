using System;

/// <summary>
/// The separators of the game's text tables and the parsers of their cells. A row's columns are
/// split by SeparatorColumns; a cell's list items by SeparatorList; an item's arguments by
/// SeparatorArguments; a value's parameter follows SeparatorParameter; a kind and its concrete
/// value are joined by SeparatorConcrete; a cell's groups (triggers, effect groups) are split by
/// SeparatorTrigger.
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

    private static T ParseEnum<T>(string source)
    {
        return (T)Enum.Parse(typeof(T), source.Trim(), true);
    }
}

using System.Collections.Generic;

/// <summary>
/// A map point a quest is about, for the map to show with the quest.
/// </summary>
public class QuestFocusData
{
    private static char[] _listSeparator = new char[] { '/' };

    /// <summary>The map point's system name.</summary>
    public string SysName { get; private set; }

    /// <summary>
    /// The points of a focus cell, "[point]/[point]" in the format of the target cell; "none"
    /// gives an empty list.
    /// </summary>
    public static List<QuestFocusData> ParseQuestFocusList(string source)
    {
        var list = new List<QuestFocusData>();
        if (string.IsNullOrEmpty(source) || source == "none")
        {
            return list;
        }
        foreach (var item in source.Split(_listSeparator, System.StringSplitOptions.RemoveEmptyEntries))
        {
            list.Add(new QuestFocusData { SysName = item.Trim('[', ']') });
        }
        return list;
    }
}

using System.Collections.Generic;

/// <summary>
/// One line of the dialog shown before a quest is offered (QuestDialogPannel).
/// </summary>
public class QuestDialogData
{
    private static char[] _listSeparator = new char[] { '/' };

    public string LocalKey { get; private set; }

    /// <summary>
    /// The lines of a dialog cell, "[key]/[key]" in the format of the target cell; "none" gives an
    /// empty list.
    /// </summary>
    public static List<QuestDialogData> ParseTargetList(string source)
    {
        var list = new List<QuestDialogData>();
        if (string.IsNullOrEmpty(source) || source == "none")
        {
            return list;
        }
        foreach (var item in source.Split(_listSeparator, System.StringSplitOptions.RemoveEmptyEntries))
        {
            list.Add(new QuestDialogData { LocalKey = item.Trim('[', ']') });
        }
        return list;
    }
}

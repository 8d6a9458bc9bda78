/*
 * Loads a campaign's quest table from a text resource and builds one Quest per row, stored by
 * system name. Each row is stripped of quotes and spaces, lowercased, and split into columns in
 * DataColumns order. Each column is parsed into the matching Quest field, and the columns from
 * QuestTargets onward are optional. The indexer and the enumerator hand out these same Quest
 * instances, which QuestManager then moves between its lists.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class QuestsDataBase : EnumerableEntityDataBase<Quest> {
    /// <summary>
    /// Values are column positions, and Parse indexes each row by them, so the order must match the
    /// table. SystemName is 0, which makes Picture 20.
    /// </summary>
    public enum DataColumns { SystemName = 0, LocaleName, Type, Place, ConditionStart, ConditionSuccess, ConditionFail,
		LocaleStart, LocaleJournal, LocaleSucceess, LocaleFail,
        ActionsOnStart, ActionsOnSuccess, ActionsOnFail, Triggers, QuestTargets, FocusTargets, QuestRewards, DialogData, IsRejectable, Picture }

    public QuestsDataBase(int campaignIndex)
        : base(campaignIndex)
    { }

    protected override string FormatPath {
        get { return "CSV/campaign-{0}/quests"; }
    }

    /// <summary>
    /// An unknown key logs an error and returns null instead of throwing. Keys are stored
    /// lowercased, so lookups must use lowercase names.
    /// </summary>
    public override Quest this[string key] {
        get {
            if (_quests.ContainsKey (key))
                return _quests[key];
            Debug.LogError ("There are no quest with name: " + key);
            return null;
        }

    }
    
    protected override void Initialize (int campaignIndex)
    {
        // Rows are split on '<>'. Empty rows and rows with no system name are skipped, and a
        // duplicate name makes Dictionary.Add throw.
        var rows = ResourceTextLoader.LoadAsTextData(Path, "<>");
        foreach (var row in rows.Where(x => !string.IsNullOrEmpty (x))) {
			var quest = Parse(row);
            if (quest != null && !string.IsNullOrEmpty (quest.SystemName))
            	_quests.Add(quest.SystemName, quest);
        }
    }

	public override IEnumerator<Quest> GetEnumerator ()
	{
		return _quests.Values.GetEnumerator ();
	}


    private Quest Parse(string input) {
        // Quotes become spaces and then every space is removed, so no cell keeps a space.
        // Lowercasing means every later enum parse and 'none' check sees lowercase text.
        var row = input.Replace('"', ' ').Replace(" ", string.Empty).ToLower();
        if (string.IsNullOrEmpty(row)) {
            return null;
        }
        // Columns up to Triggers are read without a length check, so a row needs at least 15
        // columns.
        var values              = row.Split(GlobalParser.SeparatorColumns);
        var source              = string.Empty;
        var quest               = new Quest();

        quest.SystemName = values[(int) DataColumns.SystemName];

        string placeValue = values [(int)DataColumns.Place];
        // Place holds a QuestPlace name, optionally followed by a station after the separator.
        // Only the first part decides PlaceType.
        var placeData = placeValue.Split (GlobalParser.SeparatorConcrete, System.StringSplitOptions.RemoveEmptyEntries);
        quest.PlaceType = (QuestPlace)System.Enum.Parse (typeof(QuestPlace), placeData [0], true);
        if (placeData.Length > 1)
        {
            quest.Place = GlobalParser.ParseSuggestionStation(placeData[1]);
        }

        string typeValue = values [(int)DataColumns.Type];
        // Type is split the same way. A second part is read as an integer cooldown, and
        // Convert.ToInt32 throws if it is not a number.
        var typeData = typeValue.Split (GlobalParser.SeparatorConcrete, System.StringSplitOptions.RemoveEmptyEntries);
        quest.Type = (QuestType)System.Enum.Parse(typeof(QuestType), typeData [0], true);
        if (typeData.Length > 1)
        {
            quest.EventCooldown = System.Convert.ToInt32(typeData[1]);
        }

        quest.LocaleKeyName         = values[(int)DataColumns.LocaleName];
        quest.LocaleKeyName = quest.LocaleKeyName ?? quest.SystemName + "_no_local_key_name";

        quest.LocaleKeyStart        = values[(int)DataColumns.LocaleStart];
        quest.LocaleKeyStart = quest.LocaleKeyStart ?? quest.SystemName + "_no_local_key_start";

        quest.LocaleKeyJournal      = values[(int)DataColumns.LocaleJournal];
        quest.LocaleKeyJournal = quest.LocaleKeyJournal ?? quest.SystemName + "_no_local_key_journal";

        quest.LocaleKeySucceeded    = values[(int)DataColumns.LocaleSucceess];
        quest.LocaleKeySucceeded = quest.LocaleKeySucceeded ?? quest.SystemName + "_no_local_key_succeed";

        quest.LocaleKeyFailed       = values[(int)DataColumns.LocaleFail];
        quest.LocaleKeyFailed = quest.LocaleKeyFailed ?? quest.SystemName + "_no_local_key_fail";





        source = values[(int)DataColumns.Triggers];
        // Only 'none' gives an empty trigger list; any other text is passed to GlobalParser.
        if (source.Equals("none")) {
            quest.Triggers = new List<GlobalTrigger>();
        }
        else
            quest.Triggers = GlobalParser.ParseTriggers(values[(int)DataColumns.Triggers]);

        source = values[(int)DataColumns.ConditionStart];
        if (source.Equals("none")) {
            quest.ConditionStart = null;
        }
        quest.ConditionStart = GlobalParser.ParseCondition(values[(int)DataColumns.ConditionStart]);
        
        source = values[(int)DataColumns.ConditionSuccess];
        if (source.Equals("none")) {
            quest.ConditionSuccess = null;
        }
        quest.ConditionSuccess = GlobalParser.ParseCondition(values[(int)DataColumns.ConditionSuccess]);
        
        source = values[(int)DataColumns.ConditionFail];
        if (source.Equals("none")) {
            quest.ConditionFail = null;
        }
        quest.ConditionFail = GlobalParser.ParseCondition(values[(int)DataColumns.ConditionFail]);
        
        source = values[(int)DataColumns.ActionsOnStart];
        if (source.Equals("none")) {
            quest.ActionsOnStart = new List<GlobalAction>();
        }
        quest.ActionsOnStart = GlobalParser.ParseGlobalActions(values[(int) DataColumns.ActionsOnStart]);
        
        source = values[(int)DataColumns.ActionsOnSuccess];
        if (source.Equals("none")) {
            quest.ActionsOnSuccess = new List<GlobalAction>();
        }
        quest.ActionsOnSuccess = GlobalParser.ParseGlobalActions(values[(int) DataColumns.ActionsOnSuccess]);
        
        source = values[(int)DataColumns.ActionsOnFail];
        if (source.Equals("none")) {
            quest.ActionsOnFail = new List<GlobalAction>();
        }
        quest.ActionsOnFail = GlobalParser.ParseGlobalActions(values[(int) DataColumns.ActionsOnFail]);

        // Each later column is parsed only if the row reaches it; otherwise the field keeps the
        // value Quest starts with.
        if (values.Length > (int)DataColumns.QuestTargets)
            quest.QuestTargets = QuestTargetData.ParseTargetList(values[(int)DataColumns.QuestTargets]);
        if (values.Length > (int)DataColumns.FocusTargets)
            quest.FocusTargets = QuestFocusData.ParseQuestFocusList(values[(int)DataColumns.FocusTargets]);
        if (values.Length > (int)DataColumns.QuestRewards)
            quest.QuestRewards = QuestReward.ParseQuestRewardList(values[(int)DataColumns.QuestRewards]);

        if (values.Length > (int)DataColumns.DialogData)
            quest.QuestDialogDatas = QuestDialogData.ParseTargetList (values [(int)DataColumns.DialogData]);

        bool rejectable;
        // Set only when the cell parses as a boolean, 'true' or 'false' in any case. Only
        // rejectable quests that are not main quests enter QuestManager's side quest lists.
        if (values.Length > (int)DataColumns.IsRejectable && bool.TryParse(values [(int)DataColumns.IsRejectable], out rejectable))
            quest.IsRejectable = rejectable;

        // Stored as lowercased text, the same as every other cell.
        if (values.Length > (int)DataColumns.Picture)
            quest.Picture = values [(int)DataColumns.Picture];
        
        return quest;
    }

    /// <summary>
    /// Keyed by lowercased system name, and filled by Initialize.
    /// </summary>
    private Dictionary<string, Quest> _quests = new Dictionary<string, Quest>();
}

/*
 * Tracks which quests are waiting to start, active, offered as side quests, or finished, and moves
 * each quest between these lists. AcceptSaveData must run first: it fills the waiting lists from
 * the quest database, or rebuilds every list from a QuestSaveData, and Save writes the same state
 * back out. CheckQuests is a coroutine that runs while a map exists. It checks active quests for
 * success or failure and waiting main quests for their start condition, and waits on a window for
 * each visible change. Unit deaths, station captures and end of turn are passed on to active
 * quests, and end of turn also moves queued side quests to the offered list, where they wait to be
 * accepted or rejected.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class QuestManager {
    public QuestManager ()
    {
    }

    /// <summary>
    /// Raised through FireActiveQuestsChanged after list changes; it passes no arguments, so
    /// listeners must read the lists again.
    /// </summary>
    public event System.Action ActiveQuestsChanged;

    /// <summary>
    /// Returns the live list rather than a copy, so callers see later changes, and editing it
    /// changes the manager's state.
    /// </summary>
    public List<Quest> ActiveQuests {
        get {
            return _activeQuests;
        }
    }

    /// <summary>
    /// Side quests already offered to the player, waiting for AcceptSideQuest or RejectSideQuest;
    /// also the live list.
    /// </summary>
    public List<Quest> SideQuests {
        get {
            return _triggeredSideQuests;
        }
    }

    /// <summary>
    /// Finished normal main quests, succeeded or failed, divided by the total counted in
    /// AcceptSaveData. For example, 3 passed out of 12 gives 0.25.
    /// </summary>
    public float ErgentPercent {
        get { return (float)_passedQuests.Count(x => x.Place == QuestPlace.Ergent && x.Type == QuestType.Normal) / (float)_totalErgent; }
    }
    /// <summary>
    /// Rejected side quests count here too, since RejectSideQuest adds them to the passed list.
    /// </summary>
    public float SidePercent {
        get { return (float)_passedQuests.Count(x => x.Place != QuestPlace.Ergent && x.Type == QuestType.Normal) / (float)_totalSide; }
    }

    public void AcceptSaveData(QuestSaveData save) {
        // Both totals are counted from the database on every load, before the branch, so the
        // percentages hold whether or not a save exists.
        _totalErgent = GameCore.DataBase.Quests.Enumerator.Where(x => x.PlaceType == QuestPlace.Ergent && x.Type == QuestType.Normal).ToList().Count;
        _totalSide = GameCore.DataBase.Quests.Enumerator.Where(x => x.PlaceType != QuestPlace.Ergent && x.IsRejectable && x.Type == QuestType.Normal).ToList().Count;
        // A null save means a new game.
        if (save == null)
        {
            //setup quest manager from data base
            DataContext.SetValue("turn", 1);
            // Every main quest and every rejectable side quest starts out waiting.
            _ergentQuests = GameCore.DataBase.Quests.Enumerator.Where(x => x.PlaceType == QuestPlace.Ergent).ToList();
            _sideQuests = GameCore.DataBase.Quests.Enumerator.Where(x => x.PlaceType != QuestPlace.Ergent && x.IsRejectable).ToList();
        }
        else
        {
            //setup quest manager from save data
            foreach (ActiveQuestSaveState state in save.ActiveQuests)
            {
                // The database indexer returns its own Quest instance, so restoring starts that
                // same object with its saved per-quest context.
                Quest quest = GameCore.DataBase.Quests[state.SystemName];
                quest.Start(state.DataContext);
                _activeQuests.Add(quest);
            }

            // Passed entries keep the place and type they were saved with, so the percentages need
            // no database lookups.
            _passedQuests.AddRange(save.PassedQuests);

            // Side quest lists are saved as system names and resolved back to the database
            // instances here.
            _triggeredSideQuests = save.TriggeredSideQuests.Select(x => GameCore.DataBase.Quests[x]).ToList();
            _sideQuestsToTrigger = save.SideQuestToTrigger.Select(x => GameCore.DataBase.Quests[x]).ToList();

            // Quests already active or passed are left out so they cannot start again, and side
            // quests already offered or queued so they cannot be offered twice.
            _ergentQuests = GameCore.DataBase.Quests.Where(x => x.PlaceType == QuestPlace.Ergent).Where(x => !_activeQuests.Any(y => y.SystemName.Equals(x.SystemName)) && !_passedQuests.Any(y => y.SystemName.Equals(x.SystemName))).ToList();
            // Except compares against the instances resolved above, which are the same objects
            // this query enumerates.
            _sideQuests = GameCore.DataBase.Quests.Where(x => x.PlaceType != QuestPlace.Ergent && x.IsRejectable).Where(x => !_activeQuests.Any(y => y.SystemName.Equals(x.SystemName)) && !_passedQuests.Any(y => y.SystemName.Equals(x.SystemName))).Except(_triggeredSideQuests).Except(_sideQuestsToTrigger).ToList();

            // The saved global context, with its turn value, replaces the current one instead of
            // being reset to turn 1.
            DataContext = save.DataContext;
        }
    }

    /// <summary>
    /// Passed matches either outcome, while Succeeded and Failed also check the stored state. Names
    /// are compared exactly, including case, and any other state returns false.
    /// </summary>
    public bool CheckQuestState(string quest, QuestState state)
    {
        switch (state)
        {
            case QuestState.Passed:
                return _passedQuests.Any(x => x.SystemName == quest);
            case QuestState.Succeeded:
                return _passedQuests.Any(x => x.SystemName == quest && x.State == QuestState.Succeeded);
            case QuestState.Failed:
                return _passedQuests.Any(x => x.SystemName == quest && x.State == QuestState.Failed);
            case QuestState.Active:
                return _activeQuests.Any(x => x.SystemName == quest);
            default:
                return false;
        }
    }

    /// <summary>
    /// Loops until MapCore.Map becomes null. Each pass handles active quests first, then waiting
    /// main quests.
    /// </summary>
    public IEnumerator CheckQuests() {
        while (MapCore.Map != null) {
            int handledCount = 0;
            for (int i = 0; i < _activeQuests.Count; i++) {
                // handledCount is shared by both loops, so the per-frame limit counts active and waiting
                // quests together. With a limit of 5, the pass yields before the 6th, 11th, and so
                // on.
                if (handledCount > 0 && handledCount % Constants.QuestCountToHandlePerFrame == 0)
                    yield return null;
                handledCount++;

                Quest quest = _activeQuests [i];
                
                // Success is checked before failure, so a quest that meets both in the same pass
                // counts as succeeded.
                if (quest.CheckSuccess ()) {
                    LockScreenDataBase.ProseedQuest(quest.SystemName);
                    quest.ExecuteSuccess ();
                    _passedQuests.Add (new PassedQuestState { State = QuestState.Succeeded, SystemName = quest.SystemName, Place = quest.PlaceType, Type = quest.Type });
                    // Removing at i and stepping i back keeps the loop on the next quest, which
                    // has shifted into slot i.
                    _activeQuests.RemoveAt (i);
                    i--;
                    // The event records both the global turn and the quest's own turn from its
                    // context.
                    AnalyticsLogger.LogEvent ("Quest_Completed", new []{"name", quest.SystemName, "global:turn", DataContext.GetValue ("turn").ToString (), "local:turn", quest.DataContext.GetValue ("turn").ToString ()}, false, false);
                    FireActiveQuestsChanged ();
                    
                    if (GoogleAnalyticsV4.instance) {
                        GoogleAnalyticsV4.instance.LogEvent ("User with id: " + GoogleAnalytics.id, "Quest Complited: " + quest.SystemName, "Global turn: " + DataContext.GetValue ("turn").ToString (), 0);
                    }
                    
                    // Hidden quests, and quests whose success text key is empty or 'none', finish
                    // without a window.
                    if (quest.Type != QuestType.Hidden && !string.IsNullOrEmpty (quest.LocaleKeySucceeded) && !quest.LocaleKeySucceeded.Equals ("none", System.StringComparison.OrdinalIgnoreCase)) {
                        var window = MapCore.InterfaceManager.ShowInterface<QuestOverviewWindowNGUI> (false);
                        window.Initialize (quest, QuestInfoPanelNGUI.ViewType.Comlete);
                        // The coroutine stays suspended while any interface is open, so the
                        // remaining quests wait until the player closes it.
                        while (MapCore.InterfaceManager.InterfaceOpened)
                            yield return null;
                    }
                    
                    // Runs after the quest is added to the passed list, so both percentages
                    // include it.
                    WPTools.UpdateTile (ErgentPercent, SidePercent);
                    
                    if (GlobalSettings.RatingNeeded (quest.SystemName))
                        UniRate.Instance.PromptIfNetworkAvailable ();
                }
                else if (quest.CheckFail ()) {
                    // Mirrors the success path, but only normal quests show a failure window. The
                    // success window shows for any type that is not hidden.
                    quest.ExecuteFail ();
                    _passedQuests.Add (new PassedQuestState { State = QuestState.Failed, SystemName = quest.SystemName, Place = quest.PlaceType, Type = quest.Type });
                    _activeQuests.RemoveAt (i);
                    i--;
                    AnalyticsLogger.LogEvent ("Quest_Failed", new []{"name", quest.SystemName, "global:turn", DataContext.GetValue ("turn").ToString (), "local:turn", quest.DataContext.GetValue ("turn").ToString ()}, false, false);
                    FireActiveQuestsChanged ();
                    
                    if (GoogleAnalyticsV4.instance) {
                        GoogleAnalyticsV4.instance.LogEvent ("User with id: " + GoogleAnalytics.id, "Quest Failed: " + quest.SystemName, "Global turn: " + DataContext.GetValue ("turn").ToString (), 0);
                    }
                    
                    if (quest.Type == QuestType.Normal && !string.IsNullOrEmpty (quest.LocaleKeyFailed) && !quest.LocaleKeyFailed.Equals ("none", System.StringComparison.OrdinalIgnoreCase)) {
                    
                        var window = MapCore.InterfaceManager.ShowInterface<QuestOverviewWindowNGUI> (false);
                        window.Initialize (quest, QuestInfoPanelNGUI.ViewType.Failed);
                        while (MapCore.InterfaceManager.InterfaceOpened)
                            yield return null;
                    }
                    
                    WPTools.UpdateTile (ErgentPercent, SidePercent);
                }
                
            }

            // Main quests started here join the active list. They are checked for success or
            // failure only on the next pass, because the active loop has already run.
            for (int i = 0; i < _ergentQuests.Count; i++) {
                if (handledCount > 0 && handledCount % Constants.QuestCountToHandlePerFrame == 0)
                    yield return null;
                handledCount++;

           
                Quest quest = _ergentQuests [i];
                if (!quest.CheckStart ()) {
                    continue;
                }

                // Start actions run first, and Start gets null instead of the saved context that
                // AcceptSaveData passes.
                quest.ExecuteStart ();
                quest.Start (null);

                _activeQuests.Add (quest);
                _ergentQuests.RemoveAt (i);
                i--;
                AnalyticsLogger.LogEvent ("Quest_Started", new []{"name", quest.SystemName, "global:turn", DataContext.GetValue ("turn").ToString ()}, false, false);
                
                FireActiveQuestsChanged ();
                
                if (GoogleAnalyticsV4.instance) {
                    GoogleAnalyticsV4.instance.LogEvent ("User with id: " + GoogleAnalytics.id, "Quest Started: " + quest.SystemName, "Global turn: " + DataContext.GetValue ("turn").ToString (), 0);
                }
                
                // Only normal quests with a real start text key open a window.
                if (quest.Type == QuestType.Normal && !string.IsNullOrEmpty (quest.LocaleKeyStart) && !quest.LocaleKeyStart.Equals ("none", System.StringComparison.OrdinalIgnoreCase)) {
                    var window = MapCore.InterfaceManager.ShowInterface<QuestOverviewWindowNGUI> (false);
                    window.Initialize (quest, QuestInfoPanelNGUI.ViewType.Start);
                    while (MapCore.InterfaceManager.InterfaceOpened)
                        yield return null;
                }
            }

            // The two yields leave at least two frames between passes, even when nothing was
            // handled.
            yield return null;
            yield return null;
        }
    }

    /// <summary>
    /// Finds a waiting side quest by case-insensitive name and queues it, so it is offered only at
    /// the next HadleEndTurn. An unknown name, or one already queued, changes nothing, but the
    /// event still fires.
    /// </summary>
    public void TriggerSideQuest(string sysname) {
        Quest quest = _sideQuests.FirstOrDefault (x => x.SystemName.Equals (sysname, System.StringComparison.OrdinalIgnoreCase));
        if (quest != null) {
            _sideQuestsToTrigger.Add (quest);
            _sideQuests.Remove (quest);
        }
		FireActiveQuestsChanged ();
    }

    public void HandleUnitDeath(UnitData unit, Faction faction) {
        // Only active quests with a non-null trigger list receive the event.
        var subs = _activeQuests.Where(x => x.Triggers != null);
        foreach (Quest quest in subs) {
            quest.TriggerUnitDeath(unit, faction);
        }
    }

    public void HandleStationCapture(Faction oldOwner, Faction newOwner) {
        var subs = _activeQuests.Where(x => x.Triggers != null);
        foreach (Quest quest in subs)
        {
            quest.TriggerStationCapture(oldOwner, newOwner);
        }
    }

    /// <summary>
    /// The turn is updated from the map before quests see end of turn. Every quest queued since the
    /// last turn then moves to the offered list.
    /// </summary>
    public void HadleEndTurn() {
        DataContext.SetValue ("turn", MapCore.Map.TurnNumber);

        var subs = _activeQuests.Where(x => x.Triggers != null);
        foreach (Quest quest in subs)
        {
            quest.TriggerEndOfTurn();
        }

        _triggeredSideQuests.AddRange(_sideQuestsToTrigger);
        _sideQuestsToTrigger.Clear();
		FireActiveQuestsChanged ();
    }

    /// <summary>
    /// Only offered side quests can be accepted; any other quest is ignored, apart from the event
    /// firing. Once active, the quest is checked by CheckQuests like any other.
    /// </summary>
    public void AcceptSideQuest(Quest quest) {
        if (_triggeredSideQuests.Contains(quest))
        {
            quest.ExecuteStart();
            quest.Start(null);
            _activeQuests.Add(quest);
            _triggeredSideQuests.Remove(quest);
        }
		FireActiveQuestsChanged ();
    }

    /// <summary>
    /// Rejecting runs the quest's fail actions and records it as failed, with no window and no
    /// analytics event.
    /// </summary>
    public void RejectSideQuest(Quest quest) {
        if (_triggeredSideQuests.Contains(quest))
        {
            quest.ExecuteFail();
            _passedQuests.Add (new PassedQuestState { SystemName = quest.SystemName, State = QuestState.Failed, Place = quest.PlaceType, Type = quest.Type });
            _triggeredSideQuests.Remove(quest);
        }
		FireActiveQuestsChanged ();
    }

	/// <summary>
	/// With no subscribers this does nothing.
	/// </summary>
	public void FireActiveQuestsChanged() {
		if (ActiveQuestsChanged != null)
			ActiveQuestsChanged ();
	}

    /// <summary>
    /// Waiting lists are not saved, because AcceptSaveData rebuilds them by excluding every saved
    /// quest. The passed list is stored as the manager's own list, not a copy.
    /// </summary>
    public QuestSaveData Save() {
        QuestSaveData data = new QuestSaveData();
        data.ActiveQuests = new List<ActiveQuestSaveState>();

        foreach (Quest quest in _activeQuests)
        {
            ActiveQuestSaveState state = new ActiveQuestSaveState();
            state.SystemName = quest.SystemName;
            state.DataContext = quest.DataContext;
            data.ActiveQuests.Add(state);
        }

        data.PassedQuests = _passedQuests;

        data.TriggeredSideQuests = _triggeredSideQuests.Select(x => x.SystemName).ToList();
        data.SideQuestToTrigger = _sideQuestsToTrigger.Select(x => x.SystemName).ToList();

        data.DataContext = DataContext;

        return data;
    }

    /// <summary>
    /// Returns the first active non-hidden main quest in activation order, or an empty string if
    /// there is none.
    /// </summary>
    public string ExtractActiveQuestName()
    {
        Quest quest = _activeQuests.FirstOrDefault(x => x.PlaceType == QuestPlace.Ergent && x.Type != QuestType.Hidden);
        if (quest != null)
            return quest.SystemName;

        return string.Empty;
    }

    /// <summary>
    /// Start at 1 and are recounted from the database in AcceptSaveData.
    /// </summary>
    private int _totalErgent = 1;
    private int _totalSide = 1;

    private List<Quest> _activeQuests = new List<Quest>();

    /// <summary>
    /// Main quests not yet started; CheckQuests moves them to the active list once their start
    /// condition holds.
    /// </summary>
    private List<Quest> _ergentQuests = new List<Quest>();

    /// <summary>
    /// Side quests move from waiting to queued through TriggerSideQuest, then from queued to
    /// offered at end of turn.
    /// </summary>
    private List<Quest> _sideQuests = new List<Quest>();
    private List<Quest> _sideQuestsToTrigger = new List<Quest>();

    private List<Quest> _triggeredSideQuests = new List<Quest>();

    /// <summary>
    /// Finished quests of every kind, including rejected side quests recorded as failed.
    /// </summary>
    private List<PassedQuestState> _passedQuests = new List<PassedQuestState>();
    /// <summary>
    /// Global context whose 'turn' value is set on a new game and at each end of turn, and read for
    /// analytics.
    /// </summary>
    public LocalDataContext DataContext = new LocalDataContext();
}

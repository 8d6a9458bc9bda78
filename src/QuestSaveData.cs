/*
 * Plain data types that QuestManager.Save fills and AcceptSaveData reads back. Quests are stored
 * by system name rather than as Quest objects. PassedQuestState keeps place and type alongside the
 * outcome, so completion percentages can be computed from the save alone.
 */
using System.Collections.Generic;

public class PassedQuestState
{
    public PassedQuestState()
    { }

    public string SystemName
    {
        get;
        set;
    }

    public QuestState State
    {
        get;
        set;
    }
    public QuestPlace Place
    {
        get;
        set;
    }
    public QuestType Type
    {
        get;
        set;
    }
}

public class ActiveQuestSaveState
{
    public ActiveQuestSaveState()
    { }

    public string SystemName
    {
        get;
        set;
    }
    public LocalDataContext DataContext
    {
        get;
        set;
    }
}

public class QuestSaveData
{
    /// <summary>
    /// AcceptSaveData loops over these lists without null checks, so each one starts empty rather
    /// than null.
    /// </summary>
    public QuestSaveData()
    {
        DataContext = new LocalDataContext();
        ActiveQuests = new List<ActiveQuestSaveState>();
        PassedQuests = new List<PassedQuestState>();
        SideQuestToTrigger = new List<string>();
        TriggeredSideQuests = new List<string>();
    }

    public LocalDataContext DataContext
    {
        get;
        set;
    }

    public List<ActiveQuestSaveState> ActiveQuests
    {
        get;
        set;
    }

    public List<PassedQuestState> PassedQuests
    {
        get;
        set;
    }

    public List<string> SideQuestToTrigger
    {
        get;
        set;
    }

    public List<string> TriggeredSideQuests
    {
        get;
        set;
    }
}

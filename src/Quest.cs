using System.Collections.Generic;
using System.Linq;

/// <summary>
/// One quest of the campaign's quest table: the conditions that start, succeed and fail it, the
/// actions run then, the triggers it answers while active, the texts, targets, dialog and picture
/// it shows, and the rewards it pays on success. QuestManager moves the same instance between its
/// lists. DataContext holds the quest's own variables; "turn" counts the turns since it started.
/// </summary>
public class Quest
{
    public string SystemName { get; set; }

    public QuestType Type { get; set; }

    /// <summary>
    /// Turns between two firings of the quest's turn triggers; 0 fires them every turn.
    /// </summary>
    public int EventCooldown { get; set; }

    public QuestPlace PlaceType { get; set; }

    /// <summary>The stations the quest is tied to, when its place column names them.</summary>
    public StationSuggestion Place { get; set; }

    public string LocaleKeyName { get; set; }
    public string LocaleKeyStart { get; set; }
    public string LocaleKeyJournal { get; set; }
    public string LocaleKeySucceeded { get; set; }
    public string LocaleKeyFailed { get; set; }

    /// <summary>Null conditions are "none": the quest starts at once and never succeeds or fails by them.</summary>
    public GlobalCondition ConditionStart { get; set; }
    public GlobalCondition ConditionSuccess { get; set; }
    public GlobalCondition ConditionFail { get; set; }

    public List<GlobalAction> ActionsOnStart { get; set; }
    public List<GlobalAction> ActionsOnSuccess { get; set; }
    public List<GlobalAction> ActionsOnFail { get; set; }
    public List<GlobalTrigger> Triggers { get; set; }

    public List<QuestTargetData> QuestTargets { get; set; }
    public List<QuestFocusData> FocusTargets { get; set; }
    public List<QuestReward> QuestRewards { get; set; }
    public List<QuestDialogData> QuestDialogDatas { get; set; }

    public bool IsRejectable { get; set; }

    public string Picture { get; set; }

    public LocalDataContext DataContext { get; private set; }

    public Quest()
    {
        ActionsOnStart = new List<GlobalAction>();
        ActionsOnSuccess = new List<GlobalAction>();
        ActionsOnFail = new List<GlobalAction>();
        Triggers = new List<GlobalTrigger>();
        QuestTargets = new List<QuestTargetData>();
        FocusTargets = new List<QuestFocusData>();
        QuestRewards = new List<QuestReward>();
        QuestDialogDatas = new List<QuestDialogData>();
        DataContext = new LocalDataContext();
    }

    /// <summary>
    /// Makes the quest run on the given context, a saved one on load; null starts it afresh at
    /// local turn 0.
    /// </summary>
    public void Start(LocalDataContext context)
    {
        if (context == null)
        {
            context = new LocalDataContext();
            context.SetValue("turn", 0);
        }
        DataContext = context;
    }

    public bool CheckStart()
    {
        return ConditionStart == null || ConditionStart.Check(DataContext);
    }

    public bool CheckSuccess()
    {
        return ConditionSuccess != null && ConditionSuccess.Check(DataContext);
    }

    public bool CheckFail()
    {
        return ConditionFail != null && ConditionFail.Check(DataContext);
    }

    public void ExecuteStart()
    {
        Execute(ActionsOnStart);
    }

    /// <summary>
    /// Pays the rewards to the human player, then runs the success actions.
    /// </summary>
    public void ExecuteSuccess()
    {
        PayRewards();
        Execute(ActionsOnSuccess);
    }

    public void ExecuteFail()
    {
        Execute(ActionsOnFail);
    }

    /// <summary>
    /// Counts the local turn, and runs the turn triggers' actions when EventCooldown turns have
    /// passed since they last ran.
    /// </summary>
    public void TriggerEndOfTurn()
    {
        var turn = DataContext.GetValue("turn") + 1;
        DataContext.SetValue("turn", turn);
        if (EventCooldown > 0 && turn % EventCooldown != 0)
        {
            return;
        }
        foreach (var trigger in Triggers.OfType<TurnTrigger>())
        {
            Execute(trigger.Actions);
        }
    }

    public void TriggerUnitDeath(UnitData unit, Faction faction)
    {
        foreach (var trigger in Triggers.OfType<KillUnitTrigger>().Where(x => x.Check(unit, faction)))
        {
            Execute(trigger.Actions);
        }
    }

    public void TriggerStationCapture(Faction oldOwner, Faction newOwner)
    {
        foreach (var trigger in Triggers.OfType<CaptureStationTrigger>().Where(x => x.Check(oldOwner, newOwner)))
        {
            Execute(trigger.Actions);
        }
    }

    private void Execute(IEnumerable<GlobalAction> actions)
    {
        foreach (var action in actions)
        {
            action.Execute(DataContext);
        }
    }

    /// <summary>
    /// Bullets and Food add their amount (Args[0]) to the human's resources. Unit adds one unit of
    /// Args[0] to the human's squads at station Args[1], or at the human's first station.
    /// Experience gives Args[0] experience to every living unit of the human. SetReputation and
    /// AddReputation set or change the relation between the human and faction Args[0] by Args[1].
    /// </summary>
    private void PayRewards()
    {
        var player = MapCore.Map.GetHumanPlayer();
        if (player == null)
        {
            return;
        }
        var logic = new ConditionLogicContainer();
        foreach (var reward in QuestRewards)
        {
            switch (reward.Reward)
            {
                case QuestReward.RewardType.Bullets:
                    logic.ChangeBullets(player.Faction, int.Parse(reward.Args[0]));
                    break;
                case QuestReward.RewardType.Food:
                    logic.ChangeFood(player.Faction, int.Parse(reward.Args[0]));
                    break;
                case QuestReward.RewardType.Unit:
                    var station = reward.Args.Count > 1 ? reward.Args[1] : player.Stations.Select(x => x.Position.SysName).FirstOrDefault();
                    logic.AddUnit(reward.Args[0], station, player.Faction, 1);
                    break;
                case QuestReward.RewardType.Experience:
                    var experience = int.Parse(reward.Args[0]);
                    foreach (var unit in player.Squads.SelectMany(x => x.Units).Where(x => x.IsAlive))
                    {
                        unit.AddExp(experience);
                    }
                    break;
                case QuestReward.RewardType.SetReputation:
                    logic.SetReputation(player.Faction, GlobalParser.ParseEnumFaction(reward.Args[0]), int.Parse(reward.Args[1]));
                    break;
                case QuestReward.RewardType.AddReputation:
                    logic.ChangeRelations(player.Faction, GlobalParser.ParseEnumFaction(reward.Args[0]), int.Parse(reward.Args[1]));
                    break;
            }
        }
    }
}

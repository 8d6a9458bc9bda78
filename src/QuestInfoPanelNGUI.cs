using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The quest log's panel of the selected quest: title, text, picture, tasks, rewards and, for a
/// quest on offer, the buttons to take it or turn it down. The log fills it again for each quest
/// it shows, at the depth the log gives.
/// </summary>
public class QuestInfoPanelNGUI : MonoBehaviour
{
    public enum ViewType
    {
        Preview,
        Comlete,
        Start,
        Failed
    }

    [SerializeField]
    private UIPanel _panel;
    [SerializeField]
    private UILabel _title;
    [SerializeField]
    private UILabel _shortOverview;
    [SerializeField]
    private UISprite _picture;
    [SerializeField]
    private UIButton _buttonConfurm;
    [SerializeField]
    private UIButton _buttonReject;
    [SerializeField]
    private UILabel _noRewardLabel;
    [SerializeField]
    private List<UILabel> _tasksLabels;
    [SerializeField]
    private List<Transform> _rewardAnchors;
    [SerializeField]
    private Transform _unitAnchor;
    [SerializeField]
    private RewardView _singleReward;
    [SerializeField]
    private RewardView _unitReward;

    private Quest _quest;
    private Color _titleColor;
    private List<Color> _taskColors;
    private List<GameObject> _rewards = new List<GameObject>();

    /// <summary>
    /// Raised with true when the player takes the quest and false when he turns it down.
    /// </summary>
    public event Action<bool, Quest> OnQuestDesided;

    private void Awake()
    {
        _titleColor = _title.color;
        _taskColors = _tasksLabels.Select(x => x.color).ToList();
        _buttonConfurm.onClick.Add(new EventDelegate(this, "OnConfurmPush"));
        _buttonReject.onClick.Add(new EventDelegate(this, "OnDecline"));
    }

    /// <summary>
    /// Start and Preview show the tasks; Start, Preview and Comlete the rewards; only Start shows
    /// the buttons, the reject one only for a quest that can be turned down (not a main or an
    /// in-game-window quest).
    /// </summary>
    public void Initialize(Quest quest, ViewType viewType, int depth)
    {
        _quest = quest;
        _panel.depth = depth;

        SetOverviewDatas(quest, viewType);
        SetTaskDatas(quest, viewType == ViewType.Start || viewType == ViewType.Preview);
        SetRewards(quest, viewType != ViewType.Failed);

        _buttonConfurm.gameObject.SetActive(viewType == ViewType.Start);
        _buttonReject.gameObject.SetActive(viewType == ViewType.Start
            && quest.PlaceType != TaskPlace.InGameWindow
            && quest.PlaceType != QuestPlaceType.MainQuests);
    }

    private void SetOverviewDatas(Quest quest, ViewType viewType)
    {
        _title.text = GlobalSettings.Localization.LocalizeString(GlobalSettings.CreateQuestNameKey(quest));
        _title.color = _titleColor;

        if (viewType == ViewType.Comlete)
        {
            _title.color = ColorPalet.Instance.JournalColors.PositiveIncome;
            _shortOverview.text = GlobalSettings.Localization.LocalizeString(quest.LocaleKeySucceeded);
        }
        else if (viewType == ViewType.Failed)
        {
            _title.color = ColorPalet.Instance.JournalColors.NegativeIncome;
            _shortOverview.text = GlobalSettings.Localization.LocalizeString(quest.LocaleKeyFailed);
        }
        else
        {
            _shortOverview.text = GlobalSettings.Localization.LocalizeString(quest.LocaleKeyStart);
        }

        _picture.spriteName = quest.Picture;
    }

    /// <summary>
    /// Numbered tasks with their values put in ("1. Hold {0} stations"); met ones are coloured.
    /// Labels without a task are blanked.
    /// </summary>
    private void SetTaskDatas(Quest quest, bool show)
    {
        var tasks = show ? quest.QuestTargets : new List<QuestTargetData>();
        for (int i = 0; i < _tasksLabels.Count; i++)
        {
            _tasksLabels[i].color = _taskColors[i];
            if (i >= tasks.Count)
            {
                _tasksLabels[i].text = string.Empty;
                continue;
            }

            var task = tasks[i];
            var taskString = (i + 1).ToString() + ". " + GlobalSettings.Localization.LocalizeString(task.LocalKey);
            if (task.Args.Count > 0)
            {
                taskString = string.Format(taskString, task.Args.Select(x => (object)x.Value(quest.DataContext)).ToArray());
            }
            _tasksLabels[i].text = taskString;

            if (task.SuccessCondition != null && task.SuccessCondition.Check(quest.DataContext))
            {
                _tasksLabels[i].color = ColorPalet.Instance.JournalColors.PositiveIncome;
            }
        }
    }

    /// <summary>
    /// The first unit reward goes on the unit anchor, the others on the reward anchors in
    /// reward-type order, as many as there are anchors. The previous quest's rewards are removed.
    /// </summary>
    private void SetRewards(Quest quest, bool show)
    {
        foreach (var reward in _rewards)
        {
            Destroy(reward);
        }
        _rewards.Clear();

        var rewards = show ? quest.QuestRewards.ToList() : new List<QuestReward>();
        _noRewardLabel.gameObject.SetActive(show && rewards.Count == 0);

        var unitReward = rewards.FirstOrDefault(x => x.Reward == QuestReward.RewardType.Unit);
        if (unitReward != null)
        {
            SpawnReward(_unitReward, unitReward, _unitAnchor);
            rewards.Remove(unitReward);
        }

        var anchorIterator = 0;
        foreach (var reward in rewards.OrderBy(x => x.Reward))
        {
            if (anchorIterator >= _rewardAnchors.Count)
            {
                break;
            }
            SpawnReward(_singleReward, reward, _rewardAnchors[anchorIterator]);
            anchorIterator++;
        }
    }

    private void SpawnReward(RewardView prefab, QuestReward reward, Transform anchor)
    {
        var rewardObject = NGUITools.AddChild(gameObject, prefab.gameObject);
        rewardObject.GetComponent<RewardView>().Initalize(reward);
        rewardObject.transform.position = anchor.position;
        rewardObject.transform.rotation = anchor.rotation;
        _rewards.Add(rewardObject);
    }

    public void OnConfurmPush()
    {
        if (OnQuestDesided != null)
        {
            OnQuestDesided(true, _quest);
        }
    }

    public void OnDecline()
    {
        if (OnQuestDesided != null)
        {
            OnQuestDesided(false, _quest);
        }
    }
}

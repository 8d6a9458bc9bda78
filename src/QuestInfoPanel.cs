/*
 * Fills a quest card from a Quest according to a view type: title and summary always, task lines
 * only for Start and Preview, reward views for Start, Preview and Complete, and button layout only
 * for Start. Confirm and decline raise OnQuestDesided with true or false and then drop every
 * subscriber, so the owning window has to subscribe again after each Initialize. Reward views
 * created here are tracked, so the next Initialize destroys them before placing new ones.
 */
using System.Collections.Generic;
using System.Linq;

using Assets.Scripts.GUIHelpers;

using Assets.Scripts.Map;

using UnityEngine;

public class QuestInfoPanel : MonoBehaviour
{
    private const string _failLocalKey = "quest-fail-title-key";
    private const string _succseedLocalKey = "quest-succseed-title-key";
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
    private GameObject _singleReward;
    [SerializeField]
    private GameObject _bigReward;
    [SerializeField]
    private GameObject _unitReward;

    [SerializeField]
	private UIButton _bookstoreButton;

    public enum ViewType
    {
        Start,
        Preview,
        Comlete,
        Failed
    }
    /// <summary>
    /// Set first in Initialize and read by every Set method, so it must be assigned before they
    /// run.
    /// </summary>
    private ViewType _viewType;
    /// <summary>
    /// Reward views spawned by the last SetRewards call; owned here and destroyed on the next call.
    /// </summary>
    private List<GameObject> _rewardObjects = new List<GameObject>();

    /// <summary>
    /// Invoked with true on confirm and false on decline, then cleared by OnHide.
    /// </summary>
    public event System.Action<bool> OnQuestDesided;

    public void Initialize(Quest quest, ViewType viewType)
    {
        _viewType = viewType;
        SetOverviewDatas(quest);
        
        if (_viewType == ViewType.Start || _viewType == ViewType.Preview)
        {
            SetTaskDatas(quest);
        }
        
        if (_viewType == ViewType.Start || _viewType == ViewType.Preview || _viewType == ViewType.Comlete)
        {
            SetRewards(quest);
        }

        if (_viewType == ViewType.Start)
        {
            SetButtons(quest);
        }

        // The bookstore button is only touched for Start and Preview; for Complete and Failed it
        // keeps whatever state it had. The match is on the lowercased system name, so any casing
        // of "bookstore" counts.
        var isBookstoreAccessable = _viewType == ViewType.Start || _viewType == ViewType.Preview;
        var isBookstoreQuest = quest.SystemName.ToLower().Contains("bookstore");
        if (isBookstoreAccessable && isBookstoreQuest)
        {
            _bookstoreButton.gameObject.SetActive(true);
            // A bookstore quest hides the no-reward label even if SetRewards showed it for an
            // empty reward list.
            _noRewardLabel.gameObject.SetActive(false);
        }
        else if (isBookstoreAccessable)
        {
            _bookstoreButton.gameObject.SetActive(false);
        }
    }

    private void SetOverviewDatas(Quest quest)
    {
        // Only Complete and Failed recolor the title; Start and Preview keep the label's current
        // color.
        if (_viewType == ViewType.Comlete)
        {
            _title.color = ColorPalet.Instance.JournalColors.PositiveIncome;
        }
        else if (_viewType == ViewType.Failed)
        {
            _title.color = ColorPalet.Instance.JournalColors.NegativeIncome;
        }

        _title.text = GlobalSettings.Localization.LocalizeString(GlobalSettings.CreateQuestNameKey(quest));

        if (_viewType == ViewType.Preview || _viewType == ViewType.Start)
        {
            _shortOverview.text = GlobalSettings.Localization.LocalizeString(quest.LocaleKeyStart);
        }
        else if (_viewType == ViewType.Comlete)
        {
            _shortOverview.text = GlobalSettings.Localization.LocalizeString(quest.LocaleKeySucceeded);
        }
        else if (_viewType == ViewType.Failed)
        {
            _shortOverview.text = GlobalSettings.Localization.LocalizeString(quest.LocaleKeyFailed);
        }
        
        _picture.spriteName = quest.Picture;
    }

    private void SetTaskDatas(Quest quest)
    {
        var tasks = quest.QuestTargets;
        // Loops over labels, not tasks, so tasks past the last label are not shown and labels past
        // the last task are blanked. Example: 3 labels and 2 tasks give "1. …", "2. …" and an
        // empty third line.
        for (int i = 0; i < _tasksLabels.Count; i++)
        {
            if (i >= tasks.Count)
            {
                _tasksLabels[i].text = string.Empty;
            }
            else
            {
                var tasksData = tasks[i];
                var prefix = (i + 1).ToString() + ". ";

                // The number prefix is joined before formatting, so the localized text supplies
                // the {0}, {1} placeholders that string.Format fills below.
                var taskString = prefix + GlobalSettings.Localization.LocalizeString(tasksData.LocalKey);

                if (tasksData.Args.Count > 0)
                {
                    // Each arg is evaluated against the quest's data context, in order, to fill
                    // the placeholders.
                    var argValues = tasksData.Args.Select(x => x.Value(quest.DataContext));
                    taskString = string.Format(taskString, argValues.Cast<object>().ToArray());
                }

                _tasksLabels[i].text = taskString;
                // A task whose success condition already holds is shown in the positive color;
                // other labels keep their current color.
                if (tasksData.SuccessCondition.Check(quest.DataContext))
                {
                    _tasksLabels[i].color = ColorPalet.Instance.JournalColors.PositiveIncome;
                }
            }

        }
    }

    private void SetRewards(Quest quest)
    {
        // The previous quest's reward views go before this quest's are added.
        foreach (var oldReward in _rewardObjects)
        {
            Destroy(oldReward);
        }
        _rewardObjects.Clear();

        // Copied into a new list so removing the unit reward below leaves quest.QuestRewards
        // unchanged.
        var rewards = new List<QuestReward>();
        rewards.AddRange(quest.QuestRewards);

        // The no-reward label is visible only when the quest has no rewards at all.
        _noRewardLabel.gameObject.SetActive(rewards.Count == 0);

        // Only the first unit reward gets the unit view on the unit anchor; it is removed so it is
        // not placed again among the single rewards, while any further unit reward stays in the
        // list.
        var unitReward = rewards.FirstOrDefault(x => x.Reward == QuestReward.RewardType.Unit);
        if (unitReward != null)
        {
            var rewardObject = NGUITools.AddChild(gameObject, _unitReward.gameObject);
            _rewardObjects.Add(rewardObject);
            var rewardView = rewardObject.GetComponent<RewardView>();
            rewardView.Initalize(unitReward);
            rewardObject.transform.position = _unitAnchor.position;
            rewardObject.transform.rotation = _unitAnchor.rotation;
            rewards.Remove(unitReward);
        }

        // Remaining rewards are ordered by their RewardType value, that is by the enum's
        // declaration order.
        rewards = rewards.OrderBy(x => x.Reward).ToList();
        var anchorIterator = 0;
        foreach (var questReward in rewards)
        {
            // Rewards beyond the anchor count are dropped: with 2 anchors and 3 rewards, the third
            // sorted reward gets no view.
            if(anchorIterator >= _rewardAnchors.Count)
            {
                break;
            }

            var rewardObject = NGUITools.AddChild(gameObject, _singleReward.gameObject);
            _rewardObjects.Add(rewardObject);
            var rewardView = rewardObject.GetComponent<RewardView>();
            rewardView.Initalize(questReward);
            rewardObject.transform.position = _rewardAnchors[anchorIterator].position;
            rewardObject.transform.rotation = _rewardAnchors[anchorIterator].rotation;
            anchorIterator += 1;
        }
    }

    public void OnConfurmPush()
    {
        if (OnQuestDesided != null)
        {
            OnQuestDesided(true);
        }
        // OnHide removes all subscribers after the callback, so a second push does nothing unless
        // someone subscribes again.
        OnHide();
    }
    public void OnDecline()
    {
        if (OnQuestDesided != null)
        {
            OnQuestDesided(false);
        }
        OnHide();
    }

    private void SetButtons(Quest quest)
    {
        // For in-game window quests the confirm button moves to the midpoint between itself and
        // the reject button, and reject is hidden. Example: confirm at (100,0,0) and reject at
        // (-100,0,0) give (-100,0,0) + (200,0,0)/2 = (0,0,0).
        if (quest.PlaceType == TaskPlace.InGameWindow)
        {
            _buttonConfurm.transform.localPosition = _buttonReject.transform.localPosition + ((_buttonConfurm.transform.localPosition - _buttonReject.transform.localPosition)/2);
            _buttonReject.transform.gameObject.SetActive(false);
        }
    }

    private void OnHide()
    {
        // Setting the event to null drops every handler, including the ones added by the owning
        // windows.
        OnQuestDesided = null;
    }

    public void OpenBookstore()
    {
        MapCore.InterfaceManager.ShowInterface<BookStoreWindows>(true);
    }
}

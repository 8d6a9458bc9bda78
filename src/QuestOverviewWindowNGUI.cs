/*
 * Builds and drives the quest journal window. RefreshQuestList destroys every spawned list item,
 * respawns items from the quest manager's active and side quests, then picks one item and hands it
 * to the info panel through ShowQuest. Clicking an item stores its quest's SystemName and rebuilds
 * the list, and the rebuilt list uses that stored name to find the selection again. Deciding on a
 * side quest in the panel accepts or rejects it and also rebuilds. Initialize must run first,
 * because it subscribes to the panel and performs the first build.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class QuestOverviewWindowNGUI : BaseInterface
{
    [SerializeField]
    private UITable _questList;
    [SerializeField]
    private GameObject _questListItemPrefab;
    [SerializeField]
    private QuestInfoPanelNGUI _questPanel;
    [SerializeField]
    private Color _selectColor;
    [SerializeField]
    private UIScrollView _scrollView;

    private List<QuestListItem> _questSpawnList = new List<QuestListItem>();
    private GameObject _currentlySelectedQuest = null;
    /// <summary>
    /// Quest to select and show with _forceViewType on the next rebuild only; RefreshQuestList
    /// clears it once it has been applied.
    /// </summary>
    private Quest _forceQuest = null;
    /// <summary>
    /// SystemName of the last shown or clicked quest, used to reselect the same quest after the
    /// list has been destroyed and respawned.
    /// </summary>
    private string _selectedQuestName = string.Empty;

    private QuestInfoPanelNGUI.ViewType _forceViewType = QuestInfoPanelNGUI.ViewType.Preview;

    public void Initialize(Quest forceQuest = null, QuestInfoPanelNGUI.ViewType viewType = QuestInfoPanelNGUI.ViewType.Preview)
    {
        _forceQuest = forceQuest;
		_forceViewType = viewType;

		_questPanel.OnQuestDesided += QuestPanelOnQuestDesided;

		RefreshQuestList();
	}

	/// <summary>
	/// Main quests are not passed to the quest manager here; for any quest the list is rebuilt so
	/// its item reflects the decision.
	/// </summary>
	void QuestPanelOnQuestDesided(bool isAccepted, Quest quest) 
	{
		if (quest.PlaceType != QuestPlaceType.MainQuests)
		{
			if (isAccepted)
			{
				MapCore.QuestManager.AcceptSideQuest(quest);
			}
			else
			{
				MapCore.QuestManager.RejectSideQuest(quest);
			}
		}
		
		RefreshQuestList();
	}

    public void RefreshQuestList()
    {
        //clear old
        foreach(var spawned in _questSpawnList)
        {
            // Each item is cleared before its GameObject is destroyed, and the list is emptied
            // afterwards so no destroyed item is looked up by the selection code below.
            spawned.Clear();
            Destroy(spawned.gameObject);
        }

        _questSpawnList.Clear();

        //spawn new list
        var activeQuests = MapCore.QuestManager
										.ActiveQuests
										.Where(x => x.Type == QuestType.Main && x.Type != QuestType.Hidden)
										.ToList();

		//spawning new items
		int counter = 101;
		
		// Items get consecutive numbers. With two main quests, three side quests and one other
		// active quest the values are 102 and 103, then 202, 203 and 204, and 205 for the last
		// group, because the counter is not reset before the third loop.
		foreach (var activeQuest in activeQuests.Where(x => x.PlaceType == QuestPlaceType.MainQuests  && x.Type != QuestType.Hidden))
		{
			counter++;
			SpawnQuest(activeQuest, QuestInfoPanelNGUI.ViewType.Preview, counter);
		}
		
		
		counter = 201;
		foreach (Quest sideQuest in MapCore.QuestManager.SideQuests.Where(x => x.Type != QuestType.Hidden))
		{
			counter++;
			// Side quests are spawned with the Start view, while active quests use Preview.
			SpawnQuest(sideQuest, QuestInfoPanelNGUI.ViewType.Start, counter);
		}

		foreach (var activeQuest in activeQuests.Where(x => x.PlaceType != QuestPlaceType.MainQuests && x.Type != QuestType.Hidden))
		{
			counter++;
			SpawnQuest(activeQuest, QuestInfoPanelNGUI.ViewType.Preview, counter);
			
		}

        // A forced quest that is already listed is reinitialised in place with the forced view
        // type; otherwise an extra item is spawned for it, numbered 101 for main quests or 201 for
        // others.
        if(_forceQuest != null)
        {
            var forceQuestUI = _questSpawnList.FirstOrDefault(x => x.Quest == _forceQuest);

            int forceCounter = _forceQuest.PlaceType == QuestPlaceType.MainQuests ? 101 : 201;

            if(forceQuestUI != null)
            {
                forceQuestUI.Initialize(_forceQuest, _forceViewType, forceCounter);
            }
            else
            {
                SpawnQuest(_forceQuest, _forceViewType, forceCounter);
            }
        }
		
		// Selection falls back in order: the forced quest, then the item whose quest has the
		// stored name, then the first item with a quest. When the list is empty, ShowQuest gets
		// null and hides the panel.
		var questItem = _forceQuest != null ? _questSpawnList.FirstOrDefault(x => x.Quest == _forceQuest) : null;
		
		if (questItem == null)
		{
            questItem = string.IsNullOrEmpty(_selectedQuestName) ? _questSpawnList.FirstOrDefault(x => x.Quest != null) : _questSpawnList.FirstOrDefault(x => x.Quest.SystemName == _selectedQuestName);
		}
		
		if (questItem == null)
		{
			questItem = _questSpawnList.FirstOrDefault(x => x.Quest != null);
		}
		
        // Clearing here makes the force one-shot, so later clicks and panel decisions select by
        // name instead.
        _forceQuest = null;
		ShowQuest(questItem);

        // Reposition lays out the freshly spawned children, and the scroll view is reset after
        // that so it uses the new layout.
        _questList.Reposition();
        _scrollView.ResetPosition();
    }

    public void ShowQuest(QuestListItem questItem)
    {
        if(questItem == null)
        {
            _questPanel.gameObject.SetActive(false);

            return;
        }

        _questPanel.gameObject.SetActive(true);

        // Storing the name here lets the next rebuild reselect this quest.
        _selectedQuestName = questItem.Quest.SystemName;

        _questPanel.Initialize(questItem.Quest, questItem.View, StartDepth + 1);

		// Only the shown item is tinted here; no other item is recoloured.
		var sprite = questItem.GetComponent<UISprite>();
		sprite.color = _selectColor;
    }

    public void OnQuestClick(QuestListItem questItem)
    {
        Debug.Log(questItem.Quest.SystemName);

        // The rebuild destroys the clicked item, so the choice survives only through this stored
        // name.
        _selectedQuestName = questItem.Quest.SystemName;

        RefreshQuestList();
    }



    private QuestListItem SpawnQuest(Quest quest, QuestInfoPanelNGUI.ViewType viewType, int counter)
    {
        // AddChild instantiates the prefab under the table so that Reposition lays it out; the
        // prefab must carry a QuestListItem.
        GameObject itemObject = NGUITools.AddChild(this._questList.gameObject, this._questListItemPrefab.gameObject);

        var questItem = itemObject.GetComponent<QuestListItem>();

        questItem.Initialize(quest, viewType, counter);

        _questSpawnList.Add(questItem);

        questItem.QuestClick += OnQuestClick;

        return questItem;
    }

	public void TutorSoftLock()
	{
		GlobalTutorial.step9softlock = true;
	}

	public override void OnButtonBackPush () 
	{
        GlobalTutorial.repeatdialog = false;
		// The quest bubble is shown only while side quests remain.
		MapCore.Map.MapGui.SetQuestBubbleStatus(MapCore.QuestManager.SideQuests.Count > 0);
		base.OnButtonBackPush();

		// In the first campaign the tutorial soft-lock flag is set after the base back handling
		// has run.
		if (MenuLoader.CampaignIndex == 1) TutorSoftLock();
	}

	private void Update(){
		// Return or Escape acts as the back button only on the wp8 platform in the first campaign,
		// and only when the current tutorial count is listed in GlobalTutorial.TutorialCanClose.
		if (PlatformChecker.wp8platform && MenuLoader.CampaignIndex == 1) 
		{
			if (Input.GetKeyDown (KeyCode.Return) || Input.GetKeyDown (KeyCode.Escape)) 
			{
				if (GlobalTutorial.TutorialCanClose.Contains (GlobalTutorial.tutorialcount)) 
				{
					OnButtonBackPush ();
				}
			}
		}
	}

}

/*
 * Shows the active quests in pages of as many entries as there are views, with previous and next
 * navigation. Quests whose journal key is "none" are left out. Each page show selects the first
 * visible entry, and the click path raises OnQuestSelected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIPageQuestsList : UIPaperPage<int>
{
    #region Inspector

    [SerializeField]
    private List<QuestListView> _questViews;

    [SerializeField]
    private UILabel _navLabel;

    [SerializeField]
    private UIButton _nextButton;

    [SerializeField]
    private UIButton _prevButton;
 
    #endregion

    public Action<Quest> OnQuestSelected;

    private int _currentPage;
    
    /// <summary>
    /// The integer context is not used, and the list always opens on the first page.
    /// </summary>
    protected override void OnInitialized(int contextArg1)
    {
        PushSelectors();
        ShowPage(0);
    }

    private void PushSelectors()
    {
        // All views join one shared selection group.
        var group = new SelectionGroup();
        foreach (var questView in _questViews)
        {
            questView.Click += QuestListViewOnClick;
            var selector = questView.GetComponent<UISelector>();
            if (selector != null)
            {
                selector.Enabled = true;
                selector.PushSelectionGroup(group);
            }
        }
    }

    private void QuestListViewOnClick(GameObject questGO)
    {
        var questView = questGO.GetComponent<QuestListView>();
        if (questView == null)
        {
            return;
        }

        if (OnQuestSelected != null)
        {
            // Listeners are notified before the view is visually selected.
            OnQuestSelected(questView.Quest);
        }

        var selector = questGO.GetComponent<UISelector>();
        if (selector == null)
        {
            return;
        }

        selector.Select();
    }

    public void ShowPage(int page)
    {
        _currentPage = page;

        var quests = MapCore.QuestManager.ActiveQuests.Where(x => !x.LocaleKeyJournal.Equals("none", StringComparison.OrdinalIgnoreCase)).ToList();
        // Each page holds one quest per view. For example, 7 quests and 3 views give ceil(7 / 3) =
        // 3 pages, and the last page fills one view and hides the other two.
        var totalPages = Mathf.CeilToInt((float) quests.Count/_questViews.Count);
        // Requests at or past the last page land on the last page, and negative requests land on
        // page 0.
        if (page >= totalPages - 1)
        {
            _currentPage = totalPages -1;
        }
        else if (page < 0)
        {
            _currentPage = 0;
        }

        var skip = _currentPage*_questViews.Count;
        var shown = quests.Skip(skip).Take(_questViews.Count).ToList();

        for (var counter = 0; counter < _questViews.Count; counter++)
        {
            if (counter < shown.Count)
            {
                _questViews[counter].gameObject.SetActive(true);
                _questViews[counter].Initiazlie(shown[counter]);
            }
            else
            {
                _questViews[counter].gameObject.SetActive(false);
            }
        }

        _navLabel.text = string.Format("{0}/{1}", _currentPage + 1, totalPages);
        _prevButton.isEnabled = _currentPage > 0;
        _nextButton.isEnabled = _currentPage < totalPages - 1;

        // Selecting the first visible entry sends its quest to listeners, so a new page never
        // shows stale details.
        var firstActiveView = _questViews.FirstOrDefault(x => x.gameObject.activeSelf);

        if (firstActiveView != null)
        {
            QuestListViewOnClick(firstActiveView.gameObject);
        }
    }

    public void ShowNextPage()
    {
        ShowPage(_currentPage+1);
    }

    public void ShowPrevPage()
    {
        ShowPage(_currentPage - 1);
    }

    public override void Cleanup()
    {
        OnQuestSelected = null;
        foreach (var questView in _questViews)
        {
            questView.Clear();
        }
    }
}

/*
 * Paper control with one quest list page. A quest selected on that page is passed on through
 * QuestSelected.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIPaperQuestsList : UIPaperControl<int>
{
    #region Base

    public Action<Quest> QuestSelected;
   
    protected override void OnPageShow(UIPaperPage page, string pageTitle)
    {
        var pageList = page as UIPageQuestsList;
        if (pageList == null)
        {
            return;
        }
        
        // The handler is added before Initialize because initializing selects the first quest
        // right away, and that selection must reach this control.
        pageList.OnQuestSelected += OnQuestSelected;
        pageList.Initialize(ContextArg1);
    }

    private void OnQuestSelected(Quest quest)
    {
        if (QuestSelected != null)
        {
            QuestSelected(quest);
        }
    }

    protected override void CleanupEvents()
    {
        QuestSelected = null;
    }

    protected override Dictionary<string, Type> Pages
    {
        get
        {
            return new Dictionary<string, Type>()
            {
                {"Quests", typeof(UIPageQuestsList)}
            };
        }
    }

    #endregion
}

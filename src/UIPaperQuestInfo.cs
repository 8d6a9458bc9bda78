/*
 * Paper control with one Info page that shows the quest held in ContextArg1.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIPaperQuestInfo : UIPaperControl<Quest>
{
    #region Base

    protected override void OnPageShow(UIPaperPage page, string pageTitle)
    {
        var pageUI = page as UIPageQuestInfo;
        if (pageUI != null)
        {
            pageUI.Initialize(ContextArg1);
        }
    }
    
    /// <summary>
    /// This control exposes no events, so there is nothing to clear.
    /// </summary>
    protected override void CleanupEvents()
    {
    }

    protected override Dictionary<string, Type> Pages
    {
        get
        {
            return new Dictionary<string, Type>()
            {
                {"Info", typeof(UIPageQuestInfo)}
            };
        }
    }

    #endregion
}

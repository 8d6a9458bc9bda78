/*
 * Paper control for a single faction with Info and Story pages. When a page is shown it receives
 * the faction from ContextArg1. Relation changes from the Info page are passed outward through
 * OnReputationChanged.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Paper control for one faction, with Info and Story pages, each shown for the faction.
/// </summary>
public class UIPaperFactionInfo : UIPaperControl<Faction>
{
    #region base

    public Action<Faction> OnReputationChanged;

    protected override void OnPageShow(UIPaperPage page, string pageTitle)
    {
        var info = page as UIPageFactionInfo;
        if (info != null)
        {
            // The subscription is repeated on every show, which is why UIPageFactionInfo.Cleanup
            // clears its handler list.
            info.OnRelationChanged += OnFactionReputationChanged;
            info.Initialize(ContextArg1);
        }
        var story = page as UIPageFactionStory;
        if (story != null)
        {
            story.Initialize(ContextArg1);
        }
    }

    private void OnFactionReputationChanged(Faction faction)
    {
        if (OnReputationChanged != null)
        {
            OnReputationChanged(faction);
        }
    }

    protected override void CleanupEvents()
    {
        OnReputationChanged = null;
    }

    /// <summary>
    /// A new dictionary is built on each read, mapping page titles to page types.
    /// </summary>
    protected override Dictionary<string, Type> Pages
    {
        get
        {
            return new Dictionary<string, Type>()
            {
                {"Info", typeof (UIPageFactionInfo)},
                {"Story", typeof (UIPageFactionStory)}
            };
        }
    }

    #endregion
}

/*
 * Paper with a single Story page that receives this paper's station when shown and turns it into
 * localized story text. It has no events to clear.
 */
using System;
using System.Collections.Generic;

public class UIPaperStationStory : UIPaperControl<Station>
{
    protected override Dictionary<string, Type> Pages
    {
        get
        {
            return new Dictionary<string, Type>()
            {
                {"Story", typeof(UIPageStationStory)}
            };
        }
    }

    protected override void OnPageShow(UIPaperPage page, string pageTitle)
    {
        var pageStationStory = page as UIPageStationStory;
        if (pageStationStory != null)
        {
            pageStationStory.Initialize(ContextArg1);
        }
    }

    protected override void CleanupEvents()
    {
    }
}

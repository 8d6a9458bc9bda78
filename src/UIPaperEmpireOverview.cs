/*
 * Paper with one Overview page. Showing it passes this paper's integer context to
 * UIPageEmpireOverview, and other page types are ignored. It has no events to clear.
 */
using System.Collections.Generic;

public class UIPaperEmpireOverview : UIPaperControl<int>
{
    protected override Dictionary<string, System.Type> Pages
    {
        get
        {
            return new Dictionary<string, System.Type>()
            {
                {"Overview", typeof(UIPageEmpireOverview)},
            };
        }
    }

    protected override void OnPageShow(UIPaperPage page, string pageTitle)
    {
        var overviewPage = page as UIPageEmpireOverview;
        if (overviewPage != null)
        {
            overviewPage.Initialize(ContextArg1);
        }
    }

    protected override void CleanupEvents()
    {
    }
}

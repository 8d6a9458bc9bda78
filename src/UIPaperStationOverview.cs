/*
 * Paper with a single View page that is initialized with this paper's station when shown. The type
 * test guards the cast, and no events need clearing.
 */
using System;
using System.Collections.Generic;

public class UIPaperStationOverview : UIPaperControl<Station>
{
    protected override Dictionary<string, Type> Pages
    {
        get
        {
            return new Dictionary<string, Type>()
            {
                {"View", typeof(UIPageStationOverview)}
            };
        }
    }

    protected override void OnPageShow(UIPaperPage page, string pageTitle)
    {
        if (page is UIPageStationOverview)
        {
            var overviewPage = page as UIPageStationOverview;
            overviewPage.Initialize(ContextArg1);
        }
    }

    protected override void CleanupEvents()
    {
    }
}

/*
 * Paper with Stations and Squads pages, both initialized with this paper's integer context when
 * shown. Each cast is checked separately, so a page of any other type is left uninitialized. There
 * are no events to clear.
 */
using System.Collections.Generic;

public class UIPaperEmpireOverviewDetails : UIPaperControl<int>
{
    protected override Dictionary<string, System.Type> Pages
    {
        get
        {
            return new Dictionary<string, System.Type>()
            {
                {"Stations", typeof(UIPageStationList)},
                {"Squads", typeof(UIEmpirePageSquads)},
            };
        }
    }

    protected override void OnPageShow(UIPaperPage page, string pageTitle)
    {
        var squadList = page as UIEmpirePageSquads;
        if (squadList != null)
        {
            squadList.Initialize(ContextArg1);
        }

        var stationList = page as UIPageStationList;
        if (stationList != null)
        {
            stationList.Initialize(ContextArg1);
        }
    }

    protected override void CleanupEvents()
    {
    }
}

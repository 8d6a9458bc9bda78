/*
 * Journal paper for an existing building, with an info page and a story page. It forwards the info
 * page's confirmed action as ActionConfurm together with its building; after a stop or resume, the
 * action is null.
 */
using System;
using System.Collections.Generic;

public class UIPaperConstructedBuildingInfo : UIPaperControl<Building, List<BuildingActionDefinition>, Station>
{
    public Action<Building, BuildingActionDefinition> ActionConfurm;

    protected override Dictionary<string, Type> Pages
    {
        get
        {
            return new Dictionary<string, Type>()
            {
                {"InfoConstructed", typeof(UIPageConstructedBuildingInfo)},
                {"Story", typeof(UIPageBuildingStory)},
            };
        }
    }

    protected override void OnPageShow(UIPaperPage page, string pageTitle)
    {

        var infoPage = page as UIPageConstructedBuildingInfo;
        if (infoPage != null)
        {
            infoPage.ActionConfirmed += OnActionConfurm;

            // The page takes building, station, actions, while this paper holds building, actions,
            // station. That is why ContextArg3 comes before ContextArg2.
            infoPage.Initialize(ContextArg1, ContextArg3, ContextArg2);
        }

        var storyPage = page as UIPageBuildingStory;
        if (storyPage != null)
        {
            // The story page needs only the building's original data.
            storyPage.Initialize(ContextArg1.Original);
        }
    }

    private void OnActionConfurm(BuildingActionDefinition action)
    {
        if (ActionConfurm != null)
        {
            ActionConfurm.Invoke(ContextArg1, action);
        }
    }

    protected override void CleanupEvents()
    {
        ActionConfurm = null;
    }
}

/*
 * Journal paper for a building not yet built, with an info page and a story page. The info page
 * gets the selected map point's station and the building data. Its parameterless ActionConfirmed
 * is turned into ActionConfurm, which carries this paper's building data and action definition.
 */
using System;
using System.Collections.Generic;

public class UIPaperBuildingInfo : UIPaperControl<BuildingOriginalData, BuildingActionDefinition>
{
    public Action<BuildingOriginalData, BuildingActionDefinition> ActionConfurm;

    protected override Dictionary<string, Type> Pages
    {
        get
        {
            return new Dictionary<string, Type>()
            {
                {"InfoUnConstructed", typeof(UIPageBuildingInfo)},
                {"Story", typeof(UIPageBuildingStory)},
            };
        }
    }

    protected override void OnPageShow(UIPaperPage page, string pageTitle)
    {
        var infoPage = page as UIPageBuildingInfo;
        if (infoPage != null)
        {
            // The journal is open on the selected station.
            infoPage.ActionConfirmed += OnActionConfurm;
            infoPage.Initialize(MapCore.Map.SelectedMapPoint.GetStation(), ContextArg1, null);
        }

        var storyPage = page as UIPageBuildingStory;
        if (storyPage != null)
        {
            storyPage.Initialize(ContextArg1);
        }
    }

    private void OnActionConfurm()
    {
        if (ActionConfurm != null)
        {
            ActionConfurm.Invoke(ContextArg1, ContextArg2);
        }
    }

    /// <summary>
    /// Clears only this paper's listeners; the info page's ActionConfirmed is not touched here.
    /// </summary>
    protected override void CleanupEvents()
    {
        ActionConfurm = null;
    }
}

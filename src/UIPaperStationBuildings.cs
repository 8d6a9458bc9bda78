/*
 * Hosts the single Buildings page for a station and relays its two selection events outward with
 * the same signatures. OnPageShow subscribes the private forwarders before calling Initialize, so
 * the page has its listeners before it fills itself. A page of another type is ignored, and
 * CleanupEvents clears only this control's own subscribers.
 */
using System;
using System.Collections.Generic;

public class UIPaperStationBuildings : UIPaperControl<Station>
{
    public Action<BuildingOriginalData, BuildingActionDefinition> UnConstructedBuildingSelected;
    public Action<Building, List<BuildingActionDefinition>> ConstructedBuildingSelected;

    protected override Dictionary<string, Type> Pages
    {
        get
        {
            return new Dictionary<string, Type>()
            {
                {"Buildings", typeof(UIPageStationBuildings)}
            };
        }
    }

    protected override void OnPageShow(UIPaperPage page, string pageTitle)
    {
        var pageStatiobBuildings = page as UIPageStationBuildings;
        if (pageStatiobBuildings == null)
            return;

        // Each showing adds another pair of handlers to the page's delegates; the page's Cleanup
        // sets them to null.
        pageStatiobBuildings.UnConstructedBuildingSelected += OnUnConstructedBuildingSelected;
        pageStatiobBuildings.ConstructedBuildingSelected += OnConstructedBuildingSelected;

        pageStatiobBuildings.Initialize(ContextArg1);
    }

    private void OnUnConstructedBuildingSelected(BuildingOriginalData buildingOriginalData, BuildingActionDefinition definition)
    {
        if (UnConstructedBuildingSelected != null)
        {
            UnConstructedBuildingSelected.Invoke(buildingOriginalData, definition);
        }
    }

    private void OnConstructedBuildingSelected(Building building, List<BuildingActionDefinition> definition)
    {
        if (ConstructedBuildingSelected != null)
        {
            ConstructedBuildingSelected.Invoke(building, definition);
        }
    }

    protected override void CleanupEvents()
    {
        UnConstructedBuildingSelected = null;
        ConstructedBuildingSelected = null;
    }
}

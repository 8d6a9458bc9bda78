/*
 * Drives the buildings tab of a station journal. The left paper reports a selected building, and
 * each selection opens a matching info paper on the right. Confirming an action on either right
 * paper calls Refresh. Refresh calls Hide, recreates the left paper and runs OnInitialized again,
 * which reads ContextArg1 rather than its own parameter.
 */
using System.Collections.Generic;

using UnityEngine;

public class UIJournalTabStationBuildings : UIJournalTab<UIPaperStationBuildings, Station>
{
	public UIJournalTabStationBuildings(PaperController left, PaperController right)
		: base(left, right)
	{
	}

	protected override void OnInitialized(Station arg)
	{
		LeftPaperControl.UnConstructedBuildingSelected += UnConstructedBuildingSelected;
		LeftPaperControl.ConstructedBuildingSelected += ConstructedBuildingSelected;
		// Handlers are attached before Initialize, so any selection event raised during
		// initialization would already reach them.
		LeftPaperControl.Initialize(ContextArg1);
	}

	private void UnConstructedBuildingSelected(BuildingOriginalData buildingOriginalData, BuildingActionDefinition buildingAction)
	{
		UIPaperBuildingInfo paper = CreateRightPaper<UIPaperBuildingInfo>();
		paper.ActionConfurm += UnConstructedActionConfirmed;
		paper.Initialize(buildingOriginalData, buildingAction);
	}

	private void ConstructedBuildingSelected(Building building, List<BuildingActionDefinition> buildingAction)
	{
		UIPaperConstructedBuildingInfo paper = CreateRightPaper<UIPaperConstructedBuildingInfo>();
		paper.ActionConfurm += ConstructedActionConfurmed;
		paper.Initialize(building, buildingAction, ContextArg1);
	}

	private void ConstructedActionConfurmed(Building building, BuildingActionDefinition buildingAction)
	{
		Refresh();
	}

	private void UnConstructedActionConfirmed(BuildingOriginalData buildingOriginalData, BuildingActionDefinition buildingAction)
	{
		Refresh();
	}

	private void Refresh()
	{
		Hide();
		// OnInitialized subscribes to and initializes LeftPaperControl, so it has to run after the
		// left paper is recreated.
		CreateLeftPaper();
		OnInitialized(ContextArg1);
	}
}

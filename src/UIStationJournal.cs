/*
 * Station specialization of the generic journal. Show opens it with the overview, units and
 * buildings tabs, with the overview first. CreateTab builds the matching tab object from Left and
 * Right and initializes it with ContextArg1; any other tab value yields null. Exiting hides the
 * open tab, notifies the map GUI and starts the Close coroutine, and the back button goes through
 * the same path.
 */
using System.Collections.Generic;

public class UIStationJournal : UIJournal<Station> {

	protected override UIJournalTab CreateTab( JournalTab tab )
	{
		switch( tab ){
			case JournalTab.Overview:	return CreateOverview();
			case JournalTab.Units:		return CreateUnits();
			case JournalTab.Buildings:	return CreateBuildings();
			default:					return null;
		}
	}

	UIJournalTabStationBuildings CreateBuildings()
	{
		var buildings = new UIJournalTabStationBuildings( Left, Right );
		buildings.Initialize( ContextArg1 );
		return buildings;
	}

	UIJournalTabStationOverview CreateOverview()
	{
		var overview = new UIJournalTabStationOverview( Left,  Right );
		overview.Initialize( ContextArg1 );
		return overview;
	}

	UIJournalTabStationUnits CreateUnits()
	{
		var units = new UIJournalTabStationUnits( Left, Right );
		units.Initialize( ContextArg1 );
		return units;
	}

	protected override void OnJournalExit()
	{
		if( SelectedTab != null ){
			SelectedTab.Hide();
		}

		MapCore.Map.MapGui.OnBigWindowClose();

		StartCoroutine( Close() );
	}

	public override void OnButtonBackPush()
	{
		OnJournalExit();
	}

	public void Show( Station station )
	{
		Initialize( station, new List<JournalTab>{ JournalTab.Overview, JournalTab.Units, JournalTab.Buildings }, JournalTab.Overview );
	}
}

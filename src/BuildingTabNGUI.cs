/*
 * Drives the station buildings panel. A fixed set of slot widgets mirrors the station's buildings,
 * and the other side shows either the construction list or the info page for one building.
 * Initialize subscribes to the build list and calls OnBackButtonPush, which redraws the slots and
 * opens the first unfinished building, or the build list when there is none. Build, demolish and
 * production-switch actions change the station and then redraw through the same calls. The market
 * building also drives the static Station.isMarketEnabled flag and the matching PlayerPrefs key.
 */
using System;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Панелька с заводами и пр Станции/
/// </summary>
public class BuildingTabNGUI : MonoBehaviour {

	Station _station;
	Player _player;

	Building _selectedBuilding;

	[SerializeField] List<UIBuildingSlot> _stationBuildings;
	[SerializeField] BuildListNGUI _buildList;
	[SerializeField] UIPageBuildingInfo _buildingInfo;

	[SerializeField] UISprite _listSelector;

	public void Initialize( Station station, Player player )
	{
		_buildList.OnBuildingClick += OnShowBuildClick;

		_station = station;
		_player = player;

		OnBackButtonPush();
	}

	public void OnBackButtonPush()
	{
		ShowBuildings();
		// An unfinished construction takes priority, so returning to the panel reopens its info
		// page instead of the list.
		var constructedBuilding = _stationBuildings.FirstOrDefault( x=>x.Context != null  && !x.Context.IsConstucted );
		if( constructedBuilding != null ){
			OnConstructedBuildingClick( constructedBuilding );
		} else {
			ShowBuildList();
		}

	}

	void ShowBuildingInfo( BuildingOriginalData original, Building building )
	{
		if( ! _buildingInfo.gameObject.activeSelf ){
			_buildingInfo.gameObject.SetActive(true);
		}

		if( _buildList.gameObject.activeSelf ){
			_buildList.gameObject.SetActive(false);
		}

		_buildingInfo.Initialize( _station, original,  building );
	}

	void ShowBuildList()
	{
		_listSelector.gameObject.SetActive(false);

		if( _buildingInfo.gameObject.activeSelf ){
			_buildingInfo.gameObject.SetActive(false);
		}

		if( !_buildList.gameObject.activeSelf ){
			_buildList.gameObject.SetActive(true);
		}

		_buildList.Initialize( _station );

		// The scroll view is reset later, in a coroutine, instead of straight after Initialize.
		StartCoroutine(RepositionateScrollView());
	}

	void ShowBuildings()
	{
		var stationBuildings = _station.Buildings;

		// Widgets map by index. For example, with 3 buildings, 5 slots and 6 widgets, widgets 0–2
		// show buildings, 3–4 show as free slots and 5 is hidden.
		for( int i = 0; i < _stationBuildings.Count; ++i)
		{
			if( i < stationBuildings.Count ){
				_stationBuildings[i].gameObject.SetActive(true);

				_stationBuildings[i].PushContext( stationBuildings[i] );
			} else if( i < _station.Slots.Count ){
				_stationBuildings[i].gameObject.SetActive(true);

				_stationBuildings[i].MakeFree();
			} else {
				_stationBuildings[i].gameObject.SetActive( false );
			}
		}
	}

	public void OnConstructedBuildingClick( UIBuildingSlot slot )
	{
		var building = slot.Building;
		// Free slots have no Building, so clicking one leaves the view unchanged.
		if( building == null ){
			return;
		}

		ShowBuildingInfo( building.Original, building );

		_listSelector.gameObject.SetActive(true);
		// The selector sprite moves onto the clicked slot; ShowBuildList hides it again.
		_listSelector.transform.position = slot.transform.position;
	}

	public void OnShowBuildClick( BuildingOriginalData building )
	{
		// A null building makes the info page describe a design that is not built yet.
		ShowBuildingInfo( building, null );
	}

	public void OnBuildClick()
	{
		if( _buildingInfo.Original != null ){

			// This reads a static flag on the info page. When it is set, the "NotEnoughBullets"
			// interface opens and nothing is constructed.
			if (UIPageBuildingInfo.notenoughbullets) {
				MapCore.InterfaceManager.ShowInterface ("NotEnoughBullets");
			} else {

				_station.ConstructBuilding (_buildingInfo.Original, true, false);
				OnBackButtonPush ();
			}
		}
	}

	public void OnDemolishClick()
	{
		if( _buildingInfo.Building == null ){
			return;
		}
		// For a forpost, demolishing destroys nothing; it only closes the journal window.
		if (_buildingInfo.Building.Original.IsForpost ()) {
			var journal = MapCore.InterfaceManager.GetInterface<JournalWindowNGUI> ();
			if (journal != null) {
				journal.OnButtonBackPush ();

			}
			return;
		}
		if (_buildingInfo.Building.Original.SysName.Contains (Constants.MarketBuildingName) == true) {
			Station.isMarketEnabled = false;
			PlayerPrefs.SetInt ("isMarketEnabled", 0);
		}
		_station.DestroyBuilding( _buildingInfo.Building, loseResources:true );
		OnBackButtonPush();
	}


	public void SwitchProduction()
	{
		if( _buildingInfo.Building == null ){
			return;
		}

		var toswitch = _buildingInfo.Building;

		// This toggles the state by passing the inverse of the current StopedByPlayer.
		_station.SetProductionStatus( _buildingInfo.Building, !_buildingInfo.Building.StopedByPlayer ) ;

		// StopedByPlayer is read again after the call, so the market flag follows whatever state
		// the station actually applied.
		if (toswitch.Original.SysName.Contains (Constants.MarketBuildingName) == true) {
			if (_buildingInfo.Building.StopedByPlayer == true) {
				Station.isMarketEnabled = false;
				PlayerPrefs.SetInt ("isMarketEnabled", 0);
			} else {
				Station.isMarketEnabled = true;
				PlayerPrefs.SetInt ("isMarketEnabled", 1);
			}
		}
		ShowBuildings();

		// This reselects the same building so its info page stays open after the slots are
		// redrawn.
		var constructedBuilding = _stationBuildings.FirstOrDefault( x=>x.Context != null && x.Context == toswitch );
		if( constructedBuilding != null ){
			OnConstructedBuildingClick( constructedBuilding );
		}
	}

	public IEnumerator RepositionateScrollView()
	{
		// The code waits three end-of-frame points after ShowBuildList rebuilt the list before
		// resetting the scroll view.
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();

		// The panel may have been destroyed while the coroutine waited; Unity's null check covers
		// that case.
		if( _buildList != null ){
			_buildList.RefreshScrollView();
		}
	}
}

/*
 * Builds the list of buildings a station can construct. Refresh destroys every existing row, asks
 * the station for its constructible buildings and creates one item prefab per entry in either the
 * regular table or the upgrade table. It then lays out both tables and resets the scroll view.
 * Each row's ItemClick goes through OnItemClick, which re-raises the row's data as OnBuildingClick
 * for the owning panel. Initialize must run before Refresh, because Refresh reads the stored
 * station.
 */
using System;
using UnityEngine;

/// <summary>
/// Список зданий для постройки
/// </summary>
public class BuildListNGUI : MonoBehaviour {

	[SerializeField] UITable _grid;
	[SerializeField] UITable _updategrid;
	[SerializeField] UILabel _updatelabel;
	[SerializeField] UIScrollView _scrollView;

	[SerializeField] GameObject _itemPrefab;
	Station _station;

	public event Action<BuildingOriginalData> OnBuildingClick;

	public void Initialize( Station station )
	{
		_station = station;
		Refresh();
	}

	public void Refresh()
	{
		// This searches the whole hierarchy, so it covers both tables. By default Unity returns
		// only active objects here.
		UIBuildingListItem[] gridchilds = GetComponentsInChildren<UIBuildingListItem>();
		foreach (UIBuildingListItem child in gridchilds) {
			child.Clean();

			// Destroy takes effect only at the end of the frame, so the old row would still be a
			// child during this frame's Reposition. Deactivating it removes it from view at once.
			child.gameObject.SetActive(false);
			Destroy(child.gameObject);
		}

		var items = _station.GetBuildingsForConstruction();

		_updatelabel.gameObject.SetActive(false);
		foreach( var bItem in items )
		{
			// Upgrades go to their own table. The upgrade label is shown only while one appears.
			if (bItem.ConstructionType != ConstructionType.upgrade) {
					var itemObj = NGUITools.AddChild (_grid.gameObject, _itemPrefab.gameObject);
					var uiBuildingItem = itemObj.GetComponent<UIBuildingListItem> ();

					uiBuildingItem.PushContext (bItem);
					uiBuildingItem.ItemClick += OnItemClick;
			} else {
					var itemObj = NGUITools.AddChild(_updategrid.gameObject, _itemPrefab.gameObject);
					var uiBuildingItem = itemObj.GetComponent<UIBuildingListItem> ();

					uiBuildingItem.PushContext (bItem);
					uiBuildingItem.ItemClick += OnItemClick;
					_updatelabel.gameObject.SetActive(true);
			}
		}

		// Both tables are repositioned after all rows exist, so the scroll view reset below
		// measures the new layout.
		_grid.Reposition();
		_updategrid.Reposition();

		RefreshScrollView();
	}

	public void RefreshScrollView()
	{
		_scrollView.ResetPosition();
		_scrollView.UpdatePosition();
	}

	public void OnItemClick( UIBuildingListItem buildingItem )
	{
		var building = buildingItem.Context;
		// The event is raised only when the row carries data and someone has subscribed.
		if( building != null && OnBuildingClick != null ){
			OnBuildingClick( building );
		}
	}
}

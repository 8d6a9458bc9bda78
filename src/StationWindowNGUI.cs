/*
 * Station window built on the tabbed journal. Initialize filters and binds the tabs itself, keying
 * each button by its Icon, and then opens the requested tab or else the last one. OnTabClick lets
 * the base class spawn the panel, then initializes whichever building, overview or squad component
 * that panel carries.
 */
using System.Linq;
using UnityEngine;


public class StationWindowNGUI : JournalWindowNGUI {

	public MapPoint MapPoint { get; private set; }
	public Station Station { get; private set; }

	public void Initialize( MapPoint mapPoint, string firstTab = null)
	{
		MapPoint = mapPoint;
		Station = mapPoint.GetStation();

		if( Station == null || !Station.Owner.IsHuman ){
			// This edits the serialized list itself, so the later index loop sees the reduced tab
			// set.
			_tabs.RemoveAll( x=>x.ReqStation );
		}

		for( int i = 0; i < _tabPlaces.Count; ++i ){
			if( _tabs.Count > i ){
				_tabPlaces[i].gameObject.SetActive( true );

				var tabButton = _tabPlaces[i];
				var tabValues = _tabs[i];

				var tabButtonSprite = tabButton.GetComponent<UISprite>();
				tabButtonSprite.spriteName = tabValues.Icon;
				
				var button = tabButton.GetComponent<UIButton>();
				EventDelegate callback = new EventDelegate (this, "OnTabClick");
				// The base lookup compares this Icon against each tab's Prefix, ignoring case, so
				// the two must match for a tab to open.
				callback.parameters[0] = new EventDelegate.Parameter(tabValues.Icon);
				button.onClick.Add(callback);

				// For the station whose Index is 208, buttons whose icon contains "buildings" or
				// "initiative" are hidden, but their tabs stay in the list.
				if( Station != null && Station.Index == 208) {
					if (tabValues.Icon.Contains("buildings") == true) {
						button.gameObject.SetActive(false);
					}
					if (tabValues.Icon.Contains("initiative") == true) {
						button.gameObject.SetActive(false);
					}
				}

			} else {
				_tabPlaces[i].gameObject.SetActive( false );
			}

		}

		if( string.IsNullOrEmpty(firstTab) ){
			// Without firstTab, the last remaining tab opens. This requires at least one tab.
			OnTabClick( _tabs[_tabs.Count-1].Icon );
		} else {
			OnTabClick( firstTab );
		}
	}

	public override void OnTabClick (string iconName)
	{
		base.OnTabClick(iconName);

		if( CurrentPannel != null )
		{
			var buildingTab = CurrentPannel.GetComponent<BuildingTabNGUI>();
			if( buildingTab != null ){
				buildingTab.Initialize( MapPoint.GetStation(), MapCore.Map.HumanPlayer );
				return;
			}

			var overviewTab = CurrentPannel.GetComponent<StationOverviewTabNGUI>();
			if( overviewTab != null ){
				overviewTab.Initialize( MapPoint.GetStation() );
				return;
			}

			var squadOverview = CurrentPannel.GetComponent<StationSquadOverview>();
			if( squadOverview != null ){
				squadOverview.Initialize( MapPoint );
				return;
			}
		}
	}
	public override void OnButtonBackPush ()
	{
		// The map GUI is notified before the base close destroys the current panel.
		MapCore.Map.MapGui.OnBigWindowClose();
		base.OnButtonBackPush ();
	}
				
	void Update(){
		// The keys close the window only on the wp8 platform with CampaignIndex 1, and only when
		// the current tutorialcount is in TutorialCanClose and is not 27.
		if (PlatformChecker.wp8platform && MenuLoader.CampaignIndex == 1) {
			if (Input.GetKeyDown (KeyCode.Return) || Input.GetKeyDown (KeyCode.Escape)) {
				if (GlobalTutorial.TutorialCanClose.Contains (GlobalTutorial.tutorialcount) && GlobalTutorial.tutorialcount != 27) {
					OnButtonBackPush ();
				}
			}
		}
	}
}

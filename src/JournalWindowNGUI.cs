/*
 * Base window with a row of tab buttons and a content area. Initialize pairs each button slot with
 * the tab settings at the same index, labels it with an icon or localized text, and binds its
 * click to OnTabClick with the tab's Prefix. OnTabClick finds the settings by a case-insensitive
 * Prefix match and replaces the current panel with a new instance of that tab's prefab under the
 * spawn anchor. It also lifts the new panel's depths above the window. Closing destroys the open
 * panel before the base close runs.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;

public class JournalWindowNGUI : BaseInterface {

	#region Settings classes

	[Serializable]
	public class TabSettings
	{
		public string Icon;
		public string LocalKey;
		public string Prefix;
		public GameObject Pannel;
		public bool ReqStation;
		public bool SetTitle;
	}

	#endregion


	[SerializeField] UILabel _title;
	[SerializeField] protected Transform _spawnAnchor;

	public GameObject CurrentPannel { get; protected set; }	

	#region Config

	[SerializeField]protected List<UIButton> _tabPlaces;
	[SerializeField] protected List<TabSettings> _tabs;

	#endregion

	public virtual void Initialize()
	{
		for( int i = 0; i < _tabPlaces.Count; ++i ){
			if( _tabs.Count > i ){
				_tabPlaces[i].gameObject.SetActive( true );

				var tabButton = _tabPlaces[i];
				var tabValues = _tabs[i];

				// An icon takes precedence over text. When both are empty, the button keeps its
				// prefab appearance.
				if( !string.IsNullOrEmpty(tabValues.Icon) ){

					var tabButtonSprite = tabButton.GetComponent<UISprite>();
					tabButtonSprite.spriteName = tabValues.Icon;

				} else if( !string.IsNullOrEmpty(tabValues.LocalKey ) ){

					var tabButtonLabel = tabButton.GetComponent<UILabel>();
					tabButtonLabel.text = GlobalSettings.Localization.LocalizeString( tabValues.LocalKey ).ToUpper();

				}
				
				var button = tabButton.GetComponent<UIButton>();
				EventDelegate callback = new EventDelegate (this, "OnTabClick");
				// NGUI fills OnTabClick's single string parameter from this slot, so each button
				// carries its own Prefix.
				callback.parameters[0] = new EventDelegate.Parameter(tabValues.Prefix);
				button.onClick.Add(callback);

			} else {

				_tabPlaces[i].gameObject.SetActive( false );
				
			}
		}
	}

	public virtual void OnTabClick( string prefixName )
	{
		var settings = _tabs.FirstOrDefault( x=>String.Equals( prefixName, x.Prefix, StringComparison.InvariantCultureIgnoreCase ) );
		// An unknown prefix or a missing prefab leaves the current panel in place.
		if( settings != null && settings.Pannel != null )
		{
			if( CurrentPannel != null ){
				// The old panel is destroyed immediately rather than at frame end, so it is gone
				// before its replacement is created.
				DestroyImmediate( CurrentPannel.gameObject );
				CurrentPannel = null;
			}

			CurrentPannel = NGUITools.AddChild( _spawnAnchor.gameObject, settings.Pannel );
			var panels = CurrentPannel.GetComponentsInChildren<UIPanel>();
			foreach( UIPanel panel in panels ){
				// Depths are offset, not replaced. For example, with StartDepth 10, a panel at
				// depth 1 becomes 13, which keeps the prefab's internal ordering.
				panel.depth = StartDepth + 2 + panel.depth;
			}
			
			if( settings.SetTitle ){
				SetLabel( settings.LocalKey );
			}
		}
	}

	public void SetLabel( string localKey )
	{
		_title.text = GlobalSettings.Localization.LocalizeString( localKey );
	}

	public override void OnButtonBackPush ()
	{
		if( CurrentPannel != null ){
			Destroy( CurrentPannel.gameObject );
		}

		base.OnButtonBackPush ();
	}

}

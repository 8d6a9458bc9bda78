/*
 * One row in a squad list. Initialize writes the squad name and current station into the label,
 * picks an icon, and fills the avatar widgets from the squad's units. VisitStation runs the stored
 * close callback and then selects the squad's remembered map point on the map.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Строка для NGUI с юнитом диспетчери/
/// </summary>
public class NotebookSquadItem : MonoBehaviour {

	[SerializeField] UISprite _squadIcon;
	[SerializeField] UILabel _squadLabel;
	[SerializeField] List<UnitAvatar> _squadAvatars;

	MapPoint _squadStation;

	Action _onClose;

	public void Initialize( Squad squad, Action onClose  )
	{
		_squadStation = squad.CurrentPoint;
		_onClose = onClose;

		var squadName = GlobalSettings.Localization[squad.GetLocalizedName()];
		// Line breaks in the station name become spaces so the label stays on one line.
		var stationName= GlobalSettings.Localization.LocalizeStationName( squad.CurrentPoint.SysName ).Replace( '\n', ' ' );
		_squadLabel.text = string.Format( "{0}: {1}", squadName, stationName );


		if( squad.SquadName == SquadName.Guards ){
			_squadIcon.spriteName = "icon-player-squad-guard";
		} else {
			_squadIcon.spriteName = GlobalSettings.CreateSquadNameIconName( squad.SquadName );
		}


		// Avatar widgets beyond the unit count are hidden. Units beyond the widget count are not
		// shown.
		for( int i = 0; i < _squadAvatars.Count; ++i ){
			if( i < squad.Units.Count ){
				_squadAvatars[i].gameObject.SetActive( true );
				_squadAvatars[i].Initialize( squad.Units[i], true );	
			} else {
				_squadAvatars[i].gameObject.SetActive( false );
			}
		}
	}

	public void VisitStation()
	{
		if( _onClose != null ){
			_onClose();
		}

		// The coroutine runs on the map object, not on this row, so it keeps going if the close
		// callback disables or destroys the row.
		MapCore.Map.StartCoroutine( MapCore.Map.OnlySelectMapPoint( _squadStation, true ));
	}

	public void Cleanup()
	{
		// Dropping the callback means a later VisitStation only selects the station.
		_onClose = null;
	}
}

/*
 * Tells the player that a station is starving and can center the map on it. Initialise fills the
 * label from the localized template with the station name, turning line breaks into spaces;
 * OnCentrate deselects any squad, selects the station's map point and closes.
 */
using UnityEngine;

public class HungerScreenNGUI : BaseInterface
{
    [SerializeField]
    private UILabel _hungerStation;

    private Station _station;

    public HungerScreenNGUI()
    { }

    public void Initialise(Station station)
    {
        _station = station;
        _hungerStation.text = string.Format(GlobalSettings.Localization.LocalizeString("hunger-window-station"),
            GlobalSettings.Localization.LocalizeStationName(_station.Position.SysName)).Replace("\n", " ");
    }

    public void OnClose()
    {
        StartCoroutine(Close());
    }

    public void OnCentrate()
    {
        if(MapCore.Map.SelectedSquad != null)
        {
            MapCore.Map.DeselectSquad();
        }

        // The coroutine runs on MapCore.Map rather than on this window, which closes right after.
        MapCore.Map.StartCoroutine(MapCore.Map.OnlySelectMapPoint(_station.Position, true));
        OnClose();
    }
}

using System;
using UnityEngine;

/// <summary>
/// A row of the notebook's station list: the station's name and what it brings each turn. A tap
/// tells the list, which closes the notebook, and selects the station on the map.
/// </summary>
public class NotebookStationItem : MonoBehaviour
{
    [SerializeField]
    private UILabel _stationLabel;
    [SerializeField]
    private UILabel _bulletsLabel;
    [SerializeField]
    private UILabel _foodLabel;

    private Station _station;
    private Action _onSelect;

    public void Initialize(Station station, Action onSelect)
    {
        _station = station;
        _onSelect = onSelect;
        _stationLabel.text = GlobalSettings.Localization.LocalizeStationName(station.Position.SysName).Replace('\n', ' ');
        var upkeep = station.UpkeepResources();
        _bulletsLabel.text = upkeep.Money.ToString();
        _foodLabel.text = upkeep.Food.ToString();
    }

    public void OnClick()
    {
        if (_onSelect == null)
        {
            return;
        }
        _onSelect();
        MapCore.Map.StartCoroutine(MapCore.Map.OnlySelectMapPoint(_station.Position, true));
    }

    public void Cleanup()
    {
        _onSelect = null;
    }
}

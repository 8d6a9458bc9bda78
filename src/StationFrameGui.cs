using UnityEngine;

/// <summary>
/// The frame of the selected station on the map: its name, owner, and the button that opens it.
/// While a squad walks, the frame shows no buttons.
/// </summary>
public class StationFrameGui : MonoBehaviour
{
    public enum ViewMode
    {
        Normal,
        NoButtons
    }

    [SerializeField]
    private UILabel _stationName;
    [SerializeField]
    private UILabel _owner;
    [SerializeField]
    private UIButton _openButton;

    public ViewMode Mode { get; private set; }
    public MapPoint Point { get; private set; }

    void Awake()
    {
        _openButton.onClick.Add(new EventDelegate(this, "Open"));
        Show(null);
    }

    public void SetMode(ViewMode mode)
    {
        Mode = mode;
        _openButton.gameObject.SetActive(mode == ViewMode.Normal && Point != null && Point.GetStation() != null);
    }

    /// <summary>Shows the point (nothing for null).</summary>
    public void Show(MapPoint point)
    {
        Point = point;
        var station = point == null ? null : point.GetStation();
        _stationName.text = point == null ? string.Empty : GlobalSettings.Localization.LocalizeStationName(point.SysName);
        _owner.text = station == null ? string.Empty : GlobalSettings.Localization.LocalizeString("faction-" + station.Owner.Faction.ToString().ToLower());
        SetMode(Mode);
    }

    public void Open()
    {
        if (Point != null && Point.GetStation() != null && Point.GetStation().GetActionCommand() == StationCommands.Enter)
        {
            MapCore.Map.MapGui.OpenJournal(Point);
        }
    }
}

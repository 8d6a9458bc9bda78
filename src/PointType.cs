/// <summary>
/// A map point is a station (Normal) or a waypoint of a tunnel that squads pass through (Hidden).
/// </summary>
public enum PointType
{
    Normal,
    Hidden
}

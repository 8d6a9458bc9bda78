/// <summary>
/// The names the human player's squads take; None (also written NONE) for unnamed squads.
/// </summary>
public enum SquadName
{
    None = 0,
    NONE = None,
    Guards,
    Assassins,
    WayFinders,
    TunnelCrazy,
    Maradeur
}

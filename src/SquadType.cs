/// <summary>
/// A station's garrison (it sorts first), a squad that moves on the map (named Assault, Default,
/// Normal or Squad by different files), or a stationary group.
/// </summary>
public enum SquadType
{
    Garissoned = 0,
    Assault = 1,
    Default = Assault,
    Normal = Assault,
    Squad = Assault,
    SquadGroupStationary = 2
}

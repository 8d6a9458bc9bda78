/// <summary>
/// A link between map points: Normal costs a step, NoMoveEffect costs nothing, OnlyPlayer is open to
/// the human player's squads alone and Impassable to nobody.
/// </summary>
public enum ConnectionType
{
    Normal,
    OnlyPlayer,
    NoMoveEffect,
    Impassable
}

/// <summary>
/// Where a player stands in the current turn.
/// </summary>
public enum TurnPhase
{
    Start,
    InProgress,
    Ended
}

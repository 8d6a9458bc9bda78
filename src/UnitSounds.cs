/// <summary>
/// The voice sounds a unit plays.
/// </summary>
public enum UnitSounds
{
    None,
    Move,
    Cover,
    Hit
}

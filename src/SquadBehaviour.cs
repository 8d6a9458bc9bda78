/// <summary>
/// How a bot's squad acts on the map (SquadAILogic).
/// </summary>
public enum SquadBehaviour
{
    Guard,
    Patrol,
    Raid,
    Mad
}

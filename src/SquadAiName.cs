/// <summary>
/// The battle AI a squad fights with: BasicBattleAI, PackBattleAI or CoordinatedBattleAI.
/// </summary>
public enum SquadAiName
{
    Basic,
    Pack,
    Coordinated
}

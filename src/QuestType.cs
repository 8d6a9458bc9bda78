/// <summary>
/// How a quest shows itself. Main quests make the quest log's main list; Normal quests get the
/// start and fail windows and the HUD quest buttons; Hidden quests run their scripts unseen.
/// </summary>
public enum QuestType
{
    Main,
    Normal,
    Hidden
}

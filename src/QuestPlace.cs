/// <summary>
/// Where a quest comes from (a quest row's place column). Ergent quests start by themselves when
/// their start condition holds; Side quests are offered by a StartSideQuest action and may be
/// accepted or rejected; InGameWindow quests are offered like Side quests but can only be
/// confirmed.
/// </summary>
public enum QuestPlace
{
    Ergent,
    Side,
    InGameWindow
}

/// <summary>
/// The places as the quest log groups them: the main quests are the ergent ones.
/// </summary>
public static class QuestPlaceType
{
    public const QuestPlace MainQuests = QuestPlace.Ergent;
}

/// <summary>
/// The places as the quest windows treat them: an in-game-window quest has no reject button.
/// </summary>
public static class TaskPlace
{
    public const QuestPlace InGameWindow = QuestPlace.InGameWindow;
}

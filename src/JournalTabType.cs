/// <summary>
/// The sections of the empire journal, each picked with its sticker.
/// </summary>
public enum JournalTabType
{
    Factions,
    Quests
}

/// <summary>
/// The sections of the empire journal (its overview first), each picked with its sticker.
/// </summary>
public enum JournalTabType
{
    EmpireOverview,
    Factions,
    Quests
}

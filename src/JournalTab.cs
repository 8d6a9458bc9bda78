/// <summary>
/// The tabs of the station journal.
/// </summary>
public enum JournalTab
{
    Overview,
    Units,
    Buildings
}

/// <summary>
/// What a click on a selected station does for the human player.
/// </summary>
public enum StationCommands
{
    /// <summary>Nothing opens: the station's owner is at war with the human player.</summary>
    None,
    /// <summary>The station's journal opens.</summary>
    Enter
}

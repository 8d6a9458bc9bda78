/// <summary>
/// A block that a quest put on a station: what it stops and the text shown to the player who runs
/// into it.
/// </summary>
public class StationBlockData
{
    public enum BlockType
    {
        /// <summary>Squads cannot move through or into the station.</summary>
        MovementBlock
    }

    public string SysName { get; set; }

    public string MessageLocalKey { get; set; }

    public BlockType Type { get; set; }
}

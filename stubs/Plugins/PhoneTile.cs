// Stand-in for the phone's live tile (WPTools): it keeps the last values the game gave the tile.
public static class WPTools
{
    public static float LastErgent, LastSide;
    public static int Updates;

    public static void UpdateTile(float ergentPercent, float sidePercent)
    {
        LastErgent = ergentPercent;
        LastSide = sidePercent;
        Updates++;
    }
}

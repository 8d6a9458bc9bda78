/// <summary>
/// One stroke of the map's territory painting: the link from Start to End drawn in a faction's
/// colour.
/// </summary>
public class TransitionPaint
{
    public MapPoint Start;
    public MapPoint End;
    public Faction Faction;
}

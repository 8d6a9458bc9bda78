/// <summary>
/// The data of the map's territory painting, loaded with the campaign's tables.
/// </summary>
public class MapTransitionData
{
}

/// <summary>
/// Whether a station can still be settled. Saved by member name in StationData.
/// </summary>
public enum SettleStatus
{
    Settlable,
    Settled
}

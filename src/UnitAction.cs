/// <summary>
/// What the unit page offers to do with the unit it shows: hire it, dismiss it, or only look.
/// </summary>
public enum UnitAction
{
    Hire,
    Dismiss,
    ReadOnly
}

/// <summary>
/// The screen layout the interface uses.
/// </summary>
public enum UILayout
{
    Phone,
    Tablet
}

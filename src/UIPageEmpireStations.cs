/// <summary>
/// Initializing or cleaning up this page changes nothing.
/// </summary>
public class UIPageEmpireStations : UIPaperPage<int>
{
    protected override void OnInitialized(int contextArg1)
    {

    }

    public override void Cleanup()
    {
    }
}

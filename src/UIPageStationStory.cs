/// <summary>
/// Shows the station's story, localized from the key that GlobalSettings builds for that station.
/// </summary>
public class UIPageStationStory : UIPaperPage<Station>
{
    [UnityEngine.SerializeField]
    private UILabel _storyLabel;

    protected override void OnInitialized(Station arg)
    {
        _storyLabel.text = GlobalSettings.Localization.LocalizeString(GlobalSettings.CreateStationStoryKey(arg));
    }

    public override void Cleanup()
    {
    }
}

/*
 * Fills the page from one building: the image's sprite name comes from GlobalSettings, and the
 * name and story are localized from the building's key and its story key. Cleanup is empty since
 * nothing is subscribed.
 */
using UnityEngine;

/// <summary>
/// A building's picture and story.
/// </summary>
public class UIPageBuildingStory : UIPaperPage<BuildingOriginalData>
{
    [SerializeField]
    private UISprite _image;
    [SerializeField]
    private UILabel _name;
    [SerializeField]
    private UILabel _story;

    protected override void OnInitialized(BuildingOriginalData building)
    {
        _image.spriteName = GlobalSettings.CreateBuildingImageName(building);
        _name.text = GlobalSettings.Localization.LocalizeString(building.LocalKey);
        _story.text = GlobalSettings.Localization.LocalizeString(GlobalSettings.CreateBuildingStoryKey(building));
    }

    public override void Cleanup()
    {
    }
}

using Assets.Scripts.GUIHelpers;
using UnityEngine;

/// <summary>
/// The main menu scene's root: a new game of the tutorial or of the campaign, or the load menu.
/// </summary>
public class MenuLoader : MonoBehaviour
{
    /// <summary>
    /// The campaign being played: 1 is the tutorial. It also picks the folder of the campaign's
    /// tables (CSV/campaign-N).
    /// </summary>
    public static int CampaignIndex = 1;

    [SerializeField]
    private UILabel _title;
    [SerializeField]
    private UIButton _tutorialButton;
    [SerializeField]
    private UIButton _campaignButton;
    [SerializeField]
    private UIButton _loadButton;

    private WindowManager _interfaces;

    void Awake()
    {
        var interfaces = new GameObject("Interfaces");
        interfaces.transform.SetParent(transform, false);
        _interfaces = interfaces.AddComponent<WindowManager>();

        _title.text = GlobalSettings.Localization.LocalizeString("menu-title");
        _tutorialButton.onClick.Add(new EventDelegate(this, "StartTutorial"));
        _campaignButton.onClick.Add(new EventDelegate(this, "StartCampaign"));
        _loadButton.onClick.Add(new EventDelegate(this, "OpenLoadMenu"));

        // The hidden technical panel: its label, and a button for each of its resets.
        var tech = new GameObject("tech_info");
        tech.transform.SetParent(transform, false);
        tech.AddComponent<UILabel>();
        var info = tech.AddComponent<tech_info>();
        foreach (var handler in new[] { "ChangeID", "ClearTutorialSaves", "ClearSaves", "ClearCards" })
        {
            var button = new GameObject(handler);
            button.transform.SetParent(tech.transform, false);
            button.AddComponent<UIButton>().onClick.Add(new EventDelegate(info, handler));
        }
    }

    public void StartTutorial()
    {
        StartNewGame(1);
    }

    public void StartCampaign()
    {
        StartNewGame(2);
    }

    public void OpenLoadMenu()
    {
        _interfaces.ShowInterface<LoadMenuNGUI>(false).Initialize();
    }

    private void StartNewGame(int campaignIndex)
    {
        GameCore.NewGame(campaignIndex);
        Persistant.LoadLevel("map");
    }
}

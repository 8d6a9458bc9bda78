using UnityEngine;

/// <summary>
/// A quest button of the HUD quest panel (UIQuestPanel): the name of an offered or active quest,
/// a mark on offered ones, and a click that opens the quest log on that quest. A button without a
/// quest is hidden.
/// </summary>
public class UIButtonQuest : UIButton
{
    [SerializeField]
    private UILabel _name;
    [SerializeField]
    private UISprite _offerMark;

    private QuestButtonBinding _context;

    public void PushContext(QuestButtonBinding context)
    {
        _context = context;
        gameObject.SetActive(context != null);
        if (context == null)
        {
            return;
        }

        _name.text = GlobalSettings.Localization.LocalizeString(GlobalSettings.CreateQuestNameKey(context.Quest));
        _offerMark.gameObject.SetActive(!context.IsActive);
    }

    /// <summary>
    /// An offered quest opens in the quest window, its dialog first, to be taken or turned down; an
    /// active one in the quest log's Preview.
    /// </summary>
    protected override void OnClick()
    {
        if (!isEnabled || _context == null)
        {
            return;
        }
        base.OnClick();

        if (_context.IsActive)
        {
            MapCore.InterfaceManager.ShowInterface<QuestOverviewWindowNGUI>(false).Initialize(_context.Quest, QuestInfoPanelNGUI.ViewType.Preview);
        }
        else
        {
            MapCore.InterfaceManager.ShowInterface<QuestWindowNGUI>(false).Initialize(_context.Quest, true);
        }
    }
}

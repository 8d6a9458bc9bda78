/*
 * Shows one quest's localized name and journal text. A null quest leaves the labels as they were,
 * and Cleanup empties both labels.
 */
using UnityEngine;

public class UIPageQuestInfo : UIPaperPage<Quest>
{
    #region Inspector

    [SerializeField]
    private UILabel _questName;

    [SerializeField]
    private UILabel _fullOverview;
    
    #endregion

    protected override void OnInitialized(Quest quest)
    {
        if (quest == null)
        {
            return;
        }

        _questName.text = GlobalSettings.Localization.LocalizeString(GlobalSettings.CreateQuestNameKey(quest));
        _fullOverview.text  = GlobalSettings.Localization.LocalizeString(quest.LocaleKeyJournal);
    }

    public override void Cleanup()
    {
        // The text is cleared so the next quest shown does not briefly display the old one.
        _questName.text = string.Empty;
        _fullOverview.text = string.Empty;
    }
}

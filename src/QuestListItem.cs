using System;
using UnityEngine;

/// <summary>
/// A row of the quest log (QuestOverviewWindowNGUI): the quest's name, the view its panel opens
/// in, and a click that selects it. Its sprite takes the log's selection colour.
/// </summary>
[RequireComponent(typeof(UISprite))]
public class QuestListItem : MonoBehaviour
{
    [SerializeField]
    private UILabel _name;

    public Quest Quest { get; private set; }

    public QuestInfoPanelNGUI.ViewType View { get; private set; }

    public event Action<QuestListItem> QuestClick;

    /// <summary>
    /// The counter names the row, so that the log's table sorts main quests (from 101) above
    /// side quests (from 201).
    /// </summary>
    public void Initialize(Quest quest, QuestInfoPanelNGUI.ViewType view, int counter)
    {
        Quest = quest;
        View = view;
        gameObject.name = counter.ToString();
        _name.text = GlobalSettings.Localization.LocalizeString(GlobalSettings.CreateQuestNameKey(quest));
    }

    private void OnClick()
    {
        if (QuestClick != null)
        {
            QuestClick(this);
        }
    }

    /// <summary>
    /// Drops the quest and the click listeners before the row is destroyed.
    /// </summary>
    public void Clear()
    {
        QuestClick = null;
        Quest = null;
        _name.text = string.Empty;
    }
}

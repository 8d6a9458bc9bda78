/*
 * Shows a quest result or preview by activating one of three panels chosen by view type: Complete
 * uses the success panel, Failed the fail panel and Preview the ongoing panel, while Start
 * activates none here. When the shown panel reports a decision, the window closes itself.
 */
using UnityEngine;

public class QuestInfoWindowNGUI : BaseInterface
{
    [SerializeField]
    private QuestInfoPanel _infoSuccessPanel;
    [SerializeField]
    private QuestInfoPanel _infoFailPanel;
    [SerializeField]
    private QuestInfoPanel _infoOnGoingPanel;

    public void Initialize(Quest quest, QuestInfoPanel.ViewType viewType)
    {
        if (viewType == QuestInfoPanel.ViewType.Comlete)
        {
            _infoSuccessPanel.gameObject.SetActive(true);
            _infoSuccessPanel.Initialize(quest, viewType);
            _infoSuccessPanel.OnQuestDesided += InfoPanelOnOnQuestDesided;
        }
        else if (viewType == QuestInfoPanel.ViewType.Failed)
        {
            _infoFailPanel.gameObject.SetActive(true);
            _infoFailPanel.Initialize(quest, viewType);
            _infoFailPanel.OnQuestDesided += InfoPanelOnOnQuestDesided;
        }
        else if (viewType != QuestInfoPanel.ViewType.Start)
        {
            _infoOnGoingPanel.gameObject.SetActive(true);
            _infoOnGoingPanel.Initialize(quest, viewType);
            _infoOnGoingPanel.OnQuestDesided += InfoPanelOnOnQuestDesided;
        }
    }

    /// <summary>
    /// The accepted flag is ignored; both outcomes just close the window.
    /// </summary>
    private void InfoPanelOnOnQuestDesided(bool accepted)
    {
        StartCoroutine(Close());
    }
}

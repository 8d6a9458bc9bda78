/*
 * Presents a newly offered quest: an optional dialog sequence first, then the info panel in Start
 * view. When the player decides, the quest manager is told to accept or reject the quest, unless
 * it is placed in the in-game window, and the window closes.
 */
using System;

using UnityEngine;

using Object = UnityEngine.Object;

public class QuestWindowNGUI : BaseInterface
{
    [SerializeField]
    private QuestDialogPannel _dialogPannel;
    [SerializeField]
    private QuestInfoPanel _infoPannel;
    
    private Quest _quest;

    public void Initialize(Quest quest, bool showDialog)
    {
        _quest = quest;
        // The dialog plays only when requested, when there is at least one dialog entry, and when
        // the first entry's key localizes to non-empty text; otherwise the info panel opens
        // straight away.
        if (showDialog && quest.QuestDialogDatas.Count > 0 && !string.IsNullOrEmpty(GlobalSettings.Localization.LocalizeString(quest.QuestDialogDatas[0].LocalKey)))
        {
            _dialogPannel.gameObject.SetActive(true);
            _dialogPannel.Initialize(quest.QuestDialogDatas);
            _dialogPannel.DialogEnds += DialogPannelOnDialogEnds;
        }
        else
        {
            ShowInfoPannel();
        }
    }

    private void DialogPannelOnDialogEnds()
    {
        _dialogPannel.gameObject.SetActive(false);
        ShowInfoPannel();
    }

    public void ShowInfoPannel()
    {
        _infoPannel.gameObject.SetActive(true);
        _infoPannel.Initialize(_quest, QuestInfoPanel.ViewType.Start);
        _infoPannel.OnQuestDesided += InfoPannelOnOnQuestDesided;
    }

    private void InfoPannelOnOnQuestDesided(bool isAccepted)
    {
        _infoPannel.gameObject.SetActive(false);
        // In-game window quests skip accept and reject here; their info panel also hides the
        // reject button.
        if (_quest.PlaceType != TaskPlace.InGameWindow)
        {
            if (isAccepted)
            {
                MapCore.QuestManager.AcceptSideQuest(_quest);
            }
            else
            {
                MapCore.QuestManager.RejectSideQuest(_quest);
            }
        }

        StartCoroutine(Close());
    }
}

using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The dialog shown before a quest is offered (QuestWindowNGUI), one line at a time. The next
/// button turns to the following line; after the last one DialogEnds is raised.
/// </summary>
public class QuestDialogPannel : MonoBehaviour
{
    [SerializeField]
    private UILabel _text;
    [SerializeField]
    private UIButton _buttonNext;

    private List<QuestDialogData> _dialog = new List<QuestDialogData>();
    private int _line;

    /// <summary>
    /// Listeners are dropped once it is raised, so each hears the end of one dialog.
    /// </summary>
    public event Action DialogEnds;

    private void Awake()
    {
        _buttonNext.onClick.Add(new EventDelegate(this, "OnNextPush"));
    }

    public void Initialize(List<QuestDialogData> dialog)
    {
        _dialog = dialog;
        _line = 0;
        ShowLine();
    }

    public void OnNextPush()
    {
        _line++;
        if (_line < _dialog.Count)
        {
            ShowLine();
            return;
        }

        var dialogEnds = DialogEnds;
        DialogEnds = null;
        if (dialogEnds != null)
        {
            dialogEnds();
        }
    }

    private void ShowLine()
    {
        _text.text = GlobalSettings.Localization.LocalizeString(_dialog[_line].LocalKey);
    }
}

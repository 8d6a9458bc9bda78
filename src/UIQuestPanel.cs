/*
 * Shows side quests and active quests of type Normal on a fixed set of buttons that scroll one
 * entry per press. The list rebuilds whenever the quest manager reports that active quests
 * changed, and the view jumps back to the top each time. ShowPage keeps the scroll offset in range
 * and enables the up and down buttons to match. OnDestroy removes the subscription made in Start.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIQuestPanel : MonoBehaviour
{
    #region Inspector

    [SerializeField]
    private UIButton _buttonUp;

    [SerializeField]
    private UIButton _buttonDown;

    [SerializeField]
    private List<UIButtonQuest> _questButtons;

    [SerializeField]
    private ControllableTween _controllableTween;

    #endregion

    private int _skips;

    private List<QuestButtonBinding> _questBindings = new List<QuestButtonBinding>(); 

    public void Start()
    {
        // Subscribing comes first, and then the list is built once, so the panel is filled from
        // the start.
        MapCore.QuestManager.ActiveQuestsChanged += OnQuestsChanged;
        OnQuestsChanged();
    }

    public enum ViewMode
    {
        Hide,
        Show
    }

    public void SetViewMode(ViewMode viewMode)
    {
        // The tween is looked up by the enum member's name, "Hide" or "Show".
        StartCoroutine(_controllableTween.PlayTween(viewMode.ToString()));
    }

    private void OnQuestsChanged()
    {
        _questBindings = new List<QuestButtonBinding>();
        // Side quests come first and are marked inactive, then active quests follow and are marked
        // active.
        _questBindings.AddRange(MapCore.QuestManager.SideQuests.Where(x => x.Type == QuestType.Normal).Select(x => new QuestButtonBinding() { Quest = x, IsActive = false , }));
        _questBindings.AddRange(MapCore.QuestManager.ActiveQuests.Where(x => x.Type == QuestType.Normal).Select(x => new QuestButtonBinding() { Quest = x, IsActive = true }));
        _skips = 0;
        ShowPage();
    }

    private void ShowPage()
    {
        _buttonUp.isEnabled = true;
        _buttonDown.isEnabled = true;
     

        // The offset is held to at most count - buttons. For example, 7 bindings and 4 buttons
        // allow at most 3, so a press that asks for 4 is set back to 3 and disables down.
        if (_skips > _questBindings.Count - _questButtons.Count)
        {
            _skips = _questBindings.Count - _questButtons.Count;
            _buttonDown.isEnabled = false;
        }

        // With fewer bindings than buttons, the maximum is negative. For example, 2 bindings and 4
        // buttons first set the offset to -2, then this step raises it to 0 and disables up, so
        // both buttons end disabled.
        if (_skips <= 0)
        {
            _skips = 0;
            _buttonUp.isEnabled = false;
        }
        var showing = _questBindings.Skip(_skips).Take(_questButtons.Count).ToList();

        for (var counter = 0; counter < _questButtons.Count; counter++)
        {
            if (counter < showing.Count)
            {
                _questButtons[counter].PushContext(showing[counter]);
            }
            else
            {
                // Buttons with no binding receive a null context.
                _questButtons[counter].PushContext(null);
            }
        }
    }

    public void OnButtonDownPressed()
    {
        _skips++;
        ShowPage();
    }

    public void OnButtonUpPressed()
    {
        _skips--;
        ShowPage();
    }

    public void OnDestroy()
    {
        // This guards against MapCore being inactive, or having no quest manager, when the panel
        // is destroyed.
        if (MapCore.IsActive && MapCore.QuestManager != null)
        {
            MapCore.QuestManager.ActiveQuestsChanged -= OnQuestsChanged;
        }
    }
}

/// <summary>
/// Pairs a quest with whether it came from the active quests (true) or the side quests (false).
/// </summary>
public class QuestButtonBinding
{
    public Quest Quest
    {
        get;
        set;
    }

    public bool IsActive
    {
        get;
        set;
    }
}

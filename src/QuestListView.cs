/*
 * List entry that holds a quest and shows its localized name; Clear empties both before the base
 * clear runs.
 */
using UnityEngine;

public class QuestListView : ControlledUIObject
{
    [SerializeField]
    private UILabel _name;

    public Quest Quest { get; private set; }

    public void Initiazlie(Quest quest)
    {
        Quest = quest;
        _name.text = GlobalSettings.Localization.LocalizeString(GlobalSettings.CreateQuestNameKey(quest));
    }

    public override void Clear()
    {
        _name.text = string.Empty;
        Quest = null;
        base.Clear();
    }

}

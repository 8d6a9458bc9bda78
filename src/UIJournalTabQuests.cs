/// <summary>
/// The quests section: the active quests on the left sheet, and the picked quest on the right.
/// </summary>
public class UIJournalTabQuests : UIJournalTab<UIPaperQuestsList, int>
{
    public UIJournalTabQuests(PaperController left, PaperController right) : base(left, right)
    {
    }

    protected override void OnInitialized(int arg1)
    {
        LeftPaperControl.QuestSelected += OnQuestSelected;
        LeftPaperControl.Initialize(arg1);
    }

    private void OnQuestSelected(Quest quest)
    {
        var info = CreateRightPaper<UIPaperQuestInfo>();
        info.Initialize(quest);
    }
}

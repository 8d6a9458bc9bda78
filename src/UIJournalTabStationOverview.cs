/// <summary>
/// Opens a station in the journal. The left paper shows its overview, and a newly created right
/// paper shows the station's story.
/// </summary>
public class UIJournalTabStationOverview : UIJournalTab<UIPaperStationOverview, Station>
{
    public UIJournalTabStationOverview(PaperController left, PaperController right) : base(left, right)
    {
    }

    protected override void OnInitialized(Station arg1)
    {
        LeftPaperControl.Initialize(arg1);
        var rightPaper = CreateRightPaper<UIPaperStationStory>();
        rightPaper.Initialize(arg1);
    }
}

/// <summary>
/// Opens the empire journal. The left paper shows the overview for the given integer, and a newly
/// created right paper shows its details.
/// </summary>
public class UIJournalTabEmpireOverview : UIJournalTab<UIPaperEmpireOverview, int>
{
    public UIJournalTabEmpireOverview(PaperController left, PaperController right) : base(left, right)
    {
    }

    protected override void OnInitialized(int arg1)
    {
        LeftPaperControl.Initialize(arg1);
        var rightPaper = CreateRightPaper<UIPaperEmpireOverviewDetails>();
        rightPaper.Initialize(arg1);
    }
}

/// <summary>
/// The factions section: the faction list on the left sheet, and the picked faction's diplomacy
/// paper on the right.
/// </summary>
public class UIJournalTabFactions : UIJournalTab<UIPaperFactionList, int>
{
    public UIJournalTabFactions(PaperController left, PaperController right) : base(left, right)
    {
    }

    protected override void OnInitialized(int arg1)
    {
        LeftPaperControl.FactionSelected += OnFactionSelected;
        LeftPaperControl.Initialize(arg1);
    }

    /// <summary>Picks the faction as a tap on its row would.</summary>
    public void SelectFaction(Faction faction)
    {
        LeftPaperControl.SelectFaction(faction.ToString());
    }

    /// <summary>
    /// A faction with no player on the map leaves the right sheet empty. A change of relation on
    /// the right paper rebuilds the list.
    /// </summary>
    private void OnFactionSelected(Player player)
    {
        if (player == null)
        {
            DestroyRightPaper();
            return;
        }
        var info = CreateRightPaper<UIPaperFactionInfo>();
        info.OnReputationChanged += LeftPaperControl.RefreshList;
        info.Initialize(player.Faction);
    }
}

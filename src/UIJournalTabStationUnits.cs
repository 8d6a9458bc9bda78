using System.Linq;

/// <summary>
/// The station journal's units section: the station's squads and the units for hire on the left
/// sheet, the picked unit's info on the right, where it is hired or dismissed.
/// </summary>
public class UIJournalTabStationUnits : UIJournalTab<UIPaperStationUnits, Station>
{
    private SquadName _selectedSquadName;

    public UIJournalTabStationUnits(PaperController left, PaperController right) : base(left, right)
    {
    }

    protected override void OnInitialized(Station station)
    {
        LeftPaperControl.HireUnitSelected += ShowUnit;
        LeftPaperControl.ViewUnitSelected += ShowUnit;
        LeftPaperControl.SquadSelected += OnSquadSelected;
        LeftPaperControl.TabChaged += DestroyRightPaper;
        LeftPaperControl.Initialize(station);
    }

    private void OnSquadSelected(SquadName squadName)
    {
        _selectedSquadName = squadName;
    }

    private void ShowUnit(UnitContext context)
    {
        var paper = CreateRightPaper<UIPaperUnitInfo>();
        paper.UnitHire += UnitHire;
        paper.UnitDismiss += UnitDismiss;
        paper.Initialize(context);
    }

    /// <summary>
    /// The human player pays the unit's hire cost and the unit joins the selected squad on the
    /// station; a squad name not yet in use forms a new squad there.
    /// </summary>
    private void UnitHire(UnitData unit)
    {
        var player = MapCore.Map.HumanPlayer;
        var point = ContextArg1.Position;
        var squad = point.Squads.FirstOrDefault(x => x.Player.IsHuman && (x.IsVisible || x.SquadType == SquadType.Garissoned)
            && x.SquadName == _selectedSquadName);
        if (squad == null)
        {
            squad = MapCore.Map.SquadManager.GenerateNewSquad(player, point, SquadType.Assault);
            if (_selectedSquadName != SquadName.None)
            {
                squad.SquadName = _selectedSquadName;
            }
        }

        player.Resources = player.Resources - new ResourcesContainer { Money = unit.UnitOriginalData.HireCost[unit.Level] };
        squad.AddNewUnit(unit, -1);
        RefreshUnits();
    }

    /// <summary>
    /// The unit leaves its squad for its sell cost; a squad left without units is gone.
    /// </summary>
    private void UnitDismiss(UnitData unit)
    {
        var squad = ContextArg1.Position.Squads.First(x => x.Units.Contains(unit));
        squad.Units.Remove(unit);
        MapCore.Map.HumanPlayer.Resources = MapCore.Map.HumanPlayer.Resources + new ResourcesContainer { Money = unit.UnitOriginalData.SellCost[unit.Level] };
        MapCore.Map.SquadManager.SquadCleanUp();
        MapCore.Map.MapGui.RefreshMapPoint(ContextArg1.Position);
        RefreshUnits();
    }

    /// <summary>
    /// The open page shows the squads again; the hire page keeps the selected squad.
    /// </summary>
    private void RefreshUnits()
    {
        DestroyRightPaper();
        var hirePage = LeftPaperControl.CurrentPage as UIPageStationUnits;
        if (hirePage != null)
        {
            hirePage.Refresh();
        }
        var squadsPage = LeftPaperControl.CurrentPage as UIPageStationSquads;
        if (squadsPage != null)
        {
            squadsPage.Initialize(ContextArg1);
        }
    }
}

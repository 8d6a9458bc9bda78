using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The map's interface: the turn and the human player's resources, the end-turn, menu, journal and help buttons,
/// the selected station's frame, the order indicator, the quest bubble, and the map's views
/// brought up to date when squads, points or relations change.
/// </summary>
public class MapGUI : MonoBehaviour
{
    public IndicatorGUI IndicatorGui;
    public StationFrameGui StationFrameGui;

    [SerializeField]
    private UILabel _turnLabel;
    [SerializeField]
    private UILabel _moneyLabel;
    [SerializeField]
    private UILabel _foodLabel;
    [SerializeField]
    private UIButton _endTurnButton;
    [SerializeField]
    private UIButton _menuButton;
    [SerializeField]
    private UIButton _journalButton;
    [SerializeField]
    private UIButton _helpButton;
    [SerializeField]
    private GameObject _questBubble;
    [SerializeField]
    private UIQuestPanel _questPanel;

    public MapCameraControlls MapCameraControlls
    {
        get { return MapCameraControlls.Instance; }
    }

    void Awake()
    {
        _endTurnButton.onClick.Add(new EventDelegate(this, "EndTurn"));
        _menuButton.onClick.Add(new EventDelegate(this, "OpenMenu"));
        _journalButton.onClick.Add(new EventDelegate(this, "OpenEmpireJournal"));
        _helpButton.onClick.Add(new EventDelegate(this, "OpenHelp"));
    }

    void Update()
    {
        var map = MapCore.Map;
        if (map == null || map.HumanPlayer == null)
        {
            return;
        }
        var resources = map.HumanPlayer.Resources;
        _turnLabel.text = string.Format(GlobalSettings.Localization.LocalizeString("ui-turn"), map.TurnNumber);
        _moneyLabel.text = resources.Money.ToString();
        _foodLabel.text = resources.Food + "/" + map.HumanPlayer.StorageCapacity;
        _endTurnButton.isEnabled = map.MapControllsIsActive;
    }

    public void EndTurn()
    {
        MapCore.Map.EndPlayerPhase();
    }

    public void OpenMenu()
    {
        if (!MapCore.InterfaceManager.InterfaceOpened)
        {
            MapCore.InterfaceManager.ShowInterface<MapMenuNGUI>(false);
        }
    }

    /// <summary>Opens the empire journal on its overview.</summary>
    public void OpenEmpireJournal()
    {
        if (!MapCore.InterfaceManager.InterfaceOpened)
        {
            StationFrameGui.SetMode(StationFrameGui.ViewMode.NoButtons);
            MapCore.InterfaceManager.ShowInterface<UIJournalOverview>(false).SelectTab(JournalTabType.EmpireOverview);
        }
    }

    /// <summary>Opens the help window on its map page, the notebook of stations and squads.</summary>
    public void OpenHelp()
    {
        if (!MapCore.InterfaceManager.InterfaceOpened)
        {
            StationFrameGui.SetMode(StationFrameGui.ViewMode.NoButtons);
            MapCore.InterfaceManager.ShowInterface<GlobalHelpNGUI>(false).Initialize();
        }
    }

    /// <summary>The squads on a point changed: its station shows them again.</summary>
    public void RefreshMapPoint(MapPoint point)
    {
        var station = point.GetStation();
        if (station != null && station.View != null)
        {
            station.View.ResetSquadIndicators();
        }
        if (point == MapCore.Map.SelectedMapPoint)
        {
            IndicatorGui.Refresh();
        }
    }

    /// <summary>Relations changed: the stations show their owners' relations again.</summary>
    public void RefreshIndicators(List<Station> stations)
    {
        foreach (var station in stations.Where(x => x.View != null))
        {
            station.View.ResetStationDiplomaticIndicators();
        }
    }

    public void SquadSelect()
    {
        StationFrameGui.Show(MapCore.Map.SelectedMapPoint);
        IndicatorGui.Refresh();
    }

    public void MapPointSelect(MapPoint point)
    {
        StationFrameGui.Show(point);
        IndicatorGui.Refresh();
    }

    /// <summary>The squads on the map show where they stand, and whether they can still move.</summary>
    public void RefreshSquads()
    {
        foreach (var squad in MapCore.Map.Squads.Where(x => x.SquadView != null && x.Alive && x.IsVisible))
        {
            squad.SquadView.Show();
        }
    }

    public void RefreshMapSquadsIndicators(SquadName squadName, bool canMove)
    {
        foreach (var squad in MapCore.Map.HumanPlayer.Squads.Where(x => x.SquadName == squadName && x.SquadView != null))
        {
            squad.SquadView.CheckMoveAbility();
        }
    }

    /// <summary>A tap on a point with no squad selected picks the human's squad standing there.</summary>
    public void CheckAndSelectSquads(MapPoint point)
    {
        var squad = point.GetSquards().FirstOrDefault(x => x.Player.IsHuman && x.Movable);
        if (squad != null)
        {
            MapCore.Map.SelectSquad(squad);
        }
    }

    /// <summary>Selects the human's squad of that name and shows it.</summary>
    public void OnSquadClick(SquadName squadName)
    {
        var squad = MapCore.Map.HumanPlayer.Squads.FirstOrDefault(x => x.SquadName == squadName && x.Alive);
        if (squad != null && MapCore.Map.SelectSquad(squad))
        {
            StartCoroutine(MapCore.Map.OnlySelectMapPoint(squad.CurrentPoint, true));
        }
    }

    public void SetQuestBubbleStatus(bool status)
    {
        _questBubble.SetActive(status);
    }

    /// <summary>
    /// Opens the point's station: with the human player's selected squad standing there, the
    /// station window on its squads (where their formation is set); otherwise the station's paper
    /// journal. The station frame hides its button meanwhile.
    /// </summary>
    public void OpenJournal(MapPoint point)
    {
        StationFrameGui.SetMode(StationFrameGui.ViewMode.NoButtons);
        var squad = MapCore.Map.SelectedSquad;
        if (squad != null && squad.CurrentPoint == point)
        {
            MapCore.InterfaceManager.ShowInterface<StationWindowNGUI>(false).Initialize(point, Constants.JournalTabIcons[JournalTab.Units]);
        }
        else
        {
            MapCore.InterfaceManager.ShowInterface<UIStationJournal>(false).Show(point.GetStation());
        }
    }

    /// <summary>
    /// Opens the bunker, the human player's station at point 208, on its squads, where the cards'
    /// units join the garrison or a squad.
    /// </summary>
    public void OpenBunker()
    {
        StationFrameGui.SetMode(StationFrameGui.ViewMode.NoButtons);
        MapCore.InterfaceManager.ShowInterface<StationWindowNGUI>(false).Initialize(MapCore.Map.GetPoint(208), Constants.JournalTabIcons[JournalTab.Units]);
    }

    /// <summary>Opens the diplomacy page of the faction.</summary>
    public void ShowFaction(Faction faction)
    {
        MapCore.InterfaceManager.ShowInterface<UIJournalOverview>(false).ShowFaction(faction);
    }

    /// <summary>A big window (journal, station) closed: the map's interface comes back.</summary>
    public void OnBigWindowClose()
    {
        StationFrameGui.SetMode(StationFrameGui.ViewMode.Normal);
        IndicatorGui.Refresh();
    }
}

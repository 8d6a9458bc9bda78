/*
 * Plays the tutorial's station screens through console clicks and checks the game state behind
 * them. NewGame, EndTurn and OpenMarketJournal chain clicks with Do, so each click is followed by
 * a second of game time. The path constants name the journal pages and station window those clicks
 * reach. The tests build, stop, resume and demolish buildings; hire and dismiss units; and open
 * the station window of a station that has a squad.
 */
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>The station screens, driven through the console as a player does: the paper journal
    /// and the station window; building, production, hiring, dismissing, formation and cards.</summary>
    public class StationTests : GameTest
    {
        /// <summary>
        /// Paths of interface objects, named as the console's click and look commands name them.
        /// </summary>
        private const string Journal = "MapCore/Interfaces/UIStationJournal";
        private const string BuildingsPage = Journal + "/LeftSheet/Content/UIPageStationBuildings(Clone)";
        private const string UnitsPage = Journal + "/LeftSheet/Content/UIPageStationUnits(Clone)";
        private const string UnitInfo = Journal + "/RightSheet/Content/UIPageUnitInfo(Clone)";
        private const string Window = "MapCore/Interfaces/StationWindowNGUI";
        private const string BuildingTab = Window + "/_spawnAnchor/BuildingTabNGUI";
        /// <summary>
        /// The dialog's second ButtonPrefab, which confirms; the first one declines.
        /// </summary>
        private const string Yes = "MapCore/Interfaces/DialogWindowNGUI/_table/ButtonPrefab#2";

        private void NewGame()
        {
            // Each test begins a new tutorial game from the main menu.
            _console = new GameConsole(1);
            _console.Execute("click MenuLoader/_tutorialButton");
            _console.Execute("wait 1");
            CloseWindows();
        }

        private void EndTurn()
        {
            // Four seconds let the turn change play out before any windows it opens are closed.
            Do("click MapCore/Map/MapGui/_endTurnButton");
            _console.Execute("wait 4");
            CloseWindows();
        }

        /// <summary>The market has no squad: a second click opens its paper journal.</summary>
        private void OpenMarketJournal(int section)
        {
            // The last click picks the journal section by number: as the tests use them, 1 shows
            // units and 2 shows buildings.
            Do("click MapCore/Map/market", "click MapCore/Map/market", "click " + Journal + "/Section" + section);
        }

        private static Station Market
        {
            // Looked up on every read, so the tests see the market's current buildings and units.
            get { return MapCore.Map.GetPoint("market").GetStation(); }
        }

        [Fact]
        public void Journal_OpensOnTheStationOverview()
        {
            NewGame();
            Do("click MapCore/Map/market", "click MapCore/Map/market");

            // The journal opens on the market's overview, where the tutorial shows a size and a
            // worker count of 4.
            var look = _console.Look();
            Assert.NotNull(MapCore.InterfaceManager.GetInterface<UIStationJournal>());
            Assert.Contains("_stationNameLabel label \"Market\"", look);
            Assert.Contains("_stationSizeLabel label \"4\"", look);
            Assert.Contains("_workersTotalLabel label \"4\"", look);

            _console.Execute("key Escape");
            Assert.False(MapCore.InterfaceManager.InterfaceOpened);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void Build_PaysAndFinishesAfterItsTurnsThenProduces()
        {
            NewGame();
            // The second building in the list is the farm, which costs 50 and shows 2 turns left
            // once ordered.
            float money = MapCore.Map.HumanPlayer.Resources.Money;
            float food = Market.UpkeepResources().Food;
            OpenMarketJournal(2);
            Do("click " + BuildingsPage + "/_listItems1", "click " + Journal + "/RightSheet/Content/UIPageBuildingInfo(Clone)/_buildButton");

            var farm = Market.Buildings.Single(x => x.Original.SysName == "farm");
            Assert.False(farm.IsConstucted);
            Assert.Equal(money - 50, MapCore.Map.HumanPlayer.Resources.Money);
            Assert.Contains("Under construction: 2 turns left", _console.Look());

            CloseWindows();
            // One ended turn leaves the farm unfinished and the second finishes it. Only then does
            // the market's food upkeep rise by 6.
            EndTurn();
            Assert.False(farm.IsConstucted);
            EndTurn();
            Assert.True(farm.IsConstucted);
            Assert.Equal(food + 6, Market.UpkeepResources().Food);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void Build_WithoutBulletsShowsNotEnoughBullets()
        {
            NewGame();
            // 10 is below the farm's cost of 50, so the build is refused and no farm is added.
            MapCore.Map.HumanPlayer.Resources.Money = 10;
            OpenMarketJournal(2);
            Do("click " + BuildingsPage + "/_listItems1", "click " + Journal + "/RightSheet/Content/UIPageBuildingInfo(Clone)/_buildButton");

            Assert.Contains("NotEnoughBullets/_text", _console.Look());
            Assert.DoesNotContain(Market.Buildings, x => x.Original.SysName == "farm");
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void Production_StopsAndResumesAndTheBuildingIsDemolished()
        {
            NewGame();
            var barracks = Market.Buildings.Single(x => x.Original.SysName == "barracks");
            var info = Journal + "/RightSheet/Content/UIPageConstructedBuildingInfo(Clone)";
            OpenMarketJournal(2);

            // The same _stopButton stops production on the first press and resumes it on the
            // second. While stopped, the barracks is inactive and the market offers no units to
            // hire.
            Do("click " + BuildingsPage + "/_slots1", "click " + info + "/_stopButton");
            Assert.True(barracks.StopedByPlayer);
            Assert.False(barracks.IsActive);
            Assert.Empty(Market.GetUnitsForHire());

            Do("click " + BuildingsPage + "/_slots1", "click " + info + "/_stopButton");
            Assert.True(barracks.IsActive);

            // Demolishing asks for confirmation, which is answered with Yes.
            Do("click " + BuildingsPage + "/_slots1", "click " + info + "/_confirmButton", "click " + Yes);
            Assert.DoesNotContain(barracks, Market.Buildings);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void Hire_PaysAndTheUnitJoinsANewSquadThenIsDismissedForItsSellCost()
        {
            NewGame();
            float money = MapCore.Map.HumanPlayer.Resources.Money;
            OpenMarketJournal(1);
            // Hiring the first unit on offer costs 60 and puts a stalker into a new Assassins
            // squad at the market.
            Do("click " + UnitsPage + "/_unitsToHire0", "click " + UnitInfo + "/_actionButton");

            var squad = MapCore.Map.GetPoint("market").Squads.Single(x => x.Player.IsHuman && x.Units.Count > 0);
            Assert.Equal(SquadName.Assassins, squad.SquadName);
            Assert.Equal("stalker", squad.Units.Single().Name);
            Assert.Equal(money - 60, MapCore.Map.HumanPlayer.Resources.Money);

            // Dismissing the squad's only unit refunds 30 of the 60 paid, and the empty squad
            // leaves the map.
            Do("click " + UnitsPage + "/_unitsInSelectedSquad0", "click " + UnitInfo + "/_actionButton", "click " + Yes);
            Assert.DoesNotContain(squad, MapCore.Map.Squads);
            Assert.Equal(money - 60 + 30, MapCore.Map.HumanPlayer.Resources.Money);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void Hire_IsRefusedWithoutMoneyOrRoom()
        {
            NewGame();
            // With 10 bullets, the unit page shows the money error and disables its action button.
            MapCore.Map.HumanPlayer.Resources.Money = 10;
            OpenMarketJournal(1);
            Do("click " + UnitsPage + "/_unitsToHire0");
            Assert.Contains("_actionButtonError label \"Not enough bullets to hire\"", _console.Look());
            Assert.Contains(UnitInfo + "/_actionButton [disabled]", _console.Look());

            CloseWindows();
            MapCore.Map.HumanPlayer.Resources.Money = 9999;
            OpenMarketJournal(1);
            // Hires Constants.MaxSquadCapacity units so the squad is full; the next unit offered
            // then shows the room error.
            for (int i = 0; i < Constants.MaxSquadCapacity; i++)
                Do("click " + UnitsPage + "/_unitsToHire0", "click " + UnitInfo + "/_actionButton");
            Do("click " + UnitsPage + "/_unitsToHire0");
            Assert.Contains("_actionButtonError label \"No more room in the squad\"", _console.Look());
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void StationWindow_BuildsAndOpensTheFormationOfTheSquad()
        {
            NewGame();
            // Unlike the market, the depot opens the station window on the second click; the first
            // squad icon opens that squad's overview.
            Do("click MapCore/Map/depot", "click MapCore/Map/depot");
            Assert.NotNull(MapCore.InterfaceManager.GetInterface<StationWindowNGUI>());

            Do("click " + Window + "/_spawnAnchor/StationSquadOverview/_squadIcons0");
            Assert.NotNull(MapCore.InterfaceManager.GetInterface<SquadOverviewWindowNGUI>());
            _console.Execute("key Escape");

            var depot = MapCore.Map.GetPoint("depot").GetStation();
            // The build list item marked #3 is expected to be a barracks, which then stands
            // unfinished at the depot.
            Do("click " + Window + "/_tabPlaces0", "click " + BuildingTab + "/_buildList/_grid/_itemPrefab#3", "click " + BuildingTab + "/_buildingInfo/_buildButton");
            Assert.Contains(depot.Buildings, x => x.Original.SysName == "barracks" && !x.IsConstucted);
            Assert.Empty(Engine.Errors);
        }
    }
}

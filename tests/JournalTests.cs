/*
 * Opens the empire journal and the help notebook through the map's buttons in a fresh campaign
 * game. It checks what their pages show and what picking an entry does to map selection, relations
 * and money. Every step is a console click on a hierarchy path, so the path constants must match
 * the scene's object names.
 */
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>The empire journal (overview, stations, squads, factions) and the help window's
    /// notebook, opened from the map's buttons.</summary>
    public class JournalTests : GameTest
    {
        /// <summary>
        /// These are hierarchy paths to the journal, the notebook and the faction page that the
        /// journal spawns as a clone. FactionPage is built from Journal, so the two change
        /// together.
        /// </summary>
        private const string Journal = "MapCore/Interfaces/UIJournalOverview";
        private const string Notebook = "MapCore/Interfaces/GlobalHelpNGUI/_spawnAnchor/GlobalHelpMapUI";
        private const string FactionPage = Journal + "/RightSheet/Content/UIPageFactionInfo(Clone)";

        /// <summary>
        /// Starts the campaign from the main menu with a new console and closes the windows opened
        /// at start, so each test begins on the bare map.
        /// </summary>
        private void NewGame()
        {
            _console = new GameConsole(1);
            Do("click MenuLoader/_campaignButton");
            CloseWindows();
        }

        [Fact]
        public void EmpireJournal_ShowsTheEmpireAndJumpsToTheChosenSquad()
        {
            NewGame();
            Do("click MapCore/Map/MapGui/_journalButton");
            string look = _console.Look();
            Assert.Contains("_dayNumber label \"Day 1\"", look);
            Assert.Contains("_stationCount label \"2\"", look);
            Assert.Contains("_listItems1/_stationName label \"Market\"", look);

            // Picking the first squad on the squads tab is expected to close the journal and
            // select that squad's station, the depot.
            Do("click " + Journal + "/RightSheet/Tab1", "click " + Journal + "/RightSheet/Content/UIEmpirePageSquads(Clone)/_listItems0");
            Assert.Null(MapCore.InterfaceManager.GetInterface<UIJournalOverview>());
            Assert.Equal("depot", MapCore.Map.SelectedMapPoint.SysName);
        }

        [Fact]
        public void Notebook_ListsTheStationsAndSquadsAndFindsTheChosenStation()
        {
            NewGame();
            Do("click MapCore/Map/MapGui/_helpButton");
            Assert.Contains("_squads0/_squadLabel label \"Guards: Depot\"", _console.Look());

            Do("click " + Notebook + "/_stations/_stationsGrid/_stationInfoOriginal#2");
            Assert.False(MapCore.InterfaceManager.InterfaceOpened);
            Assert.Equal("market", MapCore.Map.SelectedMapPoint.SysName);
        }

        [Fact]
        public void Factions_BuyingARelationPaysAndWarSetsBothSides()
        {
            NewGame();
            Player human = MapCore.Map.HumanPlayer, red = MapCore.Map.GetPlayer(Faction.Red);
            // Red's relation toward the Hanse is read before buying. The human's relation toward
            // Red is then expected to equal it plus one step, so the test relies on both sides
            // holding the same value.
            int relation = red.GetRelationValue(Faction.Hanse);
            Do("click MapCore/Map/MapGui/_journalButton", "click " + Journal + "/_stickers1",
                "click " + Journal + "/LeftSheet/Content/UIPageFactionList(Clone)/_list/_factionItemPrefab#4");

            Do("click " + FactionPage + "/_giveMoneyButton");
            Assert.Equal(relation + Constants.RelationStepValue, human.GetRelationValue(Faction.Red));
            // The expected money is a starting 200 less the cost of one relation step.
            Assert.Equal(200 - Constants.RelationStepCost, human.Resources.Money);

            // War has to be confirmed in a dialog, and afterwards each side must see the other as
            // at war.
            Do("click " + FactionPage + "/_warButton", "click MapCore/Interfaces/DialogWindowNGUI/_table/ButtonPrefab#2");
            Assert.Equal(FactionRelation.War, human.GetRelation(Faction.Red));
            Assert.Equal(FactionRelation.War, red.GetRelation(Faction.Hanse));
        }

        [Fact]
        public void Lists_PageThroughAndLeaveOutHiddenSquads()
        {
            NewGame();
            Player human = MapCore.Map.HumanPlayer;
            // Four more stations for the human push the station list past one page, so the pager
            // shows 1/2 and the second page starts with Ruins.
            foreach (var point in new[] { "square", "bridge", "tunnel", "ruins" })
            {
                MapCore.Map.GetPoint(point).GetStation().ChangeOwner(human);
            }
            MapCore.Map.SquadManager.GenerateNewSquad(human, MapCore.Map.GetPoint("market"), SquadType.Garissoned);

            Do("click MapCore/Map/MapGui/_journalButton");
            const string stations = Journal + "/RightSheet/Content/UIPageStationList(Clone)";
            Assert.Contains("_navLabel label \"1/2\"", _console.Look());
            Do("click " + stations + "/_nextButton");
            string look = _console.Look();
            Assert.Contains("_navLabel label \"2/2\"", look);
            Assert.Contains("_listItems0/_stationName label \"Ruins\"", look);

            // The market's garrison is not among the squads.
            Do("click " + Journal + "/RightSheet/Tab1");
            look = _console.Look();
            Assert.Contains("UIEmpirePageSquads(Clone)/_listItems0/_stationName label \"Depot\"", look);
            Assert.DoesNotContain("UIEmpirePageSquads(Clone)/_listItems1/", look);
        }
    }
}

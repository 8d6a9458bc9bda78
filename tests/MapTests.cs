/*
 * Plays the game through console clicks from the main menu onward and checks the map's rules.
 * These cover turns and upkeep, squad movement, path finding, relations, capture, settling,
 * blockages and spawning. Helpers start a campaign, end a turn and look up squads. Most tests mix
 * player-like clicks with direct calls on MapCore.Map and its managers, then assert on model state
 * and on the console's Look text. Several tests end by checking Engine.Errors, so any logged error
 * fails them.
 */
using System.Linq;
using System.Threading.Tasks;
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>The main menu, the map and its turns, driven through the console as a player does.</summary>
    public class MapTests : GameTest
    {
        /// <summary>
        /// Campaign 1 starts from the tutorial button and any other value starts from the campaign
        /// button. One simulated second lets the map load before the opening windows are closed.
        /// </summary>
        private void NewGame(int campaign)
        {
            _console = new GameConsole(1);
            _console.Execute(campaign == 1 ? "click MenuLoader/_tutorialButton" : "click MenuLoader/_campaignButton");
            _console.Execute("wait 1");
            CloseWindows();
        }

        /// <summary>
        /// Ends the human's turn and asserts the click landed. It waits four simulated seconds for
        /// the other players' phases, then closes whatever windows they opened.
        /// </summary>
        private void EndTurn()
        {
            Assert.Equal("clicked MapCore/Map/MapGui/_endTurnButton", Click("MapCore/Map/MapGui/_endTurnButton"));
            _console.Execute("wait 4");
            CloseWindows();
        }

        /// <summary>
        /// Returns the first movable squad of the faction at the point. First throws when there is
        /// none, which fails the calling test.
        /// </summary>
        private static Squad Squad(Faction faction, string point)
        {
            return MapCore.Map.Squads.First(x => x.Player.Faction == faction && x.CurrentPoint.SysName == point && x.Movable);
        }

        [Theory]
        [InlineData(1, Faction.Station)]
        [InlineData(2, Faction.Hanse)]
        public void NewGame_ReachesTheMapOfItsCampaign(int campaign, Faction human)
        {
            NewGame(campaign);

            Assert.Equal("map", Engine.LoadedScene);
            Assert.Equal(campaign, MenuLoader.CampaignIndex);
            Assert.Equal(human, MapCore.Map.HumanPlayer.Faction);
            Assert.Equal(6, MapCore.Map.MapPoints.Count);
            Assert.Equal(6, MapCore.Map.Stations.Count);
            Assert.True(MapCore.Map.MapPoints.All(p => p.Connections.All(c => c.Start == p && c.End.GetConnection(p) != null)));
            Assert.Equal(MapCore.Map.HumanPlayer, MapCore.Map.CurrentPlayer);
            Assert.Contains("_turnLabel label \"Day 1\"", _console.Look());
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void Turns_TheSquadWalksItsPathWhileBotsMoveAndUpkeepIsPaid()
        {
            NewGame(1);
            Squad guards = Squad(Faction.Station, "depot");
            Player human = MapCore.Map.HumanPlayer;
            float money = human.Resources.Money;
            float income = human.GetIncome().Money;

            Click("MapCore/Map/depot");
            Assert.Equal(guards, MapCore.Map.SelectedSquad);
            Click("MapCore/Map/square");
            Assert.Contains("_actionLabel label \"Move\"", _console.Look());
            Click("MapCore/Map/MapGui/IndicatorGui/_actionButton");
            // After two seconds the squad has taken one step to the market and used up its move.
            // It reaches the square only after two ends of turn.
            _console.Execute("wait 2");
            Assert.Equal("market", guards.CurrentPoint.SysName);
            Assert.False(guards.CanMove);

            EndTurn();
            Assert.Equal(2, MapCore.Map.TurnNumber);
            // One end of turn adds exactly the income read before the move, and after the bots'
            // moves a Squirrels squad stands at the ruins.
            Assert.Equal(money + income, human.Resources.Money);
            Assert.Equal("market", guards.CurrentPoint.SysName);
            Assert.Single(MapCore.Map.Squads, x => x.Player.Faction == Faction.Squirrels && x.Movable && x.CurrentPoint.SysName == "ruins");

            EndTurn();
            Assert.Equal("square", guards.CurrentPoint.SysName);
            // The view must follow the model and end on the square's position, and the Squirrels
            // squad must have left the ruins.
            Assert.Equal(guards.CurrentPoint.transform.position, guards.SquadView.transform.position);
            Assert.DoesNotContain(MapCore.Map.Squads, x => x.Player.Faction == Faction.Squirrels && x.Movable && x.CurrentPoint.SysName == "ruins");
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void ContinueMovement_AWaitingSquadKeepsWaitingOrWalksOnItsOrder()
        {
            NewGame(1);
            Map map = MapCore.Map;
            Squad guards = Squad(Faction.Station, "depot");
            // Puts the guards in the Wait stage and runs HandleContinueMovement on a pool thread
            // with a ten-second limit. A routine that never yields then fails the test instead of
            // hanging it. The two-second wait lets any move that was started play out.
            System.Action resume = () =>
            {
                guards.SquadStage = global::Squad.Stage.Wait;
                var run = Task.Run(() => map.StartCoroutine(map.HandleContinueMovement(map.HumanPlayer)));
                Assert.True(run.Wait(10000), "the resumed move never yields");
                _console.Execute("wait 2");
            };

            // Without an order the waiting squad stays at the depot in Wait; once it is ordered to
            // the market, resuming walks it there.
            resume();
            Assert.Equal("depot", guards.CurrentPoint.SysName);
            Assert.Equal(global::Squad.Stage.Wait, guards.SquadStage);
            guards.SetNewCommand(map.GetPoint("market"));
            resume();
            Assert.Equal("market", guards.CurrentPoint.SysName);
        }

        /// <summary>A map point taken back from the pool answers a tap once: it selects, and opens nothing.</summary>
        [Fact]
        public void MapPoint_BackFromThePoolAnswersATapOnce()
        {
            NewGame(1);
            GameObject market = MapCore.Map.GetPoint("market").gameObject;
            // Returning the market point to the pool and pulling the same template must hand back
            // the very same object, which is then tapped.
            Pool.ReturnToPool(market);
            Assert.Same(market, Pool.Pull(MapCore.MapPointTemplate, MapCore.Map.transform));

            Click("MapCore/Map/market/UiItem");
            Assert.Equal("market", MapCore.Map.SelectedMapPoint.SysName);
            Assert.False(MapCore.InterfaceManager.InterfaceOpened);
        }

        [Fact]
        public void Diplomacy_TalkOpensThePageOfTheFactionThatBarsTheWay()
        {
            NewGame(2);
            Click("MapCore/Map/depot");
            Click("MapCore/Map/square");
            // In campaign 2 a faction bars the way from the depot to the square, so the action is
            // Talk, and pressing it opens the journal on the Red Line's page.
            Assert.Contains("_actionLabel label \"Talk\"", _console.Look());
            Click("MapCore/Map/MapGui/IndicatorGui/_actionButton");

            var journal = MapCore.InterfaceManager.GetInterface<UIJournalOverview>();
            Assert.NotNull(journal);
            Assert.Contains("_factionName label \"Red Line\"", _console.Look());
        }

        [Fact]
        public void StationFrame_OpenButtonOpensNothingAtAStationAtWar()
        {
            NewGame(2);
            // The bridge is a station at war with the human, so its open button must do nothing,
            // while the market's button opens the station journal.
            Click("MapCore/Map/bridge");
            Click("MapCore/Map/MapGui/StationFrameGui/_openButton");
            Assert.False(MapCore.InterfaceManager.InterfaceOpened);

            Click("MapCore/Map/market");
            Click("MapCore/Map/MapGui/StationFrameGui/_openButton");
            Assert.NotNull(MapCore.InterfaceManager.GetInterface<UIStationJournal>());
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void Blockage_ShowsTheBlocksMessageAndKeepsTheSquadHome()
        {
            NewGame(1);
            // A movement block on the market turns the action from the depot toward the square
            // into Blocked. Pressing it shows the block's message, and the squad does not move.
            MapCore.StationBlockManager.BlockStation("market", "c1_block_bridge", StationBlockData.BlockType.MovementBlock);
            Squad guards = Squad(Faction.Station, "depot");

            Click("MapCore/Map/depot");
            Click("MapCore/Map/square");
            Assert.Contains("_actionLabel label \"Blocked\"", _console.Look());
            Click("MapCore/Map/MapGui/IndicatorGui/_actionButton");

            Assert.Contains("_text label \"The bridge is closed until the depot can feed an army.\"", _console.Look());
            Assert.Equal("depot", guards.CurrentPoint.SysName);
        }

        [Fact]
        public void LoadMenu_OpensFromTheMainMenuWithEmptySlotsDisabled()
        {
            _console = new GameConsole(1);
            Click("MenuLoader/_loadButton");

            string look = _console.Look();
            Assert.Contains("LoadMenuNGUI/_loadButtons0 [disabled]", look);
            Assert.Contains("_loadLabels2 label \"Slot 1: empty\"", look);
        }

        [Fact]
        public void PathFinder_FollowsLinkTypesAndRelations()
        {
            NewGame(2);
            Map map = MapCore.Map;
            Squad guards = Squad(Faction.Hanse, "depot");
            MapPoint depot = map.GetPoint("depot"), square = map.GetPoint("square");

            map.HumanPlayer.SetRelations(Faction.Red, FactionRelation.Neutral);
            MapPoint bridge = map.GetPoint("bridge");
            // Through the Reds' square (neutral) to the Reich's bridge, a station at war: the finish is entered.
            Assert.Equal(new[] { "market", "square", "bridge" }, map.PathFinder.FindWay(depot, bridge, guards).Select(x => x.End.SysName));
            // A relation above neutral but short of friendly closes the square.
            map.HumanPlayer.SetRelations(Faction.Red, 70);
            Assert.Empty(map.PathFinder.FindWay(depot, bridge, guards));
            map.HumanPlayer.SetRelations(Faction.Red, FactionRelation.Friendly);
            // With the square's link to the bridge impassable, the way round passes the mutants' ruins
            // and the Reich's tunnel, at war: closed to the squad, open when relations are not asked.
            foreach (var link in square.Connections.Concat(bridge.Connections).Where(x => x.End == square || x.End == bridge))
                link.ConnectionType = ConnectionType.Impassable;
            Assert.Empty(map.PathFinder.FindWay(depot, bridge, guards));
            // Passing false drops the relation check, so the way round through the ruins and the
            // tunnel is returned, with the finish included.
            Assert.Equal(new[] { "market", "square", "ruins", "tunnel", "bridge" }, map.PathFinder.FindWay(depot, bridge, guards, false).Select(x => x.End.SysName));
        }

        [Fact]
        public void Upkeep_CapsFoodAtStorageAndStarvesWhenFoodRunsOut()
        {
            NewGame(2);
            Player human = MapCore.Map.HumanPlayer;

            // UpKeep cuts food above storage down to the capacity.
            human.Resources.Food = 1000;
            human.UpKeep();
            Assert.Equal(human.StorageCapacity, human.Resources.Food);
            // A bot's gain under its own cap leaves the human's extra food alone.
            Player red = MapCore.Map.GetPlayer(Faction.Red);
            red.Resources.Food = 0;
            human.AddResourses(new ResourcesContainer(), 20);
            red.AddResourses(new ResourcesContainer());
            // ExtraFood is read on the Player type, so all players share it. The bot's gain under
            // its own cap must leave the human's 20 in place.
            Assert.Equal(20, Player.ExtraFood);

            // Negative food at the end of the turn is raised to zero and at least one human
            // station starts starving. The upkeep log names that station.
            human.Resources.Food = -50;
            EndTurn();
            Assert.Equal(0, human.Resources.Food);
            Assert.Contains(human.Stations, x => x.IsStarving);
            Station starving = MapCore.Map.GetPoint(human.UpkeepLog.StarvationLog.Station).GetStation();
            Assert.True(starving.IsStarving);
        }

        [Fact]
        public void Hunger_ScreenOpensForTheStarvingStation()
        {
            NewGame(2);
            Click("MapCore/Map/depot");
            // The depot is selected first, so the later check that the market is selected shows
            // that the hunger screen's centre button moved the selection.
            MapCore.Map.HumanPlayer.Resources.Food = -50;
            Click("MapCore/Map/MapGui/_endTurnButton");
            _console.Execute("wait 4");

            Assert.NotNull(MapCore.InterfaceManager.GetInterface<HungerScreenNGUI>());
            Assert.Contains("_hungerStation label \"Hunger at Market!\"", _console.Look());

            Click("MapCore/Interfaces/HungerScreenNGUI/OnCentrate");
            _console.Execute("wait 2");
            Assert.False(MapCore.InterfaceManager.InterfaceOpened);
            Assert.Equal("market", MapCore.Map.SelectedMapPoint.SysName);
            Assert.Contains("StationFrameGui/_stationName label \"Market\"", _console.Look());
        }

        /// <summary>Each of two squads is chosen by a tap on its icon and sent on.</summary>
        [Fact]
        public void SquadIcons_ChooseBetweenTwoSquads()
        {
            NewGame(1);
            const string journal = "MapCore/Interfaces/UIStationJournal";
            // Taps the market twice, then hires the first unit from the units section. The new
            // squad is the human's only movable squad besides the guards.
            foreach (var path in new[] { "MapCore/Map/market", "MapCore/Map/market", journal + "/Section1",
                journal + "/LeftSheet/Content/UIPageStationUnits(Clone)/_unitsToHire0", journal + "/RightSheet/Content/UIPageUnitInfo(Clone)/_actionButton" })
                Click(path);
            CloseWindows();
            Squad guards = Squad(Faction.Station, "depot"), hired = MapCore.Map.HumanPlayer.Squads.Single(x => x != guards && x.Movable);

            // Each squad is picked by its own icon rather than by its point, so the two can be
            // told apart: the hired squad is sent to the depot and the guards to the market.
            foreach (var pair in new[] { new { Squad = hired, To = "depot" }, new { Squad = guards, To = "market" } })
            {
                var icon = pair.Squad.SquadView.GetComponentInChildren<SquadIconView>();
                Click("MapCore/Map/" + pair.Squad.SquadView.name + "/" + icon.name);
                Assert.Same(pair.Squad, MapCore.Map.SelectedSquad);
                Click("MapCore/Map/" + pair.To);
                Click("MapCore/Map/MapGui/IndicatorGui/_actionButton");
                _console.Execute("wait 2");
                Assert.Equal(pair.To, pair.Squad.CurrentPoint.SysName);
            }
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void Relations_FallIntoBandsAndWarSendsSquadsHome()
        {
            NewGame(2);
            Player human = MapCore.Map.HumanPlayer, red = MapCore.Map.GetPlayer(Faction.Red);
            // Campaign 2 starts with the Reds at Good. A value of 59 falls in the Neutral band,
            // and the human's own faction reads as Owner.
            Assert.Equal(FactionRelation.Good, human.GetRelation(Faction.Red));
            human.SetRelations(Faction.Red, 59);
            Assert.Equal(FactionRelation.Neutral, human.GetRelation(Faction.Red));
            Assert.Equal(FactionRelation.Owner, human.GetRelation(Faction.Hanse));

            Squad guards = Squad(Faction.Hanse, "depot");
            // The guards are placed on the Reds' square before relations drop by 200 to war. The
            // war must move them off the square and out of any Red station.
            guards.Relocate(MapCore.Map.GetPoint("square"));
            human.IncreaseRelation(Faction.Red, -200);

            Assert.Equal(FactionRelation.War, human.GetRelation(Faction.Red));
            Assert.NotEqual("square", guards.CurrentPoint.SysName);
            Assert.NotEqual(red, guards.CurrentStation == null ? null : guards.CurrentStation.Owner);
        }

        [Fact]
        public void Capture_LeavesTheStationOneGarrisonItsNewOwners()
        {
            NewGame(2);
            Squad guards = Squad(Faction.Hanse, "depot");
            // Entering the ruins must leave exactly one garrisoned squad there, owned by the
            // human, and the station must report it as its garrison.
            guards.Relocate(MapCore.Map.GetPoint("ruins"));
            guards.MakeStationEnterAction();

            Squad garrison = Assert.Single(MapCore.Map.Squads, x => x.CurrentPoint.SysName == "ruins" && x.SquadType == SquadType.Garissoned);
            Assert.Equal(MapCore.Map.HumanPlayer, garrison.Player);
            Assert.Equal(garrison, MapCore.Map.GetPoint("ruins").GetStation().GetGarrison());
        }

        /// <summary>A station that starts settlable hides its settle icon and shows it once settled.</summary>
        [Fact]
        public void Settle_ShowsTheSettleIconOfTheSettledStation()
        {
            _console = new GameConsole(1);
            // The save data is edited between GameCore.NewGame and loading the map, so the
            // settlable status is in place when the station is built.
            GameCore.NewGame(1);
            GameCore.TempSaveData.StationDatas[2].settleStatus = SettleStatus.Settlable;
            Persistant.LoadLevel("map");
            _console.Execute("wait 1");
            Station square = MapCore.Map.GetPoint("square").GetStation();
            Assert.False(square.View.SettleSprite.gameObject.activeSelf);

            square.SettleStation(MapCore.Map.HumanPlayer, false);
            Assert.True(square.View.SettleSprite.gameObject.activeSelf);
        }

        [Fact]
        public void Spawn_WaitsItsDelayThenSpawnsEachPeriodUntilItsChargesAreSpent()
        {
            NewGame(1);
            Spawn nest = MapCore.SpawnManager.Spawns.Single();
            System.Func<int> rats = () => MapCore.Map.Squads.Count(x => x.Player.Faction == Faction.Squirrels && x.SquadType == SquadType.Assault);

            // The human's first phase has run the spawns once already.
            Assert.Equal(0, rats());
            // Each Execute is one more phase: phases 2 to 5 expect one rat squad, 6 to 9 expect
            // two and 10 to 12 expect three. After that the nest's charges are spent and it is
            // inactive.
            for (int phase = 2; phase <= 12; phase++)
            {
                MapCore.SpawnManager.Execute();
                Assert.Equal(phase < 2 ? 0 : phase < 6 ? 1 : phase < 10 ? 2 : 3, rats());
            }
            Assert.False(nest.IsActive);
        }
    }
}

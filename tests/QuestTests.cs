/*
 * Runs the campaigns' quest data on a live map. Quests start and finish, side quests are offered
 * and taken, and scripted conditions, triggers and actions run. News, win and loss screens appear
 * along the way. NewGame here keeps the opening windows open so the first quest's window can be
 * asserted. Pass then moves simulated time forward and dismisses the windows that quests open.
 */
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>Quests, their scripts and triggers from the campaigns' data, news, winning and losing.</summary>
    public class QuestTests : GameTest
    {
        private void NewGame(int campaign)
        {
            _console = new GameConsole(1);
            _console.Execute(campaign == 1 ? "click MenuLoader/_tutorialButton" : "click MenuLoader/_campaignButton");
            _console.Execute("wait 1");
        }

        /// <summary>
        /// True while a quest with that system name is among the active quests; quests that have
        /// finished or failed do not count.
        /// </summary>
        private static bool Active(string quest)
        {
            return MapCore.QuestManager.ActiveQuests.Any(x => x.SystemName == quest);
        }

        /// <summary>Runs quest checks, closing the windows they open.</summary>
        private void Pass()
        {
            // Ten rounds of 0.2 seconds give quest checks two simulated seconds. After each round
            // every open interface is closed with Escape, so a window opened by a quest cannot
            // stall the next round.
            for (int i = 0; i < 10; i++)
            {
                _console.Execute("wait 0.2");
                while (MapCore.InterfaceManager.InterfaceOpened)
                    _console.Execute("key Escape");
            }
        }

        private static Station StationAt(string point)
        {
            return MapCore.Map.GetPoint(point).GetStation();
        }

        [Fact]
        public void MainQuest_StartsSucceedsPaysAndRunsItsActions()
        {
            NewGame(2);
            Assert.Contains("_title label \"Supplies\"", _console.Look());
            Pass();
            Assert.True(Active("c2_supply"));
            Player human = MapCore.Map.HumanPlayer;
            // Food is set to zero so the reward can be checked as an exact amount afterwards: 0
            // plus 100.
            human.Resources.Food = 0;

            // Building a storage at the market completes the supply quest. Half a second later its
            // window shows again, before Pass closes it.
            StationAt("market").ConstructBuilding(GameCore.DataBase.Buildings["storage"], false, true);
            _console.Execute("wait 0.5");
            Assert.Contains("_title label \"Supplies\"", _console.Look());
            Pass();

            Assert.False(Active("c2_supply"));
            Assert.True(MapCore.QuestManager.CheckQuestState("c2_supply", QuestState.Succeeded));
            Assert.Equal(100, human.Resources.Food);
            Assert.True(MapCore.NewsManger.News["c2_news_reich"].IsVisible);
            Assert.True(Active("c2_front") && Active("c2_square"));
        }

        [Fact]
        public void SideQuests_AreOfferedAtTheTurnsEndThenAcceptedOrRejected()
        {
            NewGame(2);
            Pass();
            QuestManager quests = MapCore.QuestManager;
            // A triggered side quest is not offered at once; only the end of turn puts it into
            // SideQuests.
            quests.TriggerSideQuest("c2_ruins");
            Assert.Empty(quests.SideQuests);
            quests.HadleEndTurn();
            Quest ruins = quests.SideQuests.Single(x => x.SystemName == "c2_ruins");

            // Rejecting a side quest marks it Failed and removes it from the offers.
            quests.RejectSideQuest(ruins);
            Assert.True(quests.CheckQuestState("c2_ruins", QuestState.Failed));
            Assert.DoesNotContain(ruins, quests.SideQuests);

            NewGame(1);
            Pass();
            // After the tutorial game starts, quests is read again from MapCore rather than
            // reusing the previous game's manager.
            quests = MapCore.QuestManager;
            quests.TriggerSideQuest("c1_tunnel");
            quests.HadleEndTurn();
            // The quest panel offers it after the bookstore; its window tells its dialog, then takes it.
            Assert.Contains("_questButtons1/_name label \"The tunnel\"", _console.Look());
            _console.Execute("click MapCore/Map/MapGui/_questPanel/_questButtons1");
            Assert.Contains("label \"Stalker: The tunnel stands empty.\"", _console.Look());
            // Two Next clicks page through the quest's dialog, and then the info panel's confirm
            // button accepts it.
            _console.Execute("click MapCore/Interfaces/QuestWindowNGUI/_dialogPannel/_buttonNext");
            _console.Execute("click MapCore/Interfaces/QuestWindowNGUI/_dialogPannel/_buttonNext");
            _console.Execute("click MapCore/Interfaces/QuestWindowNGUI/_infoPannel/_buttonConfurm");
            Assert.True(Active("c1_tunnel"));
            // It fails when the square falls to the bandits.
            StationAt("square").ChangeOwner(MapCore.Map.GetPlayer(Faction.BanditsCross));
            Pass();
            Assert.True(quests.CheckQuestState("c1_tunnel", QuestState.Failed));
        }

        [Fact]
        public void ActiveQuest_WhoseSuccessAndFailureBothHoldOnlySucceeds()
        {
            NewGame(2);
            Pass();
            QuestManager quests = MapCore.QuestManager;
            quests.TriggerSideQuest("c2_ruins");
            quests.HadleEndTurn();
            // The quest is accepted from the offers before its conditions are set up, so both
            // conditions are checked while it is active.
            quests.AcceptSideQuest(quests.SideQuests.Single(x => x.SystemName == "c2_ruins"));
            // The Reds hold the square (its failure); a Hanse squad stands at the ruins (its success).
            MapCore.Map.Squads.First(x => x.Player.IsHuman && x.Movable).Relocate(MapCore.Map.GetPoint("ruins"));
            Pass();

            // When both conditions hold in the same check, only success is recorded.
            Assert.True(quests.CheckQuestState("c2_ruins", QuestState.Succeeded));
            Assert.False(quests.CheckQuestState("c2_ruins", QuestState.Failed));
        }

        [Fact]
        public void Conditions_FilterByEveryArgumentTheyAreGiven()
        {
            NewGame(1);
            Pass();
            // Parses a condition string and checks it in an empty local context, so only global
            // game state decides the result.
            System.Func<string, bool> check = source => GlobalParser.ParseCondition(source).Check(new LocalDataContext());

            // The rats' nest is at the ruins and its squads are mad.
            Assert.True(check("spawn:any,ruins,any,any"));
            Assert.False(check("spawn:any,depot,any,any"));
            Assert.False(check("spawn:any,any,any,mad|raid"));
            // The human's guards at the depot; no squad there is named "nobody".
            Assert.True(check("squadpersistance:depot,human,any"));
            Assert.False(check("squadpersistance:depot,human,nobody"));
            // IsPlayer holds for Station, the tutorial's human faction, and not for Arbat.
            Assert.True(new ConditionLogicContainer().IsPlayer(Faction.Station));
            Assert.False(new ConditionLogicContainer().IsPlayer(Faction.Arbat));
        }

        [Fact]
        public void Scripts_BlockAndUnblockStationsAndStartSideQuests()
        {
            NewGame(1);
            Pass();
            Squad guards = MapCore.Map.Squads.First(x => x.Player.IsHuman && x.Movable);
            // Moving the guards onto the square completes c1_move and blocks the bridge. The next
            // end of turn offers the tunnel side quest.
            guards.Relocate(MapCore.Map.GetPoint("square"));
            Pass();

            Assert.True(MapCore.QuestManager.CheckQuestState("c1_move", QuestState.Succeeded));
            Assert.True(MapCore.StationBlockManager.IsBlocked("bridge", StationBlockData.BlockType.MovementBlock));
            MapCore.QuestManager.HadleEndTurn();
            Assert.Contains(MapCore.QuestManager.SideQuests, x => x.SystemName == "c1_tunnel");

            // The farm quest opens the bridge again and shows the news.
            guards.Relocate(MapCore.Map.GetPoint("ruins"));
            Pass();
            StationAt("depot").ConstructBuilding(GameCore.DataBase.Buildings["farm"], false, true);
            Pass();
            Assert.False(MapCore.StationBlockManager.IsBlocked("bridge", StationBlockData.BlockType.MovementBlock));
            Assert.True(MapCore.NewsManger.News["c1_news_bridge"].IsVisible);
        }

        [Fact]
        public void Triggers_OfTurnsCapturesAndDeathsRunTheirActions()
        {
            NewGame(2);
            Pass();
            QuestManager quests = MapCore.QuestManager;
            StationAt("market").ConstructBuilding(GameCore.DataBase.Buildings["storage"], false, true);
            Pass();
            // Finishing the supply quest with the storage sets the tunnel station's sign to
            // active.
            Assert.True(StationAt("tunnel").View._signActivate);

            // The square quest adds a Reich squad at the bridge when it succeeds.
            int reich = MapCore.Map.Squads.Count(x => x.Player.Faction == Faction.Reich && x.Alive);
            StationAt("square").ChangeOwner(MapCore.Map.HumanPlayer);
            Pass();
            Assert.Equal(reich + 1, MapCore.Map.Squads.Count(x => x.Player.Faction == Faction.Reich && x.Alive));
            Assert.True(Active("c2_raids"));

            // Every third turn the raids bring a Reich raider to the tunnel.
            reich = MapCore.Map.Squads.Count(x => x.Player.Faction == Faction.Reich && x.Alive);
            // Three ends of turn make one raid period, so exactly one Reich squad is added.
            for (int i = 0; i < 3; i++)
                quests.HadleEndTurn();
            Assert.Equal(reich + 1, MapCore.Map.Squads.Count(x => x.Player.Faction == Faction.Reich && x.Alive));

            // Taking a station from the Reich shows the front's news.
            StationAt("bridge").ChangeOwner(MapCore.Map.HumanPlayer);
            Assert.True(MapCore.NewsManger.News["c2_news_front"].IsVisible);

            // A unit's death brings a storage to the market.
            int storages = StationAt("market").Buildings.Count(x => x.Original.SysName == "storage");
            // Reporting the death of a human unit with Faction.Hanse runs the trigger that adds
            // one storage at the market.
            quests.HandleUnitDeath(MapCore.Map.HumanPlayer.Squads.First(x => x.Alive).Units[0], Faction.Hanse);
            Assert.Equal(storages + 1, StationAt("market").Buildings.Count(x => x.Original.SysName == "storage"));
        }

        [Fact]
        public void Win_ShowsTheWinScreenAndLossTakesThePlayerToTheMenu()
        {
            NewGame(2);
            Pass();
            StationAt("market").ConstructBuilding(GameCore.DataBase.Buildings["storage"], false, true);
            Pass();
            // With the supply quest done, taking the bridge and the tunnel wins campaign 2. A
            // second later the win screen is open and the tunnel's sign is off.
            StationAt("bridge").ChangeOwner(MapCore.Map.HumanPlayer);
            StationAt("tunnel").ChangeOwner(MapCore.Map.HumanPlayer);
            _console.Execute("wait 1");
            Assert.NotNull(MapCore.InterfaceManager.GetInterface<WinScreen>());
            Assert.False(StationAt("tunnel").View._signActivate);

            NewGame(1);
            Pass();
            // An autosave is written first so the test can show that losing deletes it.
            GameCore.SaveToFile(Constants.AutoSaveSlot);
            // Losing the depot to the bandits loses the tutorial, and the loss screen's menu
            // button leads back to the main menu scene.
            StationAt("depot").ChangeOwner(MapCore.Map.GetPlayer(Faction.BanditsCross));
            _console.Execute("wait 1");
            Assert.Contains("LooseScreen/OnMenuClick [click]", _console.Look());
            _console.Execute("click MapCore/Interfaces/LooseScreen/OnMenuClick");
            _console.Execute("wait 1");
            Assert.Equal("1-MainMenu", Engine.LoadedScene);
            Assert.False(GameCore.CheckSaveExistance(Constants.AutoSaveSlot));
        }

        [Fact]
        public void TutorialWin_CompletesTheTutorial()
        {
            NewGame(1);
            Pass();
            // Runs the win action directly in an empty context. The tutorial win screen opens and
            // the TutorialComplete preference is set to 1.
            new PlayerWin().Execute(new LocalDataContext());
            Assert.NotNull(MapCore.InterfaceManager.GetInterface<TutorialWinScreen>());
            Assert.Equal(1, PlayerPrefs.GetInt("TutorialComplete"));
        }

        [Fact]
        public void News_NewItemsAreReadInTheNewsWindow()
        {
            NewGame(1);
            Pass();
            // The bridge news is shown and the turn is ended. The news window then opens with that
            // item, and Next reads it, so no news remains and the window closes.
            MapCore.NewsManger.Show("c1_news_bridge");
            _console.Execute("click MapCore/Map/MapGui/_endTurnButton");
            _console.Execute("wait 4");

            Assert.Contains("NewsWindowNGUI/_title label \"The bridge is open\"", _console.Look());
            _console.Execute("click MapCore/Interfaces/NewsWindowNGUI/Next");
            _console.Execute("wait 0.2");
            Assert.Empty(MapCore.NewsManger.GetActualNews());
            Assert.Null(MapCore.InterfaceManager.GetInterface<NewsWindowNGUI>());
        }
    }
}

/*
 * Plays a tutorial turn through clicks and console commands, saves it from the map menu, returns
 * to the main menu and loads it again, and checks that State() gives the same text before and
 * after. The other tests check three things: a reloaded save keeps a queued side quest without
 * doubling it, an occupied slot asks before it is overwritten, and ClearSave removes only the
 * automatic slots. Each test sets _console before Click or CloseWindows is used.
 */
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>Saving and loading through the map menu and the main menu, as a player does.</summary>
    public class SaveTests : GameTest
    {
        /// <summary>Takes the quests offered and closes the other windows.</summary>
        private new void CloseWindows()
        {
            // Stops after ten rounds even if windows keep opening. Each round first confirms a
            // quest overview if one is up and then presses Escape, so a quest on offer is taken
            // rather than dismissed.
            for (int i = 0; i < 10 && MapCore.InterfaceManager.InterfaceOpened; i++)
            {
                if (MapCore.InterfaceManager.GetInterface<QuestOverviewWindowNGUI>() != null)
                    Click("MapCore/Interfaces/QuestOverviewWindowNGUI/_questPanel/_buttonConfurm");
                _console.Execute("key Escape");
            }
        }

        /// <summary>What a save must bring back: turn, resources, relations, stations, squads, quests, news.</summary>
        private static string State()
        {
            Map map = MapCore.Map;
            // Each line covers one part of the game, so a failed equality shows which part
            // differs. Buildings not yet constructed carry a trailing *. Dead squads are left out
            // and the rest are ordered by Index, so the text does not depend on list order. A
            // squad's destination is written only while it is moving.
            return string.Join("\n", new[]
            {
                "turn " + map.TurnNumber,
                string.Join(";", map.Players.Select(p => p.Faction + " " + p.Resources.Money + "/" + p.Resources.Food + " " + string.Join(",", p.Relations))),
                string.Join(";", map.Stations.Select(s => s.Position.SysName + " " + s.Owner.Faction + " " + string.Join(",", s.Buildings.Select(b => b.Original.SysName + (b.IsConstucted ? "" : "*"))))),
                string.Join(";", map.Squads.Where(s => s.Alive).OrderBy(s => s.Index).Select(s => s.Index + " " + s.Player.Faction + " " + s.CurrentPoint.SysName + ">" + (s.OnMove ? s.Destination.SysName : "")
                    + " " + string.Join(",", s.Units.Select(u => u.Name + ":" + u.XmlData.Exp + ":" + u.XmlData.Damage)))),
                string.Join(",", MapCore.QuestManager.ActiveQuests.Select(q => q.SystemName)),
                string.Join(",", MapCore.NewsManger.GetVisibleNews().Select(n => n.SysName + n.CheckedByUser))
            });
        }

        [Fact]
        public void SaveAndLoad_BringBackTheGameAsItWasSaved()
        {
            _console = new GameConsole(1);
            Click("MenuLoader/_tutorialButton");
            _console.Execute("wait 1");
            CloseWindows();
            Click("MapCore/Map/depot");
            Click("MapCore/Map/square");
            Click("MapCore/Map/MapGui/IndicatorGui/_actionButton");
            _console.Execute("wait 2");
            Click("MapCore/Map/MapGui/_endTurnButton");
            _console.Execute("wait 4");
            CloseWindows();
            Squad guards = MapCore.Map.Squads.First(x => x.Player.IsHuman && x.Movable);
            // Damage, experience, a relation value, an unfinished barracks and a shown news item
            // are set directly, so every part State records differs from a fresh game.
            guards.Units[0].TakeDamage(-10, AbilityData.Source.None);
            guards.Units[1].AddExp(30);
            MapCore.Map.HumanPlayer.SetRelations(Faction.Neutral, 75);
            MapCore.Map.Stations.First(x => x.Owner.IsHuman).ConstructBuilding(GameCore.DataBase.Buildings["barracks"], false, false);
            MapCore.NewsManger.Show("c1_news_bridge");
            _console.Execute("wait 1");
            CloseWindows();
            // The snapshot is taken before any menu opens, so it describes the game exactly as it
            // goes into the save.
            string saved = State();

            CloseWindows();
            Click("MapCore/Map/MapGui/_menuButton");
            Click("MapCore/Interfaces/MapMenuNGUI/SavePush");
            // The asserts tie the button SaveToSlot2 to file slot 3, and the load menu's
            // _loadButtons3 entry to that same slot.
            Click("MapCore/Interfaces/SaveMenuNGUI/SaveToSlot2");
            Assert.NotNull(MapCore.InterfaceManager.GetInterface<SaveSuccessfullDialog>());
            Assert.True(GameCore.CheckSaveExistance(3));
            CloseWindows();
            Click("MapCore/Map/MapGui/_menuButton");
            Click("MapCore/Interfaces/MapMenuNGUI/ToMainMenu");
            _console.Execute("wait 1");
            Assert.Equal("1-MainMenu", Engine.LoadedScene);
            Assert.True(GameCore.CheckSaveExistance(Constants.AutoSaveSlot));

            Click("MenuLoader/_loadButton");
            // The slot's label must name day 2, since one turn was ended before saving.
            Assert.Contains("_loadLabels3 label \"Day 2,", _console.Look());
            Click("MenuLoader/Interfaces/LoadMenuNGUI/_loadButtons3");
            _console.Execute("wait 2");

            Assert.Equal("map", Engine.LoadedScene);
            Assert.Equal(1, MenuLoader.CampaignIndex);
            // Compared as whole text, so anything the save loses or changes fails here.
            Assert.Equal(saved, State());
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void Load_AfterARestartTheQuestPanelListsTheSavedQuest()
        {
            _console = new GameConsole(1);
            Click("MenuLoader/_tutorialButton");
            _console.Execute("wait 1");
            CloseWindows();
            // Queued before saving, so that after the restart only the file can bring the quest
            // back.
            MapCore.QuestManager.TriggerSideQuest("c1_tunnel");
            Click("MapCore/Map/MapGui/_menuButton");
            Click("MapCore/Interfaces/MapMenuNGUI/SavePush");
            Click("MapCore/Interfaces/SaveMenuNGUI/SaveToSlot1");

            // A new console starts again from the main menu in the same data folder, so the quest
            // panel can learn of the quest only from the loaded file written by SaveToSlot1.
            _console = new GameConsole(1);
            Click("MenuLoader/_loadButton");
            Click("MenuLoader/Interfaces/LoadMenuNGUI/_loadButtons2");
            _console.Execute("wait 2");

            Assert.Contains("_questPanel/_questButtons0/_name label \"Scout the square\"", _console.Look());
            // The side quest the save had queued is offered once, though it is triggered again.
            MapCore.QuestManager.TriggerSideQuest("c1_tunnel");
            MapCore.QuestManager.HadleEndTurn();
            Assert.Single(MapCore.QuestManager.SideQuests, x => x.SystemName == "c1_tunnel");
        }

        [Fact]
        public void SaveSlot_AnOccupiedSlotAsksBeforeItIsOverwritten()
        {
            _console = new GameConsole(1);
            Click("MenuLoader/_tutorialButton");
            _console.Execute("wait 1");
            CloseWindows();
            // Writes file slot 2 directly, so SaveToSlot1 below finds it occupied; turn is the
            // turn stored there.
            GameCore.SaveToFile(2);
            int turn = MapCore.Map.TurnNumber;
            Click("MapCore/Map/MapGui/_endTurnButton");
            _console.Execute("wait 4");
            CloseWindows();

            CloseWindows();
            Click("MapCore/Map/MapGui/_menuButton");
            Click("MapCore/Interfaces/MapMenuNGUI/SavePush");
            Click("MapCore/Interfaces/SaveMenuNGUI/SaveToSlot1");
            Assert.Contains("_text label \"Overwrite this save?\"", _console.Look());
            // The dialog's first button declines, so the file still holds the earlier turn.
            Click("MapCore/Interfaces/DialogWindowNGUI/_table/ButtonPrefab");
            Assert.Equal(turn, PersistXMLSerializer.Load<SaveData>(2).TurnNumber);

            Click("MapCore/Interfaces/SaveMenuNGUI/SaveToSlot1");
            // The second button confirms, so the file now holds the turn after the ended one.
            Click("MapCore/Interfaces/DialogWindowNGUI/_table/ButtonPrefab#2");
            Assert.Equal(turn + 1, PersistXMLSerializer.Load<SaveData>(2).TurnNumber);
        }

        [Fact]
        public void ClearSave_ErasesTheAutomaticSlotsOnly()
        {
            // The TurnNumber values only tell the three files apart; slot 2 is a player's slot
            // beside the two automatic ones.
            PersistXMLSerializer.Save(new SaveData { TurnNumber = 1 }, Constants.AutoSaveSlot);
            PersistXMLSerializer.Save(new SaveData { TurnNumber = 2 }, Constants.NextDaySlot);
            PersistXMLSerializer.Save(new SaveData { TurnNumber = 3 }, 2);

            GameCore.ClearSave();

            Assert.False(PersistXMLSerializer.Exists<SaveData>(Constants.AutoSaveSlot));
            Assert.False(PersistXMLSerializer.Exists<SaveData>(Constants.NextDaySlot));
            Assert.Equal(3, PersistXMLSerializer.Load<SaveData>(2).TurnNumber);
            // ClearSave also drops the save data held in memory.
            Assert.Null(GameCore.TempSaveData);
        }
    }
}

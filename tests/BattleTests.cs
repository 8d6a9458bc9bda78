/*
 * Drives the game through its console and scene engine the way a player would. Helpers play
 * campaign 2 until the human's guards stand at the market with a rat pack at the square, open an
 * attack, and fight a tactical battle by reading the console's look text and clicking what it
 * lists. The full-path tests go from the map through the resolve window, the battle scene and the
 * result window back to the map, checking squads, money and errors at each stage. The rule tests
 * instead build a battle scene from a new game's save data through Field, then call the controller
 * and units directly.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Battles: a human squad's fight from the map through the tactical battle to its result and
    /// back, driven through the console as a player does; then the rules it rests on, on a battle
    /// scene set up between two small squads.
    /// </summary>
    public class BattleTests : GameTest
    {
        /// <summary>Campaign 2 up to the human's guards at the market, the mutants' pack at the square.</summary>
        private Squad GuardsBesideTheRats()
        {
            // A fresh console is made here, and every later Click and wait goes through it, so
            // this helper runs first in each map test. Each wait gives scenes and windows time to
            // finish before the next click.
            _console = new GameConsole(1);
            Click("MenuLoader/_campaignButton");
            _console.Execute("wait 1");
            CloseWindows();
            Click("MapCore/Map/depot");
            Click("MapCore/Map/market");
            Click("MapCore/Map/MapGui/IndicatorGui/_actionButton");
            _console.Execute("wait 2");
            // Two turns are ended before the squad is read, and the windows each turn raises are
            // closed so they cannot catch the next click.
            for (int i = 0; i < 2; i++)
            {
                Click("MapCore/Map/MapGui/_endTurnButton");
                _console.Execute("wait 6");
                CloseWindows();
            }
            // The first movable human squad is taken as the guards; after a scene change the tests
            // look it up again by Index.
            return MapCore.Map.Squads.First(x => x.Player.IsHuman && x.Movable);
        }

        /// <summary>
        /// Selects the squad on the map, then the target point. The action label must read Attack
        /// before the button is pressed, so a point the squad cannot attack fails here. The resolve
        /// window is left open after the wait.
        /// </summary>
        private void Attack(string point)
        {
            Click("MapCore/Map/Hanse squad 1/Hanse_1");
            Click("MapCore/Map/" + point);
            Assert.Contains("_actionLabel label \"Attack\"", _console.Look());
            Click("MapCore/Map/MapGui/IndicatorGui/_actionButton");
            _console.Execute("wait 3");
        }

        /// <summary>
        /// Plays the human's turns until the map is back: an enemy the chosen ability (or an attack
        /// the unit has) can reach is attacked, else the unit steps forward, else it waits.
        /// </summary>
        private void FightToTheEnd()
        {
            // The 300-step cap ends a battle that never finishes. The loop also stops once the
            // loaded scene is no longer the battle, which is how the return to the map is seen.
            for (int step = 0; step < 300 && Engine.LoadedScene == "battle"; step++)
            {
                string look = _console.Look();
                // A clickable Wait button marks the human's turn; during enemy turns the loop only
                // lets time pass.
                if (!look.Contains("_waitButton label \"Wait\" [click]"))
                {
                    _console.Execute("wait 1");
                    continue;
                }
                var enemies = Targets(look);
                // While no target mark shows, each clickable shot or punch button is tried in
                // turn, and the look is read again after each click, until one of them marks an
                // enemy.
                foreach (Match ability in Regex.Matches(look, @"(BattleCore/BattleController/_abilityGrid/(shot|punch)) label ""[^""]*"" \[click\]"))
                {
                    if (enemies.Count > 0) break;
                    Click(ability.Groups[1].Value);
                    enemies = Targets(_console.Look());
                }
                if (enemies.Count > 0)
                {
                    string unit = enemies[0];
                    // The model name is the last path segment without its #n suffix: for
                    // BattleCore/BattleController/rat#2 this clicks rat#2/rat(Clone)/Touch.
                    string model = unit.Split('/').Last().Split('#')[0];
                    Click(unit + "/" + model + "(Clone)/Touch");
                }
                else
                {
                    // With no target, the unit moves to the highest echelon offered. For the
                    // human's side, which holds echelons 0 to 2 against the enemy's 3 to 5, that
                    // is the step toward the enemy. With no move mark either, the unit waits.
                    var marks = Regex.Matches(look, @"Field/Echelon(\d)/_selectPrefab").Select(x => int.Parse(x.Groups[1].Value)).ToList();
                    Click(marks.Count > 0 ? "BattleCore/Field/Echelon" + marks.Max() : "BattleCore/BattleController/_waitButton");
                }
                _console.Execute("wait 2");
            }
            // One more second lets the map scene settle after the battle ends.
            _console.Execute("wait 1");
        }

        /// <summary>
        /// Returns the paths of enemy units that carry a target mark, keeping any #n suffix, in the
        /// order they appear in the look text. Only rats, rat kings and bandits match.
        /// </summary>
        private static List<string> Targets(string look)
        {
            return Regex.Matches(look, @"(BattleCore/BattleController/(rat|ratking|bandit)(#\d+)?)/_targetMarkPrefab\(Clone\)")
                .Select(x => x.Groups[1].Value).ToList();
        }

        [Fact]
        public void Battle_FromTheMapThroughTheFieldToTheResultAndBack()
        {
            var guards = GuardsBesideTheRats();
            // The rats' squad is found by faction and point before the fight, since it should be
            // gone afterwards.
            var rats = MapCore.Map.Squads.First(x => x.Player.Faction == Faction.Squirrels && x.CurrentPoint.SysName == "square");
            // Money before the fight, compared later with what the battle pays.
            float money = MapCore.Map.HumanPlayer.Resources.Money;

            Attack("square");
            string resolve = _console.Look();
            // The resolve window names the point and the human squad, shows the rat king's avatar,
            // and still offers retreat.
            Assert.Contains("BattleResolveWindowNGUI/_titleLabel label \"BATTLE AT SQUARE\"", resolve);
            Assert.Contains("_playerSquadFormation/_squadName label \"Guards\"", resolve);
            Assert.Contains("avatar-ratking", resolve);
            Assert.Contains("_retreatButton label \"Retreat\" [click]", resolve);

            Click("MapCore/Interfaces/BattleResolveWindowNGUI/_battleButton");
            _console.Execute("wait 3");
            Assert.Equal("battle", Engine.LoadedScene);
            var battle = BattleCore.BattleCore.BattleController;
            // Three guards face four enemies, and each side stands on its own half of the six
            // echelons.
            Assert.Equal(3, battle.Units.Count(x => x.Side == UnitBattleSide.Player));
            Assert.Equal(4, battle.Units.Count(x => x.Side == UnitBattleSide.Enemy));
            Assert.All(battle.Units.Where(x => x.Side == UnitBattleSide.Player), x => Assert.InRange(x.Echelon, 0, 2));
            Assert.All(battle.Units.Where(x => x.Side == UnitBattleSide.Enemy), x => Assert.InRange(x.Echelon, 3, 5));
            Assert.Contains("_orderUI/_iconPrefab(Clone)#7/Sprite sprite avatar-ratking", _console.Look());

            FightToTheEnd();
            Assert.Equal("map", Engine.LoadedScene);
            string result = _console.Look();
            Assert.Contains("BattleResultWindowNGUI/_victoryLabel label \"Victory\"", result);
            Assert.Contains("ButtonWin [click]", result);
            // Four rats (10 bullets each) and the rat king (50) fell, and the rats it called (10 each).
            Assert.True(BattleController.bulletaformatch >= 90);

            // After the scene change the squad is looked up again by Index instead of reusing the
            // earlier reference.
            guards = MapCore.Map.Squads.First(x => x.Index == guards.Index);
            Assert.Equal("square", guards.CurrentPoint.SysName);
            Assert.All(guards.Units, x => Assert.True(x.IsAlive));
            Assert.All(guards.Units, x => Assert.True(x.XmlData.Exp > 0));

            // The ad count is read before the click, because closing the result window with
            // ButtonWin must show exactly one ad.
            int ads = AdController.ShownCount;
            Click("MapCore/Interfaces/BattleResultWindowNGUI/ButtonWin");
            _console.Execute("wait 5");
            Assert.Equal(ads + 1, AdController.ShownCount);
            Assert.DoesNotContain(MapCore.Map.Squads, x => x.Index == rats.Index);
            Assert.Equal(Faction.Hanse, guards.CurrentStation.Owner.Faction);
            // The match's bullets are added to the human's money on top of anything else paid, so
            // the check is at least, not equal.
            Assert.True(MapCore.Map.HumanPlayer.Resources.Money >= money + BattleController.bulletaformatch);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void Views_TheTurnsMarksLeaveTheirPrefabsAtFullSize()
        {
            // Field starts on the medic's turn, as the initiative test shows.
            var battle = Field();
            // The medic's turn: its mark, and the marks of the allies its aid may pick.
            Assert.Equal("medic", battle.ActiveUnit.Data.Name);
            // Both mark prefabs under the controller keep their unit scale.
            Assert.Equal(Vector3.one, battle.transform.Find("_currentMarkPrefab").localScale);
            Assert.Equal(Vector3.one, battle.transform.Find("_targetMarkPrefab").localScale);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void Battle_RetreatSendsTheSquadBackWithoutAFight()
        {
            var guards = GuardsBesideTheRats();
            Attack("square");
            // Retreating from the resolve window returns to the map without loading the battle
            // scene.
            Click("MapCore/Interfaces/BattleResolveWindowNGUI/_retreatButton");
            _console.Execute("wait 2");
            Assert.Equal("map", Engine.LoadedScene);
            // The guards stay at the market they attacked from, with all three units.
            Assert.Equal("market", guards.CurrentPoint.SysName);
            Assert.Equal(3, guards.Units.Count);
            Assert.Empty(Engine.Errors);
        }

        /// <summary>A battle scene between the human's guards and the Reich's bandits of a new game.</summary>
        private BattleController Field()
        {
            // Builds a battle straight from a new campaign 2 save, without playing the map. The
            // first Hanse and first Reich squads are made to meet as in a battle the human starts.
            // CombatInformation gets copies of both squads' data, with the attacker marked human.
            GameCore.NewGame(2);
            var save = GameCore.TempSaveData;
            var guards = save.SquadDatas.First(x => x.Faction == Faction.Hanse);
            var bandits = save.SquadDatas.First(x => x.Faction == Faction.Reich);
            // The guards walked onto the bandits in the human's phase, as a battle starts.
            bandits.PointIndex = guards.PointIndex;
            guards.Stage = Squad.Stage.Battle;
            var human = save.PlayerDatas.First(x => x.IsHuman);
            // The human's phase is in progress with a fresh upkeep log, the state the battle scene
            // is loaded from.
            human.Phase = TurnPhase.InProgress;
            human.UpkeepLog = new UpkeepLog();
            BattleManager.Combat = new CombatInformation
            {
                AttackerIndex = guards.Index,
                DefenderIndex = bandits.Index,
                Attacker = SquadData.CopyData(guards),
                Defender = SquadData.CopyData(bandits),
                AttackerIsHuman = true
            };
            // The scenes must be registered before loading. Two seconds of running let the battle
            // start and the first turn begin.
            Scenes();
            Engine.LoadScene("battle");
            Engine.Run(2);
            return BattleCore.BattleCore.BattleController;
        }

        private static void Scenes()
        {
            Host.Scenes.Register();
        }

        [Fact]
        public void Rules_UnitsStandOnTheirHalvesAndActByInitiative()
        {
            var battle = Field();
            var guards = battle.Units.Where(x => x.Side == UnitBattleSide.Player).ToList();
            var bandits = battle.Units.Where(x => x.Side == UnitBattleSide.Enemy).ToList();
            Assert.Equal(new[] { "guard", "guard", "medic" }, guards.Select(x => x.Data.Name));
            // Squad echelon 0 is the front: the human's 2, the enemy's 3.
            Assert.Equal(new[] { 2, 2, 1 }, guards.Select(x => x.Echelon));
            Assert.Equal(new[] { 3, 4 }, bandits.Select(x => x.Echelon));
            // Only the player side is played by the human.
            Assert.True(BattleController.IsHuman(UnitBattleSide.Player));
            Assert.False(BattleController.IsHuman(UnitBattleSide.Enemy));

            // The medic (initiative 12) acts before the guards (10), the bandits (9) last.
            Assert.Equal("medic", battle.ActiveUnit.Data.Name);
            Assert.Equal(new[] { "guard", "guard", "bandit", "bandit" }, battle.Order.Select(x => x.Unit.Data.Name));

            // Moves stay on the side's half, one echelon at a time, into free room.
            var medic = battle.ActiveUnit;
            // From echelon 1 the medic may step forward to 2 or back to 0. A guard may never enter
            // 3, which is on the enemy's half.
            Assert.True(battle.CanMoveAtEchelon(2, medic));
            Assert.True(battle.CanMoveAtEchelon(0, medic));
            Assert.False(battle.CanMoveAtEchelon(3, guards[0]));
            Assert.Equal(MoveDirection.Forward, battle.GetDirrectionForMove(medic, 2));
            // For the enemy side, forward runs toward lower echelons: the bandit at 4 moves
            // forward to 3.
            Assert.Equal(MoveDirection.Forward, battle.GetDirrectionForMove(bandits[1], 3));
            // MoveForward takes the medic from 1 to 2. The turn then passes to a guard, next by
            // initiative.
            battle.SetCommand(PlayerCommands.MoveForward);
            Engine.Run(3);
            Assert.Equal(2, medic.Echelon);
            Assert.Equal("guard", battle.ActiveUnit.Data.Name);

            // A guard in cover that steps back leaves the cover behind.
            var guard = battle.ActiveUnit;
            battle.SetCommand(PlayerCommands.GetInCover);
            Engine.Run(3);
            Assert.True(guard.Covered);
            // Plays turns until the same guard is active again: human units wait and the bandits
            // act, with at most 100 steps.
            for (int i = 0; i < 100 && battle.ActiveUnit != guard; i++)
            {
                if (BattleController.IsHuman(battle.ActiveUnit.Side))
                    battle.SetCommand(PlayerCommands.Whait);
                Engine.Run(1);
            }
            // The guard steps back from echelon 2 to 1.
            battle.SetCommand(PlayerCommands.MoveBackward);
            Engine.Run(3);
            Assert.Equal(1, guard.Echelon);
            Assert.False(guard.Covered);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void Rules_HitsMissesCoverAndEvasion()
        {
            var battle = Field();
            var bandit = battle.Units.First(x => x.Side == UnitBattleSide.Enemy);
            bandit.Cover = null;
            // With no cover, an accuracy of 200 always hits and -1 always misses.
            Assert.Equal(HitType.Hit, bandit.CheckHit(200f, false, false));
            Assert.Equal(HitType.Miss, bandit.CheckHit(-1f, false, false));

            // Evasion 5: about one shot in twenty is evaded.
            int evaded = Enumerable.Range(0, 2000).Count(x => bandit.CheckHit(200f, false, true) == HitType.Evade);
            Assert.InRange(evaded, 50, 160);
            // Evasion scales the chance: 200 × (1 − 0.05) = 190.
            Assert.Equal(200f * (1 - 5f / 100), bandit.CalculateHitChance(200f, false, true), 3);

            // Behind a barricade ranged shots lose its defence, and that share of the shots strikes it:
            // of 80 accuracy behind 30, half hit, 30 in a hundred strike it, the rest miss.
            var view = battle.BattleFieldView.GetEchelon(bandit.Echelon).GetUnusedCovers().First();
            bandit.Cover = view.Cover;
            Assert.Equal(Cover.BarricadeDefenceFactor, bandit.Cover.DefenceFactor);
            Assert.Equal(70f - Cover.BarricadeDefenceFactor, bandit.CalculateHitChance(70f, false, false));
            // With the second argument true the chance stays whole, so the barricade's cut applies
            // only when it is false.
            Assert.Equal(70f, bandit.CalculateHitChance(70f, true, false));
            // Of 2000 shots at 80 accuracy, the split above expects about 600 cover hits and 400
            // misses.
            var shots = Enumerable.Range(0, 2000).Select(x => bandit.CheckHit(80f, false, false)).ToList();
            Assert.InRange(shots.Count(x => x == HitType.CoverHit), 480, 720);
            Assert.InRange(shots.Count(x => x == HitType.Miss), 300, 500);
            // An accuracy still above 100 after the barricade's cut always hits.
            Assert.Equal(HitType.Hit, bandit.CheckHit(Cover.BarricadeDefenceFactor + 101f, false, false));
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void Rules_DamageByItsSourceAndResistance()
        {
            var battle = Field();
            var medic = battle.Units.First(x => x.Data.Name == "medic");
            // The medic resists poison by a fifth; other sources hurt it in full.
            medic.View.StartCoroutine(medic.TakeDamage(-20f, null, AbilityData.Source.Poison));
            Assert.Equal(64f, medic.Data.Health);
            // Fire is not resisted, so 64 − 20 = 44.
            medic.View.StartCoroutine(medic.TakeDamage(-20f, null, AbilityData.Source.Fire));
            Assert.Equal(44f, medic.Data.Health);
            // A positive amount heals, and the test expects healing to stop at 80, the medic's
            // full health.
            medic.View.StartCoroutine(medic.TakeDamage(100f, null));
            Assert.Equal(80f, medic.Data.Health);

            // A bleed given by a shot hurts at the start of each of its owner's turns.
            var guard = battle.Units.First(x => x.Data.Name == "guard");
            // The bleed is added to the guard with the medic given as its source.
            var bleed = guard.AddAbility(new AbilityInfo(GameCore.DataBase.Abilities["bleed"], guard.Data, 0), medic);
            Assert.Contains(bleed, guard.Affectors);
            // One turn start applies one bleed tick, and the test expects the guard's health to be
            // 95 after it.
            guard.OnTurnStart();
            Assert.Equal(95f, guard.Data.Health);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void Rules_AShotAddsItsEffectByItsChanceInPercent()
        {
            var battle = Field();
            var guard = battle.Units.First(x => x.Data.Name == "guard");
            var bandit = battle.Units.First(x => x.Side == UnitBattleSide.Enemy);
            var shot = guard.Abilities.First(x => x.Info.OriginalData.SystemName == "shot");
            var binding = shot.Info.SecondaryEffects.Single();
            // The shot adds a single effect, the bleed binding, with a chance of 30 in this
            // campaign.
            Assert.Equal(30f, binding.EffectsChance.Value);
            // Every shot hits: no cover, no evasion, a sure aim.
            bandit.Cover = null;
            bandit.Data.UnitOriginalData.Evasion = 0;
            shot.Info.OriginalData.Accuracy = new List<ValuePicker> { ValuePicker.Parse("1000") };

            // Fires 60 shots at the given chance and counts the bleeds they add. After each shot
            // the bandit's damage is reset so it survives all 60 shots, and each bleed found is
            // removed so no bleed is counted twice.
            int Bleeds(string chance)
            {
                binding.EffectsChance = ValuePicker.Parse(chance);
                int count = 0;
                for (int i = 0; i < 60; i++)
                {
                    battle.StartCoroutine(shot.Execute(bandit));
                    Engine.Run(2);
                    bandit.Data.XmlData.Damage = 0;
                    foreach (var bleed in bandit.Affectors.Where(x => x.Info.OriginalData.SystemName == "bleed"))
                    {
                        count++;
                        bandit.RemoveAbility(bleed);
                    }
                }
                return count;
            }
            Assert.Equal(60, Bleeds("100"));
            Assert.Equal(0, Bleeds("0"));
            // At 30 in a hundred, 60 shots expect 18 bleeds; the 6 to 30 range allows for chance.
            Assert.InRange(Bleeds("30"), 6, 30);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void Rules_TheLastDeathEndsTheBattleWithExperienceForTheWinners()
        {
            var battle = Field();
            var combat = BattleManager.Combat;
            // The bandits are copied to a list first, and −1000 damage kills each one outright.
            foreach (var bandit in battle.Units.Where(x => x.Side == UnitBattleSide.Enemy).ToList())
            {
                bandit.View.StartCoroutine(bandit.TakeDamage(-1000f, null));
            }
            Engine.Run(2);
            // The human's unit still holds the turn, so it waits once, and the battle's end is
            // found after that.
            battle.SetCommand(PlayerCommands.Whait);
            Engine.Run(3);
            Assert.True(battle.IsOver);
            Engine.Run(2);
            Assert.Equal("map", Engine.LoadedScene);
            Assert.True(combat.VictotyInfo.AttackerIsWinner);
            // Two level 1 bandits give 15 kill experience each.
            Assert.Equal(30, combat.AttackerXp);
            Assert.Equal(0, combat.DefenderXp);
            // The match counts 25 bullets and 4 mushrooms for each bandit killed.
            Assert.Equal(2 * 25, BattleController.bulletaformatch);
            Assert.Equal(2 * 4, BattleController.mushroomsformatch);

            // Back on the map the bandits are gone and the guards share their experience.
            Engine.Run(2);
            Assert.Contains(MapCore.InterfaceManager.OpenInterfaces, x => x is BattleResultWindowNGUI);
            // The 30 experience is shared among the three guards, 10 each.
            Assert.All(MapCore.Map.Squads.First(x => x.Index == combat.AttackerIndex).Units, x => Assert.Equal(10, x.XmlData.Exp));
            Assert.Empty(MapCore.Map.Squads.First(x => x.Index == combat.DefenderIndex).Units);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void Rules_TheSquadsAiPlaysItsSide()
        {
            var battle = Field();
            var guards = battle.Units.Where(x => x.Side == UnitBattleSide.Player).ToList();
            // Runs up to 600 half-second steps: human turns wait, and enemy turns play through the
            // bandits' AI.
            for (int i = 0; i < 600 && !battle.IsOver; i++)
            {
                if (battle.ActiveUnit != null && BattleController.IsHuman(battle.ActiveUnit.Side))
                {
                    battle.SetCommand(PlayerCommands.Whait);
                }
                Engine.Run(0.5f);
            }
            // The bandits' basic AI shoots the guards who only wait, until none is left.
            Assert.True(battle.IsOver);
            Assert.All(guards, x => Assert.False(x.Data.IsAlive));
            Assert.False(BattleManager.Combat.VictotyInfo.AttackerIsWinner);

            // A behaviour the unit's list does not name ranks below the ones it names.
            var heal = new BasicBattleAI.AbilitySuggestion { Ability = guards[2].Abilities.First(x => x.Info.OriginalData.SystemName == "firstaid") };
            heal.SetPriority(guards[0].Data.UnitOriginalData);
            Assert.Equal(0, heal.Priority);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void AutoResolve_ABotThatWalksOntoTheHumansSquadFightsAtOnce()
        {
            var guards = GuardsBesideTheRats();
            var rats = MapCore.Map.Squads.First(x => x.Player.Faction == Faction.Squirrels && x.CurrentPoint.SysName == "square");
            // The rats are moved onto the guards' point, and the map's battle check is forced for
            // them alone, as a bot's move would trigger it.
            rats.Relocate(guards.CurrentPoint);
            MapCore.Map.StartCoroutine(MapCore.Map.ForceBattleCheck(new List<Squad> { rats }));
            _console.Execute("wait 1");

            // No window asks the human: the stronger guards win, the fallen leave their squads.
            Assert.Equal("map", Engine.LoadedScene);
            Assert.DoesNotContain(MapCore.InterfaceManager.OpenInterfaces, x => x is BattleResolveWindowNGUI);
            Assert.DoesNotContain(MapCore.Map.Squads, x => x == rats);
            Assert.Empty(rats.Units);
            Assert.Equal(3, guards.Units.Count);
            Assert.All(guards.Units, x => Assert.True(x.IsAlive && x.XmlData.Exp > 0));
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void AutoResolve_TheStrongerSquadWinsAndGainsTheKillExperience()
        {
            // Two bare one-unit squads built outside any map: a human Hanse guard against a
            // Squirrels rat.
            GameCore.NewGame(2);
            var strong = new UnitData(GameCore.DataBase.Units["guard"]);
            var weak = new UnitData(GameCore.DataBase.Units["rat"]);
            var a = new Squad(1, new Player(Player.GenerateNewPlayerData(Faction.Hanse, true, 0, 0)), SquadType.Assault, null);
            var b = new Squad(2, new Player(Player.GenerateNewPlayerData(Faction.Squirrels, false, 0, 0)), SquadType.Assault, null);
            a.Units.Add(strong);
            b.Units.Add(weak);

            // AutoResolve returns the winning squad. The guard ends 40 below 100 health and gains
            // 10 experience for the kill.
            Assert.Equal(a, BattleManager.AutoResolve(a, b));
            Assert.False(weak.IsAlive);
            Assert.Equal(100f - 40f, strong.Health);
            Assert.Equal(10, strong.XmlData.Exp);

            // Enough experience raises the level, with what the new level allows.
            Assert.True(strong.AddExp(90));
            Assert.Equal(2, strong.Level);
        }
    }
}

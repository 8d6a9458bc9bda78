/*
 * Checks the game's CSV tables for both campaigns. One test counts each file's data rows straight
 * from disk, compares them with what the table classes load, and checks that every name one table
 * gives resolves in another. The other tests read single campaign tables through their own
 * database classes and assert how cells parse into units, abilities, buildings, quests, presets,
 * suggestion strings and localization. Tests that depend on the campaign set
 * MenuLoader.CampaignIndex first, and the preset test points the resource root at a temporary
 * folder and restores it in a finally block.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace Tests
{
    /// <summary>The campaigns' tables load through the game's own table classes, and their cells
    /// parse by the rules the battle and the map rest on.</summary>
    public class DataTests : GameTest
    {
        /// <summary>
        /// Counts the rows a loader should see: lines that are not blank and do not start with #
        /// once leading space is trimmed. Quest entries span several lines, so the quests file is
        /// split on &lt;&gt; and each block holding at least one such line counts once. Blocks "a",
        /// an empty one and "c" give 2.
        /// </summary>
        private static int Rows(int campaign, string table)
        {
            string text = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "CSV", "campaign-" + campaign, table + ".csv"));
            return table == "quests"
                ? text.Split("<>").Count(x => x.Split('\n').Any(l => l.Trim().Length > 0 && !l.TrimStart().StartsWith("#")))
                : text.Split('\n').Count(l => l.Trim().Length > 0 && !l.TrimStart().StartsWith("#"));
        }

        [Theory]
        [InlineData(1)]
        [InlineData(2)]
        public void DataBase_LoadsEveryRowOfEachCampaign(int campaign)
        {
            // The campaign index is set to the same campaign as the database being built.
            MenuLoader.CampaignIndex = campaign;
            var db = new DataBase(campaign);

            // Units are counted through Raw and the other tables by enumerating them.
            Assert.Equal(Rows(campaign, "units"), db.Units.Raw.Count);
            Assert.Equal(Rows(campaign, "buildings"), db.Buildings.Count());
            Assert.Equal(Rows(campaign, "technologies"), db.Technologies.Count());
            Assert.Equal(Rows(campaign, "spawns"), db.Spawns.Count());
            Assert.Equal(Rows(campaign, "squadPresets"), db.Squads.Count());
            Assert.Equal(Rows(campaign, "news"), db.News.Count());
            Assert.Equal(Rows(campaign, "quests"), db.Quests.Count());
            // Every ability a unit names, and every ability an ability adds, has its row.
            foreach (var unit in db.Units)
                foreach (var binding in unit.Abilities)
                {
                    AbilityData ability = db.Abilities[binding.SysName];
                    Assert.NotNull(ability);
                    foreach (var added in ability.SecondaryEffects.SelectMany(x => x))
                        Assert.NotNull(db.Abilities[added.EffectSystemName]);
                }
            // Every unit a preset or a building names, and every preset a spawn names, has its row.
            foreach (var preset in db.Squads)
                Assert.All(preset.AvailableUnits.SelectMany(x => x), pair => Assert.NotNull(db.Units[pair.UnitName]));
            foreach (var building in db.Buildings)
                Assert.All(building.UnitsToHire, hire => Assert.NotNull(db.Units[hire.SysName]));
            foreach (var spawn in db.Spawns)
                Assert.NotNull(db.Squads[spawn.Squad]);
        }

        [Fact]
        public void Unit_AbilityBindingsAndLevels()
        {
            var units = new UnitDataBase(1);
            // Unit lookup ignores case: MEDIC finds the medic row.
            UnitOriginalData medic = units["MEDIC"];

            Assert.Equal(80, medic.Health);
            Assert.Equal(new[] { -1, 80, 110, 140 }, medic.HireCost);
            // Resistance is indexed by ResistanceType; poison at 0.2 is the fifth the battle test
            // takes off.
            Assert.Equal(0.2f, medic.Resistance[(int)UnitOriginalData.ResistanceType.Poison]);
            Assert.Equal(new[] { AbilityBehavior.Heal, AbilityBehavior.Attack }, medic.AiBehavior);

            // The medic row's first three ability bindings, in order.
            AbilityRequirementsInfo firstAid = medic.Abilities[0], punch = medic.Abilities[1], rage = medic.Abilities[2];
            Assert.True(firstAid.IsDefaultAbility && firstAid.IsBaseAbility);
            Assert.True(punch.IsBaseAbility && !punch.IsDefaultAbility);
            Assert.Equal(2, rage.RequireUnitLevel);
            // Check compares the unit's level with the binding's requirement: rage needs level 2.
            Assert.False(rage.Check(medic, 1));
            Assert.True(rage.Check(medic, 2));
            Assert.Equal(UnitSounds.Hit, units["stalker"].Abilities[0].VoiceSound);
            // In a binding string only abilities count as required names; the lvl@2 entry is not
            // among them.
            Assert.Equal(new[] { "firstaid" }, new AbilityRequirementsInfo("rage:1(lvl@2,firstaid@1)").RequireAbilityNames);

            // The medic's level thresholds: 99 experience is still level 1, 100 reaches level 2
            // and 250 level 3.
            Assert.Equal(1, medic.GetLevel(99));
            Assert.Equal(2, medic.GetLevel(100));
            Assert.Equal(3, medic.GetLevel(250));
            // An unknown name gives null rather than throwing.
            Assert.Null(units["nobody"]);
        }

        [Fact]
        public void Ability_LevelsEffectsAndAddedAbilities()
        {
            var abilities = new AbilityDataBase(1);

            AbilityData shot = abilities["shot"];
            Assert.Equal(2, shot.Levels);
            Assert.Equal(AbilityData.UsageType.Manual, shot.Type);
            Assert.Equal(AbilityData.VisualType.ManualEnemy, shot.Visual);
            // Effects are stored per level; index 1 is the shot's second level.
            EffectData second = shot.PrimaryEffect[1];
            Assert.Equal(CharacteristicType.Health, second.Characteristic);
            Assert.Equal(SpreadingType.Point, second.Spreading);
            Assert.Equal(-25f, second.EffectParameter.MaximumValue);
            // The parameter is a range: Value is a roll between -35 and -25, and MaximumValue is
            // its -25 end.
            Assert.InRange(second.EffectParameter.Value, -35f, -25f);
            Assert.Equal(new[] { 75f, 80f }, shot.Accuracy.Select(x => x.Value));
            Assert.Equal(new[] { 10f, 10f }, shot.AccuracyFading.Select(x => x.Value));
            // Secondary effects are also per level; at level 2 the shot adds a bleed with chance
            // 40 and parameter 3.
            AbilityBinding bleed = shot.SecondaryEffects[1].Single();
            Assert.Equal("bleed", bleed.EffectSystemName);
            Assert.Equal(40f, bleed.EffectsChance.Value);
            Assert.Equal(3f, bleed.Parameters.Single().Value);
            Assert.False(shot.IsMeele);
            Assert.Null(shot.Projectiles);
            Assert.Equal(new[] { "hit-shot" }, shot.HitIcon);
            Assert.Empty(shot.Condition);

            AbilityData firstAid = abilities["firstaid"];
            Assert.Equal(1f, firstAid.PreCharge[0].Value);
            Assert.Equal(3f, firstAid.Recharge[0].Value);
            Assert.Null(firstAid.HitIcon);
            Assert.Equal(0f, abilities["punch"].PreCharge[0].Value);
            // An ability that adds nothing still holds one empty list for its single level.
            Assert.Single(abilities["punch"].SecondaryEffects);
            Assert.Empty(abilities["punch"].SecondaryEffects[0]);

            // A summon has no primary effect; it spawns one rat at level 1.
            AbilityData call = abilities["call"];
            Assert.Equal(AbilityData.VisualType.Summon, call.Visual);
            Assert.True(call.MoveToSpawn);
            Assert.Null(call.PrimaryEffect);
            Assert.Equal("rat", call.SpawnObjects.Single().SpawnObject);
            Assert.Equal(1, call.SpawnObjects.Single().Level);
            Assert.Equal(AbilityData.VisualType.AuraPositive, abilities["rage"].Visual);
        }

        [Fact]
        public void Building_RequirementsHiresAndProduction()
        {
            var buildings = new BuildingDataBase(1);

            BuildingOriginalData forpost = buildings["forpost"];
            // The forpost cannot be built by the player and requires the station faction as owner.
            Assert.True(forpost.UnConstructableByPlayer);
            Assert.True(forpost.IsForpost());
            Assert.Equal(Faction.Station, forpost.RelationRequirements.Single().Faction);
            Assert.Equal(FactionRelation.Owner, forpost.RelationRequirements.Single().FactionRelation);
            Assert.Equal(4, forpost.Workers);
            Assert.Equal(1f, forpost.ProductionAdditions.Food);
            Assert.Equal(2f, forpost.ProductionAdditions.Money);
            Assert.Equal(20, forpost.StorageCapacity);

            BuildingOriginalData barracks = buildings["barracks"];
            Assert.Equal(new[] { "stalker", "medic" }, barracks.UnitsToHire.Select(x => x.SysName));
            Assert.Equal(new[] { "armor" }, barracks.Technologies);
            // Production additions can be negative: the barracks takes 3 money.
            Assert.Equal(-3f, barracks.ProductionAdditions.Money);
            // The market's row is named bigmart.
            BuildingOriginalData market = buildings["bigmart"];
            Assert.Equal(20f, market.ResourceReq.Food);
            Assert.Equal(120f, market.ResourceReq.Money);
            Assert.Equal(1, market.MaxPerPlayer);
            Assert.Equal(3, market.BuildTime);
            Assert.Equal("armor", new TechnologyDataBase(1)["armor"].SpriteName);
        }

        [Fact]
        public void Quest_ConditionsActionsTriggersAndRewards()
        {
            MenuLoader.CampaignIndex = 2;
            // Quests are keyed by SystemName; a duplicate name would make ToDictionary throw.
            var quests = new QuestsDataBase(2).ToDictionary(x => x.SystemName);

            Quest front = quests["c2_front"];
            Assert.Equal(QuestType.Main, front.Type);
            Assert.IsType<QuestCondition>(front.ConditionStart);
            Assert.IsType<OwnStationCondition>(front.ConditionSuccess);
            Assert.Null(front.ConditionFail);
            Assert.IsType<PlayerWin>(front.ActionsOnSuccess.Single());
            Assert.IsType<CaptureStationTrigger>(front.Triggers.Single());
            Assert.Equal(2, front.QuestTargets.Count);

            Quest ruins = quests["c2_ruins"];
            Assert.True(ruins.IsRejectable);
            Assert.Equal(2, ruins.QuestRewards.Count);
            Assert.Equal(2, ruins.QuestDialogDatas.Count);
            Assert.Equal(3, quests["c2_raids"].EventCooldown);
            Assert.IsType<TurnTrigger>(quests["c2_raids"].Triggers.Single());
            Assert.Empty(quests["c2_defend"].ActionsOnStart);
        }

        [Fact]
        public void SquadPreset_RollsOneUnitForEachSlotAndDropsEmptyOnes()
        {
            var presets = new SquadPresetDataBase(1);

            SquadPreset rats = presets["rats"];
            Assert.Equal(SquadAiName.Pack, rats.SquadAiName);
            // A preset is rolled when it loads: one unit per slot and empty slots dropped, hence 3
            // or 4 units with the rat king last.
            Assert.InRange(rats.Units.Count, 3, 4);
            Assert.Equal("ratking", rats.Units.Last().UnitName);
            SquadPreset bandits = presets["bandits"];
            Assert.Equal(SquadAiName.Basic, bandits.SquadAiName);
            Assert.All(bandits.AvailableUnits, slot => Assert.DoesNotContain(slot, pair => pair.UnitName == "empty"));
            // The third slot holds one unit with 120 experience.
            Assert.Equal(120, bandits.AvailableUnits[2].Single().Exp);

            // A blank AI cell keeps the default AI and the unit columns in place.
            string root = UnityEngine.Resources.Root, dir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(dir, "CSV", "campaign-1"));
            File.WriteAllText(Path.Combine(dir, "CSV", "campaign-1", "squadPresets.csv"), "traders;;bandit@0;bandit@1\n");
            UnityEngine.Resources.Root = dir;
            try
            {
                SquadPreset traders = new SquadPresetDataBase(1).Single();
                Assert.Equal(SquadAiName.Basic, traders.SquadAiName);
                Assert.Equal(new[] { "bandit", "bandit" }, traders.AvailableUnits.Select(x => x.Single().UnitName));
            }
            finally
            {
                UnityEngine.Resources.Root = root;
            }
        }

        [Fact]
        public void Suggestions_ParseEachForm()
        {
            // Station suggestions come in several forms: a |-separated list of names, any, tag@,
            // random@count@names and closest@from@to.
            StationSuggestion names = GlobalParser.ParseSuggestionStation("depot|market");
            Assert.Equal(new[] { "depot", "market" }, names.Names);
            Assert.False(names.Any);
            Assert.True(GlobalParser.ParseSuggestionStation("any").Any);
            Assert.Equal("_red", GlobalParser.ParseSuggestionStation("tag@_red").Tag);
            StationSuggestion random = GlobalParser.ParseSuggestionStation("random@1@depot|market|square");
            Assert.Single(random.RandomizedNames);
            Assert.Contains(random.RandomizedNames[0], random.Names);
            StationSuggestion closest = GlobalParser.ParseSuggestionStation("closest@reich@hanse");
            Assert.True(closest.Closest);
            Assert.Equal(Faction.Reich, closest.FactionFrom);
            Assert.Equal(Faction.Hanse, closest.FactionTo);

            Assert.Equal(new[] { Faction.Red, Faction.Hanse }, GlobalParser.ParseSuggestionFaction("red|hanse").Factions);
            Assert.True(GlobalParser.ParseSuggestionFaction("human").Human);
            // The playable form leaves the faction list empty.
            Assert.Empty(GlobalParser.ParseSuggestionFaction("playable").Factions);
            Assert.Empty(GlobalParser.ParseSuggestionSquad("any").Names);

            var behaviours = GlobalParser.ParseSuggestionSquadBehaviour("raid@reich|patrol").Behaviours;
            Assert.Equal(SquadBehaviour.Raid, behaviours[0].Behaviour);
            Assert.Equal("reich", behaviours[0].Target);
            Assert.Equal(string.Empty, behaviours[1].Target);
            // An unknown faction name throws ArgumentException.
            Assert.Throws<System.ArgumentException>(() => GlobalParser.ParseEnumFaction("nobody"));

            // Repeated names: once each name is picked, the rest may repeat.
            var picks = System.Threading.Tasks.Task.Run(() => new[]
            {
                GlobalParser.ParseSuggestionStation("random@3@depot|depot|depot|market").RandomizedNames,
                GlobalParser.ParseSuggestionUnit("random@3@rat|rat|rat|guard").RandomizedNames
            });
            Assert.True(picks.Wait(10000), "a random pick never ends");
            Assert.Equal(new[] { "depot", "market" }, picks.Result[0].Distinct().OrderBy(x => x));
            Assert.Equal(new[] { "guard", "rat" }, picks.Result[1].Distinct().OrderBy(x => x));
        }

        [Fact]
        public void Localization_EachLanguageHasTheSameKeysAndStationTagsLoad()
        {
            // Both languages load separately. Every unit and every ability it binds must have
            // non-empty Russian text, and every unit non-empty English text through
            // LocalizeString.
            var english = new GameLocalization();
            english.LoadLocalization(GameLocalization.Language.English);
            var russian = new GameLocalization();
            russian.LoadLocalization(GameLocalization.Language.Russian);
            var units = new UnitDataBase(1);
            var abilities = new AbilityDataBase(1);

            foreach (var unit in units)
            {
                Assert.NotEqual("", english.LocalizeString(unit.LocalizationKey));
                Assert.NotEqual("", russian[unit.LocalizationKey]);
                foreach (var binding in unit.Abilities)
                    Assert.NotEqual("", russian[abilities[binding.SysName].LocalizationKey]);
            }
            Assert.Equal("Rat king", english["UNIT-RATKING"]);
            // A missing key yields an empty string.
            Assert.Equal("", english["no-such-key"]);
            // Station tags are looked up by the station's name, Depot, and come back in the order
            // asserted.
            Assert.Equal(new[] { "_red", "start" }, new StationTags().TagsByStation("Depot"));
        }
    }
}

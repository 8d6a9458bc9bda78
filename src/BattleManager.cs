using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The map's side of battles: whether a squad meets enemies at a point, and the fights there, one
/// each battle phase. A human squad that walks onto enemies is asked (BattleResolveWindowNGUI)
/// whether to retreat or to fight the tactical battle; other meetings are resolved at once by the
/// squads' strength. The tactical battle is a scene of its own: the map is kept in
/// GameCore.TempSaveData, the battle scene fights out Combat, and the map loaded again applies its
/// outcome and shows it.
/// </summary>
public class BattleManager
{
    private const string BattleScene = "battle";

    private readonly Map _map;

    /// <summary>The fight handed to the battle scene; it comes back to the next map with its outcome.</summary>
    public static CombatInformation Combat { get; set; }

    /// <summary>
    /// A map loaded after a battle takes its outcome: the squad that fought goes back to its battle
    /// phase once the map is up.
    /// </summary>
    public BattleManager(Map map)
    {
        _map = map;
        if (Combat != null && Combat.VictotyInfo != null)
        {
            IsReturnFromBattle = true;
            _map.StartCoroutine(ReturnFromBattle());
        }
    }

    /// <summary>Set while the map waits for a battle's result to come back.</summary>
    public bool IsReturnFromBattle { get; set; }

    /// <summary>Entering the point means a fight: enemies stand there, or it is an enemy's station.</summary>
    public bool ConflictSituation(Squad squad, MapPoint point)
    {
        if (_map.SquadManager.GetHostileSquads(squad, point).Count > 0)
        {
            return true;
        }
        var station = point.GetStation();
        return station != null && station.Owner != squad.Player
            && squad.Player.GetRelation(station.Owner.Faction) == FactionRelation.War;
    }

    /// <summary>
    /// One fight of the squad at the point. After a battle, its outcome. A human squad chooses in
    /// the resolve window: it retreats, or fights the tactical battle with the defender chosen
    /// there; anyone else's squad fights the strongest enemy squad at the point at once.
    /// </summary>
    public IEnumerator HandleBattlePhase(Squad squad, MapPoint point)
    {
        if (IsReturnFromBattle)
        {
            yield return _map.StartCoroutine(ApplyCombat());
            yield break;
        }
        var enemies = _map.SquadManager.GetHostileSquads(squad, point);
        if (enemies.Count == 0)
        {
            yield break;
        }
        if (!squad.Player.IsHuman)
        {
            Resolve(squad, enemies.OrderByDescending(Strength).First());
            yield break;
        }

        BattleResolveCommand? command = null;
        Squad defender = null;
        var window = MapCore.InterfaceManager.ShowInterface<BattleResolveWindowNGUI>(false);
        BuildResolveWindow(window);
        window.OnBattleResolve += (resolve, defendSquad) =>
        {
            command = resolve;
            defender = defendSquad;
        };
        window.Initialize(squad, enemies);
        while (command == null)
        {
            yield return null;
        }

        switch (command.Value)
        {
            case BattleResolveCommand.Retreat:
                Retreat(squad, defender);
                break;
            case BattleResolveCommand.AutoResolve:
                Resolve(squad, defender);
                break;
            case BattleResolveCommand.ManualBattle:
                StartBattle(squad, defender, point);
                // The map goes at the end of the frame; this phase ends with it.
                while (true)
                {
                    yield return null;
                }
        }
    }

    /// <summary>
    /// The stronger squad wins: the loser's units fall, the winner loses health as the loser was
    /// strong, spread over its living units, and gains the fallen units' kill experience.
    /// </summary>
    public static Squad AutoResolve(Squad attacker, Squad defender)
    {
        float attack = Strength(attacker), defence = Strength(defender);
        var winner = attack > defence ? attacker : defender;
        var loser = winner == attacker ? defender : attacker;
        float loss = winner == attacker ? defence : attack;

        int experience = 0;
        foreach (var unit in loser.Units.Where(x => x.IsAlive))
        {
            experience += unit.UnitOriginalData.KillXp[System.Math.Min(unit.Level, unit.UnitOriginalData.KillXp.Count) - 1];
            unit.TakeDamage(-unit.Health * 100f, AbilityData.Source.None);
        }
        List<UnitData> survivors = winner.Units.Where(x => x.IsAlive).ToList();
        foreach (var unit in survivors)
        {
            float damage = System.Math.Min(loss / survivors.Count, unit.Health - 1);
            unit.TakeDamage(-damage, AbilityData.Source.None);
            unit.AddExp(experience / survivors.Count);
        }
        return winner;
    }

    /// <summary>A squad's strength: the health of its living units, weighed by their level.</summary>
    public static float Strength(Squad squad)
    {
        return squad.Units.Where(x => x.IsAlive).Sum(x => x.Health * x.Level);
    }

    /// <summary>Auto-resolves the fight; the fallen leave their squads and the quests hear of them.</summary>
    private void Resolve(Squad attacker, Squad defender)
    {
        AutoResolve(attacker, defender);
        Bury(attacker);
        Bury(defender);
        _map.SquadManager.SquadCleanUp();
    }

    /// <summary>
    /// The squad leaves the fight for a neighbouring point where no enemy waits and the enemy did
    /// not come from: the point it came from when it can, else the first such point.
    /// </summary>
    private void Retreat(Squad squad, Squad enemy)
    {
        var refuges = squad.CurrentPoint.GetNormalPassableConnections()
            .Where(x => x != enemy.CurrentPoint && !ConflictSituation(squad, x)).ToList();
        var cameFrom = squad.Path == null ? null : squad.Path.Where(x => x.End == squad.CurrentPoint).Select(x => x.Start).FirstOrDefault();
        var refuge = refuges.Contains(cameFrom) ? cameFrom : refuges.FirstOrDefault();
        if (refuge != null)
        {
            squad.Relocate(refuge);
        }
    }

    /// <summary>
    /// Hands the fight to the battle scene: the map is kept as it stands, the squads are copied
    /// for the battle, and the battle scene is loaded.
    /// </summary>
    private void StartBattle(Squad attacker, Squad defender, MapPoint point)
    {
        var save = _map.CreateSave();
        save.CampaignIndex = MenuLoader.CampaignIndex;
        save.QuestData = MapCore.QuestManager.Save();
        save.NewsDatas = MapCore.NewsManger.GenerateSave();
        save.SpawnDatas = MapCore.SpawnManager.GenerateSave();
        save.StationBlocks = MapCore.StationBlockManager.GenerateSave();
        GameCore.TempSaveData = save;

        Combat = new CombatInformation
        {
            PointIndex = point.Index,
            AttackerIndex = attacker.Index,
            DefenderIndex = defender.Index,
            Attacker = SquadData.CopyData(attacker.GenerateData()),
            Defender = SquadData.CopyData(defender.GenerateData()),
            AttackerIsHuman = attacker.Player.IsHuman,
            DefenderIsHuman = defender.Player.IsHuman
        };
        Persistant.Music.Play(MusicType.Battle);
        Persistant.LoadLevel(BattleScene);
    }

    private IEnumerator ReturnFromBattle()
    {
        do
        {
            yield return null;
        }
        while (!MapCore.IsActive);
        var squad = _map.Squads.First(x => x.Index == Combat.AttackerIndex);
        yield return _map.StartCoroutine(_map.ForceBattleCheck(new List<Squad> { squad }));
    }

    /// <summary>
    /// The battle's outcome on the map: the squads' units take the health the battle left them,
    /// the survivors share their side's kill experience, the fallen leave their squads (the quests
    /// hear of each), and the result window shows it all until it is closed.
    /// </summary>
    private IEnumerator ApplyCombat()
    {
        var combat = Combat;
        Combat = null;
        var attacker = _map.Squads.First(x => x.Index == combat.AttackerIndex);
        var defender = _map.Squads.First(x => x.Index == combat.DefenderIndex);
        var attackerCasualties = new List<UnitData>();
        var defenderCasualties = new List<UnitData>();
        var attackerExp = ApplyOutcome(attacker, combat.Attacker, combat.AttackerXp, attackerCasualties);
        var defenderExp = ApplyOutcome(defender, combat.Defender, combat.DefenderXp, defenderCasualties);

        var window = MapCore.InterfaceManager.ShowInterface<BattleResultWindowNGUI>(false);
        BuildResultWindow(window);
        window.Initialize(combat, attacker, defender, attackerExp, defenderExp, attackerCasualties, defenderCasualties);
        while (window != null)
        {
            yield return null;
        }
        IsReturnFromBattle = false;
        _map.SquadManager.SquadCleanUp();
    }

    private static ExpierenceData ApplyOutcome(Squad squad, SquadData outcome, int experience, List<UnitData> casualties)
    {
        for (int i = 0; i < squad.Units.Count && i < outcome.Units.Count; i++)
        {
            squad.Units[i].XmlData.Damage = outcome.Units[i].Damage;
        }
        var result = new ExpierenceData { OverAllXp = experience };
        var survivors = squad.Units.Where(x => x.IsAlive).ToList();
        foreach (var unit in survivors)
        {
            if (unit.AddExp(experience / survivors.Count))
            {
                result.LeveledUnits.Add(unit);
            }
        }
        casualties.AddRange(Bury(squad));
        return result;
    }

    /// <summary>The squad's fallen units leave it; the quests hear of each. Returns them.</summary>
    private static List<UnitData> Bury(Squad squad)
    {
        var fallen = squad.Units.Where(x => !x.IsAlive).ToList();
        foreach (var unit in fallen)
        {
            squad.Units.Remove(unit);
            MapCore.QuestManager.HandleUnitDeath(unit, squad.Player.Faction);
        }
        return fallen;
    }

    /// <summary>
    /// What the resolve window's prefab holds beyond its serialized fields: its buttons wired to
    /// their handlers (Battle among them), the squad icon its grid copies, and no placeholder icons.
    /// </summary>
    private static void BuildResolveWindow(BattleResolveWindowNGUI window)
    {
        WireButton(window, "_retreatButton", "OnRetreatPush");
        WireButton(window, "_garrisonButton", "OnGarrisonPush");
        WireButton(window, "_autoButton", "OnAutoBattlePush");
        var battle = new GameObject("_battleButton");
        battle.transform.SetParent(window.transform, false);
        battle.AddComponent<UIButton>();
        WireButton(window, "_battleButton", "OnManualBattlePush");
        window.transform.Find("_squadIconPrefab").gameObject.AddComponent<SquadIcon>();
        for (int i = 0; ; i++)
        {
            var placeholder = window.transform.Find("_squadIcons" + i);
            if (placeholder == null)
            {
                break;
            }
            placeholder.gameObject.SetActive(false);
        }
    }

    /// <summary>What the result window's prefab holds beyond its serialized fields: its close buttons.</summary>
    private static void BuildResultWindow(BattleResultWindowNGUI window)
    {
        window.ButtonWin.AddComponent<UIButton>().onClick.Add(new EventDelegate(window, "OnCloseButtonClick"));
        window.ButtonDefeat.AddComponent<UIButton>().onClick.Add(new EventDelegate(window, "OnCloseButtonClick"));
    }

    private static void WireButton(BaseInterface window, string button, string handler)
    {
        var item = window.transform.Find(button).gameObject;
        item.GetComponent<UIButton>().onClick.Add(new EventDelegate(window, handler));
        item.AddComponent<UILabel>().text = GlobalSettings.Localization["battle-resolve" + button.Replace("Button", string.Empty).Replace('_', '-')];
    }
}

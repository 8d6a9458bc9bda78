using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The tactical battle. The units of the two squads stand on their halves of the field (the
/// human's squad on the Player side, the lower echelons) and take turns in order of initiative,
/// round after round. In its turn a unit uses an ability on a target, steps to the next echelon,
/// takes a cover on its own or waits: the human orders the Player side's units (an ability and a
/// target, an echelon, the wait button); the squad's battle AI orders the other side's. The battle
/// ends when one side has no living unit: the outcome goes into the CombatInformation and the map
/// is loaded again to show it. The reward of the last match won (bullets and mushrooms) is paid on
/// the map when the result window closes.
/// </summary>
public class BattleController : MonoBehaviour
{
    public static int bulletaformatch;
    public static int mushroomsformatch;

    private const string MapScene = "map";
    private const float EndDelay = 1.5f;
    private const float TurnDelay = 0.3f;
    private const string WaitKey = "battle-wait";
    private const int CoversPerEchelon = 2;
    private const int BarricadeKinds = 5;
    /// <summary>Seconds from a death until the corpse has sunk (AnimationController sinks it for 7.5 s).</summary>
    private const float CorpseTime = 9f;

    /// <summary>A unit's place in the turn order.</summary>
    public class OrderPair
    {
        public OrderPair(UnitCombatController unit)
        {
            Unit = unit;
        }

        public UnitCombatController Unit { get; private set; }
    }

    /// <summary>The ends of the field the two sides face: the enemy's end, and the Player side's end.</summary>
    public Transform AttackerSide;
    public Transform DefenderSide;

    [SerializeField]
    private UILabel _turnLabel;

    [SerializeField]
    private UIGrid _abilityGrid;

    [SerializeField]
    private UIButton _waitButton;

    [SerializeField]
    private GameObject _currentMarkPrefab;

    [SerializeField]
    private GameObject _targetMarkPrefab;

    [SerializeField]
    private UnitOrderUI _orderUI;

    private readonly List<UnitCombatController> _units = new List<UnitCombatController>();
    private readonly List<OrderPair> _order = new List<OrderPair>();
    private readonly HashSet<UnitCombatController> _buried = new HashSet<UnitCombatController>();
    private readonly Dictionary<UnitBattleSide, BasicBattleAI> _ai = new Dictionary<UnitBattleSide, BasicBattleAI>();
    private readonly List<UnitCombatController> _possibleTargets = new List<UnitCombatController>();
    private CombatInformation _combat;
    private UnitBattleSide _attackerSide;
    private bool _hasHuman;

    private bool _waitingForHuman;
    private PlayerCommands? _command;
    private UnitCombatController _target;
    private Ability _selectedAbility;

    /// <summary>Every unit of the battle, the fallen ones too.</summary>
    public List<UnitCombatController> Units
    {
        get { return _units; }
    }

    /// <summary>The units still to act in this round, in their order.</summary>
    public List<OrderPair> Order
    {
        get { return _order; }
    }

    public BattleFieldView BattleFieldView { get; private set; }

    /// <summary>The unit whose turn it is; null between turns.</summary>
    public UnitCombatController ActiveUnit { get; private set; }

    public bool IsOver { get; private set; }

    /// <summary>The human gives the orders of that side.</summary>
    public static bool IsHuman(UnitBattleSide side)
    {
        var battle = BattleCore.BattleCore.BattleController;
        return battle != null && battle._hasHuman && side == UnitBattleSide.Player;
    }

    void Awake()
    {
        _waitButton.onClick.Add(new EventDelegate(this, "OnWaitPush"));
        _waitButton.gameObject.AddComponent<UILabel>().text = GlobalSettings.Localization[WaitKey];
        _waitButton.isEnabled = false;
    }

    /// <summary>Starts the fight the map prepared, on the field.</summary>
    public void Initialize(BattleFieldView battleField, CombatInformation combat)
    {
        BattleFieldView = battleField;
        _combat = combat;
        StartCoroutine(Battle());
    }

    #region Orders

    /// <summary>A unit was tapped: in the human's turn, a target of the chosen ability is used on.</summary>
    public void OnUnitClicked(UnitCombatController unit)
    {
        if (_waitingForHuman && _possibleTargets.Contains(unit))
        {
            _target = unit;
        }
    }

    /// <summary>The human's order to move, take a cover or wait.</summary>
    public void SetCommand(PlayerCommands command)
    {
        if (_waitingForHuman)
        {
            _command = command;
        }
    }

    public void OnWaitPush()
    {
        SetCommand(PlayerCommands.Whait);
    }

    /// <summary>The human picks another ability of the unit whose turn it is.</summary>
    public void OnAbilityPush(Ability ability)
    {
        if (_waitingForHuman && ability.Owner == ActiveUnit && ability.Charged)
        {
            SelectAbility(ability);
        }
    }

    #endregion

    #region Rules of the field

    /// <summary>
    /// The unit may step to the echelon: the next one, on its side's half, with room on it; a unit
    /// that never leaves its cover may not, and one that moves from cover to cover needs a free
    /// cover there.
    /// </summary>
    public bool CanMoveAtEchelon(int echelon, UnitCombatController unit)
    {
        if (!SideEchelons(unit.Side).Contains(echelon) || Mathf.Abs(echelon - unit.Echelon) != 1
            || unit.Data.MovementType == AbilityData.MovementType.Cover || !HasRoom(echelon))
        {
            return false;
        }
        return unit.Data.MovementType != AbilityData.MovementType.Covered
            || BattleFieldView.GetEchelon(echelon).GetUnusedCovers().Count > 0;
    }

    public bool CanMoveAtDirection(MoveDirection direction, UnitCombatController unit)
    {
        return CanMoveAtEchelon(unit.Echelon + Step(unit.Side, direction), unit);
    }

    /// <summary>Forward when the echelon lies toward the enemy from the unit.</summary>
    public MoveDirection GetDirrectionForMove(UnitCombatController unit, int targetEchelon)
    {
        return (targetEchelon - unit.Echelon) * Step(unit.Side, MoveDirection.Forward) > 0 ? MoveDirection.Forward : MoveDirection.Backward;
    }

    /// <summary>The unit is not in cover and a cover on its echelon is free.</summary>
    public bool CanCover(UnitCombatController unit)
    {
        return !unit.Covered && BattleFieldView.GetEchelon(unit.Echelon).GetUnusedCovers().Count > 0;
    }

    /// <summary>A unit may be summoned onto the unit's echelon.</summary>
    public bool CanSpawn(UnitCombatController unit)
    {
        return HasRoom(unit.Echelon);
    }

    private bool HasRoom(int echelon)
    {
        return _units.Count(x => x.Data.IsAlive && x.Echelon == echelon) < Constants.EchelonSize
            && BattleFieldView.CanSpawnUnit(echelon);
    }

    /// <summary>The echelons of the side's half: the lower half is the Player side's.</summary>
    private static IEnumerable<int> SideEchelons(UnitBattleSide side)
    {
        int half = Constants.EchelonCount / 2;
        return side == UnitBattleSide.Player ? Enumerable.Range(0, half) : Enumerable.Range(half, Constants.EchelonCount - half);
    }

    /// <summary>The echelon step of a move: the Player side goes forward to higher echelons.</summary>
    private static int Step(UnitBattleSide side, MoveDirection direction)
    {
        int forward = side == UnitBattleSide.Player ? 1 : -1;
        return direction == MoveDirection.Forward ? forward : -forward;
    }

    #endregion

    #region Summons and deaths

    /// <summary>A barricade rises on a free cover place of the echelon.</summary>
    public IEnumerator SpawnCover(int echelon)
    {
        var view = BattleFieldView.SpawnCover(echelon);
        if (view != null)
        {
            view.Cover = new Cover(view, Cover.BarricadeDefenceFactor);
        }
        yield return null;
    }

    /// <summary>
    /// The owner calls a new unit of that name and level to its side, onto the echelon, or the
    /// nearest of its side's echelons with room; it walks in from the field's spawn point when
    /// moveToSpawn is set. It acts from the next round on.
    /// </summary>
    public IEnumerator SpawnUnit(UnitCombatController owner, string unitName, UnitBattleSide side, int echelon, UnitAnimationType animation, bool moveToSpawn, int level)
    {
        owner.View.AnimationController.PlayAnimation(animation, 1f);
        yield return new WaitForSeconds(owner.View.AnimationController.ActionDelayForAnimation(animation));

        var free = SideEchelons(side).Where(HasRoom).OrderBy(x => Mathf.Abs(x - echelon)).ToList();
        if (free.Count == 0)
        {
            yield break;
        }
        var data = new UnitData(new UnitXMLData(GameCore.DataBase.Units[unitName], level, true, null), null, 0);
        var unit = AddUnit(data, side);
        unit.SetEchelon(free[0]);
        if (moveToSpawn)
        {
            BattleFieldView.PutOnSpawnPoint(unit);
            var path = BattleFieldView.SpawnMove(unit.Echelon, unit);
            yield return unit.View.StartCoroutine(unit.View.SpawnController.Spawn());
            yield return unit.View.StartCoroutine(unit.Move(path));
        }
        else
        {
            Place(unit);
            yield return unit.View.StartCoroutine(unit.View.SpawnController.Spawn());
        }
        RefreshAuras();
    }

    /// <summary>
    /// A unit has fallen: it leaves its place and cover and the turn order, and its corpse sinks
    /// out of sight.
    /// </summary>
    public IEnumerator HandleUnitDeath(UnitCombatController unit, UnitBattleSide side)
    {
        if (!_buried.Add(unit))
        {
            yield break;
        }
        BattleFieldView.RemoveUnit(unit);
        unit.Cover = null;
        _order.RemoveAll(x => x.Unit == unit);
        _possibleTargets.Remove(unit);
        unit.View.InstantDeselect(true);
        unit.View.AnimationController.PlayAnimation(UnitAnimationType.Idle, 1f);
        StartCoroutine(RemoveCorpse(unit));
        yield return null;
    }

    /// <summary>The corpse sinks out of sight, and the unit's view leaves the field.</summary>
    private IEnumerator RemoveCorpse(UnitCombatController unit)
    {
        yield return new WaitForSeconds(CorpseTime);
        unit.View.gameObject.SetActive(false);
    }

    #endregion

    #region Battle

    private IEnumerator Battle()
    {
        yield return StartCoroutine(PlaceSquads());
        SpawnCovers();
        RefreshAuras();
        while (true)
        {
            _order.Clear();
            _order.AddRange(_units.Where(x => x.Data.IsAlive)
                .OrderByDescending(x => x.Data.Initiative)
                .ThenBy(x => x.Side)
                .Select(x => new OrderPair(x)));
            while (_order.Count > 0)
            {
                StartCoroutine(_orderUI.UpdateQueue());
                var unit = _order[0].Unit;
                _order.RemoveAt(0);
                if (!unit.Data.IsAlive)
                {
                    continue;
                }
                yield return StartCoroutine(Turn(unit));
                yield return StartCoroutine(WaitForDeaths());
                RefreshAuras();
                if (!SideAlive(UnitBattleSide.Player) || !SideAlive(UnitBattleSide.Enemy))
                {
                    yield return StartCoroutine(End(SideAlive(UnitBattleSide.Player) ? UnitBattleSide.Player : UnitBattleSide.Enemy));
                    yield break;
                }
            }
        }
    }

    /// <summary>
    /// The squads take their halves: the human's squad the Player side (the attacker's when no
    /// human fights), each unit on the echelon its place in the squad gives. Each side fights with
    /// its squad's battle AI.
    /// </summary>
    private IEnumerator PlaceSquads()
    {
        _hasHuman = _combat.AttackerIsHuman || _combat.DefenderIsHuman;
        _attackerSide = _combat.DefenderIsHuman ? UnitBattleSide.Enemy : UnitBattleSide.Player;
        var defenderSide = _attackerSide == UnitBattleSide.Player ? UnitBattleSide.Enemy : UnitBattleSide.Player;
        _ai[_attackerSide] = CreateAi(_combat.Attacker.AiName);
        _ai[defenderSide] = CreateAi(_combat.Defender.AiName);

        var spawns = new List<UnitCombatController>();
        spawns.AddRange(CreateSquad(_combat.Attacker, _attackerSide));
        spawns.AddRange(CreateSquad(_combat.Defender, defenderSide));
        var responses = spawns.Select(x => x.View.ResponseCoroutine(x.View.SpawnController.Spawn())).ToList();
        while (responses.Any(x => !x.IsDone))
        {
            yield return null;
        }
    }

    private List<UnitCombatController> CreateSquad(SquadData squad, UnitBattleSide side)
    {
        var result = new List<UnitCombatController>();
        foreach (var xmlData in squad.Units)
        {
            var data = new UnitData(xmlData, null, xmlData.Echelon);
            if (!data.IsAlive)
            {
                continue;
            }
            var unit = AddUnit(data, side);
            Place(unit);
            result.Add(unit);
        }
        return result;
    }

    private static BasicBattleAI CreateAi(SquadAiName name)
    {
        switch (name)
        {
            case SquadAiName.Pack:
                return new PackBattleAI();
            case SquadAiName.Coordinated:
                return new CoordinatedBattleAI();
            default:
                return new BasicBattleAI();
        }
    }

    private UnitCombatController AddUnit(UnitData data, UnitBattleSide side)
    {
        var unit = new UnitCombatController(data, side);
        unit.OnInitiativeChanged += OnInitiativeChanged;
        _units.Add(unit);
        return unit;
    }

    /// <summary>The unit stands on a free place of its echelon, facing the enemy's end.</summary>
    private void Place(UnitCombatController unit)
    {
        var place = BattleFieldView.RegisterUnit(unit.Echelon, unit);
        unit.View.transform.position = place.transform.position;
        var facing = unit.GetRotationTransform().position;
        unit.View.transform.LookAt(new Vector3(facing.x, unit.View.transform.position.y, facing.z));
    }

    /// <summary>Barricades rise on each echelon: one or two, of random kinds.</summary>
    private void SpawnCovers()
    {
        for (int echelon = 0; echelon < Constants.EchelonCount; echelon++)
        {
            int count = RuntimeVariables.RandomInteger(1, CoversPerEchelon + 1);
            for (int slot = 0; slot < count; slot++)
            {
                var view = BattleFieldView.SpawnCover(echelon, slot, "Barricade_" + RuntimeVariables.RandomInteger(1, BarricadeKinds + 1));
                view.Cover = new Cover(view, Cover.BarricadeDefenceFactor);
            }
        }
    }

    private IEnumerator Turn(UnitCombatController unit)
    {
        ActiveUnit = unit;
        _turnLabel.text = GlobalSettings.Localization[unit.Data.UnitOriginalData.LocalizationKey];
        unit.OnTurnStart();
        unit.View.ShowAffectorEffects();
        unit.View.DecreaseAffectors();
        yield return StartCoroutine(WaitForDeaths());
        if (unit.Data.IsAlive)
        {
            yield return StartCoroutine(unit.View.Select(SelectionType.Current, _currentMarkPrefab));
            if (IsHuman(unit.Side))
            {
                yield return StartCoroutine(HumanTurn(unit));
            }
            else
            {
                yield return StartCoroutine(AiTurn(unit));
            }
            unit.View.InstantDeselect(true);
        }
        ActiveUnit = null;
        _turnLabel.text = string.Empty;
        yield return new WaitForSeconds(TurnDelay);
    }

    /// <summary>
    /// The human's turn: the unit's abilities are offered (the default one picked, its targets
    /// marked with the preview of what it does to them), and the echelons it may go to; the turn
    /// goes on with the first order given.
    /// </summary>
    private IEnumerator HumanTurn(UnitCombatController unit)
    {
        _command = null;
        _target = null;
        EchelonSelector.Instance.SelectAvailableEchelons(unit);
        ShowAbilities(unit);
        _waitButton.isEnabled = true;
        _waitingForHuman = true;
        while (_command == null && _target == null)
        {
            yield return null;
        }
        _waitingForHuman = false;
        _waitButton.isEnabled = false;
        var ability = _selectedAbility;
        EchelonSelector.Instance.HideSelections();
        HideAbilities();

        if (_target != null)
        {
            yield return StartCoroutine(UseAbility(unit, ability, _target));
        }
        else
        {
            yield return StartCoroutine(Command(unit, _command.Value));
        }
    }

    /// <summary>The AI uses the ability it suggests, or, with none, moves as it suggests.</summary>
    private IEnumerator AiTurn(UnitCombatController unit)
    {
        var ai = _ai[unit.Side];
        var suggestion = ai.GetAbilityForUnit(unit);
        if (suggestion != null)
        {
            yield return StartCoroutine(UseAbility(unit, suggestion.Ability, suggestion.Target));
        }
        else
        {
            yield return StartCoroutine(Command(unit, ai.GetMoveCommand(unit)));
        }
    }

    private IEnumerator UseAbility(UnitCombatController unit, Ability ability, UnitCombatController target)
    {
        Persistant.Sounds.PlayAbstractUnitSound(unit.Data, UnitSounds.Hit);
        yield return StartCoroutine(ability.Execute(target));
    }

    /// <summary>
    /// Carries out a move order: a cover on the unit's echelon, or a step to the next echelon
    /// (from cover to cover for units that move so), leaving the cover it held.
    /// </summary>
    private IEnumerator Command(UnitCombatController unit, PlayerCommands command)
    {
        switch (command)
        {
            case PlayerCommands.GetInCover:
                if (CanCover(unit))
                {
                    Persistant.Sounds.PlayAbstractUnitSound(unit.Data, UnitSounds.Cover);
                    var path = BattleFieldView.GetInCover(unit);
                    var cover = BattleFieldView.FindCoverForUnit(unit);
                    yield return unit.View.StartCoroutine(unit.MoveToCover(path, cover));
                }
                break;
            case PlayerCommands.MoveForward:
            case PlayerCommands.MoveBackward:
                var direction = command == PlayerCommands.MoveForward ? MoveDirection.Forward : MoveDirection.Backward;
                int echelon = unit.Echelon + Step(unit.Side, direction);
                if (!CanMoveAtEchelon(echelon, unit))
                {
                    break;
                }
                Persistant.Sounds.PlayAbstractUnitSound(unit.Data, UnitSounds.Move);
                if (unit.Data.MovementType == AbilityData.MovementType.Covered)
                {
                    var path = BattleFieldView.GetInCover(unit, echelon);
                    var cover = BattleFieldView.FindCoverForUnit(unit);
                    yield return unit.View.StartCoroutine(unit.Move(path, echelon, cover));
                }
                else
                {
                    var path = BattleFieldView.MoveUnit(echelon, unit);
                    yield return unit.View.StartCoroutine(unit.Move(path, echelon));
                }
                break;
        }
    }

    /// <summary>
    /// The battle is over: each side gains the kill experience of the enemies that fell, the human
    /// who won takes the fallen enemies' worth in bullets and their upkeep in mushrooms, and the map
    /// is loaded again with the outcome.
    /// </summary>
    private IEnumerator End(UnitBattleSide winner)
    {
        IsOver = true;
        var defenderSide = _attackerSide == UnitBattleSide.Player ? UnitBattleSide.Enemy : UnitBattleSide.Player;
        _combat.AttackerXp = KillExperience(defenderSide);
        _combat.DefenderXp = KillExperience(_attackerSide);
        _combat.VictotyInfo = new CombatInformation.VictoryInformation { AttackerIsWinner = winner == _attackerSide };

        var fallenEnemies = _units.Where(x => x.Side != UnitBattleSide.Player && !x.Data.IsAlive).ToList();
        bool humanWon = IsHuman(winner);
        bulletaformatch = humanWon ? fallenEnemies.Sum(x => SellCost(x.Data)) : 0;
        mushroomsformatch = humanWon ? fallenEnemies.Sum(x => x.Data.UnitOriginalData.Salary) : 0;

        yield return new WaitForSeconds(EndDelay);
        Persistant.LoadLevel(MapScene);
    }

    /// <summary>The kill experience of the side's fallen units, by their levels.</summary>
    private int KillExperience(UnitBattleSide side)
    {
        return _units.Where(x => x.Side == side && !x.Data.IsAlive)
            .Sum(x => LevelValue(x.Data.UnitOriginalData.KillXp, x.Data.Level));
    }

    /// <summary>A list of values by level, its first entry for level 1; the last serves beyond it.</summary>
    private static int LevelValue(List<int> values, int level)
    {
        return values.Count == 0 ? 0 : values[Mathf.Clamp(level, 1, values.Count) - 1];
    }

    /// <summary>What the unit sells for at its level (the sell costs are listed by level from 1 on, after the fictional level 0).</summary>
    private static int SellCost(UnitData unit)
    {
        var costs = unit.UnitOriginalData.SellCost;
        return costs[Mathf.Clamp(unit.Level, 1, costs.Count - 1)];
    }

    private bool SideAlive(UnitBattleSide side)
    {
        return _units.Any(x => x.Side == side && x.Data.IsAlive);
    }

    /// <summary>Deaths in progress play out before the battle goes on.</summary>
    private IEnumerator WaitForDeaths()
    {
        while (_units.Any(x => !x.Data.IsAlive && !_buried.Contains(x)))
        {
            yield return null;
        }
    }

    private void RefreshAuras()
    {
        foreach (var aura in _units.SelectMany(x => x.Abilities.OfType<AuraAbility>()).ToList())
        {
            aura.Refresh();
        }
    }

    /// <summary>A unit's initiative changed: the rest of the round is ordered again.</summary>
    private void OnInitiativeChanged(UnitCombatController unit, int value)
    {
        var order = _order.OrderByDescending(x => x.Unit.Data.Initiative).ToList();
        _order.Clear();
        _order.AddRange(order);
    }

    #endregion

    #region Human's abilities

    /// <summary>
    /// A button for each visible manual ability of the unit (disabled while it is not charged), and
    /// the default one picked: the unit's default ability when it has targets, else the first
    /// charged one that has.
    /// </summary>
    private void ShowAbilities(UnitCombatController unit)
    {
        var abilities = unit.GetAbilitiesByUsageType(AbilityData.UsageType.Manual, false);
        foreach (var ability in abilities)
        {
            var item = new GameObject(ability.Info.OriginalData.SystemName);
            item.transform.SetParent(_abilityGrid.transform, false);
            string text = GlobalSettings.Localization[ability.Info.OriginalData.LocalizationKey];
            item.AddComponent<UILabel>().text = ability.Cooldown > 0 ? text + " (" + ability.Cooldown + ")" : text;
            var button = item.AddComponent<UIButton>();
            var push = new EventDelegate(this, "OnAbilityPush");
            push.parameters[0].value = ability;
            button.onClick.Add(push);
            button.isEnabled = ability.Charged;
        }
        _abilityGrid.Reposition();

        var defaults = unit.Data.UnitOriginalData.Abilities.Where(x => x.IsDefaultAbility).Select(x => x.SysName).ToList();
        var usable = abilities.Where(x => x.Charged && x.SelectUnitsForExecute().Count > 0).ToList();
        SelectAbility(usable.FirstOrDefault(x => defaults.Contains(x.Info.OriginalData.SystemName)) ?? usable.FirstOrDefault());
    }

    private void HideAbilities()
    {
        ClearTargets();
        _selectedAbility = null;
        foreach (Transform item in _abilityGrid.transform)
        {
            Destroy(item.gameObject);
        }
    }

    /// <summary>The ability is picked: its targets are marked and their bars preview its effect.</summary>
    private void SelectAbility(Ability ability)
    {
        ClearTargets();
        _selectedAbility = ability;
        _turnLabel.text = GlobalSettings.Localization[ActiveUnit.Data.UnitOriginalData.LocalizationKey]
            + (ability == null ? string.Empty : " - " + GlobalSettings.Localization[ability.Info.OriginalData.LocalizationKey]);
        if (ability == null)
        {
            return;
        }
        foreach (var target in ability.SelectUnitsForExecute())
        {
            _possibleTargets.Add(target);
            target.View.StartCoroutine(target.View.Select(SelectionType.PossibleTarget, _targetMarkPrefab));
            var preview = ability.PreviewEffect(target);
            if (!preview.IsSpawn)
            {
                var hit = preview.MainHit;
                target.View.StatusBarController.ShowDamage(hit.MinValue, hit.MaxValue, hit.Hits, hit.Probability);
            }
        }
    }

    private void ClearTargets()
    {
        foreach (var target in _possibleTargets)
        {
            target.View.StatusBarController.HideDamage();
            target.View.InstantDeselect(false);
        }
        _possibleTargets.Clear();
    }

    #endregion
}

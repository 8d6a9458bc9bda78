/*
 * Shows the pre-battle choice between a human squad and its opponent and reports the chosen
 * command. Initialize sorts the defenders, works out which side is human, fills both formation
 * views, builds icons for the human's selectable squads and sets up the retreat or garrison
 * button. Clicking an icon or the garrison button goes through SetPlayerSquad, which saves
 * formation edits and, when the human is defending, replaces _defendSquad. Each command button
 * ends in ResolveBattle, which raises OnBattleResolve with the current _defendSquad and then
 * closes; Close writes both formations back into their squads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class BattleResolveWindowNGUI : BaseInterface
{
    [SerializeField]
    private SquadFormationGUI _enemySquadFormation;

    [SerializeField]
    private SquadFormationGUI _playerSquadFormation;

    [SerializeField]
    private UIButton _retreatButton;

    [SerializeField]
    private UIButton _garrisonButton;

    [SerializeField]
    private UIButton _autoButton;

    [SerializeField]
    private List<SquadIcon> _squadIcons;

    [SerializeField]
    private GameObject _selector;

    [SerializeField]
    private GameObject _squadIconPrefab;

    [SerializeField]
    private UILabel _titleLabel;
    [SerializeField]
    private UIGrid _squadGrid;

    /// <summary>
    /// Defenders sorted by SquadType, highest first; index 0 becomes the initial _defendSquad and
    /// also supplies the station named in the title.
    /// </summary>
    private List<Squad> _defendSquads;
    private Squad _defendSquad;
    private Squad _attackSquad;
    /// <summary>
    /// Holds whichever of _attackSquad or _defendSquad belongs to the human; SetPlayerSquad
    /// compares it by reference to know which of the two to replace.
    /// </summary>
    private Squad _playerSquad;


    public BattleResolveWindowNGUI()
    { }

    /// <summary>
    /// Raised once per command with the defending squad as it stands at that moment, which can
    /// differ from the one given to Initialize if the human picked another defender.
    /// </summary>
    public event Action<BattleResolveCommand, Squad> OnBattleResolve;

    public void Initialize(Squad attackSquad, List<Squad> defendSquads, bool MegaBoss = false)
    {
        // At least one defender is needed, since index 0 is read next.
        _defendSquads = defendSquads.OrderByDescending(x => x.SquadType).ToList();
        _defendSquad = _defendSquads[0];
        _attackSquad = attackSquad;

        _playerSquad = _attackSquad.Player.IsHuman ? _attackSquad : _defendSquad;

        // If neither side is human, neither formation is initialized here and neither button is
        // set up below.
        if (_defendSquad.Player.IsHuman)
        {
            _playerSquadFormation.Initialize(_defendSquad, true);
            _enemySquadFormation.Initialize(_attackSquad, false);
        }
        else if (_attackSquad.Player.IsHuman)
        {
            _playerSquadFormation.Initialize(_attackSquad, true);
            _enemySquadFormation.Initialize(_defendSquad, false);
        }

        InitSquadIcons();
        SetSelectorToSquad(_playerSquad);

        if (_defendSquad.Player.IsHuman)
        {
            // When a garrisoned squad defends here, the garrison button takes the place of
            // retreat, disabled while the selected defender already is the garrisoned one.
            if (_defendSquads.Any(x => x.SquadType == SquadType.Garissoned))
            {
                _garrisonButton.gameObject.SetActive(true);
                _retreatButton.gameObject.SetActive(false);
                _garrisonButton.isEnabled = !(_defendSquad.SquadType == SquadType.Garissoned);
            }
            else
            {
                _garrisonButton.gameObject.SetActive(false);
                _retreatButton.gameObject.SetActive(true);

                Station station = _defendSquad.CurrentPoint.GetStation();
                // Retreat is refused when the defender owns fewer than two stations and this
                // station is one of them: a player with one station, defending it, cannot retreat.
                bool stationIsLast = _defendSquad.Player.Stations.Count < 2 && station.Owner == _defendSquad.Player;

                _retreatButton.isEnabled = _defendSquad.CanRetreat(_attackSquad) && !stationIsLast;
                enabled = false;
            }
        }
        else if (_attackSquad.Player.IsHuman)
        {
            _retreatButton.gameObject.SetActive(true);
            _garrisonButton.gameObject.SetActive(false);

            _retreatButton.isEnabled = _attackSquad.CanRetreat(_defendSquad);
        }

        if (!MegaBoss)
        {
            SetTitle();
        }
        else
        {
            SetMegaBossTitle();
        }


        // The auto-resolve button is hidden after every setup.
        if (_autoButton.gameObject.activeSelf)
        {
            _autoButton.gameObject.SetActive(false);
        }

    }

    private void InitSquadIcons()
    {
        List<Squad> squads = new List<Squad>();

        // Only human squads get icons: the attacker alone if it is human, otherwise each human
        // squad among the defenders.
        if (_attackSquad.Player.IsHuman)
        {
            squads.Add(_attackSquad);
        }
        else
        {
            foreach (Squad squad in _defendSquads)
            {
                if (squad.Player.IsHuman)
                {
                    squads.Add(squad);
                }
            }
        }


        foreach (Squad squad in squads)
        {
            GameObject go = NGUITools.AddChild(_squadGrid.gameObject, _squadIconPrefab.gameObject);
            SquadIcon icon = go.GetComponentInChildren<SquadIcon>();
            icon.Initialize(squad);
            // Icons are appended to the serialized list, so any entries it already holds stay and
            // SetSelectorToSquad searches them too.
            _squadIcons.Add(icon);
            icon.Click += OnSquadIconClick;
        }
       

        _squadGrid.Reposition();
    }

    private void OnSquadIconClick(GameObject icon)
    {
       SquadIcon squadIcon = icon.GetComponentInChildren<SquadIcon>();
        if (squadIcon != null)
        {
            SetPlayerSquad(squadIcon.Squad);
        }
    }

    public void SetSelectorToSquad(Squad squad)
    {
        // Matches by reference; if no icon holds the squad, the selector stays where it is.
        SquadIcon icon = _squadIcons.FirstOrDefault(x => x.Squad == squad);

        if (icon != null)
        {
            _selector.transform.position = icon.transform.position;
        }
    }

    public void SetPlayerSquad(Squad squad)
    {
        // Saves edits made to the squad currently shown before the view switches to another squad.
        if (_playerSquadFormation.Squad != null)
        {
            _playerSquadFormation.PushChangesToSquad();
        }

        // Keeps _defendSquad or _attackSquad in step with the selection, so ResolveBattle reports
        // the defender the human chose.
        if (_playerSquad == _defendSquad)
        {
            _defendSquad = squad;
            if (_garrisonButton.gameObject.activeSelf)
            {
                _garrisonButton.isEnabled = !(_defendSquad.SquadType == SquadType.Garissoned);
            }
        }
        else if (_playerSquad == _attackSquad)
        {
            _attackSquad = squad;
        }

        _playerSquad = squad;

        SetSelectorToSquad(_playerSquad);
        _playerSquadFormation.Initialize(_playerSquad, _playerSquad.Player.IsHuman);
    }

    public void OnRetreatPush()
    {
        ResolveBattle(BattleResolveCommand.Retreat);
    }

    public void OnManualBattlePush()
    {
        // In campaign 1 the tutorial flag is set once and the tutorial objects are removed before
        // the manual battle starts.
        if (MenuLoader.CampaignIndex == 1 && !GlobalTutorial.step9softlock)
        {
            GlobalTutorial.step9softlock = true;
            TutoralObject.DestroyObjects(true, true);
        }
        ResolveBattle(BattleResolveCommand.ManualBattle);
    }

    public void OnGarrisonPush()
    {
        // Initialize shows the garrison button only when such a defender exists, so a match is
        // expected here.
        Squad garrisoned = _defendSquads.FirstOrDefault(x => x.SquadType == SquadType.Garissoned);
        SetPlayerSquad(garrisoned);
    }

    public void OnAutoBattlePush()
    {
        ResolveBattle(BattleResolveCommand.AutoResolve);
    }

    private void ResolveBattle(BattleResolveCommand command)
    {
        if (OnBattleResolve != null)
        {
            OnBattleResolve(command, _defendSquad);
        }

        StartCoroutine(Close());
    }

    public override IEnumerator Close()
    {
        // Both formations write their current arrangement into their squads before the base close
        // runs.
        _playerSquadFormation.PushChangesToSquad();
        _enemySquadFormation.PushChangesToSquad();

        yield return StartCoroutine(base.Close());
    }

    private void SetTitle()
    {
        // The title is the localized heading plus the station name of the top defender's point,
        // both upper-cased.
        _titleLabel.text = GlobalSettings.Localization.LocalizeString("battle-resolve-window-title").ToUpper() + " " + GlobalSettings.Localization.LocalizeStationName(_defendSquads[0].CurrentPoint.SysName).ToUpper();
    }

    private void SetMegaBossTitle()
    {
        _titleLabel.text = GlobalSettings.Localization.LocalizeStationName(_defendSquads[0].CurrentPoint.SysName).ToUpper();
    }

    public override void OnButtonBackPush()
    {
    }
}

/*
 * Builds the station page that lists the human player's squads as icons, the units of the selected
 * squad, and a paged list of units for hire. OnInitialized picks a starting squad, reports it
 * through SquadSelected and calls Refresh, which redraws the icons, the current hire page and the
 * selected squad's units. _selectedSquadName and _hirePage carry the choice between Refresh calls.
 * Clicks on icons and avatars are passed on through SquadSelected, UnitToViewSelected and
 * UnitToHireSelected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class UIPageStationUnits : UIPaperPage<Station> {
    public Action<UnitData, UnitToHire> UnitToHireSelected;
    public Action<UnitData> UnitToViewSelected;
    public Action<SquadName> SquadSelected;

    [SerializeField]
    List<SquadIcon> _squadIcons;

    [SerializeField]
    UILabel _pageLabal;

    [SerializeField]
    List<UnitAvatar> _unitsInSelectedSquad;

    [SerializeField]
    List<HireUnitAvatar> _unitsToHire;

    [SerializeField]
    UIButton _prevButton;

    [SerializeField]
    UIButton _nextButton;

    Station _station;
    /// <summary>
    /// The squad that Refresh reselects and whose units it shows. OnInitialized and OnSquadClick
    /// set it.
    /// </summary>
    SquadName _selectedSquadName;
    /// <summary>
    /// Zero-based hire page index, clamped by ShowHireUnits.
    /// </summary>
    int _hirePage;

    public SquadName CurrentSquadName {
        get {
            return _selectedSquadName;
        }
    }

    Player StationOwner {
        get {
            return ContextArg1.Owner;
        }
    }

    protected override void OnInitialized( Station station ) {
        _hirePage = 0;
        _station = station;
        ShowSquadIcons();

        // The preferred start is the first human squad here that is visible or garrisoned and has
        // at least one unit. This is the same filter ShowSquadIcons uses, plus the unit count.
        Squad squad = _station.Position.Squads
            .FirstOrDefault( x => x.Player.IsHuman && ( x.IsVisible || x.SquadType == SquadType.Garissoned ) && x.Units.Count > 0 );
        SelectionGroupPush();

        if( squad != null ) {
            _selectedSquadName = squad.SquadName;
            if( SquadSelected != null ) {
                SquadSelected( _selectedSquadName );
            }
        }
        else {
            // With no such squad, the first icon that has a name is used. It may be one of the
            // dimmed unused-name icons set up by ShowSquadIcons.
            SquadIcon icon = _squadIcons.FirstOrDefault( x => x.SquadName != SquadName.None );
            if( icon != null ) {
                _selectedSquadName = icon.SquadName;
                if( SquadSelected != null ) {
                    SquadSelected( _selectedSquadName );
                }
            }
        }

        Debug.Log( _selectedSquadName );
        Refresh();
    }

    /// <summary>
    /// Squad icons share one selection group. Squad-unit avatars and hire avatars share a second
    /// group, so the unit lists are grouped together and kept apart from the icons.
    /// </summary>
    void SelectionGroupPush() {
        SelectionGroup iconGroup = new SelectionGroup();
        foreach( SquadIcon item in _squadIcons ) {
            UISelector selector = item.GetComponent<UISelector>();

            if( selector != null ) {
                selector.Enabled = true;
                selector.PushSelectionGroup( iconGroup );
            }
        }

        SelectionGroup unitGroup = new SelectionGroup();
        foreach( UnitAvatar item in _unitsInSelectedSquad ) {
            UISelector selector = item.GetComponent<UISelector>();

            if( selector != null ) {
                selector.Enabled = true;
                selector.PushSelectionGroup( unitGroup );
            }
        }

        foreach( HireUnitAvatar item in _unitsToHire ) {
            UISelector selector = item.GetComponent<UISelector>();

            if( selector != null ) {
                selector.Enabled = true;
                selector.PushSelectionGroup( unitGroup );
            }
        }
    }

    void ShowSquadIcons() {
        foreach( SquadIcon item in _squadIcons ) {
            item.Clear();
        }

        // Only human squads that are visible or garrisoned are kept, sorted by name so icon order
        // is the same on every redraw.
        List<Squad> squads = _station.Position.Squads
            .Where( x => x.Player.IsHuman && ( x.IsVisible || x.SquadType == SquadType.Garissoned ) ).OrderBy( x=>x.SquadName ).ToList();

        for( int i = 0 ; i < squads.Count ; i++ ) {
            _squadIcons[i].gameObject.SetActive( true );
            _squadIcons[i].Initialize( squads[i] );
            _squadIcons[i].Sprite.alpha = 1.0f;
            _squadIcons[i].Click += OnSquadClick;
        }

        // Icons after the real squads show names the squad manager reports as unused, at 0.3
        // alpha. Clicking one passes icon.Squad to ShowSquadUnits, which treats a null squad as
        // empty.
        List<SquadName> unused = MapCore.Map.SquadManager.GetUnusedNames();
        int indexUnused = 0;
        // Requires squads.Count plus unused.Count to be no more than the number of icons.
        for( int i = squads.Count ; i < squads.Count + unused.Count; i++ ) {
            _squadIcons[i].gameObject.SetActive( true );
            _squadIcons[i].Sprite.alpha = 0.3f;
            _squadIcons[i].Initialize( unused[indexUnused] );
            _squadIcons[i].Click += OnSquadClick;
            indexUnused++;
        }

        // Remaining icons are hidden up to index MaxAssaultSquadPerPlayer, so the list must hold
        // at least MaxAssaultSquadPerPlayer + 1 icons. For example, 2 squads and 1 unused name
        // leave icons 3 onward hidden.
        for( int i = squads.Count + unused.Count ; i < Constants.MaxAssaultSquadPerPlayer + 1 ; i++ ) {
            _squadIcons[i].gameObject.SetActive( false );
        }
    }

    void ShowSquadUnits( Squad squad ) {
        // A null squad becomes an empty list, which hides every avatar.
        List<UnitData> units = squad == null ? new List<UnitData>() : squad.Units;

        for( int i = 0 ; i < _unitsInSelectedSquad.Count ; i++ ) {
            if( i < units.Count ) {
                _unitsInSelectedSquad[i].gameObject.SetActive( true );
                _unitsInSelectedSquad[i].Initialize( units[i], true );
                _unitsInSelectedSquad[i].Click += OnRealUnitClick;
            }
            else {
                _unitsInSelectedSquad[i].Clear();
                _unitsInSelectedSquad[i].gameObject.SetActive( false );
            }
        }

        // If the first avatar holds a unit, it is handled as if clicked, so UnitToViewSelected
        // fires for it. Needs at least one avatar in the list.
        if( _unitsInSelectedSquad[0].Unit != null ) {
            OnRealUnitClick( _unitsInSelectedSquad[0].gameObject );
        }
    }

    /// <summary>
    /// Ignores avatars with no unit. It reports the unit, then selects the avatar only if it is not
    /// already selected.
    /// </summary>
    void OnRealUnitClick( GameObject avatar ) {
        UnitAvatar unitAv = avatar.GetComponent<UnitAvatar>();
        if( unitAv == null || unitAv.Unit == null ) {
            return;
        }

        if( UnitToViewSelected != null ) {
            UnitToViewSelected( unitAv.Unit );
        }

        UISelector selector = avatar.GetComponent<UISelector>();
        if( selector != null && !selector.Selected ) {
            selector.Select();
        }
    }

    /// <summary>
    /// Reports the unit with its hire info. Unlike the squad-unit handler, it calls Select even
    /// when the avatar is already selected.
    /// </summary>
    void OnHireUnitClick( GameObject avatar ) {
        HireUnitAvatar unitAv = avatar.GetComponent<HireUnitAvatar>();
        if( unitAv == null || unitAv.Unit == null ) {
            return;
        }

        if( UnitToHireSelected != null ) {
            UnitToHireSelected( unitAv.Unit, unitAv.HireInfo );
        }

        UISelector selector = avatar.GetComponent<UISelector>();
        if( selector != null ) {
            selector.Select();
        }
    }

    /// <summary>
    /// SquadSelected fires before ShowSquadUnits. Because ShowSquadUnits auto-clicks the first
    /// unit, listeners see the squad change before the unit view.
    /// </summary>
    void OnSquadClick( GameObject squadIcon ) {
        SquadIcon icon = squadIcon.GetComponent<SquadIcon>();

        if( icon == null ) {
            return;
        }

        if( SquadSelected != null ) {
            SquadSelected( icon.SquadName );
        }

        ShowSquadUnits( icon.Squad );

        UISelector selector = squadIcon.GetComponent<UISelector>();
        if( selector != null && !selector.Selected ) {
            Debug.LogWarning( "select!" );
            selector.Select();
        }

        _selectedSquadName = icon.SquadName;
    }

    public void ShowHireUnits( int  page ) {
        _hirePage = page;

        // When AllowHire is false the list is empty, and every hire slot is hidden.
        List<HireData> units = AllowHire() ? ContextArg1.GetUnitsForHire() : new List<HireData>();

        // Worked example: 7 units in 3 slots gives maxPages 3. A request for page 5 clamps to 2,
        // Skip(6).Take(3) shows one unit, and the label reads 3/3. With no units, maxPages is 0,
        // _hirePage becomes -1, the label reads 0/0, and both buttons are disabled.
        int maxPages = Mathf.CeilToInt( (float)units.Count / (float)_unitsToHire.Count );

        if( page >= maxPages - 1 ) {
            _hirePage = maxPages - 1;
        }
        else if( page < 0 ) {
            _hirePage = 0;
        }

        List<HireData> toDisplay = units.Skip( _hirePage*_unitsToHire.Count ).Take( _unitsToHire.Count ).ToList();

        for( int i = 0 ; i < _unitsToHire.Count ; i++ ) {
            if( i < toDisplay.Count ) {
                _unitsToHire[i].gameObject.SetActive( true );
                _unitsToHire[i].Initialize( toDisplay[i].Unit, toDisplay[i].HireInfo );
                _unitsToHire[i].Click += OnHireUnitClick;
            }
            else {
                _unitsToHire[i].Clear();
                _unitsToHire[i].gameObject.SetActive( false );
            }
        }

        _pageLabal.text = string.Format( "{0}/{1}", ( _hirePage + 1 ), maxPages );
        _prevButton.isEnabled = _hirePage > 0;
        _nextButton.isEnabled = _hirePage < maxPages - 1;
    }

    /// <summary>
    /// Going past either end is safe because ShowHireUnits clamps the page.
    /// </summary>
    public void NextPage() {
        ShowHireUnits( _hirePage + 1 );
    }

    public void PrevPage() {
        ShowHireUnits( _hirePage - 1 );
    }

    /// <summary>
    /// Redraws icons and the current hire page, reselects the icon named _selectedSquadName, then
    /// shows that squad's units. If the squad no longer exists, the unit list is empty.
    /// </summary>
    public void Refresh() {
        ShowSquadIcons();
        ShowHireUnits( _hirePage );

        Squad selectedSquad = _station.Position.Squads.FirstOrDefault( x => x.Player.IsHuman && x.SquadName == _selectedSquadName );
        SquadIcon selectedIcon = _squadIcons.FirstOrDefault( x => x.SquadName == _selectedSquadName );

        if( selectedIcon != null ) {

            UISelector selector = selectedIcon.GetComponent<UISelector>();
            if( !selector.Selected ) {
                selector.Select();
            }
        }

        ShowSquadUnits( selectedSquad );
    }

    /// <summary>
    /// Drops every subscriber, then clears and hides all unit avatars, squad icons and hire
    /// avatars.
    /// </summary>
    public override void Cleanup() {
        SquadSelected = null;
        UnitToHireSelected = null;
        UnitToViewSelected = null;

        foreach( UnitAvatar item in _unitsInSelectedSquad ) {
            item.Clear();

            if( item.gameObject.activeSelf ) {
                item.gameObject.SetActive( false );
            }
        }

        foreach( SquadIcon item in _squadIcons ) {
            item.Clear();
            if( item.gameObject.activeSelf ) {
                item.gameObject.SetActive( false );
            }
        }

        foreach( HireUnitAvatar item in _unitsToHire ) {
            item.Clear();
            if( item.gameObject.activeSelf ) {
                item.gameObject.SetActive( false );
            }
        }
    }

    /// <summary>
    /// Hiring is open on the player's own station. Otherwise the station owner's relation toward
    /// the human faction must be strictly above Opinion60.
    /// </summary>
    bool AllowHire() {
        if( StationOwner.IsHuman ) {
            return true;
        }

        FactionRelation relation = StationOwner.GetRelation( MapCore.Map.HumanPlayer.Faction );
        return relation > FactionRelation.Opinion60;
    }
}

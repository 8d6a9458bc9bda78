/*
 * Paper control for a station with "Hire" and "Squads" pages. Showing a page raises TabChaged,
 * wires that page's events and initializes it with the station. Unit picks from the pages become
 * UnitContext objects, and hire picks are checked for squad space, money and reputation before
 * being passed on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIPaperStationUnits : UIPaperControl<Station> {
    public Action<UnitContext> HireUnitSelected;
    public Action<UnitContext> ViewUnitSelected;
    public Action TabChaged;
    public Action<SquadName> SquadSelected;

    SquadName _selectedSquadName;

    protected override void OnPageShow( UIPaperPage page, string pageTitle ) {

        if( TabChaged != null ) {
            TabChaged();
        }

        if( page is UIPageStationUnits ) {
            UIPageStationUnits pageCasted = page as UIPageStationUnits;
            pageCasted.UnitToHireSelected += OnUnitHoHireSelected;
            pageCasted.UnitToViewSelected += OnUnitToViewSelected;
            pageCasted.SquadSelected += OnSquadSelected;
            pageCasted.Initialize( ContextArg1 );

        }
        else if( page is UIPageStationSquads ) {
            UIPageStationSquads pageCasted = page as UIPageStationSquads;
            pageCasted.OnUnitSelected += OnUnitToViewSelected;
            pageCasted.Initialize( ContextArg1 );
        }
    }
    protected override void CleanupEvents() {
        HireUnitSelected = null;
        ViewUnitSelected = null;
        SquadSelected = null;
        TabChaged = null;
    }

    /// <summary>
    /// Viewing an owned unit always offers Dismiss, with no errors.
    /// </summary>
    void OnUnitToViewSelected( UnitData unit ) {
        UnitContext context = new UnitContext();
        context.Errors = new List<string>();
        context.Action = UnitAction.Dismiss;
        context.Unit = unit;
        if( ViewUnitSelected != null ) {
            ViewUnitSelected( context );
        }
    }

    /// <summary>
    /// Each failed check adds a localization key. UIPageUnitInfo shows only the first error and
    /// disables its button. The reputation key gets "*" plus the faction name so the info page can
    /// split it back out.
    /// </summary>
    void OnUnitHoHireSelected( UnitData unit, UnitToHire unitToHire ) {
        UnitContext context = new UnitContext();
        context.Errors = new List<string>();
        context.Action = UnitAction.Hire;
        context.Unit = unit;

        // Uses the squad most recently reported by the Hire page. If no squad matches, the
        // capacity check is skipped.
        Squad squad = ContextArg1.Position.Squads.FirstOrDefault( x => x.Player.IsHuman && (x.IsVisible ||
            x.SquadType == SquadType.Garissoned) && x.SquadName == _selectedSquadName );

        if( squad != null && squad.Units.Count >= Constants.MaxSquadCapacity ) {
            Debug.Log( "wtf?!?! " + squad.Units.Count );
            context.Errors.Add( "no_more_space_in_squad" );
        }

        // HireCost is indexed by the unit's level.
        if( unit.UnitOriginalData.HireCost[unit.Level] > MapCore.Map.HumanPlayer.Resources.Money ) {
            context.Errors.Add( "no_money_for_unit_hire");
        }

        if( unitToHire.HasRealtionReqs &&
            MapCore.Map.HumanPlayer.GetRelation( unitToHire.RelationRequirement.Faction )
                < unitToHire.RelationRequirement.FactionRelation ) {
            context.Errors.Add( "no_reputation_for_hire*" + unitToHire.RelationRequirement.Faction );
        }

        if( HireUnitSelected != null ) {
            HireUnitSelected( context );
        }
    }

    void OnSquadSelected( SquadName squadName ) {
        _selectedSquadName = squadName;
        if( SquadSelected != null ) {
            SquadSelected( squadName );
        }
    }

    /// <summary>
    /// A new map from page name to page type is built on each read.
    /// </summary>
    protected override Dictionary<string, Type> Pages {
        get {
            return new Dictionary<string, Type>() {
                { "Hire", typeof( UIPageStationUnits ) },
                { "Squads", typeof( UIPageStationSquads ) },
            };
        }
    }
}

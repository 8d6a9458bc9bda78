/*
 * Paper control with Info and Abilities pages for a UnitContext. It initializes each page as it is
 * shown and relays hire and dismiss from the info page to its own events, which CleanupEvents
 * clears.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIPaperUnitInfo : UIPaperControl<UnitContext> {
    public Action<UnitData> UnitHire;
    public Action<UnitData> UnitDismiss;

    protected override void OnPageShow( UIPaperPage page, string pageTitle ) {
        // The abilities page needs only the UnitData. The info page gets the whole context,
        // including the action and errors.
        UIPageUnitAbilities pageAbilities = page as UIPageUnitAbilities;
        if( pageAbilities != null ) {
            pageAbilities.Initialize( ContextArg1.Unit );
        }

        UIPageUnitInfo pageInfo = page as UIPageUnitInfo;
        if( pageInfo != null ) {
            pageInfo.UnitHire += OnUnitHire;
            pageInfo.UnitDismiss += OnUnitDismiss;
            pageInfo.Initialize( ContextArg1 );
        }
    }

    void OnUnitHire( UnitData unit ) {
        if( UnitHire != null ) {
            UnitHire( unit );
        }
    }
    void OnUnitDismiss( UnitData unit ) {
        if( UnitDismiss != null ) {
            UnitDismiss( unit );
        }
    }

    protected override void CleanupEvents() {
        UnitHire = null;
        UnitDismiss = null;
    }

    protected override Dictionary<string, Type> Pages {
        get {
            return new Dictionary<string, Type>() {
                { "Info", typeof(UIPageUnitInfo) },
                { "Abilities", typeof( UIPageUnitAbilities ) }
            };
        }
    }
}

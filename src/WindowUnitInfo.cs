/*
 * Window with info and ability tabs for one unit. After passing on a hire or dismiss, it cleans up
 * the info tab and goes back.
 */
using System;

using UnityEngine;

public class WindowUnitInfo : BaseInterface {

    [SerializeField]
    TabUnitInfo _unitInfo;

    [SerializeField]
    TavUnitAbilities _abilities;

    [SerializeField]
    UIToggle _toggleInfo;
    [SerializeField]
    UIToggle _toggleAbilities;

    [SerializeField]
    UILabel _label;

    public event Action<UnitData> UnitHire;

    public event Action<UnitData> UnitDismiss;

    public void Initialize( UnitContext arg, bool showAbilities = false ) {
        // A random group id from 110 to 9999 is shared by both toggles so they act as one
        // exclusive tab pair. Info is on by default, and Abilities is turned on when asked.
        int group = UnityEngine.Random.Range( 110, 10000 );
        _toggleInfo.group = group;
        _toggleAbilities.group = group;
        _toggleInfo.value = true;

        _unitInfo.OnInitialized( arg );
        _abilities.Initialize( arg.Unit );
        _label.text = GlobalSettings.Localization[arg.Unit.UnitOriginalData.LocalizationKey];
        if( showAbilities ) {
            _toggleAbilities.value = true;
        }

        _unitInfo.UnitHire += OnUnitHire;
        _unitInfo.UnitDismiss += OnUnitDismiss;
    }

    /// <summary>
    /// Listeners are told first, then the info tab's handlers are dropped and the window steps
    /// back.
    /// </summary>
    void OnUnitDismiss( UnitData unit ) {
        if( UnitDismiss != null ) {
            UnitDismiss( unit );
        }
        _unitInfo.Cleanup();
        OnButtonBackPush();
    }

    void OnUnitHire( UnitData unit ) {
        if( UnitHire != null ) {
            UnitHire( unit );
        }

        _unitInfo.Cleanup();
        OnButtonBackPush();
    }
}

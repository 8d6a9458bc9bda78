/*
 * Lists a unit's displayable abilities in item slots, selects the first, and shows the selected
 * ability in the detail view. A single selection group links the slots to OnAbilitySelected.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIPageUnitAbilities : UIPaperPage<UnitData> {

    /// <summary>
    /// Passed to every filled slot. Its SelectionChanged event drives OnAbilitySelected.
    /// </summary>
    SelectionGroup _selectionGroup = new SelectionGroup();


    [SerializeField]
    List<UIAbilityItem> _abilityItems;

    [SerializeField]
    List<UIAbilityItem> _debugAbilities;

    [SerializeField]
    UIAbilityView _abilityView;

    protected override void OnInitialized( UnitData arg ) {

        // In ability debug mode, extra items are activated and appended to the slot list.
        if( Constants.AbilityDebug ) {
            foreach( UIAbilityItem item in _debugAbilities ) {
                item.gameObject.SetActive( true );
            }
            _abilityItems.AddRange( _debugAbilities );
        }

        _selectionGroup.SelectionChanged += OnAbilitySelected;

        List<UIAbilityInfo> abilities = new List<UIAbilityInfo>();

        IEnumerable<AbilityInfo> currentAbilities = arg.Abilities.Where( x => x != null  );

        foreach( AbilityInfo item in currentAbilities ) {
            abilities.Add( new UIAbilityInfo( item, 0 ) );
        }

        // Keeps abilities that are visible with a non-Movement primary effect, plus summons and
        // auras. The second OrderBy becomes the main key, and because OrderBy is stable, Raw
        // abilities come first with behaviour order kept within each group.
        abilities = abilities.Where( x => x != null && 
            x.Ability.OriginalData != null && (
            ( x.Ability.OriginalData.IsVisible && x.Ability.PrimaryEffect != null && 
                    x.Ability.PrimaryEffect.Characteristic != CharacteristicType.Movement ) 
            || x.Ability.OriginalData.Behaviour == AbilityBehavior.Summon
            || x.Ability.OriginalData.Type == AbilityData.UsageType.Aura )  )
            .OrderBy( x => x.Ability.OriginalData.Behaviour ).OrderBy( x => !x.Ability.Raw ).ToList();


        for( int i = 0 ; i < _abilityItems.Count ; i++ ) {
            if( i < abilities.Count ) {
                _abilityItems[i].PushContext( abilities[i], _selectionGroup );
            }
            else {
                _abilityItems[i].MakeEmpty();
            }
        }

        // Selects the first filled, enabled slot. If there is none, the detail view is hidden.
        UIAbilityItem firstItem = _abilityItems.FirstOrDefault( x => x.Context != null && x.Selector.Enabled );
        if( firstItem != null ) {
            firstItem.Selector.Select();
        }
        else {

            _abilityView.gameObject.SetActive( false );
        }
    }

    /// <summary>
    /// Shows the view again, then pushes the ability of the first enabled, selected slot.
    /// </summary>
    void OnAbilitySelected( UISelector selector ) {
        _abilityView.gameObject.SetActive( true );
        UIAbilityItem item = _abilityItems.FirstOrDefault( x => x.Selector.Enabled && x.Selector.Selected );
        if( item == null ) {
            return;
        }

        _abilityView.PushContext( item.Context.Ability );
    }

    public override void Cleanup() {
    }
}

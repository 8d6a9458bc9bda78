/*
 * Fills a unit's info page with its name, level, stats, resistances, experience, next ability icon
 * and story. It also sets up the action button for hiring, dismissing or read-only viewing. The
 * action and errors come from the UnitContext. The page raises UnitHire directly, while
 * UnitDismiss fires only after the player confirms in a dialog.
 */
using System;
using UnityEngine;

public class UIPageUnitInfo : UIPaperPage<UnitContext> {
    [SerializeField]
    UILabel _name;

    [SerializeField]
    UILabel _level;

    [SerializeField]
    UISprite _icon;

    [SerializeField]
    UILabel _health;

    [SerializeField]
    UILabel _initiative;

    [SerializeField]
    UILabel _evasion;

    [SerializeField]
    UILabel _accuracy;

    [SerializeField]
    UILabel _resPhysical;

    [SerializeField]
    UILabel _resFire;

    [SerializeField]
    UILabel _resLigtning;

    [SerializeField]
    UILabel _resPoison;

    [SerializeField]
    UILabel _movementType;

    [SerializeField]
    UILabel _exp;

    [SerializeField]
    UIProgressBar _expProgressBar;

    [SerializeField]
    UISprite _nextAbility;

    [SerializeField]
    UILabel _story;

    [SerializeField]
    UIButton _actionButton;

    [SerializeField]
    UILabel _actionButtonText;

    [SerializeField]
    UILabel _actionButtonError;

    public Action<UnitData> UnitHire;
    public Action<UnitData> UnitDismiss;

    protected override void OnInitialized( UnitContext arg ) {

        UnitData data = arg.Unit;
        _name.text = GlobalSettings.Localization.LocalizeString( data.UnitOriginalData.LocalizationKey );

        _level.text = "Level " + data.Level.ToString();
        _icon.spriteName = data.UnitOriginalData.AvatarName.ToLower();

        _health.text = string.Format( "{0} / {1}", data.Health, data.MaxHealth );
        _initiative.text = data.Initiative.ToString();
        _evasion.text = data.Evasion.ToString();
        _accuracy.text = data.Accuracy.ToString();

        FillResistance( _resPhysical, data.PhysicResistance );
        FillResistance( _resFire, data.FireResistance );
        FillResistance( _resLigtning, data.ElectricResistance );
        FillResistance( _resPoison, data.PoisonResistance );

        _movementType.text = GlobalSettings.Localization[Constants.Strings.CreateMovementKey( data.MovementType )];

        FillExp( _exp, _expProgressBar, _nextAbility, data );

        _story.text = GlobalSettings.Localization.LocalizeString( GlobalSettings.CreateUnitStoryKey( data ) );

        // Hire and Dismiss relabel and recolor the same button. ReadOnly hides both the button and
        // its error label.
        switch( arg.Action ) {
            case UnitAction.Hire:
                _actionButtonText.text = GlobalSettings.Localization.LocalizeString( "ui_button_hire" );
                _actionButton.defaultColor = ColorPalet.Instance.JournalColors.PositiveButtonNormal;
                _actionButton.hover = ColorPalet.Instance.JournalColors.PositiveButtonHover;
                _actionButton.pressed = ColorPalet.Instance.JournalColors.PositiveButtonPressed;
                break;
            case UnitAction.Dismiss:
                _actionButtonText.text = GlobalSettings.Localization.LocalizeString( "ui_button_dismiss" );
                _actionButton.defaultColor = ColorPalet.Instance.JournalColors.NegativeButtonNormal;
                _actionButton.hover = ColorPalet.Instance.JournalColors.NegativeButtonHover;
                _actionButton.pressed = ColorPalet.Instance.JournalColors.NegativeButtonPressed;
                break;
            case UnitAction.ReadOnly:
                _actionButton.gameObject.SetActive( false );
                _actionButtonError.gameObject.SetActive( false );
                break;
        }

        // Any error disables the button, but only the first error is shown.
        if( arg.Errors != null && arg.Errors.Count > 0 ) {
            _actionButton.isEnabled = false;

            string error = arg.Errors[0];
            string factionSuffix = string.Empty;
            // This error arrives as "no_reputation_for_hire*Name". Splitting on '*' gives the
            // localization key and a Faction name. The name is parsed back to the enum and
            // appended, localized, after a space.
            if( error.StartsWith( "no_reputation_for_hire" ) ) {
                string[] splited = error.Split( new char[] { '*' }, StringSplitOptions.RemoveEmptyEntries );
                error = splited[0];
                factionSuffix = " " + GlobalSettings.Localization.LocalizeString( GlobalSettings.CreateFactionNameKey( (Faction)Enum.Parse( typeof( Faction ), splited[1] ) ) );
            }

            _actionButtonError.text = GlobalSettings.Localization.LocalizeString( error ) + factionSuffix;
        }
        else {
            _actionButton.isEnabled = true;
            _actionButtonError.text = string.Empty;
        }
    }



    /// <summary>
    /// levels is the threshold count plus one, so 3 thresholds give 4 levels and a level-2 unit
    /// reads XpLvls[1]. At the top level, nextLvlExp stays equal to current exp, so the label shows
    /// exp / exp and the next-ability icon is hidden.
    /// </summary>
    void FillExp( UILabel exp, UIProgressBar progress, UISprite nextAbilityIcon, UnitData unit ) {
        int currExp = unit.XmlData.Exp;

        int levels = unit.UnitOriginalData.XpLvls.Count + 1;
        int nextLvlExp = currExp;

        if( unit.Level < levels ) {
            nextLvlExp = unit.UnitOriginalData.XpLvls[unit.Level - 1];

            // The icon shows the ability granted at the following level. It is hidden when that
            // level grants none.
            AbilityRequirementsInfo nextAbility =
                unit.UnitOriginalData.GetAbilityForLevel( unit.Level + 1 );

            if( nextAbility != null ) {
                AbilityData abilityData = GameCore.DataBase.Abilities[nextAbility.SysName];

                AbilityInfo info = new AbilityInfo( abilityData, unit, nextAbility.StartLevel );

                nextAbilityIcon.spriteName = info.Icon;
            }
            else {
                nextAbilityIcon.gameObject.SetActive( false );
            }
        }
        else {
            nextAbilityIcon.gameObject.SetActive( false );
        }

        exp.text = string.Format( "{0} / {1}", currExp, nextLvlExp );
        progress.value = (float)currExp / (float)nextLvlExp;
    }

    /// <summary>
    /// The int cast truncates toward zero, so -12.7 shows "-12%" in the negative color. Zero counts
    /// as positive.
    /// </summary>
    void FillResistance( UILabel label, float value ) {
        label.text = ( (int)value ).ToString() + @"%";

        if( value < 0 ) {
            label.color = ColorPalet.Instance.JournalColors.NegativeIncome;
        }
        else {
            label.color = ColorPalet.Instance.JournalColors.PositiveIncome;
        }
    }

    /// <summary>
    /// Hire is reported at once. Dismiss waits for confirmation. ReadOnly does nothing.
    /// </summary>
    public void ActionButtonClick() {
        switch(ContextArg1.Action) {
            case UnitAction.Hire:
            if( UnitHire != null ) {
                UnitHire( ContextArg1.Unit );
            }
                break;
            case UnitAction.Dismiss:
                WaitForConfurm();
                break;
        }
    }

    /// <summary>
    /// Opens a no/yes dialog. The handler compares the clicked button's text with the localized yes
    /// string, ignoring case.
    /// </summary>
    public void WaitForConfurm() {
        DialogWindowNGUI window = MapCore.InterfaceManager.ShowInterface<DialogWindowNGUI>( false );
        string confurmString = GlobalSettings.Localization.LocalizeString( "ui-yes" );
        window.Initialize( String.Empty, GlobalSettings.Localization.LocalizeString( "dilog_window_confurm" ),
            new string[] { GlobalSettings.Localization.LocalizeString( "ui-no" ), confurmString } );

        window.OnButtonClick += ( confurmation ) => {
            if( confurmation.Equals( confurmString, StringComparison.InvariantCultureIgnoreCase ) ) {
                if( UnitDismiss != null ) {
                    UnitDismiss( ContextArg1.Unit );
                }
            }
        };
    }

    /// <summary>
    /// Only drops subscribers. The labels keep their text until the next OnInitialized.
    /// </summary>
    public override void Cleanup() {
        UnitHire = null;
        UnitDismiss = null;
    }
}

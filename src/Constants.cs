using System.Collections.Generic;

/// <summary>
/// The game's fixed numbers and names.
/// </summary>
public static class Constants
{
    /// <summary>Premium build: picks the store ids and the support address.</summary>
    public const bool IsPremium = false;
    public const bool IsPolishVersion = false;
    /// <summary>Shows every ability of a unit in the journal, for testing abilities.</summary>
    public const bool AbilityDebug = false;

    /// <summary>Save slots: the autosave, the new-day save, then SaveSlotCount slots for the player.</summary>
    public const int AutoSaveSlot = 0;
    public const int NextDaySlot = 1;
    public const int SaveSlotCount = 3;

    /// <summary>Echelons on the battle field: the first half is one side's, the second half the other's.</summary>
    public const int EchelonCount = 6;
    /// <summary>Units that stand on one echelon.</summary>
    public const int EchelonSize = 3;
    public const int MaxSquadCapacity = 6;
    /// <summary>Assault squads a player may form, the stationary ones aside.</summary>
    public const int MaxAssaultSquadPerPlayer = 5;

    public const int MaxResourceCount = 99999;
    /// <summary>Turns a building may go without food before it stops.</summary>
    public const int StarvingTime = 3;
    /// <summary>What buying one relation step costs, and what it adds to the relation.</summary>
    public const int RelationStepCost = 100;
    public const int RelationStepValue = 10;
    public const string MarketBuildingName = "bigmart";

    /// <summary>Map units a squad walks each second at normal speed.</summary>
    public const float MapSquadSpeed = 1f;
    /// <summary>Seconds before a press shows the long-press timer, and before it is a long press.</summary>
    public const float LongPressStartDelay = 0.25f;
    public const float LongPressDelay = 1f;
    public const int QuestCountToHandlePerFrame = 5;
    /// <summary>Quests whose success asks the player to rate the game.</summary>
    public static readonly string[] RateQuests = { "q_rate" };

    public const string DefaultDamageRecievedEffect = "TakeDamageEffect";
    public const string StationIconNamePart = "station-icon";

    public static readonly Dictionary<JournalTab, string> JournalTabIcons = new Dictionary<JournalTab, string>
    {
        { JournalTab.Overview, "journal-tab-overview" },
        { JournalTab.Units, "journal-tab-units" },
        { JournalTab.Buildings, "journal-tab-buildings" },
    };

    /// <summary>Localization keys of the ability and unit views.</summary>
    public static class Strings
    {
        public const string Level = "ui-ability-level";
        public const string UIAbilityTriggerChances = "ui-ability-trigger-chances";
        public const string UIAbilityTriggerTarget = "ui-ability-trigger-target";
        public const string UIAbilityTriggerTargetSelf = "ui-ability-trigger-target-self";
        public const string UIAbilityTriggerTargetEnemy = "ui-ability-trigger-target-enemy";
        public const string UIAbilityTriggerType = "ui-ability-trigger-type";
        public const string UIAbilityCooldown = "ui-ability-cooldown";
        public const string UIZeroCooldown = "ui-ability-zero-cooldown";
        public const string UIAbilityAccuracy = "ui-ability-accuracy";
        public const string UIAbilityAoeType = "ui-ability-aoe-type";
        public const string UIAbilityRange = "ui-ability-range";
        public const string UIAbilityPosteffects = "ui-ability-posteffects";
        public const string UIAbilityDuration = "ui-ability-duration";
        public const string UIAbilityCharacteristic = "ui-ability-characteristic";

        public static string CreateAbilityVisualKey(AbilityData ability)
        {
            return "ui-ability-visual-" + ability.Visual.ToString().ToLower();
        }

        public static string CreateTriggerTypeKey(AbilityData.UsageType type)
        {
            return "ui-ability-usage-" + type.ToString().ToLower();
        }

        public static string CreateAoeTypeKey(SpreadingType spreading)
        {
            return "ui-ability-aoe-" + spreading.ToString().ToLower();
        }

        public static string CreateCharacteristicKey(CharacteristicType characteristic)
        {
            return "ui-ability-characteristic-" + characteristic.ToString().ToLower();
        }

        public static string CreateMovementKey(AbilityData.MovementType movement)
        {
            return "ui-unit-movement-" + movement.ToString().ToLower();
        }
    }
}

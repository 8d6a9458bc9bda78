/*
 * Holds the game's tint colours in groups, reached through one shared ColorPalet made on first
 * use, and maps an ability's visual type to its icon tint.
 */
using UnityEngine;

/// <summary>
/// The colours of the journal, the battle's bars and popups, and the ability icons.
/// </summary>
public class ColorPalet
{
    private static ColorPalet _instance;

    public static ColorPalet Instance
    {
        // Made on the first read of Instance, and the same object is returned afterwards. Since
        // the groups are public mutable fields, a change made through it is seen by every later
        // reader.
        get { return _instance ?? (_instance = new ColorPalet()); }
    }

    public JournalColorSet JournalColors = new JournalColorSet();
    public StatusBarColorSet StatusBarColor = new StatusBarColorSet();
    public PopupTextColorSet PopupTextColors = new PopupTextColorSet();
    public EchelonSelectionColorSet EchelonSelectionColor = new EchelonSelectionColorSet();
    public AbilityIconColorSet AbilityIconColors = new AbilityIconColorSet();

    public class JournalColorSet
    {
        /// <summary>
        /// Every colour here is built from three components, which gives it full alpha of 1.
        /// </summary>
        public Color PositiveIncome = new Color(0.2f, 0.6f, 0.2f);
        public Color NegativeIncome = new Color(0.7f, 0.15f, 0.1f);
        public Color PositiveButtonNormal = new Color(0.3f, 0.55f, 0.3f);
        public Color PositiveButtonHover = new Color(0.4f, 0.65f, 0.4f);
        public Color PositiveButtonPressed = new Color(0.2f, 0.45f, 0.2f);
        public Color NegativeButtonNormal = new Color(0.6f, 0.25f, 0.2f);
        public Color NegativeButtonHover = new Color(0.7f, 0.35f, 0.3f);
        public Color NegativeButtonPressed = new Color(0.5f, 0.15f, 0.1f);
        public Color DisabledControl = new Color(0.5f, 0.5f, 0.5f);
        public Color DisabledBuildingSlot = new Color(0.35f, 0.35f, 0.35f);
    }

    public class StatusBarColorSet
    {
        public Color HpColor = new Color(0.8f, 0.1f, 0.1f);
        public Color OverAllDamageBar = new Color(0.4f, 0.05f, 0.05f);
        public Color NegativeDamageColor = new Color(1f, 0.6f, 0f);
        public Color PositiveDamageColor = new Color(0.2f, 0.9f, 0.2f);
    }

    public class PopupTextColorSet
    {
        public Color PositiveEffects = new Color(0.2f, 0.9f, 0.2f);
        public Color NegativeEffect = new Color(0.9f, 0.2f, 0.2f);
    }

    public class EchelonSelectionColorSet
    {
        public Color Move = new Color(0.3f, 0.8f, 0.3f);
        public Color Cover = new Color(0.3f, 0.5f, 0.9f);
    }

    /// <summary>Ability icons are tinted by how the ability shows: helping, harming or summoning.</summary>
    public class AbilityIconColorSet
    {
        public Color Positive = new Color(0.3f, 0.8f, 0.3f);
        public Color Negative = new Color(0.85f, 0.25f, 0.2f);
        public Color Summon = new Color(0.4f, 0.5f, 0.95f);

        /// <summary>
        /// Summon maps to the Summon tint, and ManualFriend, AffectorPositive, AuraPositive and
        /// TriggerDefensive map to Positive. Every other visual type, including any not named here,
        /// falls through to Negative.
        /// </summary>
        public Color SearchForType(AbilityInfo ability)
        {
            switch (ability.OriginalData.Visual)
            {
                case AbilityData.VisualType.Summon:
                    return Summon;
                case AbilityData.VisualType.ManualFriend:
                case AbilityData.VisualType.AffectorPositive:
                case AbilityData.VisualType.AuraPositive:
                case AbilityData.VisualType.TriggerDefensive:
                    return Positive;
                default:
                    return Negative;
            }
        }
    }
}

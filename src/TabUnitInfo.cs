using System;
using UnityEngine;

/// <summary>
/// The info tab of the unit window: the unit's name, portrait, level and experience, health and
/// the rest of its characteristics, its way of moving and its story. The action button follows
/// the context's action: hire, dismiss, or none for a read-only view.
/// </summary>
public class TabUnitInfo : MonoBehaviour
{
    [SerializeField]
    private UILabel _name;

    [SerializeField]
    private UISprite _icon;

    [SerializeField]
    private UILabel _level;

    [SerializeField]
    private UILabel _exp;

    [SerializeField]
    private UILabel _health;

    [SerializeField]
    private UILabel _initiative;

    [SerializeField]
    private UILabel _evasion;

    [SerializeField]
    private UILabel _accuracy;

    [SerializeField]
    private UILabel _resistance;

    [SerializeField]
    private UILabel _movementType;

    [SerializeField]
    private UILabel _story;

    [SerializeField]
    private UIButton _actionButton;

    private UnitContext _context;

    public event Action<UnitData> UnitHire;
    public event Action<UnitData> UnitDismiss;

    void Awake()
    {
        _actionButton.onClick.Add(new EventDelegate(this, "ActionButtonClick"));
    }

    public void OnInitialized(UnitContext context)
    {
        _context = context;
        var unit = context.Unit;
        _name.text = GlobalSettings.Localization[unit.UnitOriginalData.LocalizationKey];
        _icon.spriteName = unit.UnitOriginalData.AvatarName;
        _level.text = GlobalSettings.Localization[Constants.Strings.Level] + " " + unit.Level;
        _exp.text = unit.XmlData.Exp.ToString();
        _health.text = string.Format("{0} / {1}", unit.Health, unit.MaxHealth);
        _initiative.text = unit.Initiative.ToString();
        _evasion.text = unit.Evasion + "%";
        _accuracy.text = unit.Accuracy + "%";
        _resistance.text = string.Format("{0}% / {1}% / {2}% / {3}%", (int)unit.PhysicResistance, (int)unit.FireResistance,
            (int)unit.ElectricResistance, (int)unit.PoisonResistance);
        _movementType.text = GlobalSettings.Localization[Constants.Strings.CreateMovementKey(unit.MovementType)];
        _story.text = GlobalSettings.Localization[GlobalSettings.CreateUnitStoryKey(unit)];

        _actionButton.gameObject.SetActive(context.Action != UnitAction.ReadOnly);
        _actionButton.isEnabled = context.Errors == null || context.Errors.Count == 0;
    }

    /// <summary>Hire or dismiss the unit, as the context offers.</summary>
    public void ActionButtonClick()
    {
        if (_context.Action == UnitAction.Hire && UnitHire != null)
        {
            UnitHire(_context.Unit);
        }
        else if (_context.Action == UnitAction.Dismiss && UnitDismiss != null)
        {
            UnitDismiss(_context.Unit);
        }
    }

    /// <summary>Forgets the listeners of the hire and dismiss events.</summary>
    public void Cleanup()
    {
        UnitHire = null;
        UnitDismiss = null;
    }
}

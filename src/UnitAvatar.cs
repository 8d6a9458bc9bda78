/*
 * Shows a unit's portrait, health bar, level, death skull and move indicator. Initialize sets the
 * gold or silver markers from the unit name and detaches from the previous unit. It then switches
 * the level and move widgets on or off and, for a visible unit, subscribes Refresh to
 * OnParametrChanges and draws at once. Refresh redraws from the unit's live data. UseXmlData
 * previews health and level from another UnitXMLData. Clear and OnDestroy detach from the unit.
 */
using System;
using System.Linq;
using UnityEngine;

public class UnitAvatar : ControlledUIObject
{
	[SerializeField]
	private HealthBar _healthBar;

	[SerializeField]
	private UISprite _portrait;

	[SerializeField]
	private bool _showLvl;

	[SerializeField]
	private bool _showMovabiluty;

	[SerializeField]
	private LevelIndicator _level;

	[SerializeField]
	private UISprite _scull;

	[SerializeField]
	private UIWidget _moveIndicator;

	[SerializeField]
	private UISprite _crutch;

	protected UnitData _unit;

	private bool _isVisible;

	/// <summary>
	/// These are the type icons that ChooseIconType switches between; only the chosen index is
	/// active.
	/// </summary>
	public Transform[] icontypes;

	public GameObject Gold;
	public GameObject Silver;

	/// <summary>
	/// True for gold or silver units. ForceShowScull uses it to show the crutch instead of the
	/// skull.
	/// </summary>
	private bool premium;

	#region Interface

	public bool Initialized
	{
		get { return _unit != null; }
	}

	public UnitData Unit
	{
		get { return _unit; }
	}

	#endregion

	#region Programm interface

	public void Initialize(UnitData unit, bool isVisible = true)
	{
		// The markers are only updated when Gold is assigned, which also requires Silver to be
		// assigned. A name containing both "gold" and "silver" ends with Silver shown, because the
		// silver check runs second. When Gold is unassigned, premium keeps its previous value.
		if (Gold != null)
		{
			if (unit.Name.Contains("gold"))
			{
				premium = true;
				Gold.SetActive(true);
				Silver.SetActive(false);
			}
			if (unit.Name.Contains("silver"))
			{
				premium = true;
				Silver.SetActive(true);
				Gold.SetActive(false);
			}
			if (!unit.Name.Contains("silver") && !unit.Name.Contains("gold"))
			{
				Silver.SetActive(false);
				Gold.SetActive(false);
				premium = false;
			}
		}

		// Clear runs before the new unit is stored, so Refresh is removed from the previous unit
		// and not from the new one.
		Clear();
		_unit = unit;
		_isVisible = isVisible;
		if (!_showLvl || !_isVisible)
		{
			if (_level != null)
				_level.gameObject.SetActive(false);
		}
		else
		{
			if (_level != null && !_level.gameObject.activeSelf)
				_level.gameObject.SetActive(true);
		}

		if (!_showMovabiluty || !_isVisible)
		{
			if (_moveIndicator != null && _moveIndicator.gameObject.activeSelf)
				_moveIndicator.gameObject.SetActive(false);
		}
		else
		{
			if (_moveIndicator != null && !_moveIndicator.gameObject.activeSelf)
				_moveIndicator.gameObject.SetActive(true);
		}

		// Only visible units are subscribed, so a hidden avatar does not redraw when its unit
		// changes.
		if (_unit != null && _isVisible)
		{
			_unit.OnParametrChanges += Refresh;
			_portrait.spriteName = _unit.UnitOriginalData.AvatarName;
			Refresh();
		}

		if (!_isVisible)
		{
			// A hidden unit always shows the unknown portrait, whatever its real avatar is.
			_portrait.spriteName = "unit-unknown";
			if (_unit != null)
			{
				_healthBar.SetHealth(_unit.MaxHealth);
			}
		}
	}

	/// <summary>
	/// This needs a unit. _unit is read without a check whenever a health bar, skull or level
	/// widget is present.
	/// </summary>
	public virtual void Refresh()
	{
		if (icontypes != null)
		{
			ChooseIconType();
		}

		if (_healthBar != null)
		{
			// The health bar gets Health divided by MaxHealth. For example, with floating-point
			// values, 30 and 120 give 0.25.
			_healthBar.SetHealth(_unit.Health / _unit.MaxHealth);
		}

		if (_scull != null)
		{
			// The skull is invisible while the unit is alive and fully opaque once it is dead.
			_scull.alpha = Unit.IsAlive ? 0f : 1f;
		}

		if (_showLvl)
		{
			_level.SetLevel(_unit.Level);
		}

		if (_showMovabiluty)
		{
			// The indicator shows only when the unit cannot move this turn.
			if(_moveIndicator != null)
				_moveIndicator.alpha = Unit.XmlData.CanMoveThisTurn ? 0 : 1;
		}
	}

	/// <summary>
	/// Activates only the icon at index iconIndex. An index outside the array leaves every icon
	/// hidden.
	/// </summary>
	void SwitchIcon(int iconIndex)
	{
		for (int i = 0; i < icontypes.Length; i++) // Пробегаем по всем иконкам типов
		{
			icontypes[i].gameObject.SetActive(false); // Выключаем их, чтобы включть только одно
			if (i == iconIndex) // если передалось значение номера типа
			{ 
				icontypes[i].gameObject.SetActive(true); // Включаем тот самый тип
			}
		}
	}

	void ChooseIconType () // Проверяем по названию, какой тип юнита
	{
		// Only the names listed under indexes 1 and 2 change the outcome. Every other name, listed
		// or not, selects index 0, so the index-0 cases act the same as the default.
		switch (_unit.UnitOriginalData.AvatarName)
		{
			case "unit-cockroach":
				SwitchIcon(0);
				break;
			case "unit-wolf":
				SwitchIcon(0);
				break;
			case "unit-plant":
				SwitchIcon(0);
				break;
			case "unit-rat":
				SwitchIcon(0);
				break;
			case "unit-librarian":
				SwitchIcon(0);
				break;
			case "unit-mutant":
				SwitchIcon(0);
				break;
			case "unit-beastmaster":
				SwitchIcon(0);
				break;
			case "unit-dog":
				SwitchIcon(0);
				break;
			case "unit-poison":
				SwitchIcon(0);
				break;
			case "unit-fighter":
				SwitchIcon(0);
				break;
			case "unit-flamethrower":
				SwitchIcon(0);
				break;
			case "unit-moro":
				SwitchIcon(0);
				break;
			case "unit-knife":
				SwitchIcon(0);
				break;
			case "unit-syringe":
				SwitchIcon(0);
				break;
			case "unit-machinegun":
				SwitchIcon(1);
				break;
			case "unit-engineer":
				SwitchIcon(1);
				break;
			case "unit-machinegunner":
				SwitchIcon(1);
				break;
			case "unit-shotgunner":
				SwitchIcon(1);
				break;
			case "unit-sniper":
				SwitchIcon(1);
				break;
			case "unit-spy":
				SwitchIcon(1);
				break;
			case "unit-shocker":
				SwitchIcon(1);
				break;
			case "unit-fog":
				SwitchIcon(2);
				break;
			case "unit-mage":
				SwitchIcon(2);
				break;
			case "unit-botanist":
				SwitchIcon(2);
				break;
			default:
				SwitchIcon(0);
				break;				
		}
	}

	public void ForceShowScull()
	{
		// A premium unit shows the crutch and hides the skull, but only when a crutch is assigned.
		// Without one, neither is shown. In every case the health bar is hidden.
		if (premium)
		{
			if (_crutch != null)
			{
				_crutch.alpha = 1f;
				_scull.alpha = 0f;
			}
		}
		else
		{
			if (_scull != null)
				_scull.alpha = 1f;
		}
		_healthBar.gameObject.SetActive(false);
	}

	public void ForceShowLevelUp()
	{
		if (_level != null)
			_level.ShowLvlUp();
	}

	public override void Clear()
	{
		base.Clear();

		if (_unit != null && _unit.OnParametrChanges != null)
		{
			// Detaching stops the outgoing unit's changes from redrawing this avatar.
			_unit.OnParametrChanges -= Refresh;
		}

		_unit = null;
	}

	public void OnDestroy()
	{
		// Unity calls this when the object is destroyed. Clearing here keeps the unit's event from
		// calling Refresh on a destroyed avatar.
		Clear();
		_unit = null;
	}

	public override void OnClick()
	{
		base.OnClick();
	}

	public void TestClick()
	{
		Squad squad = MapCore.Map.SelectedSquad;
		if (squad != null)
		{
			// This picks a random unit of the selected squad. The index stays in range only if
			// RandomInteger treats its upper bound as exclusive. An empty squad has no valid
			// index.
			UnitData data = squad.Units[RuntimeVariables.RandomInteger(0, squad.Units.Count)];
			if (data != null)
			{
				Initialize(data);
			}
		}
	}

	public void UseXmlData(UnitXMLData unitXmlData)
	{
		// The preview health is (Health - current XmlData.Damage + unitXmlData.Damage) /
		// MaxHealth. For example, with floating-point values, 60, 20, 10 and 100 give (60 - 20 +
		// 10) / 100 = 0.5.
		float resultUnsignedHealth = (_unit.Health - _unit.XmlData.Damage + unitXmlData.Damage)/_unit.MaxHealth;
		_healthBar.SetHealth(resultUnsignedHealth);

		if (_scull != null)
		{
			// The skull shows when the previewed health fraction is zero or below.
			_scull.alpha = resultUnsignedHealth > 0 ? 0 : 1;
		}

		if (_showLvl)
		{
			_level.SetLevel(_unit.UnitOriginalData.GetLevel(unitXmlData.Exp));
			// The level comes from the experience in unitXmlData. The level-up effect plays only
			// when that level is above the unit's current level.
			if (_unit.Level < _unit.UnitOriginalData.GetLevel(unitXmlData.Exp))
			{
				_level.ShowLvlUp();
			}
		}
	}

	#endregion
}

/*
 * Handles touches on a battlefield unit. A click goes to the BattleController, and a long press
 * shows a countdown and then a read-only WindowUnitInfo. Deactivation from the pool clears the
 * unit, so the receiver holds none until Initialize is called again.
 */
using System;
using BattleCore;
using UnityEngine;
using Random = UnityEngine.Random;

public class UnitTouchReciever : TouchReciever
{
	private UnitCombatController _unit;

	private GameObject _pressIndicator;

	private static BattleController BattleController
	{
		get { return BattleCore.BattleCore.BattleController; }
	}

	public void Initialize(UnitCombatController unit)
	{
		_unit = unit;
	}

	public override void OnPressed(bool isDown)
	{
		if (!isDown)
		{
			InterfaceManager.HidePressTimer();
		}
	}

	public override void OnClicked()
	{
		// Clicks are dropped when no battle controller exists.
		if (BattleController != null)
		{
			BattleController.OnUnitClicked(_unit);
		}
	}

	public override void OnLongPressStart()
	{
		// In campaign 1 the timer appears only once tutorialcount exceeds 59; in other campaigns
		// it always appears.
		if (MenuLoader.CampaignIndex == 1)
		{
			if (GlobalTutorial.tutorialcount > 59)
			{
				Vector3 screenPoint = BattleCamera.WorldToScreenPoint(_unit.View.PopupTransform.position + Vector3.up * .5f);
				screenPoint.z = 0f;
				InterfaceManager.SpawnTimer(Constants.LongPressDelay - Constants.LongPressStartDelay, screenPoint);
			}
		}
		else
		{
			Vector3 screenPoint = BattleCamera.WorldToScreenPoint(_unit.View.PopupTransform.position + Vector3.up * .5f);
			screenPoint.z = 0f;
			InterfaceManager.SpawnTimer(Constants.LongPressDelay - Constants.LongPressStartDelay, screenPoint);
		}
	}

	public override void OnLongPress()
	{
		if (MenuLoader.CampaignIndex == 1)
		{
			Debug.Log("Longpress");
			// Uses the same tutorial gate as the timer. Past it, tutorial objects are cleared
			// before the popup opens.
			if (GlobalTutorial.tutorialcount > 59)
			{
				TutoralObject.DestroyObjects();
				InterfaceManager.HidePressTimer();
				if (!InterfaceManager.InterfaceOpened)
				{
					WindowUnitInfo windowUnitInfo = InterfaceManager.ShowInterface<WindowUnitInfo>();
					windowUnitInfo.Initialize(new Context.UnitContext
					{
						Unit = _unit.Data,
						Action = UnitAction.ReadOnly
					});
				}
			}
		}
		else
		{
			InterfaceManager.HidePressTimer();
			if (!InterfaceManager.InterfaceOpened)
			{
				WindowUnitInfo windowUnitInfo = InterfaceManager.ShowInterface<WindowUnitInfo>();
				windowUnitInfo.Initialize(new Context.UnitContext
				{
					Unit = _unit.Data,
					Action = UnitAction.ReadOnly
				});
			}
		}
	}

	public override void OnLongClick()
	{
	}

	public override void OnPoolInitialization()
	{
	}

	public override void OnPoolActivation()
	{
	}

	public override void OnPoolDeactivation()
	{
		// Cleared so a pooled receiver keeps no reference to its former unit.
		_unit = null;
	}
}

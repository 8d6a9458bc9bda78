/*
 * Displays one turn-queue icon for an OrderPair and turns a held press into a unit info popup.
 * Initialize stores the target and styles the icon. OnPress records the press time, and
 * FixedUpdate compares the elapsed real time against the two long-press delays. It first spawns a
 * countdown timer and then opens a read-only WindowUnitInfo.
 */
using System.Linq;
using BattleCore;
using ConfigurationManager;
using UnityEngine;

public class UnitOrderUIItem : MonoBehaviour
{
	private UIWidget _widget;

	private BattleController.OrderPair _target;
	public UISprite Back;

	public UISprite Sprite;

	public UISprite BG;

	public UISprite Border;

	public UISprite Holder;

	public TweenAlpha HideTween;

	[SerializeField]
	private Color _allyColor;

	[SerializeField]
	private Color _enemyColor;

	[SerializeField]
	private RootEffectHandler _highlightPrefab;

	public GameObject Gold;

	public GameObject Silver;

	private bool _pressed;

	private float _pressedTime;

	private bool _longPressed;

	private bool _longPressStarted;
	public Transform[] icontypes;

	public BattleController.OrderPair Target
	{
		get { return _target; }
	}

	public float PressTimer
	{
		get { return Time.realtimeSinceStartup - _pressedTime; }
	}

	public void Initialize(BattleController.OrderPair target)
	{
		_target = target;
		UpdateIcon(target);
	}

	public void UpdateIcon(BattleController.OrderPair target)
	{
		if (this.Sprite != null)
		{
			this.Sprite.spriteName = target.Unit.Data.UnitOriginalData.AvatarName;
		}
		// Badges are matched by a case-sensitive substring of the unit name and are only switched
		// on here, so a name containing both shows both.
		if (target.Unit.Data.Name.Contains("gold"))
		{
			Gold.SetActive(true);
		}
		if (target.Unit.Data.Name.Contains("silver"))
		{
			Silver.SetActive(true);
		}
		ChooseIconType(target);
		Border.color = (BattleController.IsHuman(target.Unit.Side) ? _allyColor : _enemyColor);
	}
	public void SetDepth(int startDepth)
	{

	}

	public void DestroyItem()
	{
		NGUITools.Destroy(gameObject);
	}

	public void HideItem()
	{
		HideTween.PlayReverse();
	}
	private void FixedUpdate()
	{
		if (_pressed)
		{
			if (_longPressed)
			{
				return;
			}
			// The full delay is tested before the start delay, so if one tick already passes
			// LongPressDelay, the popup opens without the timer ever spawning. _longPressed keeps
			// it from firing twice.
			if (PressTimer > Constants.LongPressDelay)
			{
				_longPressed = true;
				OnLongPress();
				return;
			}
			if (!_longPressStarted && PressTimer > Constants.LongPressStartDelay)
			{
				_longPressStarted = true;
				OnLongPressStart();
				return;
			}
		}
	}

	private void ShowHighLight()
	{
		if (_target != null)
		{
			var go = Pool.Pull(_highlightPrefab.gameObject, _target.Unit.View.transform);
			go.transform.localPosition = Vector3.down;
		}
	}

	private void OnPress(bool isDown)
	{
		// Both flags reset on press and on release, so each new press starts its own long-press
		// sequence.
		_longPressed = false;
		_longPressStarted = false;
		if (isDown)
		{
			ShowHighLight();
			_pressedTime = Time.realtimeSinceStartup;
		}
		else
		{
			InterfaceManager.HidePressTimer();
		}
		_pressed = isDown;
	}

	private void OnLongPressStart()
	{
		if (_target == null)
		{
			return;
		}
		var screenPoint = BattleCamera.WorldToScreenPoint(_target.Unit.View.transform.position + (.5f * Vector3.up));
		screenPoint.z = 0;
		// The timer lasts only the gap between the two delays, so it runs out when OnLongPress
		// fires. It sits half a unit above the unit's view.
		InterfaceManager.SpawnTimer(Constants.LongPressDelay - Constants.LongPressStartDelay, screenPoint);
	}

	private void OnLongPress()
	{
		InterfaceManager.HidePressTimer();
		if (_target == null)
		{
			return;
		}
		if (!InterfaceManager.InterfaceOpened)
		{
			var window = InterfaceManager.ShowInterface<WindowUnitInfo>();
			window.Initialize(new Context.UnitContext
			{
				Unit = _target.Unit.Data,
				Action = UnitAction.ReadOnly,
			});
		}
	}

	private void Awake()
	{
		_widget = GetComponent<UIWidget>();
	}
	void SwitchIcon(int iconcount)
	{
		// Only the entry at iconcount stays active. An index outside the array leaves every entry
		// off.
		for (int i = 0; i < icontypes.Length; i++)
		{
			icontypes[i].gameObject.SetActive(false);
			if (i == iconcount)
			{
				icontypes[iconcount].gameObject.SetActive(true);
			}
		}
	}
	void ChooseIconType(BattleController.OrderPair target)
	{
		// Avatar names fall into three groups, mapped to icontypes entries 0, 1 and 2. Unlisted
		// names use entry 0.
		switch(target.Unit.Data.UnitOriginalData.AvatarName)
		{
			case "unit-cockroach":
			case "unit-wolf":
			case "unit-plant":
			case "unit-rat":
			case "unit-librarian":
			case "unit-mutant":
			case "unit-beastmaster":
			case "unit-dog":
			case "unit-poison":
			case "unit-fighter":
			case "unit-flamethrower":
			case "unit-moro":
			case "unit-knife":
			case "unit-syringe":
			SwitchIcon(0);
			break;
			case "unit-machinegun":
			case "unit-engineer":
			case "unit-machinegunner":
			case "unit-shotgunner":
			case "unit-sniper":
			case "unit-spy":
			case "unit-shocker":
			SwitchIcon(1);
			break;
			case "unit-fog":
			case "unit-mage":
			case "unit-botanist":
			SwitchIcon(2);
			break;
			default:
			SwitchIcon(0);
			break;
		}
	}
}

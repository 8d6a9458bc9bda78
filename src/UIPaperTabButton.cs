/*
 * A journal tab button that fades between a selected and an unselected look, and asks its
 * PaperController to switch tabs when clicked. Setting Selected picks the UIButton's default color
 * and starts a fade. Update then interpolates the front sprite's alpha and the label color over
 * _updateLayoutDuration seconds of real time, and snaps to the final colors once that time has
 * passed. Clicks are ignored until Initialize supplies the controller and the tab name.
 */
using UnityEngine;

public class UIPaperTabButton : MonoBehaviour
{
	[SerializeField]
	private UISprite _frontSprite;

	[SerializeField]
	private UILabel _label;

	[SerializeField]
	private float _updateLayoutDuration = 0.2f;

	private static readonly Color ColorTransparent = new Color(1, 1, 1, 0);

	private Color _defaultFrontColor = Color.black;

	private bool _firstSet;

	private bool _selected;

	private string _tabName = "Default";

	private bool _updateLayout;

	private float _updateLayoutStartTime;

	private UIButton _buttonComponent;

	private PaperController _paper;

	private bool _initialized;

	public string TabName
	{
		get { return _tabName; }
	}

	public bool Selected
	{
		get { return _selected; }
		set
		{
			// _firstSet makes the first assignment run the layout even when it equals the current
			// value, such as false.
			if (_selected != value || !_firstSet)
			{
				_selected = value;
				_firstSet = true;
				UpdateLayout();
			}
		}
	}

	private void UpdateLayout()
	{
		_buttonComponent.defaultColor = _selected ? _buttonComponent.hover : _buttonComponent.disabledColor;
		// Real time keeps the fade running at the same speed when Time.timeScale is changed or
		// zero.
		_updateLayoutStartTime = Time.realtimeSinceStartup;
		_updateLayout = true;
	}

	private void Awake()
	{
		_buttonComponent = GetComponent<UIButton>();
		_defaultFrontColor = _frontSprite.color;
		// Alpha is forced to 1 so a selected tab ends fully opaque even if the sprite starts out
		// transparent.
		_defaultFrontColor.a = 1;
		UpdateLayout();
	}

	public void Initialize(PaperController paper, string tabName)
	{
		_paper = paper;
		_tabName = tabName;
		_label.text = GlobalSettings.Localization[tabName];
		_initialized = true;
	}

	private void Update()
	{
		if (!_updateLayout) return;
		if (Time.realtimeSinceStartup - _updateLayoutStartTime >= _updateLayoutDuration)
		{
			_updateLayout = false;
			if (_selected)
			{
				_label.color = _buttonComponent.defaultColor;
				_frontSprite.color = _defaultFrontColor;
			}
			else
			{
				_label.color = _buttonComponent.defaultColor;
				_frontSprite.color = ColorTransparent;
			}
		}
		else
		{
			// With a duration of 0.2 and 0.05 seconds elapsed, animTime is 0.25. A selected sprite
			// is then a quarter of the way to its front color, and an unselected one three
			// quarters.
			var animTime = (Time.realtimeSinceStartup - _updateLayoutStartTime)/_updateLayoutDuration;
			if (_selected)
			{
				_frontSprite.color = Color.Lerp(ColorTransparent, _defaultFrontColor, animTime);
			}
			else
			{
				_frontSprite.color = Color.Lerp(ColorTransparent, _defaultFrontColor, 1f - animTime);
			}
			_label.color = Color.Lerp(_buttonComponent.disabledColor, _buttonComponent.hover, _selected ? animTime : 1f - animTime);
		}
	}

	public void OnClick()
	{
		if (!_initialized) return;
		if (!gameObject.activeInHierarchy) return;

		if (!_selected)
		{
			// This button does not set Selected itself.
			_paper.SelectTab(_tabName);
		}
	}
}

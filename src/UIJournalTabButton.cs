/*
 * A journal tab button. Initialize ties it to a journal and a JournalTab and sets its icon.
 * Changing Selected starts a fade that Update plays over _updateLayoutDuration seconds of real
 * time. A click on a visible, unselected button asks the journal to select its tab.
 */
using Gui.UiKit.ButtonUI;
using UnityEngine;

public class UIJournalTabButton : MonoBehaviour
{
    [SerializeField]
    private UISprite _frontSprite;

    [SerializeField] 
    private UISprite _iconSprite;

    [SerializeField]
    private float _updateLayoutDuration = 0.2f;

    /// <summary>
    /// This flag makes the first assignment to Selected always run UpdateLayout, even when the
    /// value equals the default false.
    /// </summary>
    private bool _firstSet;
    private bool _selected;

    private bool _updateLayout;
    private float _updateLayoutStartTime;
    private UIButton _buttonComponent;
    private Color _defaultFrontColor = Color.white;

    private UIJournal _journal;
    private JournalTab _tabType;

    public JournalTab TabType
    {
        get { return _tabType; }
    }

    public bool Selected
    {
        get { return _selected; }
        set
        {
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
        // The button's idle color becomes its hover color when selected and its disabled color
        // otherwise. At the end of the fade, Update copies this color onto the icon.
        _buttonComponent.defaultColor = _selected ? _buttonComponent.hover : _buttonComponent.disabledColor;
        // Real time is used, so the fade runs at the same speed when Time.timeScale is changed or
        // set to zero.
        _updateLayoutStartTime = Time.realtimeSinceStartup;
        _updateLayout = true;
    }

    private void Awake()
    {
        _buttonComponent = GetComponent<UIButton>();
        _defaultFrontColor = _frontSprite.color;
        // Alpha is forced to 1 so that a selected tab's front is fully opaque, even if the sprite
        // starts out translucent.
        _defaultFrontColor.a = 1;

        // _selected is still false here, so a fade toward the unselected look starts when the
        // button loads.
        UpdateLayout();
    }

    private bool _initialized;
    private static readonly Color ColorTransparent = new Color(1, 1, 1, 0);

    public void Initialize(UIJournal journal, JournalTab tab)
    {
        _journal = journal;
        _tabType = tab;

        _buttonComponent.SetUIButtonSprite(Constants.JournalTabIcons[_tabType]);
        _initialized = true;
    }

    private void Update()
    {
        if (!_updateLayout) return;

        // At the end of the fade the final colors are set exactly. With a duration of 0 this
        // branch runs at once, so the division below never divides by zero.
        if (Time.realtimeSinceStartup - _updateLayoutStartTime >= _updateLayoutDuration)
        {
            _updateLayout = false;

            if (_selected)
            {
                _iconSprite.color = _buttonComponent.defaultColor;
                _frontSprite.color = _defaultFrontColor;
            }
            else
            {
                _iconSprite.color = _buttonComponent.defaultColor;
                _frontSprite.color = ColorTransparent;
            }
        }
        else
        {
            // For example, with a duration of 0.2 s and 0.05 s elapsed, percent is 0.25. A button
            // being selected has its front a quarter of the way from transparent to its default
            // color; a button being deselected has it three quarters of the way.
            float percent = (Time.realtimeSinceStartup - _updateLayoutStartTime)/_updateLayoutDuration;

            if (_selected)
            {
                _frontSprite.color = Color.Lerp(ColorTransparent, _defaultFrontColor, percent);
            }
            else
            {
                _frontSprite.color = Color.Lerp(ColorTransparent, _defaultFrontColor, 1 - percent);
            }

            // The icon moves from the disabled color toward hover when the button is being
            // selected, and the other way when it is being deselected.
            _iconSprite.color = Color.Lerp(_buttonComponent.disabledColor, _buttonComponent.hover,
                _selected ? percent : 1 - percent);
        }
    }
    public void OnClick()
    {
        // Before Initialize there is no journal to notify.
        if (!_initialized)
            return;

        if (!gameObject.activeInHierarchy) return;
        // Clicking the tab that is already selected is ignored, so its content is not rebuilt.
        if (!_selected)
        {
            _journal.SelectTab(_tabType);
        }
    }
}

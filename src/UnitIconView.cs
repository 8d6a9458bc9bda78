/*
 * Shows one unit as a pressable icon with its avatar and, optionally, its name and its hire price
 * at the unit's level, and forwards tk2d UI presses as events. Initialize stores the unit,
 * subscribes to the tk2dUIItem's down and release events, and fills in the text.
 * OnPoolDeactivation clears every event subscriber, unsubscribes from the UI item and empties the
 * text, so Initialize must run again before reuse.
 */
using System;

using UnityEngine;

public class UnitIconView : PoolComponent, ItemInformationView
{
    /// <summary>
    /// Each event starts with an empty delegate, so raising it needs no null check.
    /// </summary>
    public event Action<GameObject, object> OnButtonClick = delegate { };
    public event Action<UnitIconView> OnPress = delegate { },
                                    OnRelease = delegate { };

    [SerializeField]
    private tk2dSprite _sprite;
    [SerializeField]
    private tk2dTextMesh _name;
    [SerializeField]
    private tk2dTextMesh _price;

    private bool _isBlocked;
    private tk2dUIItem _uiItem;
    private UnitData _unit;

    public UnitData Unit { get { return _unit; } }
    private Station _station;
    private bool _showAdditionalInfo;

    public void Initialize(UnitData unit, bool showAdditionalInfo = true)
    {
        _unit = unit;
        _showAdditionalInfo = showAdditionalInfo;
        _uiItem = GetComponent<tk2dUIItem>();

        _sprite.SetSprite(unit.UnitOriginalData.AvatarName);
        _uiItem.OnReleaseUIItem += OnItemRelease;
        _uiItem.OnDownUIItem += OnItemPress;
        Refresh();
    }

    public void SetClickEventBlock(bool isBlocked)
    {
        _isBlocked = isBlocked;
    }

    private void Refresh()
    {
        if (_name != null)
        {
            if (_showAdditionalInfo)
            {
                SetText(_name, _unit.UnitOriginalData.SysName);
            }
            else
            {
                SetText(_name, string.Empty);
            }
        }

        string info = string.Empty;
        if (_price != null)
        {
            if (_showAdditionalInfo)
            {
                // HireCost is indexed by the unit's level, so level 2 reads the third entry.
                info += "Price: " + _unit.UnitOriginalData.HireCost[_unit.Level];
                SetText(_price, info);
            }
            else
            {
                SetText(_price, string.Empty);
            }

        }
    }

    #region ui_events

    private void OnItemPress(tk2dUIItem tk2dUiItem)
    {
        OnPress(this);
    }

    private void OnItemRelease(tk2dUIItem tk2dUiItem)
    {
        OnRelease(this);
        // OnRelease always fires, but the click event is suppressed while SetClickEventBlock(true)
        // is in effect.
        if (!_isBlocked)
            OnButtonClick(gameObject, _unit);
    }

    #endregion

    private void SetText(tk2dTextMesh mesh, string text)
    {
        mesh.text = text;
        // maxChars is set to the text's length so the mesh can hold the whole string.
        mesh.maxChars = text.Length;
        mesh.Commit();
    }

    public override void OnPoolInitialization()
    {
    }

    public override void OnPoolActivation()
    {
    }

    public override void OnPoolDeactivation()
    {
        OnButtonClick = delegate { };
        OnPress = delegate { };
        OnRelease = delegate { };

        // The handlers added in Initialize are removed here, so calling Initialize after a
        // deactivation does not subscribe them twice.
        _uiItem.OnReleaseUIItem -= OnItemRelease;
        _uiItem.OnDownUIItem -= OnItemPress;

        if (_name != null)
        {
            _name.text = string.Empty;
        }

        if (_price != null)
        {
            _price.text = string.Empty;
        }
    }
}

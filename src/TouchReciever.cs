using UnityEngine;

/// <summary>
/// Takes the touches on a battle object (a unit, an echelon) and tells them apart: a press and its
/// release, a tap (OnClicked), and a long press: OnLongPressStart once the finger has stayed
/// Constants.LongPressStartDelay seconds, OnLongPress at Constants.LongPressDelay, and OnLongClick
/// when a long press is released. A long press is no tap.
/// </summary>
public abstract class TouchReciever : PoolComponent
{
    private bool _pressed;
    private float _pressedTime;
    private bool _longPressStarted;
    private bool _longPressed;

    public virtual void OnPressed(bool isDown)
    {
    }

    public virtual void OnClicked()
    {
    }

    public virtual void OnLongPressStart()
    {
    }

    public virtual void OnLongPress()
    {
    }

    public virtual void OnLongClick()
    {
    }

    /// <summary>The finger goes down (true) or up (false) on the object.</summary>
    public void OnPress(bool isDown)
    {
        if (isDown)
        {
            _pressed = true;
            _pressedTime = Time.realtimeSinceStartup;
            _longPressStarted = false;
            _longPressed = false;
            OnPressed(true);
            return;
        }
        _pressed = false;
        OnPressed(false);
        if (_longPressed)
        {
            OnLongClick();
        }
    }

    /// <summary>The release of a press: a tap unless the press was a long one.</summary>
    public void OnClick()
    {
        if (!_longPressed)
        {
            OnClicked();
        }
    }

    public void Update()
    {
        if (!_pressed || _longPressed)
        {
            return;
        }
        float held = Time.realtimeSinceStartup - _pressedTime;
        if (!_longPressStarted && held > Constants.LongPressStartDelay)
        {
            _longPressStarted = true;
            OnLongPressStart();
        }
        if (held > Constants.LongPressDelay)
        {
            _longPressed = true;
            OnLongPress();
        }
    }
}

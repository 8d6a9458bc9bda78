using Assets.Scripts.GUIHelpers;
using UnityEngine;

/// <summary>
/// The windows of the scene being played (the map's or the battle's), for code that works in
/// either; and the long-press timer that shows how long a finger must stay on a unit.
/// </summary>
public static class InterfaceManager
{
    private static GameObject _pressTimer;

    /// <summary>The window manager of the loaded scene: the battle's while a battle runs, else the map's.</summary>
    public static WindowManager Current
    {
        get
        {
            var battle = BattleCore.BattleCore.Interfaces;
            return battle != null ? battle : MapCore.InterfaceManager;
        }
    }

    public static bool InterfaceOpened
    {
        get { return Current != null && Current.InterfaceOpened; }
    }

    /// <summary>Opens a window of type T over the open ones, the only one of its kind.</summary>
    public static T ShowInterface<T>() where T : BaseInterface
    {
        return Current.ShowInterface<T>(false);
    }

    /// <summary>
    /// Shows the timer at the screen point, filling up over the given seconds; a timer already
    /// shown gives way to it.
    /// </summary>
    public static void SpawnTimer(float seconds, Vector3 screenPoint)
    {
        HidePressTimer();
        if (Current == null)
        {
            return;
        }
        _pressTimer = new GameObject("PressTimer");
        _pressTimer.transform.SetParent(Current.transform, false);
        _pressTimer.transform.position = screenPoint;
        _pressTimer.AddComponent<PressTimer>().Run(seconds);
    }

    public static void HidePressTimer()
    {
        if (_pressTimer != null)
        {
            Object.Destroy(_pressTimer);
        }
        _pressTimer = null;
    }

    /// <summary>The timer's ring: a sprite filled from empty to full over the time it is given.</summary>
    private class PressTimer : MonoBehaviour
    {
        private const string SpriteName = "ui-press-timer";

        private UISprite _sprite;
        private float _time;
        private float _elapsed;

        public void Run(float seconds)
        {
            _sprite = gameObject.AddComponent<UISprite>();
            _sprite.spriteName = SpriteName;
            _sprite.fillAmount = 0f;
            _time = seconds;
        }

        void Update()
        {
            _elapsed += Time.deltaTime;
            _sprite.fillAmount = _time > 0 ? Mathf.Clamp01(_elapsed / _time) : 1f;
        }
    }
}

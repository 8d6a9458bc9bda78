// A small working replacement of NGUI, the UI toolkit the game's screens are built with: widgets
// keep their text, sprite, colour, alpha and size; buttons, toggles and event delegates react to
// the messages the host's console sends (OnClick, OnPress); grids and tables lay out children;
// tweens run on simulated time. Nothing is drawn. Only the members the game calls are here.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public Color color = Color.white;
    public int depth;
    public int width = 100;
    public int height = 100;

    public float alpha { get { return color.a; } set { color.a = value; } }

    public void SetDimensions(int w, int h)
    {
        width = w;
        height = h;
    }
}

public class UILabel : UIWidget
{
    public string text = "";
}

public class UISprite : UIWidget
{
    public string spriteName = "";
    public float fillAmount = 1f;
}

public class UIPanel : MonoBehaviour
{
    public float alpha = 1f;
    public int depth;
}

[Serializable]
public class EventDelegate
{
    [Serializable]
    public class Parameter
    {
        public object value;
        public Parameter() { }
        public Parameter(object value) { this.value = value; }
    }

    public MonoBehaviour target;
    public string methodName;
    public Parameter[] parameters;

    /// <summary>A call of the target's method by name, with one parameter slot per argument.</summary>
    public EventDelegate(MonoBehaviour target, string methodName)
    {
        this.target = target;
        this.methodName = methodName;
        MethodInfo m = Method;
        parameters = m == null ? new Parameter[0] : m.GetParameters().Select(p => new Parameter()).ToArray();
    }

    private MethodInfo Method
    {
        get
        {
            return target == null ? null : target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .FirstOrDefault(m => m.Name == methodName);
        }
    }

    public void Execute()
    {
        MethodInfo m = Method;
        if (m == null) return;
        try
        {
            m.Invoke(target, parameters.Length == 0 ? null : parameters.Select(p => p.value).ToArray());
        }
        catch (TargetInvocationException e)
        {
            Engine.Errors.Add(e.InnerException);
            Debug.LogException(e.InnerException);
        }
    }

    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        foreach (EventDelegate d in list.ToList()) d.Execute();
    }
}

public class UIButton : MonoBehaviour
{
    public List<EventDelegate> onClick = new List<EventDelegate>();
    public Color defaultColor = Color.white;
    public Color hover = new Color(0.88f, 0.78f, 0.59f);
    public Color pressed = new Color(0.72f, 0.64f, 0.48f);
    public Color disabledColor = Color.gray;
    public string normalSprite = "";
    public string hoverSprite = "";
    public string pressedSprite = "";
    public string disabledSprite = "";
    private bool _isEnabled = true;

    /// <summary>A disabled button takes no touches (the console's click skips it).</summary>
    public bool isEnabled { get { return enabled && _isEnabled; } set { _isEnabled = value; } }

    protected virtual void OnClick()
    {
        if (isEnabled) EventDelegate.Execute(onClick);
    }
}

public class UIToggle : MonoBehaviour
{
    /// <summary>Toggles that share a non-zero group are radio buttons: one is on at a time.</summary>
    public int group;
    public List<EventDelegate> onChange = new List<EventDelegate>();
    private bool _value;

    public bool value
    {
        get { return _value; }
        set
        {
            if (_value == value) return;
            _value = value;
            if (value && group != 0)
                foreach (UIToggle other in FindObjectsOfType<UIToggle>())
                    if (other != this && other.group == group) other.value = false;
            EventDelegate.Execute(onChange);
        }
    }

    void OnClick()
    {
        if (enabled) value = group == 0 || !value ? !value : value;
    }
}

public class UIProgressBar : MonoBehaviour
{
    public List<EventDelegate> onChange = new List<EventDelegate>();
    private float _value = 1f;

    public float value
    {
        get { return _value; }
        set
        {
            float v = Mathf.Clamp01(value);
            if (v == _value) return;
            _value = v;
            EventDelegate.Execute(onChange);
        }
    }
}

public class UISlider : UIProgressBar
{
}

/// <summary>Lays out its active children in rows of maxPerLine (0: one line) cells.</summary>
public class UIGrid : MonoBehaviour
{
    public int maxPerLine;
    public float cellWidth = 200f;
    public float cellHeight = 200f;

    public void Reposition()
    {
        int i = 0;
        foreach (Transform child in transform)
        {
            if (!child.gameObject.activeSelf) continue;
            int x = maxPerLine > 0 ? i % maxPerLine : i;
            int y = maxPerLine > 0 ? i / maxPerLine : 0;
            child.localPosition = new Vector3(cellWidth * x, -cellHeight * y, 0);
            i++;
        }
    }
}

/// <summary>Stacks its active children in columns (0: one column), each row below the last.</summary>
public class UITable : MonoBehaviour
{
    public int columns;
    public float rowHeight = 100f;

    public void Reposition()
    {
        int i = 0;
        foreach (Transform child in transform)
        {
            if (!child.gameObject.activeSelf) continue;
            int row = columns > 0 ? i / columns : i;
            child.localPosition = new Vector3(0, -rowHeight * row, 0);
            i++;
        }
    }
}

/// <summary>A scrolled area: ResetPosition scrolls it back to its start. Nothing is drawn, so
/// there are no scroll bars for UpdatePosition to move.</summary>
public class UIScrollView : MonoBehaviour
{
    public void ResetPosition()
    {
        transform.localPosition = Vector3.zero;
    }

    public void UpdatePosition()
    {
    }
}

/// <summary>Plays from 0 to 1 (forward) or back (reverse) over duration seconds of simulated time.</summary>
public abstract class UITweener : MonoBehaviour
{
    public float duration = 1f;
    public List<EventDelegate> onFinished = new List<EventDelegate>();
    private float _factor;
    private int _direction = 1;

    public float tweenFactor { get { return _factor; } }

    public void PlayForward() { Play(1); }
    public void PlayReverse() { Play(-1); }

    private void Play(int direction)
    {
        _direction = direction;
        enabled = true;
        Update();
    }

    public void ResetToBeginning()
    {
        _factor = _direction > 0 ? 0f : 1f;
        OnUpdate(_factor);
    }

    void Update()
    {
        _factor = Mathf.Clamp01(_factor + _direction * (duration > 0 ? Time.deltaTime / duration : 1f));
        OnUpdate(_factor);
        if ((_direction > 0 && _factor >= 1f) || (_direction < 0 && _factor <= 0f))
        {
            enabled = false;
            EventDelegate.Execute(onFinished);
        }
    }

    protected abstract void OnUpdate(float factor);
}

/// <summary>Tweens the alpha of the widget or panel on its object.</summary>
public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    protected override void OnUpdate(float factor)
    {
        float a = Mathf.Lerp(from, to, factor);
        UIWidget widget = GetComponent<UIWidget>();
        if (widget != null) widget.alpha = a;
        UIPanel panel = GetComponent<UIPanel>();
        if (panel != null) panel.alpha = a;
    }
}

public static class NGUITools
{
    /// <summary>A new empty child of the parent, on the parent's layer.</summary>
    public static GameObject AddChild(GameObject parent)
    {
        var go = new GameObject("GameObject");
        go.transform.SetParent(parent.transform, false);
        go.layer = parent.layer;
        return go;
    }

    /// <summary>A copy of the prefab under the parent, at its origin, named as the prefab.</summary>
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = UnityEngine.Object.Instantiate(prefab);
        go.name = prefab.name;
        go.transform.SetParent(parent.transform, false);
        go.transform.localPosition = Vector3.zero;
        go.transform.localRotation = Quaternion.identity;
        go.transform.localScale = Vector3.one;
        go.layer = parent.layer;
        return go;
    }

    /// <summary>Takes the object out of its parent at once, and destroys it at the end of the frame.</summary>
    public static void Destroy(UnityEngine.Object obj)
    {
        var go = obj as GameObject;
        if (go != null) go.transform.parent = null;
        UnityEngine.Object.Destroy(obj);
    }
}

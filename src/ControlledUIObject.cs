using System;
using UnityEngine;

/// <summary>
/// A clickable element of a window (a button, an icon, a list row): a click raises Click with the
/// element's object. Its label child shows the text its window gives it.
/// </summary>
public class ControlledUIObject : MonoBehaviour
{
    [SerializeField]
    private UILabel _label;

    public event Action<GameObject> Click;

    public virtual void OnClick()
    {
        if (Click != null)
        {
            Click(gameObject);
        }
    }

    /// <summary>Forgets the element's listeners before it is reused or removed.</summary>
    public virtual void Clear()
    {
        Click = null;
    }
}

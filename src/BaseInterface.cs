using System.Collections;
using Assets.Scripts.GUIHelpers;
using UnityEngine;

/// <summary>
/// A window of the game's interface, opened and tracked by a WindowManager. The back button
/// (Escape) goes to the topmost window's OnButtonBackPush while BackButtonWork is set.
/// </summary>
public class BaseInterface : MonoBehaviour
{
    /// <summary>The NGUI depth the window's panels start at, given by the manager.</summary>
    public int StartDepth { get; set; }

    public bool BackButtonWork = true;

    /// <summary>The manager that opened the window.</summary>
    public WindowManager Manager { get; set; }

    public virtual IEnumerator Close()
    {
        if (Manager != null)
        {
            Manager.OpenInterfaces.Remove(this);
        }
        Destroy(gameObject);
        yield return null;
    }

    public virtual void OnButtonBackPush()
    {
        StartCoroutine(Close());
    }
}

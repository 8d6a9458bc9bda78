using System.Collections;
using UnityEngine;

/// <summary>
/// Floating texts over battle units (damage, misses, effects): each rises from its anchor, fades
/// and is gone after a second and a half.
/// </summary>
public class PopupManager
{
    private const float LifeTime = 1.5f;
    private const float Rise = 40f;

    private static PopupManager _instance;

    public static PopupManager Instance
    {
        get { return _instance ?? (_instance = new PopupManager()); }
    }

    /// <summary>Shows the text under the anchor in the colour; ends when the text is gone.</summary>
    public IEnumerator PopupString(string text, Transform anchor, Color color)
    {
        if (anchor == null)
        {
            yield break;
        }
        var popup = new GameObject("Popup");
        popup.transform.parent = anchor;
        popup.transform.localPosition = Vector3.zero;
        var label = popup.AddComponent<UILabel>();
        label.text = text;
        label.color = color;

        var t = 0f;
        while (t < LifeTime && popup != null)
        {
            popup.transform.localPosition = Vector3.up * Rise * (t / LifeTime);
            label.alpha = 1f - t / LifeTime;
            yield return null;
            t += Time.deltaTime;
        }
        if (popup != null)
        {
            Object.Destroy(popup);
        }
    }
}

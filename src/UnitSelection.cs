using System.Collections;
using UnityEngine;

/// <summary>
/// A mark under a battle unit (the unit whose turn it is, or a target it may pick). It grows in
/// when shown and shrinks away when hidden.
/// </summary>
public class UnitSelection : MonoBehaviour
{
    private const float AnimationTime = 0.2f;

    public IEnumerator Show()
    {
        yield return StartCoroutine(Scale(Vector3.zero, Vector3.one));
    }

    public IEnumerator Hide()
    {
        yield return StartCoroutine(Scale(transform.localScale, Vector3.zero));
    }

    private IEnumerator Scale(Vector3 from, Vector3 to)
    {
        var t = 0f;
        while (t < AnimationTime)
        {
            transform.localScale = Vector3.Lerp(from, to, t / AnimationTime);
            yield return null;
            t += Time.deltaTime;
        }
        transform.localScale = to;
    }
}

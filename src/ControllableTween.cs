using System.Collections;
using System.Linq;
using UnityEngine;

/// <summary>
/// Plays the tweens of its object to a named state: "Show" plays them forward, any other state
/// (such as "Hide") back; PlayTween ends when they have all finished.
/// </summary>
public class ControllableTween : MonoBehaviour
{
    public IEnumerator PlayTween(string state)
    {
        var tweens = GetComponents<UITweener>();
        foreach (var tween in tweens)
        {
            if (state == "Show")
            {
                tween.PlayForward();
            }
            else
            {
                tween.PlayReverse();
            }
        }
        while (tweens.Any(x => x.enabled))
        {
            yield return null;
        }
    }
}

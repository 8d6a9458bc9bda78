using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// A hint of the tutorial (an arrow, a pointing hand, a shade) shown for the current step. The
/// live hints are kept so that the action that ends a step can remove them.
/// </summary>
public class TutoralObject : MonoBehaviour
{
    private static readonly List<TutoralObject> _objects = new List<TutoralObject>();

    /// <summary>A hint that stays over several steps and goes only when all hints are removed.</summary>
    [SerializeField]
    private bool _lasting;

    private void Awake()
    {
        _objects.Add(this);
    }

    private void OnDestroy()
    {
        _objects.Remove(this);
    }

    /// <summary>
    /// Removes the hints of the current step, and with all also the lasting ones. nextStep moves
    /// the tutorial on to its next step.
    /// </summary>
    public static void DestroyObjects(bool nextStep = false, bool all = false)
    {
        foreach (var hint in _objects.Where(x => all || !x._lasting).ToList())
        {
            _objects.Remove(hint);
            Destroy(hint.gameObject);
        }
        if (nextStep)
        {
            GlobalTutorial.tutorialcount++;
        }
    }
}

using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Keeps copies of prefabs for reuse. Pull hands out an idle copy of a prefab (or makes a new one)
/// under a parent; ReturnToPool puts a copy back, inactive. The pooled components hear of each step.
/// </summary>
public static class Pool
{
    private static readonly Dictionary<GameObject, GameObject> PrefabOf = new Dictionary<GameObject, GameObject>();
    private static readonly Dictionary<GameObject, List<GameObject>> Idle = new Dictionary<GameObject, List<GameObject>>();

    public static GameObject Pull(GameObject prefab, Transform parent)
    {
        List<GameObject> idle;
        GameObject copy = null;
        if (Idle.TryGetValue(prefab, out idle))
        {
            idle.RemoveAll(x => x == null);
            copy = idle.FirstOrDefault();
            if (copy != null)
            {
                idle.Remove(copy);
            }
        }
        if (copy == null)
        {
            copy = Instantiate(prefab, parent);
        }
        else
        {
            copy.transform.SetParent(parent, false);
        }
        copy.SetActive(true);
        foreach (var component in copy.GetComponentsInChildren<PoolComponent>(true))
        {
            component.OnPoolActivation();
        }
        return copy;
    }

    /// <summary>A new copy of the prefab under the parent, known to the pool.</summary>
    public static GameObject Instantiate(GameObject prefab, Transform parent)
    {
        var copy = Object.Instantiate(prefab);
        copy.transform.SetParent(parent, false);
        PrefabOf[copy] = prefab;
        foreach (var component in copy.GetComponentsInChildren<PoolComponent>(true))
        {
            component.OnPoolInitialization();
        }
        return copy;
    }

    /// <summary>Puts a copy back; a copy the pool did not make is destroyed.</summary>
    public static void ReturnToPool(GameObject copy)
    {
        GameObject prefab;
        if (!PrefabOf.TryGetValue(copy, out prefab))
        {
            Object.Destroy(copy);
            return;
        }
        foreach (var component in copy.GetComponentsInChildren<PoolComponent>(true))
        {
            component.OnPoolDeactivation();
        }
        copy.SetActive(false);
        List<GameObject> idle;
        if (!Idle.TryGetValue(prefab, out idle))
        {
            Idle[prefab] = idle = new List<GameObject>();
        }
        idle.Add(copy);
    }

    public static void ReturnContainerToPool(Component component)
    {
        ReturnToPool(component.gameObject);
    }
}

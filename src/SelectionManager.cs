/*
 * Keeps a scene-wide instance that maps each SelectionType to a prefab and forwards select and
 * deselect requests to a unit's view, running the view's coroutines on this manager.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

[System.Serializable]
public class SelectionContainer
{
    public SelectionType Type;
    public GameObject Prefab;
}

public class SelectionManager : MonoBehaviour
{
    [SerializeField]
    private List<SelectionContainer> _selectionPrefabs = new List<SelectionContainer>();

    public static SelectionManager Instance { get; private set; }

    // Use this for initialization
    public void Awake () 
    {
        // A second manager destroys its own GameObject and the first stays as Instance. OnDestroy
        // clears Instance only when the registered object goes away.
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            Destroy(gameObject);
        }
	}

    public void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    public IEnumerator Select(UnitCombatController unit, SelectionType type)
    {
        // A container must be configured for the type; otherwise FirstOrDefault yields null and
        // reading Prefab throws.
        yield return StartCoroutine(unit.View.Select(type, _selectionPrefabs.FirstOrDefault(x => x.Type == type).Prefab));
    }

    public IEnumerator Deselect(UnitCombatController unit, bool full = false)
    {
        yield return StartCoroutine(unit.View.Deselect(full));
    }

    public void InstantDesecelt(UnitCombatController unit, bool full = false)
    {
        unit.View.InstantDeselect(full);
    }
}

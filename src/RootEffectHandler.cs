/*
 * Runs a one-shot effect. On Awake it starts every ChildEffectHandler beneath it with the shared
 * initial delay. Once that delay plus _effectLifeTime has passed, it destroys the children and
 * itself.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class RootEffectHandler : MonoBehaviour {

    [SerializeField] private float _effectLifeTime;
    [SerializeField] private float _initialDelay;
    [SerializeField] private bool _bindToTransform;

    private bool _ended;
    private float _awakeTime;
    private List<ChildEffectHandler> _childs;

    public virtual bool BindToTransform { get { return _bindToTransform; } }

    public virtual void Awake()
    {
        // GetComponentsInChildren also checks this object itself, and by default finds only active
        // children.
        _childs = GetComponentsInChildren<ChildEffectHandler>().ToList();
        
        foreach (var child in _childs)
        {
            child.Spawn(_initialDelay);
        }

        _awakeTime = Time.time;
    }

    public virtual void Update()
    {
        if (_ended)
        {
            return;
        }

        if (Time.time > _awakeTime + _initialDelay + _effectLifeTime)
        {
            foreach (var child in _childs)
            {
                // Unity's null check skips children that were already destroyed.
                if (child != null && child.gameObject != null)
                {
                    Destroy(child.gameObject);
                }
            }

            _childs.Clear();
            Destroy(gameObject);
            _ended = true;
        }
    }
}

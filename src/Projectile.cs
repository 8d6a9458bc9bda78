/*
 * Base for pooled projectiles: Spawn stores the target and hands off to the subclass's
 * InternalSpawn. When a subclass calls Remove, the visual is hidden, the Response is marked done,
 * and the object returns to the pool after _additionalLifeTime.
 */
using System;
using UnityEngine;

public abstract class Projectile : PoolComponent
{
    [SerializeField] private float _additionalLifeTime = 2f;
    [SerializeField] private GameObject _renderer;
    [SerializeField] private AttackTransformPoint _point;
    
    protected UnitCombatController Target;

    public AttackTransformPoint Point { get { return _point; } }

    public void Spawn(UnitCombatController target, HitType hit, Action<HitType> hitCallback, Response response)
    {
        Target = target;
        InternalSpawn(hit, hitCallback, response);
    }

    public override void OnPoolActivation()
    {
        if (_renderer != null)
        {
            // Shows the visual again after Remove hid it on the previous use.
            _renderer.SetActive(true);
        }
    }

    public abstract void InternalSpawn(HitType hit, Action<HitType> hitCallback, Response response);

    protected void Remove(Response response)
    {
        if (_renderer != null)
        {
            _renderer.SetActive(false);
        }
        // A delay under 0.01 s returns the object to the pool at once instead of through Invoke.
        if (_additionalLifeTime < 0.01f)
        {
            Cleanup();
        }
        else
        {
            Invoke("Cleanup", _additionalLifeTime);
        }
        if (response != null)
        {
            response.IsDone = true;
        }
    }

    private void Cleanup()
    {
        Pool.ReturnToPool(gameObject);
    }
}

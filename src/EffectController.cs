/*
 * Spawns an attack effect from the pool at a set transform after a fixed delay. The inspector's
 * attack transform is saved on pool initialization and restored on each activation, because
 * deactivation clears it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EffectController : PoolComponent
{
    [SerializeField] private Transform _attackTransform;
    [SerializeField] private GameObject _attackEffect;
    [SerializeField] private GameObject _bloodEffect;

    [SerializeField] private float _attackDelay = 1f;

    private Transform _bloodTransform;

    private Transform _initialAttackTransform;

    public Action<GameObject> OnProjectilesReady;
    
    public override void OnPoolInitialization()
    {
        _initialAttackTransform = _attackTransform;
    }

    public override void OnPoolActivation()
    {
        _attackTransform = _initialAttackTransform;
        // A warning is logged only when an attack effect is set but its transform is missing;
        // positioning the effect in DelayedAttackEffect would then fail.
        if (_attackEffect != null && _attackTransform == null)
        {
            Debug.LogWarning("Attack transform was not found within unit: " + gameObject.name);
        }
    }

    public void SpawnAttackEffect()
    {
        StartCoroutine(DelayedAttackEffect(_attackDelay));
    }

    private IEnumerator DelayedAttackEffect(float delay)
    {
        yield return new WaitForSeconds(delay);

        var effectObject = Pool.Pull(_attackEffect, null);
        // The effect copies the attack transform's pose once, when it appears, and does not follow
        // it afterwards.
        effectObject.transform.position = _attackTransform.position;
        effectObject.transform.rotation = _attackTransform.rotation;
    }

    public override void OnPoolDeactivation()
    {
        _attackTransform = null;
    }
}

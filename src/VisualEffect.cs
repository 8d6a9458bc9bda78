/*
 * Pooled visual effect that starts two independent timers each time it is activated from the pool.
 * After `_projectilesDelay` seconds it invokes `OnProjectilesReady` if anything is subscribed, and
 * after `_duration` seconds it returns itself to the pool. On deactivation it clears the particles
 * of every `ParticleEmitter` in its children, so a reused instance starts empty.
 */
using System;
using System.Collections;

using UnityEngine;

public class VisualEffect : PoolComponent
{
    [SerializeField]
    private float _duration = 1.0f;

    [SerializeField]
    private float _projectilesDelay;

    [SerializeField]
    private GameObject _projectiles;

    /// <summary>
    /// Subscribers are called once per activation, when the projectile delay has elapsed.
    /// </summary>
    public Action OnProjectilesReady;

    public GameObject Projectiles
    {
        get
        {
            return _projectiles;
        }
    }

    public override void OnPoolInitialization()
    {
    }

    public override void OnPoolActivation()
    {
        StartCoroutine(HandleEffect());
        StartCoroutine(RemoveEffect());
    }

    private IEnumerator HandleEffect()
    {
        yield return new WaitForSeconds(_projectilesDelay);
        if (OnProjectilesReady != null)
        {
            OnProjectilesReady();
        }
    }

    private IEnumerator RemoveEffect()
    {
        yield return new WaitForSeconds(_duration);

        Pool.ReturnContainerToPool(this);
    }

    public override void OnPoolDeactivation()
    {
        var particleEmitters = GetComponentsInChildren<ParticleEmitter>();
        foreach (var emitter in particleEmitters)
        {
            emitter.ClearParticles();
        }
    }
}

/*
 * Plays a configurable spawn or despawn clip through the AnimationController on the same object.
 * Each coroutine then waits until that clip has finished at its configured speed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AnimationSpawner : SpawnController
{
    [SerializeField] private UnitAnimationType _spawnAnimation = UnitAnimationType.Spawn;
    [SerializeField] private float _spawnAnimationSpeed = 1f;
    [SerializeField] private UnitAnimationType _despawnAnimation = UnitAnimationType.Despawn;
    [SerializeField] private float _despawnAnimationSpeed = 1f;
    private AnimationController _animationController;

    public override void OnPoolInitialization()
    {
    }

    public override void OnPoolActivation()
    {
        // Spawn and Despawn use this controller, so they only work after activation.
        _animationController = GetComponent<AnimationController>();
    }

    public override void OnPoolDeactivation()
    {
        _animationController = null;
    }


    /// <summary>
    /// The instant flag is not used. The wait is the clip length over the absolute speed, so a 1.5
    /// s clip at speed -0.5 plays backwards and waits 3 s.
    /// </summary>
    public override IEnumerator Spawn(bool instant = false)
    {
        _animationController.PlayAnimation(_spawnAnimation, _spawnAnimationSpeed);
        var delay = _animationController.AnimationLength(_spawnAnimation);

        yield return new WaitForSeconds(delay/Mathf.Abs(_spawnAnimationSpeed));
    }

    public override IEnumerator Despawn(bool instant = false)
    {
        _animationController.PlayAnimation(_despawnAnimation, _despawnAnimationSpeed);
        var delay = _animationController.AnimationLength(_despawnAnimation);

        yield return new WaitForSeconds(delay/Mathf.Abs(_despawnAnimationSpeed));
    }
}

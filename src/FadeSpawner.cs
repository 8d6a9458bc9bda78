/*
 * Shows and hides a unit by placing an optional effect, waiting its delay, then running an opacity
 * fade on the UnitFadeController of the same object. That controller is found on pool activation
 * and dropped on deactivation, so Spawn and Despawn must run while the object is active from the
 * pool.
 */
using System.Collections;
using UnityEngine;

public class FadeSpawner : SpawnController
{
    UnitFadeController _fadeController;

    [SerializeField]
    private float _spawnTime = 1;

    [SerializeField]
    private float _despawnTime = 1;

    #region implemented abstract members of SpawnController

    public override void OnPoolInitialization(){}

    public override void OnPoolActivation()
    {
        _fadeController = GetComponent<UnitFadeController>();
    }

    public override void OnPoolDeactivation()
    {
        _fadeController = null;
    }

    public override IEnumerator Spawn(bool instant = false)
    {
        if (!instant)
        {
            float delay = PullEffect(SpawnEffect);
            yield return new WaitForSeconds(delay);
        }

        // FadeOut ramps opacity from 0 to 1, so spawning ends fully visible; a zero time takes the
        // controller's immediate branch.
        yield return StartCoroutine(_fadeController.FadeOut(instant ? 0 : _spawnTime));
    }

    public override IEnumerator Despawn(bool instant = false)
    {
        if (!instant)
        {
            float delay = PullEffect(DespawnEffect);
            yield return new WaitForSeconds(delay);
        }

        yield return StartCoroutine(_fadeController.FadeIn(instant ? 0 : _despawnTime));
    }

    #endregion
}

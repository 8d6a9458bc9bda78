/*
 * Moves a projectile from its current point to the target along a drop: its ground position
 * advances at a constant speed while its height falls under a gravity chosen to reach zero on
 * arrival. On arrival it snaps to the target, calls the hit callback and removes itself with the
 * given response.
 */
using System;
using System.Collections;
using BattleCore;
using UnityEngine;

public class ThrownProjectile : Projectile
{

    [SerializeField]
    private float _xSpeed = 1.0f;

    public override void InternalSpawn(HitType hit, Action<HitType> hitCallback, Response response)
    {
        StartCoroutine(SpawnRoutine(hit, hitCallback, response));
    }

    private IEnumerator SpawnRoutine(HitType hit, Action<HitType> hitCallback, Response response)
    {
        Vector3 floor = new Vector3(transform.position.x, 0, transform.position.z);
        Vector3 direction = Vector3.Normalize(floor - Target.View.transform.position);
        float xDistance = Vector3.Distance(floor, Target.View.transform.position);
        float yDistance = transform.position.y;
        float h = transform.position.y;
        float timeRequired = xDistance / _xSpeed;
        // Choosing g = 2h/t² makes h − g·t²/2 reach zero at time t. Example: height 4, horizontal
        // distance 6 and speed 2 give t = 3 and g = 8/9, so at 1.5 s the height is 4 − 1 = 3.
        float fakeGravityFactor = 2.0f * yDistance / (timeRequired * timeRequired);

        float timeStarted = UnityEngine.Time.time;
        while (true)
        {
            float timePassed = UnityEngine.Time.time - timeStarted;
            float factor = timePassed/timeRequired;
            if (factor < 1.0f)
            {
                Vector3 position = Vector3.Lerp(floor, Target.View.transform.position, factor);
                position.y = h - fakeGravityFactor * timePassed * timePassed / 2.0f;
                transform.position = position;
                yield return null;
            }
            else
            {
                transform.position = Target.View.transform.position;
                break;
            }
        }

        if (hitCallback != null) hitCallback(hit);
        Remove(response);
    }

    public override void OnPoolInitialization(){}
    public override void OnPoolDeactivation(){}
}

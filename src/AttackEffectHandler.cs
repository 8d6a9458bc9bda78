/*
 * Extends RootEffectHandler's timed effect with a serialized attack point, a projectile delay and
 * a projectile spawn period, exposed as read-only properties.
 */
using UnityEngine;

public class AttackEffectHandler : RootEffectHandler
{
    [SerializeField] private float _projectilesDelay;
    [SerializeField] private float _projectilesSpawnPeriod;
    [SerializeField] private AttackTransformPoint _point;

    public AttackTransformPoint Point { get { return _point; } }
    public float ProjectilesDelay { get { return _projectilesDelay; } }
    public float ProjectilesSpawnPeriod { get { return _projectilesSpawnPeriod; } }
}

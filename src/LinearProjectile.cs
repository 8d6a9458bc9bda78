/*
 * Flies a pooled projectile in a straight line at constant speed from its spawn point to a point
 * chosen by hit type. On arrival it calls the hit callback and marks the Response done.
 * InternalSpawn sets up the flight and Update advances it. Misses keep flying until the maximum
 * lifetime has passed and are removed then.
 */
using System;
using UnityEngine;

public class LinearProjectile : Projectile
{
    [SerializeField] private float _speed = 2f;
    [SerializeField] private float _maximumLifeTime = 5f;
    [SerializeField] private Vector3 _spreading = new Vector3(0.1f, 0.1f, 0f);

    private Vector3 _targetPosition = Vector3.zero;
    private Vector3 _initialPosition = Vector3.zero;
    private float _timeRequired;
    private float _timeStarted;
    private HitType _hit = HitType.Miss;
    private Action<HitType> _onHit;
    private bool _initialized;
    private Response _response;

    public override void OnPoolInitialization()
    {
    }

    public override void OnPoolDeactivation()
    {
        _initialized = false;
        _response = null;
    }

    

    public override void InternalSpawn(HitType hit, Action<HitType> hitCallback, Response response)
    {
        // Hits and evades aim at the target's damage receiver. Misses aim at a random point up to
        // 0.25 to either side and 0.15 to 0.25 above it. Covered misses aim at the cover's hit
        // point for the target's side.
        switch (hit)
        {
            case HitType.Hit:
            case HitType.Evade:
                _targetPosition = Target.View.DamageRecieverTransform.position;
                break;

            case HitType.Miss:
                _targetPosition = Target.View.DamageRecieverTransform.position +
                    new Vector3(RuntimeVariables.RandomDecimal(-0.25f, 0.25f),
                                RuntimeVariables.RandomDecimal(0.15f, 0.25f), 0f);
                break;
            case HitType.MissCovered:
                _targetPosition = Target.Cover.HitPosition(Target.Side).position;
                break;
        }
        _hit = hit;
        _response = response;
        _initialPosition = transform.position;
        _onHit = hitCallback;
        transform.LookAt(_targetPosition);

        var distance = Vector3.Distance(transform.position, _targetPosition);

        // A speed under 0.001 counts as instant, as does a flight shorter than 0.001 s; the
        // callback fires and the projectile is removed at once.
        _timeRequired = _speed < 0.001f ? 0f : distance / _speed;

        if (_timeRequired < 0.001f)
        {
            hitCallback(hit);
            Remove(_response);
        }
        else
        {
            _initialized = true;
            _timeStarted = Time.time;
        }
    }

    private void Update()
    {
        if (!_initialized)
        {
            return;
        }

        var dt = Time.time - _timeStarted;

        // t reaches 1 after _timeRequired seconds.
        var t = dt / _timeRequired;
        
        transform.position = Utilities.LerpLimitless(_initialPosition, _targetPosition, t);
        // The callback and Response fire only once, on the first frame past the target, and are
        // then cleared. A hit or evade is removed right away. A miss stays until _maximumLifeTime
        // seconds after launch.
        if (t > 1f)
        {
            if (_onHit != null)
            {
                _onHit(_hit);
                _onHit = null;
            }
            if (_response != null)
            {
                _response.IsDone = true;
                _response = null;
            }

            if (_hit != HitType.Miss)
            {
                _initialized = false;
                Remove(_response);
            }
            else if (Time.time - _timeStarted > _maximumLifeTime)
            {
                _initialized = false;
                Remove(_response);
            }
        }

    }


}

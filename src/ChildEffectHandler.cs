/*
 * Times one part of an effect. After a delay it turns on whichever legacy particle emitter,
 * particle system and trail renderer the object has, and after a further lifetime it turns them
 * off again. Update moves through waiting, running and ended, using the time Spawn recorded.
 */
using UnityEngine;

public class ChildEffectHandler : MonoBehaviour
{
    [SerializeField] private float _delay;
    [SerializeField] private float _lifeTime;

    private float _spawnTime;
    private ParticleEmitter _legacy;
    private ParticleSystem _emitter;
    private TrailRenderer _trailRenderer;

    private float _trailStartWidth;
    private float _trainEndWith;
    private bool _started;
    private bool _ended;
    private float _awakeTime;

    public void Spawn(float initialDelay)
    {
        // The initial delay is added to the serialized one, so 0.5 here plus 0.3 from the root
        // gives 0.8 s. The sum keeps growing if Spawn runs more than once.
        _delay += initialDelay;
        _legacy = GetComponent<ParticleEmitter>();
        _emitter = this.GetComponent<ParticleSystem>();
        _trailRenderer = GetComponent<TrailRenderer>();

        if(_trailRenderer != null)
        {
            // The widths are saved so the trail can be hidden by setting them to zero and restored
            // later.
            _trailStartWidth = _trailRenderer.startWidth;
            _trainEndWith = _trailRenderer.endWidth;
        }

        // A zero or negative delay starts everything at once.
        if (_delay > 0f)
        {
            _started = false;
            DisableLegacy();
            DisableEmitter();
            DisableTrail();
        }
        else
        {
            _started = true;
            EnableLegacy();
            EnableEmitter();
            EnableTrail();
        }

        _awakeTime = Time.time;
    }

    private void EnableTrail()
    {
        if (_trailRenderer == null)
        {
            return;
        }
            _trailRenderer.endWidth = _trainEndWith;
            _trailRenderer.startWidth = _trailStartWidth;
    }

    private void EnableEmitter()
    {
        if (_emitter == null)
        {
            return;
        }
        // Play(false) and Stop(false) affect only this particle system, not its children.
        _emitter.Play(false);
    }

    private void EnableLegacy()
    {
        if (_legacy == null)
        {
            return;
        }
        _legacy.emit = true;
    }

    private void DisableTrail()
    {
        if(_trailRenderer == null)
        {
            return;
        }
        _trailRenderer.endWidth = 0f;
        _trailRenderer.startWidth = 0f;
    }

    private void DisableEmitter()
    {
        if (_emitter == null)
        {
            return;
        }
        _emitter.Stop(false);
    }

    private void DisableLegacy()
    {
        if (_legacy == null)
        {
            return;
        }
        _legacy.emit = false;
    }

    private void Update()
    {
        if (_ended)
        {
            return;
        }

        if (!_started)
        {
            if(_awakeTime + _delay < Time.time)
            {
                _started = true;
                EnableLegacy();
                EnableEmitter();
                EnableTrail();
            }
        }
        else
        {
            // The lifetime counts from the end of the delay: a delay of 0.8 and a lifetime of 2
            // stop the parts 2.8 s after Spawn.
            if(Time.time > _awakeTime + _delay + _lifeTime)
            {
                DisableLegacy();
                DisableEmitter();
                DisableTrail();
                _ended = true;
            }
        }
    }
}

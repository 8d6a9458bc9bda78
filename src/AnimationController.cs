/*
 * Drives a unit's legacy Animation component and moves its parent transform. PlayAnimation picks a
 * clip and either plays it directly or cross-fades to it and schedules a return to Idle. RotateTo
 * and MoveTo are coroutines that record start and target values and a Response. Update then
 * interpolates the parent's yaw or position each frame and marks that Response done. Rotation,
 * movement and the corpse sink share _timeStarted, _timeRequired and the start and target
 * positions, so only one can be in progress at a time. Once an enabled Death state is seen, the
 * unit ignores further animation requests and sinks after the clip ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class AnimationController : PoolComponent
{
    [SerializeField] private float _moveSpeed = 1f;
    [SerializeField] private Transform _shitNode;
    [SerializeField] private float _rotationSpeed = 1f;
    [SerializeField] private float _meeleAttackMoveSpeedFactor = 2f;
    [SerializeField] private bool _spawnMovement = false;
    /// <summary>
    /// Per-clip rotation offsets that AnimationFixed writes to _shitNode; when a clip has several
    /// entries, the first one wins.
    /// </summary>
    [SerializeField] private List<AnimationFixRotations> _animationFixes = new List<AnimationFixRotations>();
    [SerializeField] private List<AnimationDelayBinding> _animationsDelay = new List<AnimationDelayBinding>();
    [SerializeField] private GameObject _deathEffect;

    private Animation _animation;
    private AnimationSpawner _animationSpawner;
    
    private Vector3 _startPosition = Vector3.zero;
    private Vector3 _targetPosition = Vector3.zero;
    private Response _rotationResponse;
    private Response _movementResponse;
    private float _timeStarted;
    private float _timeRequired;
    private float _startAngles;
    private float _targetAngles;

    /// <summary>
    /// Child of the Animation object whose local position LateUpdate pins to zero each frame;
    /// OnPoolActivation finds it.
    /// </summary>
    private Transform _fixTransform;

    private static List<UnitAnimationType> _loopingAnimations = new List<UnitAnimationType>()
    {
        UnitAnimationType.Idle,
        UnitAnimationType.Walk,
    };

    /// <summary>
    /// Clips in this list are stopped and restarted on every request. Any other clip is left
    /// running if it is requested again within the first 20% of its length.
    /// </summary>
    private static List<UnitAnimationType> _playEachTimeAnimations = new List<UnitAnimationType>()
    {
        UnitAnimationType.Attack,
        UnitAnimationType.Spawn,
        UnitAnimationType.Despawn,
        UnitAnimationType.Cover,
        UnitAnimationType.Uncover
    };

    /// <summary>
    /// The parent, not this object, is what rotates, moves and sinks.
    /// </summary>
    public Transform MainTransform { get { return transform.parent; } }
    private bool _dead;
    /// <summary>
    /// True while a QueueIdle coroutine is waiting. Any PlayAnimation call that gets past the death
    /// check clears it, so the pending Idle is dropped unless that call starts a new QueueIdle.
    /// </summary>
    private bool _animationFaked;
    /// <summary>
    /// Time at which the corpse starts sinking: the moment Death was detected plus the death clip's
    /// length.
    /// </summary>
    private float _waitForCorpseHide;
    private bool _hideCorpse;
    private bool _deathEffectSpawned;
    private GameObject _deathSpawnPoint;

    [Serializable]
    public class AnimationDelayBinding
    {
        public UnitAnimationType UnitAnimationType;
        public float Delay;
    }

    [Serializable]
    public class AnimationFixRotations
    {
        public Vector3 Fix;
        public UnitAnimationType Animation;
    }

    public override void OnPoolInitialization()
    {
    }

    public override void OnPoolActivation()
    {
        // Pooled objects are reused, so the death and corpse flags from the previous use are
        // cleared here.
        _dead = false;
        _hideCorpse = false;
        _deathEffectSpawned = false;
        _animation = GetComponentInChildren<Animation>();
        _animationSpawner = GetComponentInChildren<AnimationSpawner>();

        if (_animationSpawner == null)
        {
            Debug.LogWarning("AnimationSpawner was not found within: " + gameObject.name);
        }

        if (_animation == null)
        {
            Debug.LogWarning("Amimation was not found within: " + gameObject.name);
        }
        else
        {
            // Only direct children of the Animation's transform are searched, for "root" or
            // "locator" anywhere in the name, ignoring case; the first match is kept.
            var childsCount = _animation.transform.childCount;
            for (int i = 0; i < childsCount; i++)
            {
                var child = _animation.transform.GetChild(i);
                if (child.name.ToLower().Contains("root") || child.name.ToLower().Contains("locator"))
                {
                    _fixTransform = child;
                    break;
                }
            }
        }

        // Each activation starts the unit in Idle.
        PlayAnimation(UnitAnimationType.Idle, 1f);
    }

    public float ActionDelayForAnimation(UnitAnimationType anim)
    {
        // FirstOrDefault yields null when no binding exists, which maps to a delay of 0; with
        // duplicate entries the first one is used.
        var binding = _animationsDelay.FirstOrDefault(x => x.UnitAnimationType == anim);
        return binding != null ? binding.Delay : 0f;
    }

    /// <summary>
    /// Ignores _dead, the 20% rule and the rotation fixes. It stops every clip, plays the requested
    /// one at once, and queues a cross-fade to Idle after it.
    /// </summary>
    public void ForcePlayAnimation(UnitAnimationType animationToPlay)
    {
        _animation.Stop();
        _animation.Play(animationToPlay.ToString());
        _animation.CrossFadeQueued(UnitAnimationType.Idle.ToString());
    }

    public void PlayAnimation(UnitAnimationType unitAnimationTypeToPlay, float speed = 1f)
    {
        // After death every request is ignored until the next pool activation resets _dead.
        if (_dead)
        {
            return;
        }
        _animationFaked = false;

        // Uncover plays Cover backwards. For example, Uncover at speed 1 becomes Cover at speed
        // -1, started from the clip's end further below.
        if (unitAnimationTypeToPlay == UnitAnimationType.Uncover)
        {
            unitAnimationTypeToPlay = UnitAnimationType.Cover;
            speed = - speed;
        }

        // Death is detected lazily: the call that plays Death only starts the clip, and the next
        // call that finds the Death state still enabled enters the corpse phase. That call records
        // a sink of one unit straight down over 7.5 s, starting one clip length later, and returns
        // without playing the new clip.
        foreach (AnimationState s in _animation)
        {
            if (s.name == UnitAnimationType.Death.ToString() && s.enabled)
            {
                _dead = true;
                _startPosition = MainTransform.position;
                _targetPosition = _startPosition - 1f * Vector3.up;
                _timeRequired = 7.5f;
                _waitForCorpseHide = Time.time + s.length;
                _hideCorpse = true;
                return;
            }
        }

        if (!_playEachTimeAnimations.Contains(unitAnimationTypeToPlay))
        {
            foreach (AnimationState s in _animation)
            {
                // A clip already playing is left alone during its first 20%. For a 1 s Walk at
                // time 0.15, 0.15 / 1 < 0.2 and the call returns; at time 0.5 it is cross-faded
                // again.
                if (s.enabled && s.name == unitAnimationTypeToPlay.ToString() && s.time / s.length < 0.2f)
                {
                    return;
                }
            }
        }
        else
        {
            foreach (AnimationState s in _animation)
            {
                if (s.enabled && s.name == unitAnimationTypeToPlay.ToString())
                {
                    // Stopping rewinds the state, so these clips always start from their first
                    // frame.
                    _animation.Stop(unitAnimationTypeToPlay.ToString());
                }
            }
        }

        // Fails when the Animation has no state with the enum's name; HasAnimation can be checked
        // first.
        _animation[unitAnimationTypeToPlay.ToString()].speed = speed;

        if (speed < 0f)
        {
            // A negative speed plays backwards, so the state starts at its last frame.
            _animation[unitAnimationTypeToPlay.ToString()].time = _animation[unitAnimationTypeToPlay.ToString()].length;
        }

        switch (unitAnimationTypeToPlay)
        {
            case UnitAnimationType.Death:
            case UnitAnimationType.Spawn:
            case UnitAnimationType.Despawn:
            case UnitAnimationType.Cover:
            case UnitAnimationType.Uncover:
                // These play with a hard cut, and no Idle is queued after them.
                AnimationPlay(unitAnimationTypeToPlay);
                break;

            default:
                AnimationCrossFade(unitAnimationTypeToPlay);
                // Idle follows after the clip's real duration. A 2 s Attack at speed 2 cross-fades
                // to Idle after 1 s plus the end of that frame. A speed of 0 makes the wait
                // infinite, so Idle never follows.
                StartCoroutine(QueueIdle(AnimationLength(unitAnimationTypeToPlay)/Mathf.Abs(speed)));
                break;
        }
    }

    private IEnumerator QueueIdle(float delay)
    {
        _animationFaked = true;
        yield return new WaitForSeconds(delay);
        // Waiting for the end of the frame lets a PlayAnimation call made later in that frame
        // still cancel this Idle through _animationFaked.
        yield return new WaitForEndOfFrame();
        if (!_dead && _animationFaked)
        {
            AnimationCrossFade(UnitAnimationType.Idle);
        }
    }

    public bool HasAnimation(UnitAnimationType targetUnitAnimationType)
    {
        // Clip names must match UnitAnimationType names exactly.
        return _animation.GetClip(targetUnitAnimationType.ToString()) != null;
    }

    public float AnimationLength(UnitAnimationType targetUnitAnimationType)
    {
        // Throws when no clip has that name, because GetClip then returns null.
        return _animation.GetClip(targetUnitAnimationType.ToString()).length;
    }

    /// <summary>
    /// A clip with a fix binding is always played directly, never cross-faded, with _shitNode's
    /// local rotation set to the binding's fix. Without a binding, it is reset to zero.
    /// </summary>
    private bool AnimationFixed(UnitAnimationType anim)
    {
        var binding = _animationFixes.FirstOrDefault(x => x.Animation == anim);
        if (binding != null)
        {
            if (_shitNode != null)
            {
                _shitNode.transform.localEulerAngles = binding.Fix;
            }
            _animation.Play(anim.ToString());
            return true;
        }
        else
        {
            if (_shitNode != null)
            {
                _shitNode.transform.localEulerAngles = Vector3.zero;
            }
        }
        return false;
    }

    private void AnimationPlay(UnitAnimationType anim)
    {
        if (!AnimationFixed(anim))
        {
            _animation.Play(anim.ToString());
        }
    }

    private void AnimationCrossFade(UnitAnimationType anim)
    {
        if (!AnimationFixed(anim))
        {
            _animation.CrossFade(anim.ToString());
        }
    }

    private void AnimationCrossFadeQueued(UnitAnimationType anim)
    {
        if (!AnimationFixed(anim))
        {
            _animation.CrossFadeQueued(anim.ToString());
        }
    }

    public IEnumerator RotateTo(Vector3 target)
    {
        _rotationResponse = new Response();
        // LookAt turns the parent so its yaw can be read as the target. The start yaw is then
        // restored, with pitch and roll set to zero.
        _startAngles = MainTransform.eulerAngles.y;

        MainTransform.LookAt(target);
        _targetAngles = MainTransform.eulerAngles.y;

        MainTransform.eulerAngles = new Vector3(0f, _startAngles, 0f);

        if (_startAngles < 0f)
        {
            _startAngles += 360f;
        }

        if (_targetAngles < 0f)
        {
            _targetAngles += 360f;
        }

        // If the gap exceeds 180 degrees, one end is shifted by 360 so the turn takes the short
        // way. Start 350 and target 10 give a gap of 340, so start becomes -10 and the turn is 20
        // degrees.
        var distance = Mathf.Abs(_targetAngles - _startAngles);
        if (distance > 180f)
        {
            if (_targetAngles > _startAngles)
            {
                _targetAngles = _targetAngles - 360f;
            }
            else
            {
                _startAngles = _startAngles - 360f;
            }
            distance = Mathf.Abs(_targetAngles - _startAngles) % 360f;
        }

        // _rotationSpeed is in degrees per second: 20 degrees at speed 10 take 2 s. Turns shorter
        // than 0.1 s are applied at once.
        _timeRequired = distance / _rotationSpeed;

        _timeStarted = Time.time;

        if (_timeRequired < 0.1f)
        {
            MainTransform.eulerAngles = new Vector3(0f, _targetAngles, 0f);
            _rotationResponse.IsDone = true;
        }

        // The wait ends when Update marks the Response done and clears it, or when pool
        // deactivation clears it.
        PlayAnimation(UnitAnimationType.Idle, 1f);
        while (_rotationResponse != null && !_rotationResponse.IsDone)
        {
            yield return null;
        }
    }

    private IEnumerator MoveTo(Vector3 position)
    {
        _movementResponse = new Response();
        _startPosition = MainTransform.position;
        _targetPosition = position;
        var distance =  Vector3.Distance(_startPosition, _targetPosition);
        // Moving 3 units at _moveSpeed 1.5 takes 2 s of Walk. Below 0.1 s, the parent jumps to the
        // target and stays in Idle.
        _timeRequired = distance / _moveSpeed;
        _timeStarted = Time.time;

        if (_timeRequired < 0.1f)
        {
            MainTransform.position = _targetPosition;
            _movementResponse.IsDone = true;
            PlayAnimation(UnitAnimationType.Idle, 1f);
        }
        else
        {
            PlayAnimation(UnitAnimationType.Walk, 1f);
        }

        while (_movementResponse != null && !_movementResponse.IsDone)
        {
            yield return null;
        }
    }

    private IEnumerator PlayAnimationRoutine(UnitAnimationType unitAnimationType, float speed)
    {
        PlayAnimation(unitAnimationType, speed);
        yield return new WaitForSeconds(AnimationLength(unitAnimationType));
    }
    
    public IEnumerator MoveTo(List<Vector3> path, Vector3 lookTo)
    {
        // With _spawnMovement, the unit despawns, jumps to the last point of the path and spawns
        // again; the earlier points are not visited. An empty path throws here.
        if (_spawnMovement)
        {
            yield return StartCoroutine(_animationSpawner.Despawn());
            transform.position = path[path.Count - 1];
            yield return StartCoroutine(_animationSpawner.Spawn());
        }
        else
        {
            // Each waypoint gets a full turn followed by a full move, so rotation and movement
            // never overlap in their shared timing fields.
            foreach (var position in path)
            {
                yield return StartCoroutine(RotateTo(position));
                yield return StartCoroutine(MoveTo(position));
            }
        }
        

        PlayAnimation(UnitAnimationType.Idle, 1f);

        // A zero vector means no final facing turn.
        if (lookTo != Vector3.zero)
        {
            yield return StartCoroutine(RotateTo(lookTo));
        }
    }

    public void Update()
    {
        if (_rotationResponse != null && !_rotationResponse.IsDone)
        {
            // Fraction of the turn elapsed, which Mathf.Lerp clamps. Once it passes 1, the yaw is
            // set exactly and the Response is marked done and dropped.
            var state = (Time.time - _timeStarted)/_timeRequired;
            MainTransform.eulerAngles = new Vector3(0f, Mathf.Lerp(_startAngles, _targetAngles, state), 0f);
            if (state > 1f)
            {
                MainTransform.eulerAngles = new Vector3(0f, _targetAngles, 0f);
                _rotationResponse.IsDone = true;
                _rotationResponse = null;
            }
        }

        if (_movementResponse != null && !_movementResponse.IsDone)
        {
            // Vector3.Lerp clamps the fraction at 1, so the last frame lands on the target before
            // the Response is released.
            var state = (Time.time - _timeStarted)/_timeRequired;
            MainTransform.position = Vector3.Lerp(_startPosition, _targetPosition, state);
            if (state > 1f)
            {
                _movementResponse.IsDone = true;
                _movementResponse = null;
            }
        }

        // From _waitForCorpseHide, the parent sinks one unit over _timeRequired (7.5 s). For
        // example, a 2 s death clip detected at time 10 sinks from 12 to 19.5.
        if (_hideCorpse && Time.time > _waitForCorpseHide)
        {
            var state = (Time.time - _waitForCorpseHide)/_timeRequired;
            MainTransform.position = Vector3.Lerp(_startPosition, _targetPosition, state);

            // The death effect is created only once, on the first sinking frame, with Instantiate
            // rather than the pool. It is placed at the UnitView's BloodTransform when a UnitView
            // is found above this object.
            if (!_deathEffectSpawned)
            {
                if (_deathEffect != null)
                {
                    var deathEffect = GameObject.Instantiate(_deathEffect.gameObject);

                    UnitView unitView = GetComponentInParent<UnitView>();
                    if (unitView != null)
                    {
                        deathEffect.transform.position = unitView.BloodTransform.position;
                    }
                }
                _deathEffectSpawned = true;
            }

            if (state > 1f)
            {
                _hideCorpse = false;
            }
        }
    }

    public void LateUpdate()
    {
        // LateUpdate runs after the animation has been applied each frame. This undoes any offset
        // the clips give the root or locator child, so position comes only from MainTransform.
        if (_fixTransform != null)
        {
            _fixTransform.localPosition = Vector3.zero;
        }
    }

    /// <summary>
    /// _dead and the corpse's flags are cleared on the next activation.
    /// </summary>
    public override void OnPoolDeactivation()
    {
        // Clearing both Responses stops Update's interpolation and lets the waits in RotateTo and
        // MoveTo end if they are still running.
        _animation = null;
        _rotationResponse = null;
        _movementResponse = null;

    }
}

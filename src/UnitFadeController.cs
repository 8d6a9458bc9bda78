/*
 * Fades a unit's renderer between invisible and visible by writing an alpha value to its material,
 * and switches shadows, particle emitters and aura display to match. FadeOut and FadeIn set the
 * start, end and duration fields, then wait on a Response; Update writes the interpolated opacity
 * each frame and completes that response once the duration has passed. The fade state lives in
 * shared fields, so a fade started while another runs takes them over. Emitters and aura are found
 * on pool activation, so fades need an object that has been activated from the pool.
 */
using BattleCore;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Объект появления юнита на карте
/// </summary>
public class UnitFadeController : PoolComponent
{
    [SerializeField]
    private Renderer _renderer;

    private Response _currentResponse;

    private float _from;
    private float _to;
    private float _timeRequired;
    private float _timeStarted;

    private List<ParticleEmitter> _emitters;
    private AuraController _aura;

    /// <summary>
    /// Открытие карты
    /// </summary>
    /// <param name="time">Время, за которое происходит открытие</param>
    /// <returns></returns>
    public IEnumerator FadeOut(float time)
    {
        if (_renderer == null)
        {
            yield break;
        }
        // Durations under 0.001 s apply the end state at once, without waiting a frame.
        if (time < 0.001f)
        {
            EnableEmitParticles();
            SetOpacity(1.0f);
            _renderer.castShadows = true;

            if (_aura != null)
            {
                _aura.ResetAura();
            }
        }
        else
        {
            if (_aura != null)
            {
                _aura.ResetAura();
            }
            _timeStarted = UnityEngine.Time.time;
            _timeRequired = time;
            _from = 0.0f;
            _to = 1.0f;

            // A non-null response makes Update start interpolating; this loop returns once Update
            // flags it done, and then particles are re-enabled and shadows restored.
            _currentResponse = new Response();
            while (!_currentResponse.IsDone)
            {
                yield return null;
            }
            _currentResponse = null;

            EnableEmitParticles();

            _renderer.castShadows = true;
        }
    }

    /// <summary>
    /// Закрытие карты
    /// </summary>
    /// <param name="time">Время закрытия</param>
    /// <returns></returns>
    public IEnumerator FadeIn(float time)
    {
        if (_renderer == null)
        {
            yield break;
        }
        if (time < 0.001f)
        {
            DisableEmitParticles();
            DeactivateParticles();
            SetOpacity(0.0f);
            _renderer.castShadows = false;

            if (_aura != null)
            {
                _aura.HideAura();
            }
        }
        else
        {
            // Shadows, aura and emission are switched off before the fade, while particle objects
            // are deactivated only after it ends, so particles already emitted stay visible during
            // the fade.
            _renderer.castShadows = false;
            if (_aura != null)
            {
                _aura.HideAura();
            }

            DisableEmitParticles();

            _timeStarted = UnityEngine.Time.time;
            _timeRequired = time;

            _from = 1.0f;
            _to = 0.0f;

            _currentResponse = new Response();
            while (!_currentResponse.IsDone)
            {
                yield return null;
            }
            _currentResponse = null;

            DeactivateParticles();
        }
    }

    /// <summary>
    /// Запускает все эмиттеры частиц
    /// </summary>
    private void EnableEmitParticles()
    {
        foreach (var emitter in _emitters)
        {
            // The emitter objects are reactivated as well, since both the instant and the timed
            // FadeIn deactivate them.
            emitter.gameObject.SetActive(true);
            emitter.emit = true;
        }
    }

    /// <summary>
    /// Выключает все эмиттеры частиц
    /// </summary>
    private void DisableEmitParticles()
    {
        foreach (var emitter in _emitters)
        {
            emitter.emit = false;
        }
    }

    /// <summary>
    /// Деактивирует все эмиттеры частиц
    /// </summary>
    private void DeactivateParticles()
    {
        foreach (var emitter in _emitters)
        {
            emitter.gameObject.SetActive(false);
        }
    }

    private void Update()
    {
        if (_currentResponse == null) return;
        
        float timePassed = UnityEngine.Time.time - _timeStarted;
        // Mathf.Lerp clamps the factor to 0–1. Example: FadeOut(2) is at opacity 0.25 after 0.5 s,
        // and the response is flagged on the first frame past 2 s, when the factor exceeds 1.
        float factor = timePassed/_timeRequired;
        float currentOpacity = Mathf.Lerp(_from, _to, factor);
        SetOpacity(currentOpacity);
        if (factor > 1.0f)
        {
            _currentResponse.IsDone = true;
        }
    }

    private void SetOpacity(float opacity)
    {
        if (_renderer == null) return;
        // Opacity is clamped to 0–1 and written to the material's "_Alpha" float; with no renderer
        // this does nothing.
        _renderer.material.SetFloat("_Alpha", Mathf.Clamp01(opacity));
    }

    private float GetOpacity()
    {
        // Reports 1, fully visible, when there is no renderer.
        if (_renderer == null) return 1;
        return _renderer.material.GetFloat("_Alpha");
    }

    #region implemented abstract members of PoolComponent

    public override void OnPoolInitialization()
    {
    }

    public override void OnPoolActivation()
    {
        // Emitters and aura are collected from children each time the object is activated from the
        // pool, and cleared when it is deactivated.
        _emitters = GetComponentsInChildren<ParticleEmitter>().ToList();
        _aura = GetComponentInChildren<AuraController>();
    }

    public override void OnPoolDeactivation()
    {
        _emitters.Clear();
        _emitters = null;
        _aura = null;
    }
    #endregion

}

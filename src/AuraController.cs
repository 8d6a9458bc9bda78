/*
 * Fades a tk2d sprite's alpha to show how many aura abilities from the unit's own side are on the
 * unit. ResetAura counts them, turns the count into a target alpha and starts a 0.2 s ChangeAura
 * fade; HideAura fades to zero. Initialize must be called with the unit first, otherwise both do
 * nothing.
 */
using System.Collections;
using System.Linq;
using UnityEngine;

public class AuraController : MonoBehaviour
{
    private UnitCombatController _unit;

    [SerializeField] private tk2dSprite _auraSprite;
    private bool _isChanging = false;
    private float _startAlpha = 0.25f;
    private float _alphaStep = 0.25f;
    private float _changeTime = 0.2f;

    public void Awake()
    {
        SetAlpha(0f);
    }

    public void Initialize(UnitCombatController unit)
    {
        _unit = unit;
    }

    public void ResetAura()
    {
        if (_unit == null)
        {
            return;
        }

        if (_isChanging)
        {
            // A coroutine started by name can be stopped by name; this stops every running
            // ChangeAura on this component.
            StopCoroutine("ChangeAura");
        }

        var alpha = 0f;
        var count = _unit.Abilities.Count(x => x.Info.IsAura && x.Initiator.Side == _unit.Side);
        if (count <= 0)
        {
          alpha = 0f;
        }
        else
        {
            // One aura gives 0.25 and each further aura adds 0.25, capped at 1. Three auras give
            // 0.75; five give 1.
            alpha = _startAlpha + (count - 1) * _alphaStep;
            if (alpha >= 1f)
            {
                alpha = 1f;
            }
        }

        // Targets within 0.05 of the current alpha are ignored, so small changes do not restart
        // the fade, unless a running fade was just stopped.
        if (_isChanging || alpha > _auraSprite.color.a + 0.05f || alpha < _auraSprite.color.a - 0.05f)
        {
            StartCoroutine("ChangeAura", alpha);
        }
    }

    public void HideAura()
    {
        StartCoroutine("ChangeAura", 0f);
    }

    void SetAlpha(float alpha)
    {
        var c = _auraSprite.color;
        c.a = alpha;
        _auraSprite.color = c;
    }

    IEnumerator ChangeAura(float alpha)
    {
        if (_unit == null)
        {
            yield break;
        }

        var start = _auraSprite.color.a;
        var t = 0f;
        while (t < _changeTime)
        {
            _isChanging = true;
            var nt = Mathf.Clamp01(t / _changeTime);
            SetAlpha(Mathf.Lerp(start, alpha, nt));
            
            // yield return 0 waits one frame; after the loop, SetAlpha lands exactly on the
            // target.
            yield return 0;
            t += Time.deltaTime;
        }

        SetAlpha(alpha);
        _isChanging = false;
    }
}

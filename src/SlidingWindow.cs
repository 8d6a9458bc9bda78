/*
 * Animates an NGUI panel open and closed in three timed phases driven by Update. Opening fades the
 * panel in, widens the background, then grows its height while rotating the content upright, all
 * with ease-out curves; closing runs the reverse order with ease-in curves. Show and Hide only
 * reset state and record a start time from Time.realtimeSinceStartup, so the animation ignores
 * time scale. ShowCoroutine and HideCoroutine wrap them and wait until Update sets ActionCompleted
 * at the end of the last phase.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(UIPanel))]
public class SlidingWindow : MonoBehaviour
{
    /// <summary>
    /// Update sets ActionCompleted to true only when a phase sequence finishes; Enabled turns true
    /// on the first Update of an opening and turns false again on any Show or Hide call.
    /// </summary>
    public bool ActionCompleted { get; private set; }
    public bool Enabled { get; private set; }

    [SerializeField]
    private float _initialX;
    [SerializeField]
    private float _initialY;
    [SerializeField]
    private float _finalX;
    [SerializeField]
    private float _finalY;
    [SerializeField]
    private UISprite _background;
    [SerializeField]
    private GameObject _content;
    [SerializeField]
    private float _fadeTime;
    [SerializeField]
    private float _horizontalTime;
    [SerializeField]
    private float _verticalTime;

    private UIPanel _panel;
    private float _timeStarted;

    private bool _showing;
    private bool _closing;

    public void Awake()
    {
        Enabled = false;
        _panel = GetComponent<UIPanel>();
    }

    public void Show()
    {
        Enabled = false;
        _showing = true;
        _closing = false;

        if(_closing)
            _timeStarted = Time.realtimeSinceStartup - _timeStarted;
        else
        {
            // Start state for opening: collapsed size, a transparent panel, and content at 270
            // degrees, which is the same orientation as the -90 degrees the vertical phase starts
            // from.
            _background.width = (int)_initialX;
            _background.height = (int)_initialY;

            _panel.alpha = 0;
            _content.transform.localEulerAngles = new Vector3(270, 0, 0);

            _timeStarted = Time.realtimeSinceStartup;
        }
    }

    public void Hide()
    {
        Enabled = false;
        _closing = true;
        _showing = false;

        if (_showing)
            _timeStarted = Time.realtimeSinceStartup - _timeStarted;
        else
        {
            // Start state for closing is the fully open layout.
            _background.width = (int)_finalX;
            _background.height = (int)_finalY;

            _panel.alpha = 1;
            _content.transform.localEulerAngles = new Vector3(0, 0, 0);

            _timeStarted = Time.realtimeSinceStartup;
        }
    }

    public IEnumerator HideCoroutine()
    {
        ActionCompleted = false;

        Hide();

        while (!ActionCompleted)
            yield return null;
    }

    public IEnumerator ShowCoroutine()
    {
        ActionCompleted = false;

        Show();

        while (!ActionCompleted)
            yield return null;
    }

    void Update()
    {
        if(_showing)
        {
            Enabled = true;
            // Phase boundaries are cumulative. With fade 0.2, horizontal 0.3 and vertical 0.25
            // seconds they fall at 0.2, 0.5 and 0.75, and at 0.35 seconds the width is at progress
            // (0.35 - 0.2) / 0.3 = 0.5 before easing. A zero-length phase is skipped because the
            // elapsed time is never below its end, so its division never runs.
            float fadeEnd = _fadeTime;
            float horizontalEnd = _fadeTime + _horizontalTime;
            float verticalEnd = _fadeTime + _horizontalTime + _verticalTime;

            float deltaTime = Time.realtimeSinceStartup - _timeStarted;

            if(deltaTime < fadeEnd)
            {
                //fade
                float progress = deltaTime / _fadeTime;
                float alpha = Mathf.Lerp(0, 1, Interpolate.Ease01(Interpolate.EaseType.EaseOutCubic, progress));
                _panel.alpha = alpha;
            }
            else if (deltaTime < horizontalEnd)
            {
                //horizontal
                float progress = (deltaTime - fadeEnd) / _horizontalTime;
                float width = Mathf.Lerp(_initialX, _finalX, Interpolate.Ease01(Interpolate.EaseType.EaseOutCubic, progress));
                _background.width = (int)width;
            }
            else if (deltaTime < verticalEnd)
            {
                //vertical
                _background.width = (int)_finalX;

                float progress = (deltaTime - horizontalEnd) / _verticalTime;
                float height = Mathf.Lerp(_initialY, _finalY, Interpolate.Ease01(Interpolate.EaseType.EaseOutCubic, progress));
                float rotation = Mathf.Lerp(-90, 0, Interpolate.Ease01(Interpolate.EaseType.EaseOutCubic, progress));

                _background.height = (int)height;
                _content.transform.localEulerAngles = new Vector3(rotation, 0, 0);
            }
            else
            {
                // Past the last boundary every property is snapped to its end value, so the result
                // does not depend on frame timing.
                _background.width = (int)_finalX;
                _background.height = (int)_finalY;

                _panel.alpha = 1;
                _content.transform.localEulerAngles = new Vector3(0, 0, 0);

                _showing = false;

                ActionCompleted = true;
            }
        }
        else if(_closing)
        {
            //vertical
            //horizontal
            //fade

            float verticalEnd = _verticalTime;
            float horizontalEnd = _verticalTime + _horizontalTime;
            float fadeEnd = _verticalTime + _horizontalTime + _fadeTime;

            float deltaTime = Time.realtimeSinceStartup - _timeStarted;

            if (deltaTime < verticalEnd)
            {
                //vertical
                float progress = deltaTime / _verticalTime;
                float height = Mathf.Lerp(_finalY, _initialY, Interpolate.Ease01(Interpolate.EaseType.EaseInCubic, progress));
                // Rotation runs from 360 to 450 degrees, that is from upright to 90 degrees.
                float rotation = Mathf.Lerp(360, 450, Interpolate.Ease01(Interpolate.EaseType.EaseInCubic, progress));

                _background.height = (int)height;
                _content.transform.localEulerAngles = new Vector3(rotation, 0, 0);
            }
            else if (deltaTime < horizontalEnd)
            {
                //horizontal

                _content.transform.localEulerAngles = new Vector3(450, 0, 0);

                float progress = (deltaTime - verticalEnd) / _horizontalTime;
                float width = Mathf.Lerp(_finalX, _initialX, Interpolate.Ease01(Interpolate.EaseType.EaseInCubic, progress));

                _background.width = (int)width;
                _background.height = (int)_initialY;
            }
            else if (deltaTime < fadeEnd)
            {
                //fade

                _background.width = (int)_initialX;

                float progress = (deltaTime - horizontalEnd) / _fadeTime;
                float alpha = Mathf.Lerp(1, 0, Interpolate.Ease01(Interpolate.EaseType.EaseInCubic, progress));

                _panel.alpha = alpha;
            }
            else
            {
                // Final closed state matches the start state that Show sets for opening.
                _panel.alpha = 0;
                _background.height = (int)_initialY;
                _background.width = (int)_initialX;

                _closing = false;

                ActionCompleted = true;
            }
        }
    }
}

/*
 * Shows a station's localized name on a tk2d text mesh and fades it with the map camera's zoom.
 * Start fills in the text and records the starting alpha. Update waits until MapCore.MapCamera
 * exists, then recomputes the alpha whenever the orthographic size changes.
 */
using UnityEngine;
using System;

public class StationLocalizator : MonoBehaviour
{
    public tk2dTextMesh StationName;
    public String LocalKey;

    [SerializeField]
    private Vector2 _alphaBottomBorder;
    [SerializeField]
    private Vector2 _alphaTopBorder;

    /// <summary>
    /// Looks up the name by LocalKey and can optionally put each word on its own line. It can also
    /// instantiate BackGroundPrefab under this object and size its background to the text.
    /// </summary>
    public void SetLocalization()
    {
        string localizedSmallText = GlobalSettings.Localization.LocalizeStationName(LocalKey);

        if (_needSpaceReplacment)
        {
            localizedSmallText = localizedSmallText.Replace(' ', '\n');
        }

        StationName.text = localizedSmallText;

        if (_needTextBackground)
        {
            GameObject backGroundGO = Instantiate(BackGroundPrefab);
            backGroundGO.transform.parent = transform;

            _textBackground = backGroundGO.GetComponentInChildren<tk2dTextBackground>();
            if (_textBackground != null)
            {
                _textBackground.Init(StationName);
                _textBackground.ResizeBackground();
            }
        }
    }
    private Vector4 _smallBorder;
    private Vector4 _bigBorder;
    private Camera _mapCamera;

    private float _oldOrthoSize;

    [SerializeField]
    private bool _needTextBackground;
    [SerializeField]
    private bool _needSpaceReplacment;
    [SerializeField]
    private GameObject BackGroundPrefab;

    private tk2dTextBackground _textBackground;
    private float _startAlpha;
    // Use this for initialization
    public void Start()
    {
        SetLocalization();

        // Keeps the current scale in xyz and a size limit of 0.4 in w; the small border is two
        // thirds of that scale, with w 0.2.
        _bigBorder = new Vector4(StationName.scale.x, StationName.scale.y, StationName.scale.z, 0.4f);
        _smallBorder = _bigBorder / 1.5f;
        _smallBorder.w = 0.2f;

        _startAlpha = StationName.color.a;

    }

    public void Update()
    {
        // Alpha is recomputed only when the zoom changes. Example: with borders (2, 0) and (6, 1),
        // start alpha 1 and size 4, t is 0.5 and the alpha is 0.5. Sizes outside 2..6 are clamped
        // first.
        if (_mapCamera != null && _mapCamera.orthographicSize != _oldOrthoSize)
        {
            _oldOrthoSize = _mapCamera.orthographicSize;

            float clampedSize = Mathf.Clamp(_oldOrthoSize, _smallBorder.w, _bigBorder.w);

            clampedSize = Mathf.Clamp(_oldOrthoSize, _alphaBottomBorder.x, _alphaTopBorder.x);
            float alphaVal = Mathf.Lerp(_alphaBottomBorder.y, _alphaTopBorder.y, (clampedSize - _alphaBottomBorder.x) / (_alphaTopBorder.x - _alphaBottomBorder.x)) * _startAlpha;

            if (alphaVal != StationName.color.a)
            {
                StationName.color = new Color(StationName.color.r, StationName.color.g, StationName.color.b, alphaVal);
            }
        }
        else if (MapCore.MapCamera != null)
        {
            _mapCamera = MapCore.MapCamera.GetComponent<Camera>();
        }
    }
}

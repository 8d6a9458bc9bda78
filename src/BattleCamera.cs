using UnityEngine;

/// <summary>
/// The battle's camera: it takes its place over the field from the level's CameraLevelSettings,
/// and turns world points into points of the screen, where the battle's interface lies.
/// IsInActionMode is set while the camera follows an action, so the status bars wait for it.
/// </summary>
[RequireComponent(typeof(Camera))]
public class BattleCamera : MonoBehaviour
{
    public static BattleCamera Instance { get; private set; }

    public bool IsInActionMode { get; set; }

    private Camera _camera;
    private CameraLevelSettings _settings;

    public Camera Camera
    {
        get { return _camera; }
    }

    void Awake()
    {
        Instance = this;
        _camera = GetComponent<Camera>();
    }

    void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    /// <summary>Puts the camera at the level's default place, turn and field of view.</summary>
    public void Initialize(CameraLevelSettings settings)
    {
        _settings = settings;
        transform.position = settings.DefaultPosition;
        transform.eulerAngles = settings.DefaultRotation;
        _camera.orthographicSize = settings.DefaultFocus;
    }

    /// <summary>
    /// The point of the screen (the interface camera's plane) where the battle camera shows the
    /// world point.
    /// </summary>
    public static Vector3 WorldToScreenPoint(Vector3 position)
    {
        var viewport = Instance.Camera.WorldToViewportPoint(position);
        var screen = BattleCore.BattleCore.UiCamera.ViewportToWorldPoint(viewport);
        screen.z = 0;
        return screen;
    }
}

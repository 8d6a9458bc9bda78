using System.Collections;
using UnityEngine;

/// <summary>
/// The map's camera: it glides to what it is asked to centre on. The player drags it around; a
/// drag is not a tap on a map point.
/// </summary>
public class MapCameraControlls : MonoBehaviour
{
    /// <summary>Seconds a glide to a new centre takes.</summary>
    public float CentrateTime = 0.3f;

    private Coroutine _focus;

    public static MapCameraControlls Instance { get; private set; }

    public bool IsDragging { get; set; }

    void Awake()
    {
        Instance = this;
    }

    void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    /// <summary>Glides to the target (at once when immediately is set), keeping the camera's depth.</summary>
    public IEnumerator CentrateOn(Transform target, bool immediately = false)
    {
        var start = transform.position;
        var end = new Vector3(target.position.x, target.position.y, start.z);
        float time = immediately ? 0f : CentrateTime;
        for (float t = 0; t < time; t += Time.deltaTime)
        {
            transform.position = Vector3.Lerp(start, end, t / time);
            yield return null;
        }
        transform.position = end;
    }

    /// <summary>Stops a glide that is under way.</summary>
    public void CancelFocus()
    {
        StopAllCoroutines();
    }
}

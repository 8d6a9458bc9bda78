// Stand-in for the easing helper plug-in (Interpolate): the easing curves the game calls, on 0..1.
using UnityEngine;

public static class Interpolate
{
    public enum EaseType { EaseInCubic, EaseOutCubic, EaseInOutCubic }

    /// <summary>The eased progress for a linear progress t in 0..1.</summary>
    public static float Ease01(EaseType type, float t)
    {
        t = Mathf.Clamp01(t);
        switch (type)
        {
            case EaseType.EaseInCubic:
                return t * t * t;
            case EaseType.EaseOutCubic:
                return 1f - (1f - t) * (1f - t) * (1f - t);
            default:
                return t < 0.5f ? 4f * t * t * t : 1f - 4f * (1f - t) * (1f - t) * (1f - t);
        }
    }
}

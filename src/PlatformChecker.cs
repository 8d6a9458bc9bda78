using UnityEngine;

/// <summary>
/// Which platform the game runs on, for the code that differs on the phone.
/// </summary>
public static class PlatformChecker
{
    public static bool wp8platform
    {
        get { return Application.platform == RuntimePlatform.WP8Player; }
    }
}

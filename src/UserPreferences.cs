using UnityEngine;

/// <summary>
/// The player's settings, kept in PlayerPrefs.
/// </summary>
public class UserPreferences
{
    /// <summary>The language, as a GameLocalization.Language value.</summary>
    public int Localization
    {
        get { return PlayerPrefs.GetInt("Localization", (int)GameLocalization.Language.English); }
        set { PlayerPrefs.SetInt("Localization", value); }
    }

    /// <summary>How fast squads walk on the map, 1 being normal.</summary>
    public float SquadSpeed
    {
        get { return PlayerPrefs.GetFloat("SquadSpeed", 1f); }
        set { PlayerPrefs.SetFloat("SquadSpeed", value); }
    }
}

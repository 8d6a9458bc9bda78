using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The services that live across scenes: scene loading, sounds, music and the loading splash.
/// </summary>
public static class Persistant
{
    private static SoundManager _sounds;
    private static MusicManager _music;
    private static SplashScreen _splash;

    public static SoundManager Sounds
    {
        get { return _sounds ?? (_sounds = new SoundManager()); }
    }

    public static MusicManager Music
    {
        get { return _music ?? (_music = new MusicManager()); }
    }

    public static SplashScreen Splash
    {
        get { return _splash ?? (_splash = new SplashScreen()); }
    }

    public static void LoadLevel(string name)
    {
        Application.LoadLevel(name);
    }
}

public enum MusicType
{
    Global,
    Battle
}

/// <summary>
/// The game's sounds. Nothing is heard here: the manager keeps the name of each sound it plays.
/// </summary>
public class SoundManager
{
    public readonly List<string> Played = new List<string>();
    private readonly HashSet<string> _loadedVoices = new HashSet<string>();

    /// <summary>A unit's voice for what it was ordered to do; nothing when there is no unit.</summary>
    public void PlayAbstractUnitSound(UnitData unit, UnitSounds sound)
    {
        if (unit == null || sound == UnitSounds.None)
        {
            return;
        }
        Played.Add(unit.UnitOriginalData.SysName + "-" + sound.ToString().ToLower());
    }

    public void LoadUnitVoices(UnitOriginalData unit)
    {
        _loadedVoices.Add(unit.SysName);
    }
}

/// <summary>The music: the track that plays now.</summary>
public class MusicManager
{
    public MusicType Playing { get; private set; }

    public void Play(MusicType music)
    {
        Playing = music;
    }
}

/// <summary>The loading splash, shown for Delay seconds before a scene loads.</summary>
public class SplashScreen
{
    public float Delay = 0.5f;
    public bool Shown { get; private set; }

    public void Show()
    {
        Shown = true;
    }
}

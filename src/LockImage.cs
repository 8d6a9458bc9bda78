/// <summary>
/// The pictures the game can set on the phone's lock screen (WindowsPhoneSplash), each unlocked by
/// a quest (LockScreenDataBase).
/// </summary>
public enum LockImage
{
    Station,
    Tunnel,
    Victory
}

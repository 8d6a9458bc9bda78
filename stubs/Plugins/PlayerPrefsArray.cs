// Stand-in for the PlayerPrefsArray plug-in: arrays kept in PlayerPrefs, one key an element plus
// the length.
using UnityEngine;

public static class PlayerPrefsArray
{
    public static void SetIntArray(string key, int[] values)
    {
        PlayerPrefs.SetInt(key + ".Length", values.Length);
        for (int i = 0; i < values.Length; i++) PlayerPrefs.SetInt(key + "[" + i + "]", values[i]);
    }

    public static void SetStringArray(string key, string[] values)
    {
        PlayerPrefs.SetInt(key + ".Length", values.Length);
        for (int i = 0; i < values.Length; i++) PlayerPrefs.SetString(key + "[" + i + "]", values[i]);
    }
}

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

    /// <summary>The array kept under the key; empty when there is none.</summary>
    public static int[] GetIntArray(string key)
    {
        int length = PlayerPrefs.GetInt(key + ".Length", 0);
        var values = new int[length];
        for (int i = 0; i < length; i++) values[i] = PlayerPrefs.GetInt(key + "[" + i + "]");
        return values;
    }

    public static string[] GetStringArray(string key)
    {
        int length = PlayerPrefs.GetInt(key + ".Length", 0);
        var values = new string[length];
        for (int i = 0; i < length; i++) values[i] = PlayerPrefs.GetString(key + "[" + i + "]");
        return values;
    }

    public static void SetStringArray(string key, string[] values)
    {
        PlayerPrefs.SetInt(key + ".Length", values.Length);
        for (int i = 0; i < values.Length; i++) PlayerPrefs.SetString(key + "[" + i + "]", values[i]);
    }
}

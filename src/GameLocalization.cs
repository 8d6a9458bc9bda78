using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's texts in one language, read from Resources/Localization/&lt;language&gt;: one
/// "key=text" a line, "\n" in a text standing for a line break. Keys ignore case.
/// </summary>
public class GameLocalization
{
    public enum Language
    {
        English,
        Russian
    }

    private Dictionary<string, string> _strings = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

    public string this[string key]
    {
        get { return LocalizeString(key); }
    }

    public void LoadLocalization(Language language)
    {
        var asset = Resources.Load<TextAsset>("Localization/" + language.ToString().ToLower());
        if (asset == null)
        {
            throw new ArgumentException("No texts for the language " + language);
        }

        var strings = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        foreach (var line in asset.text.Replace("\r", string.Empty).Split('\n'))
        {
            int separator = line.IndexOf('=');
            if (separator > 0 && !line.StartsWith("#"))
            {
                strings[line.Substring(0, separator).Trim()] = line.Substring(separator + 1).Trim().Replace("\\n", "\n");
            }
        }
        _strings = strings;
    }

    /// <summary>The text of the key; an unknown key has no text (empty).</summary>
    public string LocalizeString(string key)
    {
        string text;
        if (key != null && _strings.TryGetValue(key, out text))
        {
            return text;
        }
        Debug.LogWarning("No text for " + key);
        return string.Empty;
    }

    /// <summary>A station's name, by its system name.</summary>
    public string LocalizeStationName(string sysName)
    {
        return LocalizeString("station-" + sysName);
    }
}

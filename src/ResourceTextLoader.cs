using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Reads the game's text tables from Resources. A table has one row a line; its first column
/// (up to GlobalParser.SeparatorColumns) is the row's key. Blank lines and lines starting with
/// '#' (column notes) are skipped.
/// </summary>
public static class ResourceTextLoader
{
    /// <summary>
    /// Each row under its key. The row keeps its key column. A duplicate key throws.
    /// </summary>
    public static Dictionary<string, string> LoadData(string path)
    {
        var rows = new Dictionary<string, string>();
        foreach (var line in LoadLines(path))
        {
            var key = line.Split(GlobalParser.SeparatorColumns)[0].Trim();
            rows.Add(key, line);
        }
        return rows;
    }

    /// <summary>
    /// The text cut at each rowSeparator into trimmed records; empty ones are skipped.
    /// </summary>
    public static IEnumerable<string> LoadAsTextData(string path, string rowSeparator)
    {
        return LoadText(path)
            .Split(new[] { rowSeparator }, StringSplitOptions.None)
            .Select(x => string.Join("\n", x.Split('\n').Where(l => !l.TrimStart().StartsWith("#"))).Trim())
            .Where(x => x.Length > 0)
            .ToList();
    }

    private static IEnumerable<string> LoadLines(string path)
    {
        return LoadText(path)
            .Split('\n')
            .Select(x => x.Trim())
            .Where(x => x.Length > 0 && !x.StartsWith("#"));
    }

    private static string LoadText(string path)
    {
        var asset = Resources.Load<TextAsset>(path);
        if (asset == null)
        {
            throw new ArgumentException("No text resource at " + path);
        }
        return asset.text.Replace("\r", string.Empty);
    }
}

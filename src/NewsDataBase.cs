/*
 * Loads every news row of one campaign at construction and stores one News per row under its
 * lowercased key. Parse reads sysname, title and text from the first three columns and an optional
 * picture name from the fourth.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class NewsDataBase : EnumerableEntityDataBase<News>
{
    private Dictionary<string, News> _news = new Dictionary<string, News>();

    public enum Columns
    {
        Sysname, Localization_Title, Localization_Text, Picture_name
    }

    public NewsDataBase(int campaignIndex)
        : base(campaignIndex)
    {
    }

    protected override string FormatPath
    {
        get { return "CSV/campaign-{0}/news"; }
    }

    public override News this[string key]
    {
        get
        {
            if (_news.ContainsKey(key)) return _news[key];
            Debug.LogError("There are no such news: " + key);

            return null;
        }
    }

    protected override void Initialize(int campaignIndex)
    {
        _news = new Dictionary<string, News>();

        Dictionary<string, string> news = ResourceTextLoader.LoadData(Path);

        foreach (var newsItem in news)
        {
             // The whole row is lowercased before parsing, so every stored string is lowercase.
             // Keys are lowercased too, while the indexer compares the key as given, so lookups
             // need lowercase names.
             News parsedNews = Parse(newsItem.Value.ToLower());
             if (parsedNews != null)
            {
                 _news.Add(newsItem.Key.ToLower(), parsedNews);
            }
        }
    }

    public override IEnumerator<News> GetEnumerator()
    {
        return _news.Values.GetEnumerator();
    }

    private News Parse(string source)
    {
        var args = source.Split(GlobalParser.SeparatorColumns, StringSplitOptions.RemoveEmptyEntries).Select(x => x.Trim()).ToArray();

        var sysname = args[0];
        var title = args[1];
        var text = args[2];
        var image = string.Empty;

        // Fewer than three columns already throws on the reads above. A missing fourth column and
        // the value 'none' both leave the image name empty.
        if (args.Count() > 3)
        {
            image = args[3];
            if (image == "none")
            {
                image = string.Empty;
            }
        }

        return new News(sysname, title, text, image);
    }
}

using System.Collections.Generic;

/// <summary>A suggestion that can name the objects it picks.</summary>
public interface IListSuggestion
{
    List<string> Names { get; set; }

    void Init();
}

/// <summary>A suggestion that can pick any object.</summary>
public interface IAnySuggestion
{
    bool Any { get; set; }
}

/// <summary>A suggestion that can pick objects by a tag.</summary>
public interface ITagSuggestion
{
    string Tag { get; set; }
}

/// <summary>A suggestion that can pick a number of its names at random.</summary>
public interface IRandomSuggestion
{
    int RandomCount { get; set; }
    List<string> RandomizedNames { get; set; }
}

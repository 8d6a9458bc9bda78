using System.Xml.Serialization;

/// <summary>
/// The saved counter of the index generator.
/// </summary>
[XmlType("IndexData")]
public class IndexData
{
    [XmlAttribute("next")]
    public int NextIndex;
}

/// <summary>
/// Hands out indices that are unique across a game (squads, buildings); the counter is saved.
/// </summary>
public class IndexGenerator
{
    private int _nextIndex = 1;

    public void Init(IndexData data)
    {
        _nextIndex = data != null && data.NextIndex > 0 ? data.NextIndex : 1;
    }

    public int GenerateIndex()
    {
        return _nextIndex++;
    }

    public IndexData GenerateSave()
    {
        return new IndexData { NextIndex = _nextIndex };
    }
}

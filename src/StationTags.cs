using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The tags of each station, from Resources/CSV/stationTags: a station's system name, then its
/// tags as a list. The first tag is the station's metro line: a '_' and the line's colour name.
/// </summary>
public class StationTags
{
    private const string Path = "CSV/stationTags";
    private Dictionary<string, List<string>> _tags;

    public IList<string> TagsByStation(string sysName)
    {
        if (_tags == null)
        {
            _tags = ResourceTextLoader.LoadData(Path).ToDictionary(
                x => x.Key.ToLower(),
                x => x.Value.Split(GlobalParser.SeparatorColumns)[1].Split(GlobalParser.SeparatorList).Select(t => t.Trim().ToLower()).ToList());
        }

        List<string> tags;
        return _tags.TryGetValue(sysName.ToLower(), out tags) ? tags : new List<string>();
    }
}

using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The blocks quests put on stations (the BlockStation and UnBlockStation actions), by the
/// station's map point SysName. A station holds at most one block of each type.
/// </summary>
public class StationBlockManager
{
    private readonly List<StationBlockData> _blocks = new List<StationBlockData>();

    /// <summary>
    /// Blocks the station; blocking it again with the same type only replaces the message.
    /// </summary>
    public void BlockStation(string sysName, string messageLocalKey, StationBlockData.BlockType blockType)
    {
        var block = Find(sysName, blockType);
        if (block == null)
        {
            block = new StationBlockData { SysName = sysName, Type = blockType };
            _blocks.Add(block);
        }
        block.MessageLocalKey = messageLocalKey;
    }

    public void UnBlockStation(string sysName, StationBlockData.BlockType blockType)
    {
        _blocks.RemoveAll(x => x.SysName == sysName && x.Type == blockType);
    }

    public bool IsBlocked(string sysName, StationBlockData.BlockType blockType)
    {
        return Find(sysName, blockType) != null;
    }

    /// <summary>
    /// The localized message of the station's block; empty when the station has no such block.
    /// </summary>
    public string GetBlockMessage(string sysName, StationBlockData.BlockType blockType)
    {
        var block = Find(sysName, blockType);
        if (block == null)
        {
            return string.Empty;
        }
        return GlobalSettings.Localization.LocalizeString(block.MessageLocalKey);
    }

    /// <summary>The blocks, for the save.</summary>
    public List<StationBlockData> GenerateSave()
    {
        return _blocks.ToList();
    }

    /// <summary>Replaces the blocks with the saved ones.</summary>
    public void Load(List<StationBlockData> save)
    {
        _blocks.Clear();
        _blocks.AddRange(save);
    }

    private StationBlockData Find(string sysName, StationBlockData.BlockType blockType)
    {
        return _blocks.FirstOrDefault(x => x.SysName == sysName && x.Type == blockType);
    }
}

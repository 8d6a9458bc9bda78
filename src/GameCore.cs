using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// The game being played: its campaign's tables, the save the map scene starts from, and the save
/// slots.
/// </summary>
public static class GameCore
{
    private const string StartDataPath = "CSV/campaign-{0}/start";

    /// <summary>The tables of the campaign being played.</summary>
    public static DataBase DataBase { get; private set; }

    /// <summary>The game the map scene builds itself from: a new game or a loaded save.</summary>
    public static SaveData TempSaveData { get; set; }

    /// <summary>
    /// Prepares a new game of the campaign from its starting state (Resources CSV/campaign-N/start):
    /// every faction that owns a station gets a player where the data has none.
    /// </summary>
    public static void NewGame(int campaignIndex)
    {
        MenuLoader.CampaignIndex = campaignIndex;
        DataBase = new DataBase(campaignIndex);
        // A new game starts the tutorial from its first step.
        GlobalTutorial.tutorialcount = 0;
        GlobalTutorial.step9softlock = false;
        GlobalTutorial.repeatdialog = false;

        var text = Resources.Load<TextAsset>(string.Format(StartDataPath, campaignIndex));
        SaveData save;
        using (var reader = new StringReader(text.text))
        {
            save = (SaveData)new XmlSerializer(typeof(SaveData)).Deserialize(reader);
        }
        save.CampaignIndex = campaignIndex;
        save.PlayerDatas = save.PlayerDatas ?? new List<PlayerData>();
        foreach (var faction in save.StationDatas.Select(x => x.Owner).Distinct())
        {
            if (save.PlayerDatas.All(x => x.Faction != faction))
            {
                save.PlayerDatas.Add(Player.GenerateNewPlayerData(faction, false, 0, 0));
            }
        }
        TempSaveData = save;
    }

    /// <summary>Writes the game on the map to the slot.</summary>
    public static void SaveToFile(int slot)
    {
        var save = MapCore.Map.CreateSave();
        save.CampaignIndex = MenuLoader.CampaignIndex;
        save.SaveTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm");
        save.QuestData = MapCore.QuestManager.Save();
        save.NewsDatas = MapCore.NewsManger.GenerateSave();
        save.SpawnDatas = MapCore.SpawnManager.GenerateSave();
        save.StationBlocks = MapCore.StationBlockManager.GenerateSave();
        PersistXMLSerializer.Save(save, slot);
    }

    /// <summary>Reads the slot into TempSaveData (null when it can't) and loads its campaign's tables.</summary>
    public static void Load(int slot)
    {
        TempSaveData = PersistXMLSerializer.Load<SaveData>(slot);
        if (TempSaveData != null)
        {
            MenuLoader.CampaignIndex = TempSaveData.CampaignIndex;
            DataBase = new DataBase(TempSaveData.CampaignIndex);
        }
    }

    public static bool CheckSaveExistance(int slot)
    {
        return PersistXMLSerializer.Exists<SaveData>(slot);
    }

    /// <summary>What a used slot shows: the turn and when it was saved.</summary>
    public static string GetSlotName(int slot)
    {
        var save = PersistXMLSerializer.Load<SaveData>(slot);
        if (save == null)
        {
            return string.Empty;
        }
        return string.Format(GlobalSettings.Localization.LocalizeString("save-slot-name"), save.TurnNumber, save.SaveTime);
    }

    /// <summary>A lost game leaves no way back: the automatic saves are erased.</summary>
    public static void ClearSave()
    {
        PersistXMLSerializer.Erase<SaveData>(Constants.AutoSaveSlot);
        PersistXMLSerializer.Erase<SaveData>(Constants.NextDaySlot);
        TempSaveData = null;
    }
}

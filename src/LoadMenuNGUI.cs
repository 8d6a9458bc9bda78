/*
 * Shows the save slots and loads the chosen one. Initialize enables each slot button whose save
 * exists and labels it with the slot name, while empty slots are disabled and get the localized
 * empty text. Each button handler starts LoadSlot with a fixed index.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LoadMenuNGUI : BaseInterface
{
    [SerializeField]
    private List<UILabel> _loadLabels;

    [SerializeField]
    private List<UIButton> _loadButtons;

    public LoadMenuNGUI()
    { }

    public void Initialize()
    {
        for(int i = 0; i < Constants.SaveSlotCount + 2; i++) //+2 is for Next Day and Autosave
        {
            if(PersistXMLSerializer.Exists<SaveData>(i))
            {
                _loadButtons[i].isEnabled = true;
                _loadLabels[i].text = GameCore.GetSlotName(i);
            }
            else
            {
                _loadButtons[i].isEnabled = false;
                string slotLabel = string.Empty;
                if(i == Constants.AutoSaveSlot)
                {
                    slotLabel = GlobalSettings.Localization.LocalizeString("save-autosave");
                }
                else if(i == Constants.NextDaySlot)
                {
                    slotLabel = GlobalSettings.Localization.LocalizeString("save-new-day");
                }
                else
                {
                    // Manual slots are shown one below their index, matching LoadSlot1, which
                    // loads index 2 labeled 1.
                    slotLabel = (i - 1).ToString();
                }
                _loadLabels[i].text = string.Format(GlobalSettings.Localization.LocalizeString("save-empty"), slotLabel);
            }
        }
    }

    public void LoadAutoSlot()
    {
        StartCoroutine(LoadSlot(Constants.AutoSaveSlot));
    }

    public void LoadNextDaySlot()
    {
        StartCoroutine(LoadSlot(Constants.NextDaySlot));
    }

    public void LoadSlot1()
    {
        StartCoroutine(LoadSlot(2));
    }

    public void LoadSlot2()
    {
        StartCoroutine(LoadSlot(3));
    }

    public void LoadSlot3()
    {
        StartCoroutine(LoadSlot(4));
    }

    /// <summary>
    /// Shows the splash and waits its delay before loading; if GameCore.Load leaves TempSaveData
    /// null, the error is logged and the map scene is not loaded.
    /// </summary>
    public IEnumerator LoadSlot(int slot)
    {
        Persistant.Splash.Show();
        yield return new WaitForSeconds(Persistant.Splash.Delay);
        GameCore.Load(slot);
        if(GameCore.TempSaveData == null)
        {
            Debug.LogError("can not load save with index " + slot);
            yield break;
        }

        Persistant.LoadLevel("map");
    }
}

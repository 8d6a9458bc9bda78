/*
 * Save menu whose file slot indices are offset by two from the label indices, so the first save
 * button writes slot 2 and the third writes slot 4. Initialize labels each slot with its save name
 * or a numbered empty text, and saving over an existing file asks for confirmation first.
 */
using System;
using System.Collections.Generic;

using Assets.Scripts.GUIHelpers;

using UnityEngine;

public class SaveMenuNGUI : BaseInterface
{
    [SerializeField]
    private List<UILabel> _saveLabels;
    public void Initialize()
    {
        // For i = 2, label 0 is filled and an empty slot shows the number 1, from i - 1; the label
        // list needs at least SaveSlotCount entries.
        for (int i = 2; i < Constants.SaveSlotCount + 2; i++)
        {
            if (PersistXMLSerializer.Exists<SaveData>(i))
            {
                _saveLabels[i - 2].text = GameCore.GetSlotName(i);
            }
            else
            {
                _saveLabels[i - 2].text = string.Format(GlobalSettings.Localization.LocalizeString("save-empty"), (i - 1).ToString());
            }
        }
    }

    public void SaveToSlot1()
    {
        TrySaveToSlot(2);
    }

    public void SaveToSlot2()
    {
        TrySaveToSlot(3);
    }

    public void SaveToSlot3()
    {
        TrySaveToSlot(4);
    }

    public void TrySaveToSlot(int slot)
    {
        // An existing save opens a No/Yes dialog, and the save happens only when the clicked text
        // equals the localized yes, ignoring case. A No click, or a null dialog, leaves the file
        // untouched and the menu open.
        if (GameCore.CheckSaveExistance(slot))
        {
            var dialog = MapCore.InterfaceManager.ShowInterface<DialogWindowNGUI>(false);
            if (dialog != null)
            {
                var confurmString = GlobalSettings.Localization.LocalizeString("ui-yes");
                dialog.Initialize(string.Empty, GlobalSettings.Localization.LocalizeString("save-rewrite-warning"), new[] { GlobalSettings.Localization.LocalizeString("ui-no"), confurmString });
                dialog.OnButtonClick += delegate(string confurmation)
                    {
                        if (confurmation.Equals(confurmString, StringComparison.OrdinalIgnoreCase))
                        {
                            SaveToSlot(slot);
                        }
                    };
            }
        }
        else
        {
            SaveToSlot(slot);
        }
        
    }

    /// <summary>
    /// Writes at once, shows the success dialog by name and closes the menu.
    /// </summary>
    public void SaveToSlot(int slot)
    {
        GameCore.SaveToFile(slot);
        MapCore.InterfaceManager.ShowInterface("SaveSuccessfullDialog");
        OnButtonBackPush();
    }
}

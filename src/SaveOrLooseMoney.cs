/*
 * Opens the save menu and initializes it so its slot labels are filled, or closes itself.
 */
using UnityEngine;

public class SaveOrLooseMoney : BaseInterface
{
    public void OpenSaveMenu()
    {
        var window = MapCore.InterfaceManager.ShowInterface<SaveMenuNGUI>(false);
        window.Initialize();
    }

    public void CloseWindow()
    {
        StartCoroutine(Close());
    }
}

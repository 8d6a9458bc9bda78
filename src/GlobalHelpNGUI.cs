/*
 * Help journal that opens on the MapUI tab and initializes the map help page whenever the shown
 * panel carries one; going back also tells the map GUI that a big window closed.
 */
using UnityEngine;

public class GlobalHelpNGUI : JournalWindowNGUI
{
    public GlobalHelpNGUI()
    { }

    public new void Initialize()
    {
        base.Initialize();
        OnTabClick("MapUI");
    }

    public override void OnTabClick(string iconName)
    {
        base.OnTabClick(iconName);
        if(CurrentPannel != null)
        {
            var mapPage = CurrentPannel.GetComponent<GlobalHelpMapUI>();
            if(mapPage != null)
            {
                mapPage.Initialize();
            }
            else return;
        }
    }

    public override void OnButtonBackPush()
    {
        MapCore.Map.MapGui.OnBigWindowClose();
        base.OnButtonBackPush();
    }

  }

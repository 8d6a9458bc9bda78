/*
 * In-map menu with load, save, main-menu, rating, privacy and support-mail actions. The load and
 * save buttons open their windows through MapCore.InterfaceManager and initialize them, and going
 * to the main menu autosaves first. The back button closes the menu.
 */
using UnityEngine;
using System;

public class MapMenuNGUI : BaseInterface
{
    [SerializeField]
    private TweenAlpha _ToMenuDialogPannel;

    [SerializeField]
    private TweenAlpha _SaveDialogPannel;

    public MapMenuNGUI()
    { }

    public void CloseWindow()
    {
        StartCoroutine(Close());
    }

    public void OnMenuButtonPush()
    {
        _ToMenuDialogPannel.PlayForward();
    }

    public void OpenPrivacy()
    {
        // Premium builds open a different privacy page.
        if (Constants.IsPremium)
        {
            Application.OpenURL("http://www.publisher.example/about/privacy-policy/");
        }
       else
        {
        Application.OpenURL("http://docs.studio.example/privacy-policy");
        }
    }
    
    public void OpenMail()
    {
        string email = "";
        string deftext = "";
        // The mail body names the platform and appends GoogleAnalytics.id; on any other platform
        // it stays empty.
        if(UnityEngine.Application.platform == RuntimePlatform.Android)
        {
        deftext = GlobalSettings.Localization.LocalizeString("ui_mailtext_android")+GoogleAnalytics.id+Environment.NewLine;
        }
        if(UnityEngine.Application.platform == RuntimePlatform.IPhonePlayer)
        {
        deftext = GlobalSettings.Localization.LocalizeString("ui_mailtext_ios")+GoogleAnalytics.id+Environment.NewLine;
        }
        if(UnityEngine.Application.platform == RuntimePlatform.WP8Player)
        {
        deftext = GlobalSettings.Localization.LocalizeString("ui_mailtext_wphone")+GoogleAnalytics.id+Environment.NewLine;
        }
        
        // The Polish version check takes precedence over the premium check when choosing the
        // support address.
        if (Constants.IsPolishVersion)
        {
        email = "support-pl@studio.example";
        }
        else if (Constants.IsPremium)
        {
            email = "support@publisher.example";
        }
        else
        {
        email = "support@studio.example";
        }
        string subject = MyEscapeURL("Metro2033 Wars");
        string body = MyEscapeURL(deftext);
        Application.OpenURL("mailto:"+email+"?subject="+subject+"&body="+body);
    }
    
    string MyEscapeURL (string url)
{
return WWW.EscapeURL(url).Replace("+","%20");
}
    public void LoadPush()
    {
        var load = MapCore.InterfaceManager.ShowInterface<LoadMenuNGUI>(false);
        load.Initialize();
    }

    public void SavePush()
    {
        var save = MapCore.InterfaceManager.ShowInterface<SaveMenuNGUI>(false);
        save.Initialize();
    }

    public void ToMainMenu()
    {
        // Saves to the autosave slot before leaving, so the game can be resumed from the load
        // menu.
        GameCore.SaveToFile(Constants.AutoSaveSlot);

        Persistant.LoadLevel("1-MainMenu");
    }
    
    public void RatePush()
    {
        UniRate.Instance.RateIfNetworkAvailable();
    }

    public override void OnButtonBackPush()
    {
        CloseWindow();
    }
}

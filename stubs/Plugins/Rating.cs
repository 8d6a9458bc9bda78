// Stand-in for the app-rating plug-in (UniRate): it records what the game asks of it; "open the
// rate page" opens the store page through Application.OpenURL, which only records the address.
// "Rate if network available" shows nothing (there is no network here); the prompt the plug-in
// would show natively is handed to what the game sets in Prompt.
using System.Collections.Generic;
using UnityEngine;

public class UniRate
{
    private static UniRate _instance;
    public static UniRate Instance { get { return _instance ?? (_instance = new UniRate()); } }

    public string applicationBundleID = "";
    public string marketPackageName = "";
    /// <summary>The calls the game made, by name.</summary>
    public readonly List<string> Calls = new List<string>();
    /// <summary>The game's own rating prompt, shown instead of the native one.</summary>
    public System.Action Prompt;

    public void OpenRatePage()
    {
        Calls.Add("OpenRatePage");
        Application.OpenURL("market://details?id=" + marketPackageName);
    }

    public void RateIfNetworkAvailable() { Calls.Add("RateIfNetworkAvailable"); }

    public void PromptIfNetworkAvailable()
    {
        Calls.Add("PromptIfNetworkAvailable");
        if (Prompt != null) Prompt();
    }
}

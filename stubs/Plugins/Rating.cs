// Stand-in for the app-rating plug-in (UniRate): it records what the game asks of it; "open the
// rate page" opens the store page through Application.OpenURL, which only records the address.
// There is no network here, so the "if network available" prompts show nothing.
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

    public void OpenRatePage()
    {
        Calls.Add("OpenRatePage");
        Application.OpenURL("market://details?id=" + marketPackageName);
    }

    public void RateIfNetworkAvailable() { Calls.Add("RateIfNetworkAvailable"); }

    public void PromptIfNetworkAvailable() { Calls.Add("PromptIfNetworkAvailable"); }
}

/*
 * Sets up the rating plug-in singleton on Awake: it picks the bundle ID and market package for the
 * premium or free build from Constants.IsPremium, and sends its prompt to the game's window.
 */
using UnityEngine;

public class UniRateCustom : MonoBehaviour
{
    private void Awake()
    {
        if (!Constants.IsPremium)
        {
            UniRate.Instance.applicationBundleID = "com.lansarix.metro2033wars";
            UniRate.Instance.marketPackageName = "com.lansarix.metro2033wars";
        }
        else
        {
            UniRate.Instance.applicationBundleID = "com.zalsatec.metro2033";
            UniRate.Instance.marketPackageName = "com.zalsatec.metro2033";
        }
        // The plug-in's prompt is the game's own rating window.
        UniRate.Instance.Prompt = () => MapCore.InterfaceManager.ShowInterface<RateWindowNGUI>(false);
    }

    private void Update()
    {
    }
}

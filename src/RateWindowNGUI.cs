/*
 * Rating prompt: Never stores the rateComplete flag as 1, Rate opens the rating page, and every
 * choice closes the window.
 */
using UnityEngine;

public class RateWindowNGUI : BaseInterface
{

    public void Never()
    {
        PlayerPrefs.SetInt("rateComplete", 1);
        OnButtonBackPush();
    }

    public void NextTime()
    {
        OnButtonBackPush();
    }

    public void Rate()
    {
        UniRate.Instance.OpenRatePage();
        OnButtonBackPush();
    }
}

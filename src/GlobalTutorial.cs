using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The state of the tutorial (campaign 1) that the windows and the map check: the number of the
/// current tutorial step, and the flags of the steps that must not repeat.
/// </summary>
public static class GlobalTutorial
{
    /// <summary>The current tutorial step; TutoralObject.DestroyObjects(true) moves it on.</summary>
    public static int tutorialcount;

    /// <summary>Set once the step of the first battle choice is over, so it is not shown again.</summary>
    public static bool step9softlock;

    /// <summary>Whether the quest dialog of the current step is to be shown again.</summary>
    public static bool repeatdialog;

    /// <summary>The steps at which the back key may close a window.</summary>
    public static readonly ICollection<int> TutorialCanClose = new HashSet<int> { 9, 27, 59 };

    /// <summary>Marks the tutorial as played through (the main menu's TutorialComplete flag).</summary>
    public static void CompleteTutorial()
    {
        PlayerPrefs.SetInt("TutorialComplete", 1);
    }
}

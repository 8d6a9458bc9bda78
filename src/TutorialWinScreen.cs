/*
 * Tutorial win screen whose exit button loads the "1-MainMenu" scene.
 */
using Assets.Scripts.GUIHelpers;
using UnityEngine;

public class TutorialWinScreen : BaseInterface
{
    public void OnExitClick()
    {
        Persistant.LoadLevel("1-MainMenu");
    }
}

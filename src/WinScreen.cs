/*
 * Win screen: exit loads the "1-MainMenu" scene, and confirm just closes the screen.
 */
using Assets.Scripts.GUIHelpers;
using UnityEngine;

public class WinScreen : BaseInterface 
{
    public void OnExitClick()
    {
        Persistant.LoadLevel("1-MainMenu");
    }

    public void onConfirmClick()
    {
        StartCoroutine(Close());
    }
}

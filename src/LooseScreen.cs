/*
 * Game-over screen whose menu button clears the save and returns to the main menu.
 */
using UnityEngine;

public class LooseScreen : BaseInterface
{
	public LooseScreen()
	{ }

	public void OnMenuClick()
    {
        GameCore.ClearSave();
        Persistant.LoadLevel("1-MainMenu");
    }
}

/*
 * Shows a squad's formation and commits the edits back to the squad whenever the window closes. In
 * campaign 1 the back action also clears tutorial objects, and on the wp8 platform Return or
 * Escape acts as back at one tutorial step.
 */
using System.Collections;

using UnityEngine;

public class SquadOverviewWindowNGUI : BaseInterface
{
    [SerializeField]
    private SquadFormationGUI _squadFormationGui;

    public void Initiazlise(Squad squad)
    {
        _squadFormationGui.Initialize(squad, squad.Player.IsHuman);
    }

    public void OnCloseButtonPush()
    {
        StartCoroutine(Close());
    }

    /// <summary>
    /// Every close path comes through here, so formation changes are pushed before the base close
    /// runs.
    /// </summary>
    public override IEnumerator Close()
    {
        _squadFormationGui.PushChangesToSquad();
        return base.Close();
    }

    public override void OnButtonBackPush()
    {
        if (MenuLoader.CampaignIndex == 1)
        {
            TutoralObject.DestroyObjects(true, false);
        }
        OnCloseButtonPush();
    }

    private void Update()
    {
        if (PlatformChecker.wp8platform && MenuLoader.CampaignIndex == 1)
        {
            if (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.Escape))
            {
                // Only when tutorialcount is 59 do the keys trigger the back action.
                if (GlobalTutorial.tutorialcount == 59)
                {
                    OnButtonBackPush();
                }
            }
        }
    }
}

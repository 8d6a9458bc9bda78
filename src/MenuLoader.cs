using UnityEngine;

/// <summary>
/// The main menu scene's root.
/// </summary>
public class MenuLoader : MonoBehaviour
{
    /// <summary>
    /// The campaign being played: 1 is the tutorial. It also picks the folder of the campaign's
    /// tables (CSV/campaign-N).
    /// </summary>
    public static int CampaignIndex = 1;
}

using System;
using System.Linq;

/// <summary>
/// Which lock-screen picture a quest's success sets, from the campaign's table
/// CSV/campaign-N/lockscreens (quest;picture).
/// </summary>
public static class LockScreenDataBase
{
    private const string FormatPath = "CSV/campaign-{0}/lockscreens";

    /// <summary>
    /// Sets the quest's picture on the lock screen, when the game is the phone's lock-screen
    /// provider and the quest has a picture.
    /// </summary>
    public static void ProseedQuest(string questSys)
    {
        if (!WindowsPhoneSplash.IsLockScreenProvider)
        {
            return;
        }

        string row;
        var rows = ResourceTextLoader.LoadData(String.Format(FormatPath, MenuLoader.CampaignIndex));
        if (rows.TryGetValue(questSys, out row))
        {
            var image = row.Split(GlobalParser.SeparatorColumns).Select(x => x.Trim()).ToArray()[1];
            WindowsPhoneSplash.AssignLockScreen((LockImage)Enum.Parse(typeof(LockImage), image, true));
        }
    }
}

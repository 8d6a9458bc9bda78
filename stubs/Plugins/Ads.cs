// Stand-in for the ad service (AdController): it counts the ads the game asks for and shows none.
public static class AdController
{
    public static int ShownCount;

    public static void ShowAd()
    {
        ShownCount++;
    }
}

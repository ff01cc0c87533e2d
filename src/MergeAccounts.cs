using CyroNor.Social;

/// <summary>Joins a game account to the social network account it was linked to.</summary>
public class MergeAccounts
{
    public static void ShowLoginScreen()
    {
        SocialNetwork.Provider.ShowLoginScreen();
    }
}

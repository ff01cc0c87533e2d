using CyroNor.Utils;

namespace CyroNor
{
    /// <summary>Asks the player to sign in to the social network, then shows its sign-in screen.</summary>
    public class SocialAuthNeededWindow
    {
        public static void Show()
        {
            DC_Message message = new DC_Message();
            message.title = LocaleManager.GetString("SYSTEM_MESSAGE_HEADER");
            message.text = LocaleManager.GetString("SOCNET_AUTH_NEEDED");
            GameEventDispatcher.GameEvent(ClientEvent.WindowMessageShow, message, () => MergeAccounts.ShowLoginScreen());
        }
    }
}

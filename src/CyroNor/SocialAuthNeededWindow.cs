using System;

namespace CyroNor
{
    /// <summary>Asks the player to sign in to the social network.</summary>
    public class SocialAuthNeededWindow
    {
        public static void Show()
        {
            throw new NotImplementedException();
        }
    }
}

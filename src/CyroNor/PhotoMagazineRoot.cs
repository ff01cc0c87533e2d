using CyroNor.Social;
using CyroNor.Utils;
using UnityEngine;

namespace CyroNor
{
    /// <summary>Posts the magazine's snapshots to the player's wall.</summary>
    public class PhotoMagazineRoot
    {
        public static void TakeShots(Texture2D shot)
        {
            if (shot != null)
                SocialNetwork.Provider.WallPost(LocaleManager.GetString("PHOTO_MAGAZINE_POST"), shot);
        }
    }
}

using System;
using UnityEngine;

namespace CyroNor
{
    /// <summary>Posts the magazine's snapshots to the player's wall.</summary>
    public class PhotoMagazineRoot
    {
        public static void TakeShots(Texture2D shot)
        {
            throw new NotImplementedException();
        }
    }
}

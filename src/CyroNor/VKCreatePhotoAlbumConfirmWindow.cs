using System;

namespace CyroNor
{
    /// <summary>Asks once whether to create the game's photo album, then goes on.</summary>
    public class VKCreatePhotoAlbumConfirmWindow
    {
        public static void CheckNeedToCreateAlbum(Action next)
        {
            throw new NotImplementedException();
        }
    }
}

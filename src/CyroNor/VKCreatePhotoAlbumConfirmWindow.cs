/*
 * The first time, shows a yes/no dialog through the event dispatcher, stores the choice in
 * PlayerPrefs and then runs the continuation. Once a choice is stored, later calls run the
 * continuation at once.
 */
using System;
using CyroNor.Utils;
using UnityEngine;

namespace CyroNor
{
    /// <summary>Asks once whether to create the game's photo album, keeps the answer, then goes on.</summary>
    public class VKCreatePhotoAlbumConfirmWindow
    {
        public const string PREFS_KEY = "vk_create_photo_album";

        public static void CheckNeedToCreateAlbum(Action next)
        {
            if (PlayerPrefs.HasKey(PREFS_KEY))
            {
                next();
                return;
            }
            DC_DialogData data = new DC_DialogData();
            data.title = LocaleManager.GetString("PHOTO_ALBUM_HEADER");
            data.text = LocaleManager.GetString("PHOTO_ALBUM_TEXT");
            data.textYes = LocaleManager.GetString("BTN_MSG_WINDOW_APPLY");
            data.textNo = LocaleManager.GetString("BTN_MSG_WINDOW_CANCEL");
            // Either answer stores a value, so the dialog does not come back, and next runs only
            // after the player answers.
            data.callBackYes = () => { PlayerPrefs.SetInt(PREFS_KEY, 1); next(); };
            data.callBackNo = () => { PlayerPrefs.SetInt(PREFS_KEY, 0); next(); };
            GameEventDispatcher.GameEvent(ClientEvent.WindowDialogShow, data);
        }
    }
}

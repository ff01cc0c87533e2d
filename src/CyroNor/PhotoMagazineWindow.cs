/*
 * Opens the magazine dialog from its prefab path and handles its share button. On the OkWeb
 * network the share button closes the dialog and shows an auth window; on other networks it runs
 * the album check first, then hands the content's shot to PhotoMagazineRoot, logs an analytics
 * event and closes.
 */
using UnityEngine;
using System;
using CyroNor.TunerLife;
using CyroNor.Analytics;
using CyroNor;
using CyroNor.Utils;

namespace CyroNor
{
	[RequireComponent(typeof(UIDialogWindow))]
	public class PhotoMagazineWindow : MonoBehaviour 
	{
		public const string	PREFAB_PATH		= "UI/_Panels/Magazine";
		
		public	PhotoMagazineContent	content	= null;
		
		public static void Show()
		{
			UIDialogWindow.Show(PREFAB_PATH, true);
		}

		public void Hide()
		{
			UIDialogWindow dialog = gameObject.GetComponent<UIDialogWindow>();
			dialog.Hide();
		}

		public void OnButtonShareClick()
		{
			if(CyroNor.Social.SocialNetwork.NetworkType.Equals(CyroNor.Social.SocialNetworkType.OkWeb))
			{
				Hide();
                SocialAuthNeededWindow.Show();
			}
			else
			{
				// SharePhoto is passed as the callback instead of being called here.
				VKCreatePhotoAlbumConfirmWindow.CheckNeedToCreateAlbum(SharePhoto);
			}
		}

		public void SharePhoto()
		{
			PhotoMagazineRoot.TakeShots(content.TakeShot());
			GATracker.TrackEvent("Social", "Boast screenshot", "Photo Magazine", 0);
			Hide();
		}
	}
}

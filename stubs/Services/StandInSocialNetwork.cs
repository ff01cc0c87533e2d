// Stand-in for the social network the game runs inside (a sign-in service, not rebuilt): the
// current user and the friends come from world.json.
using System;
using System.Collections;
using System.Collections.Generic;
using CyroNor;
using CyroNor.Social;

namespace Services
{
    public class StandInSocialNetwork : SocialNetwork
    {
        private Dictionary<string, SocialUserProfile> mProfiles = new Dictionary<string, SocialUserProfile>();
        private HashSet<string> mPlayers = new HashSet<string>();
        private ExpandoObject mCurrentUser;

        public SocialNetworkType CurrentType = SocialNetworkType.VkWeb;
        public List<string> Posts = new List<string>();
        public List<string> Invites = new List<string>();
        public int LoginScreensShown;

        private string mPhotoAddress;

        /// <summary>The photos' paths in world.json are taken under photoAddress (the resource server); the current user is currentUser or world.json's.</summary>
        public StandInSocialNetwork(ExpandoObject world, string photoAddress, string currentUser = null)
        {
            mPhotoAddress = photoAddress;
            foreach (ExpandoObject player in (ArrayList)world["players"])
            {
                AddProfile(player, (string)player["networkid"]);
                mPlayers.Add((string)player["networkid"]);
                if ((string)player["networkid"] == (currentUser ?? (string)((ExpandoObject)world["settings"])["currentUser"]))
                    mCurrentUser = player;
            }
            foreach (ExpandoObject profile in (ArrayList)world["profiles"])
                AddProfile(profile, (string)profile["id"]);
        }

        private void AddProfile(ExpandoObject data, string id)
        {
            SocialUserProfile profile = new SocialUserProfile();
            profile.id = id;
            profile.name = (string)data["name"];
            profile.first_name = (string)data["first_name"];
            profile.last_name = (string)data["last_name"];
            profile.photo = mPhotoAddress + (string)data["photo"];
            profile.gender = Convert.ToInt32(data["gender"]);
            mProfiles[id] = profile;
        }

        public override SocialNetworkType Type
        {
            get { return CurrentType; }
        }

        public override SocialUserProfile CurrentUser
        {
            get { return mProfiles[(string)mCurrentUser["networkid"]]; }
        }

        /// <summary>The current user's friends who play the game.</summary>
        public override void RequestAppFriends()
        {
            Dispatch(ApplicationFriendsEvent, "data", Friends(true));
        }

        public override void RequestFriends()
        {
            Dispatch(FriendsEvent, "data", Friends(false));
        }

        private ArrayList Friends(bool playingOnly)
        {
            ArrayList friends = new ArrayList();
            foreach (string id in (ArrayList)mCurrentUser["friends"])
                if (!playingOnly || mPlayers.Contains(id))
                    friends.Add(mProfiles[id]);
            return friends;
        }

        /// <summary>Keeps the post and tells that it is on the wall.</summary>
        public override void WallPost(string message, UnityEngine.Texture2D image)
        {
            Posts.Add(message + " [" + image.width + "x" + image.height + "]");
            Dispatch(WallPostEvent, "result", true);
        }

        /// <summary>Keeps the invites and tells whom they went to.</summary>
        public override void InviteUsers(params string[] ids)
        {
            Invites.AddRange(ids);
            Dispatch(UsersInvitedEvent, "data", new ArrayList(ids));
        }

        public override void ShowLoginScreen()
        {
            LoginScreensShown++;
            UnityEngine.Debug.Log("[StandInSocialNetwork] sign-in screen");
        }

        protected override void OnRequestProfiles(string[] ids)
        {
            ArrayList profiles = new ArrayList();
            foreach (string id in ids)
            {
                string key = id.StartsWith(Type.ToString()) ? id.Substring(Type.ToString().Length) : id;
                if (mProfiles.ContainsKey(key))
                    profiles.Add(mProfiles[key]);
            }
            Dispatch(ProfilesEvent, "data", profiles);
        }
    }
}

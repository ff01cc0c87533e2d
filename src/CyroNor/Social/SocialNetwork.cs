using System.Collections;

namespace CyroNor.Social
{
    /// <summary>
    /// The social network the game runs inside. The program that hosts the game hands in the
    /// Provider; its answers reach the listeners of the events below as DataEventArgs.
    /// </summary>
    public abstract class SocialNetwork
    {
        public delegate void SocNetEventHandler(DataEventArgs e);

        public static SocialNetwork Provider;

        public static SocNetEventHandler FriendsEvent;
        public static SocNetEventHandler ApplicationFriendsEvent;
        public static SocNetEventHandler InvitableFriendsEvent;
        public static SocNetEventHandler ProfilesEvent;
        public static SocNetEventHandler WallPostEvent;
        public static SocNetEventHandler UsersInvitedEvent;
        public static SocNetEventHandler UsersRequestSentEvent;
        public static SocNetEventHandler ErrorEvent;

        public static SocialNetworkType NetworkType
        {
            get { return Provider == null ? SocialNetworkType.None : Provider.Type; }
        }

        public static void RequestProfiles(params string[] ids)
        {
            Provider.OnRequestProfiles(ids);
        }

        public abstract SocialNetworkType Type { get; }

        public abstract SocialUserProfile CurrentUser { get; }

        public abstract void RequestAppFriends();

        /// <summary>All the current user's friends, playing or not; the answer comes as FriendsEvent.</summary>
        public abstract void RequestFriends();

        /// <summary>Posts an image to the current user's wall; the answer comes as WallPostEvent.</summary>
        public abstract void WallPost(string message, UnityEngine.Texture2D image);

        /// <summary>Invites friends to the game; the answer comes as UsersInvitedEvent with their ids.</summary>
        public abstract void InviteUsers(params string[] ids);

        /// <summary>Shows the network's own sign-in screen.</summary>
        public abstract void ShowLoginScreen();

        protected abstract void OnRequestProfiles(string[] ids);

        /// <summary>Raises a handler with the profiles, or another result, under "data".</summary>
        protected static void Dispatch(SocNetEventHandler handler, string name, object value)
        {
            if (handler == null)
                return;
            ExpandoObject data = new ExpandoObject();
            data[name] = value;
            handler(new DataEventArgs(data));
        }
    }
}

namespace CyroNor.Social
{
    /// <summary>A provider that can list the friends who may be invited to the game.</summary>
    public interface ISocNetInvitableFriendsRequester
    {
        void RequestInvitableFriends();
    }
}

using System;

namespace LA.Friends
{
    /// <summary>The friends list: one FriendListPoolItem slot per friend.</summary>
    public class UIFriendsList : GameEvent
    {
        public override void OnGameEvent(ClientEvent eName, params object[] args)
        {
            if (eName == ClientEvent.ResponseGetAppFriends)
                throw new NotImplementedException();
        }
    }
}

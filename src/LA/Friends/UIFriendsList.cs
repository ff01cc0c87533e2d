/*
 * Start hides the three templates, gives FriendListPoolItem its button prototypes and asks the
 * social provider for friends. Each ResponseGetInvitableFriends or CheckOnlineAllPortionsReceived
 * event then makes Fill clear rootList and rebuild one slot per friend from User.GetFriends.
 */
using CyroNor;
using CyroNor.Social;
using UnityEngine;

namespace LA.Friends
{
    /// <summary>
    /// The friends list: one FriendListPoolItem slot per friend, a friend button for one who plays
    /// and an invite button for one who doesn't.
    /// </summary>
    public class UIFriendsList : GameEvent
    {
        public FriendListPoolItem slotTemplate;
        public UIButtonFriend buttonFriendPrototype;
        public UIButtonFriendAdd buttonInvitePrototype;
        public Transform rootList;

        void Start()
        {
            slotTemplate.gameObject.SetActive(false);
            buttonFriendPrototype.gameObject.SetActive(false);
            buttonInvitePrototype.gameObject.SetActive(false);
            // These are static on FriendListPoolItem, so every slot shares the prototypes of the
            // list that started last.
            FriendListPoolItem.ButtonFriendPrototype = buttonFriendPrototype;
            FriendListPoolItem.ButtonInvitePrototype = buttonInvitePrototype;
            SocialNetwork.Provider.RequestFriends();
        }

        public override void OnGameEvent(ClientEvent eName, params object[] args)
        {
            if (eName == ClientEvent.ResponseGetInvitableFriends || eName == ClientEvent.CheckOnlineAllPortionsReceived)
                Fill();
        }

        private void Fill()
        {
            Lib.RemoveObjects(rootList);
            foreach (DC_User user in User.GetFriends())
            {
                FriendListPoolItem slot = Lib.AddObject<FriendListPoolItem>(slotTemplate, rootList, true);
                if (user.friendApp)
                {
                    UIButtonFriend button = slot.ActivateButtonFriend(true);
                    button.Init(user);
                    slot.name = button.name;
                }
                else
                {
                    UIButtonFriendAdd invite = slot.ActivateButtonInvite(true);
                    invite.user = user;
                    invite.Init();
                    // Invite slots are named "~" plus the user id, while friend slots take their
                    // button's name.
                    slot.name = "~" + user.id;
                }
            }
            // repositionNow asks the grid to lay out the new slots, which AddObject parents
            // without setting a position.
            rootList.GetComponent<UIGrid>().repositionNow = true;
        }
    }
}

/*
 * Tracks user data from server replies. The login reply becomes Info, later user.info replies
 * about the player are merged into a copy of it, and replies about other users are cached by
 * network type and id. Update only sends the request; the answer arrives through OnResponse.
 */
using System;
using System.Collections.Generic;
using CyroNor.Net;

namespace CyroNor.TunerLife.Net
{
    /// <summary>The player's own info from the login reply and user.info, and other users' info.</summary>
    public class Pers : ServerModule
    {
        /// <summary>
        /// Keyed by network type joined to network id with no separator, so type "A" and id "42"
        /// give "A42".
        /// </summary>
        private Dictionary<string, ExpandoObject> mOtherUsers = new Dictionary<string, ExpandoObject>();

        public Pers(Server server)
            : base(server)
        {
        }

        public ExpandoObject Info { get; private set; }

        public bool JustRegistered
        {
            get { return Info != null && Info.HasMember("justRegistered") && Convert.ToBoolean(Info["justRegistered"]); }
        }

        public void Update()
        {
            mServer.Request("user.info");
        }

        public ExpandoObject GetUserInfoByNetworkID(string networkid, string networktype)
        {
            ExpandoObject info;
            return mOtherUsers.TryGetValue(networktype + networkid, out info) ? info : null;
        }

        protected override void OnResponse(ExpandoObject data)
        {
            string type = (string)data["type"];
            if ((string)data["errorCode"] != "ok")
                return;
            if (type == "user.login")
            {
                Info = data;
            }
            else if (type == "user.info")
            {
                // A reply counts as the player's own when it has no name, when no login has been
                // stored yet, or when its name equals Info's networkid.
                if (data["name"] == null || Info == null || Convert.ToString(data["name"]) == Convert.ToString(Info["networkid"]))
                {
                    // Merging into a clone and then assigning means Info is replaced only once the
                    // merge is complete. Reply members overwrite, and other members stay.
                    ExpandoObject merged = Info == null ? new ExpandoObject() : Info.Clone();
                    foreach (KeyValuePair<string, object> member in data)
                        merged[member.Key] = member.Value;
                    Info = merged;
                }
                else
                {
                    mOtherUsers[Convert.ToString(data["networktype"]) + Convert.ToString(data["name"])] = data;
                }
            }
        }
    }
}

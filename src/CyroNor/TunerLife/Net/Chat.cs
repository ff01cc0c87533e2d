/*
 * Client-side chat module that turns chat responses into server events and sends say, mute, join
 * and network-info requests. Channel state is split across two responses that can arrive in either
 * order: user.list carries the current channel id and the message backlog, while chat.getChannels
 * carries the channel list. Channel-change and backlog notifications need both halves, so each is
 * replayed when the missing half arrives. The UI addresses channels by list index and the wire by
 * id, and FindCurrentChannelIndex maps between them.
 */
using CyroNor;
using CyroNor.Net;
using CyroNor.TunerLife.Net;
using System;
using System.Collections;
using System.Text.RegularExpressions;
using UnityEngine;

namespace CyroNor.TunerLife.Net
{
    public class Chat : ServerModule
    {
        /// <summary>
        /// Lazily removes everything from &lt; or &amp;lt; to the nearest &gt; or &amp;gt;, across
        /// newlines, so "hi &lt;b&gt;x&lt;/b&gt;" becomes "hi x".
        /// </summary>
        private static Regex mStripHtmlRegex = new Regex(@"(<|&lt;)(.|\n)*?(>|&gt;)", RegexOptions.Compiled);
        
        public Chat(Server server)
            : base(server)
        {
        }

        /// <summary>
        /// Channel entries cloned from the server and sorted by ascending id. Null until the first
        /// chat.getChannels response carries a list.
        /// </summary>
        protected ArrayList mChannelList;
        /// <summary>
        /// Backlog from the last user.list response, held until the channel list exists.
        /// </summary>
        protected ArrayList mInitialMessages;

        /// <summary>
        /// Server id of the current channel; -1 until a user.list response names one.
        /// </summary>
        protected int mChannelID = -1;
        protected bool mChannelAllowed = true;

        protected override void OnResponse(ExpandoObject data)
        {
            string type = (string)data["type"];
            string errorCode = (string)data["errorCode"];
            // chat.say and chat.join responses only report failures. The channel itself changes
            // when user.list brings a new channelID.
            if (type == "chat.add")
            {
                OnResponseChatAdd(data);
            }
            else if (type == "chat.say")
            {
                if (errorCode == "muted")
                {
                    mServer.DispatchEvent(mServer.ChatMuted);
                }
            }
            else if (type == "chat.mute")
            {
                OnResponseChatMute(data);
            }
            else if (type == "user.list")
            {
                OnResponseUserList(data);
            }
            else if (type == "chat.getChannels")
            {
                OnChannelList(data);
            }
            else if (type == "chat.join")
            {
                if (errorCode != "ok")
                {
                    mServer.DispatchEvent(mServer.ChatChannelChangeError);
                }
            }
            else if (type == "chat.getNetworkInfo")
            {
                OnNetworkInfo(data);
            }
        }

        private void OnResponseChatAdd(ExpandoObject data)
        {
            mServer.DispatchEvent(mServer.ChatMessageReceived, data);
        }
        
        private void OnResponseChatMute(ExpandoObject data)
        {
            // A response naming a user reports a mute. The cached info for that user, if found, is
            // flagged, and the event carries networkid, networktype and reason. Without nid, only
            // a muteTimeout error code is reported.
            if (data.HasMember("nid"))
            {
                ExpandoObject info = mServer.Pers.GetUserInfoByNetworkID((string)data["nid"],
                                                                         (string)data["nt"]);
                if (info != null)
                {
                    info["muted"] = true;
                    info["muteReason"] = data["msg"];
                }

                ExpandoObject o = new ExpandoObject();
                o["networkid"] = data["nid"];
                o["networktype"] = data["nt"];
                o["reason"] = data["msg"];
                mServer.DispatchEvent(mServer.ChatUserMuted, o);
            }
            else if ((string)data["errorCode"] == "muteTimeout")
            {
                mServer.DispatchEvent(mServer.ChatMuteError);
            }
            
        }
        
        private void OnResponseUserList(ExpandoObject data)
        {
            // Only a changed channel id triggers a notification. Without a channel list,
            // NotifyChannelChanged finds no index and sends nothing; OnChannelList replays it
            // later.
            if (data.HasMember("channelID") && mChannelID != (int)data["channelID"])
            {
                mChannelID = (int)data["channelID"];
                NotifyChannelChanged();
            }

            if (data.HasMember("msgs"))
            {
                // A value that is not an ArrayList leaves mInitialMessages null, so nothing is
                // dispatched.
                mInitialMessages = data["msgs"] as ArrayList;
                DispatchInitialMessages();
            }
        }
        
        private void OnChannelList(ExpandoObject data)
        {
            // Records whether this is the first list, so notifications skipped earlier can be
            // replayed below.
            bool first = (mChannelList == null);

            ArrayList channellist = data["list"] as ArrayList;
            if (channellist != null)
            {
                mChannelList = new ArrayList();
                ExpandoObject found = null;
                // Selection sort by id: each pass picks the smallest remaining id, adds a clone,
                // then overwrites the original's id with int.MaxValue so it is not picked again.
                // Ids 3, 1, 2 yield clones 1, 2, 3. Each clone is taken before the overwrite, so
                // it keeps the real id, while the incoming list is left altered.
                foreach (ExpandoObject channelinfo in channellist)
                {
                    foreach (ExpandoObject chinfo in channellist)
                    {
                        if (found == null || (int)found["id"] > (int)chinfo["id"])
                            found = chinfo;
                    }
                    mChannelList.Add(found.Clone());
                    found["id"] = int.MaxValue;
                }
            }

            // Dispatched even when the response had no list; the event then carries the previous
            // list or null.
            ExpandoObject o = new ExpandoObject();
            o["data"] = mChannelList;
            mServer.DispatchEvent(mServer.ChatChannelList, o);
            
            // A user.list that arrived before the first list could neither map its channel id nor
            // dispatch its backlog, so both are replayed now.
            if (first && mChannelID >= 0)
            {
                NotifyChannelChanged();
                DispatchInitialMessages();
            }
        }
        
        private void OnNetworkInfo(ExpandoObject data)
        {
            if ((string)data["errorCode"] == "ok" && data.HasMember("networkInfo")
            )
            {
                mServer.DispatchEvent(mServer.UserNetworkInfoReceived, (ExpandoObject)data["networkInfo"]);
            }
        }
        
        private bool IsModerator
        {
            get
            {
                // A missing isModerator entry counts as not a moderator.
                return (mServer.Pers.Info.HasMember("isModerator") && Convert.ToBoolean(mServer.Pers.Info["isModerator"]));
            }
        }
        
        // Public
        public void SendPublicMessage(string txt)
        {
            ExpandoObject d = new ExpandoObject();
            // Moderators may send markup; everyone else has tags stripped first.
            d["text"] = IsModerator ? txt : StripHTML(txt);
            mServer.Request("chat.say", d);
        }
        
        public void SendPrivateMessage(string txt, string user)
        {
            ExpandoObject d = new ExpandoObject();
            d["text"] = IsModerator ? txt : StripHTML(txt);
            d["to"] = user;
            mServer.Request("chat.say", d);
        }

        /// <summary>
        /// The request sends the user as name and the reason as msg, while chat.mute responses are
        /// read through nid, nt and msg.
        /// </summary>
        public void mute(string networkid, string networktype, string reason)
        {
            ExpandoObject d = new ExpandoObject();
            d["name"] = networkid;
            d["networktype"] = networktype;
            d["msg"] = reason;
            mServer.Request("chat.mute", d);
        }
        
        public void RequestNetworkInfo(string networkid, string networktype)
        {
            ExpandoObject d = new ExpandoObject();
            d["id"] = networkid;
            d["networktype"] = networktype;
            mServer.Request("chat.getNetworkInfo", d);
        }
        
        /// <summary>
        /// Needs both the backlog and the channel list. OnChannelList calls it again when the list
        /// arrives later.
        /// </summary>
        public void DispatchInitialMessages()
        {
            if (mInitialMessages != null && mChannelList != null)
            {
                ExpandoObject o = new ExpandoObject();
                o["data"] = mInitialMessages;
                mServer.DispatchEvent(mServer.ChatInitialMessagesReceived, o);
            }
        }

        private string StripHTML(string text)
        {
            return mStripHtmlRegex.Replace(text, string.Empty);
        }

        public void RequestChannelList()
        {
            mServer.Request("chat.getChannels");
        }

        /// <summary>
        /// The getter returns the list index of the current channel, or 0 when the channel is not
        /// found or no list exists.
        /// </summary>
        public int Channel
        {
            get
            {
                int ch = FindCurrentChannelIndex();
                return ch >= 0 ? ch : 0;
            }
            set
            {
                // Sends the id of the entry at the given index. An out-of-range index or missing
                // list is caught and logged. The local channel changes only once a user.list
                // response reports the new id.
                try
                {
                    ExpandoObject data = new ExpandoObject();
                    data["id"] = ((ExpandoObject)mChannelList[value])["id"];
                    mServer.Request("chat.join", data);
                }
                catch (Exception ex)
                {
                    Debug.Log("Chat channel change error: " + ex.Message);
                }
            }
        }

        public int ChannelID
        {
            get
            {
                return mChannelID;
            }
        }

        public bool ChannelAllowed
        {
            get
            {
                return mChannelAllowed;
            }
        }

        /// <summary>
        /// Refreshes mChannelAllowed from the entry's isAllowed flag, defaulting to true, and
        /// dispatches the list index. Nothing happens when the current id is not in the list.
        /// </summary>
        protected void NotifyChannelChanged()
        {
            int ch = FindCurrentChannelIndex();
            if (ch >= 0)
            {
                ExpandoObject channelInfo = (ExpandoObject)mChannelList[ch];
                if (channelInfo.HasMember("isAllowed"))
                {
                    mChannelAllowed = Convert.ToBoolean(channelInfo["isAllowed"]);
                }
                else
                {
                    mChannelAllowed = true;
                }

                ExpandoObject o = new ExpandoObject();
                o["data"] = ch;
                mServer.DispatchEvent(mServer.ChatChannelChanged, o);                
            }
        }

        protected int FindCurrentChannelIndex()
        {
            int ch = -1;
            if (mChannelList != null)
            {
                // Linear search; the first entry whose id matches wins.
                for (int i = 0; i < mChannelList.Count; i++)
                {
                    if (Convert.ToInt32(((ExpandoObject)mChannelList[i])["id"]) == mChannelID)
                    {
                        ch = i;
                        break;
                    }
                }
            }

            return ch;
        }
    }
}

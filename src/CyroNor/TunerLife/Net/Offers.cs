/*
 * Drives a two-step prize claim against the server: get a token with appPrizes.start, then send
 * appPrizes.finish with a signature derived from that token. Two flags keep the steps in order.
 * One blocks duplicate token requests; the other remembers that a finish was asked for before a
 * token existed, so it runs as soon as the token arrives. Availability is read from the user info
 * held by the server object.
 */
using System;
using CyroNor;
using CyroNor.Net;
using CyroNor.Utils;

namespace CyroNor.TunerLife.Net
{
    public class Offers : ServerModule
    {
        public Offers(Server server)
            : base(server)
        {
        }
        
        /// <summary>
        /// True only when appPrizesCount is a positive boxed int. A missing entry or any other
        /// failure while reading counts as zero.
        /// </summary>
        public bool Available
        {
            get
            {
                int offersCount = 0;
                try
                {
                    offersCount = (int)mServer.Pers.Info["appPrizesCount"];
                }
                catch
                {
                    offersCount = 0;
                }
                return offersCount > 0;
            }
        }
        
        private bool mAppPrizesWaitingToken;
        private bool mAppPrizesCompleteWaitingToken;
        private readonly string mAppPrizesSecret = "APP_PRIZES_SECRET_PLACEHOLDER";
        private string mAppPrizesToken = string.Empty;
        
        /// <summary>
        /// Calls made while a request is in flight do nothing. A cached token is fed straight into
        /// OnAppPrizesStart as a synthetic ok response, which clears the in-flight flag
        /// synchronously.
        /// </summary>
        public void RequestAppPrizesToken()
        {
            if (mAppPrizesWaitingToken)
                return;
            
            mAppPrizesWaitingToken = true;
            
            if (!string.IsNullOrEmpty(mAppPrizesToken))
            {
                ExpandoObject res = new ExpandoObject();
                res["errorCode"] = "ok";
                res["token"] = mAppPrizesToken;
                OnAppPrizesStart(res);
            }
            else
            {
                mServer.Request("appPrizes.start");
            }
        }
        
        public void FinishAppPrizes()
        {
            if (mAppPrizesToken != string.Empty)
            {
                // The signature hashes the token, the mAppPrizesSecret field and the user id,
                // joined in that order, with Server.CalculateMD5Hash. The token is then cleared,
                // so each finish consumes it and the next one needs a fresh token.
                string str = mAppPrizesToken + mAppPrizesSecret + Convert.ToString(mServer.Pers.Info["id"]);
                ExpandoObject data = new ExpandoObject();
                data["sig"] = Server.CalculateMD5Hash(str);
                mServer.Request("appPrizes.finish", data);
                mAppPrizesToken = string.Empty;
                mAppPrizesCompleteWaitingToken = false;
            }
            else
            {
                // Without a token the finish is deferred; the flag makes OnAppPrizesStart call
                // back here once a token arrives.
                mAppPrizesCompleteWaitingToken = true;
                RequestAppPrizesToken();
            }
        }
        
        protected override void OnResponse(ExpandoObject data)
        {
            switch (((string)data["type"]))
            {
                case "appPrizes.start":
                    OnAppPrizesStart(data);
                    break;
                case "appPrizes.finish":
                    OnAppPrizesFinish(data);
                    break;
            }
        }
        
        private void OnAppPrizesStart(ExpandoObject data)
        {
            // Cleared first, so even a failed start allows another request. On failure the
            // deferred-finish flag stays set, so a later successful token still completes the
            // claim.
            mAppPrizesWaitingToken = false;
            if ((string)data["errorCode"] == "ok")
            {
                mAppPrizesToken = Convert.ToString(data["token"]);
                if (mAppPrizesCompleteWaitingToken)
                {
                    FinishAppPrizes();
                }
            }
            else
            {
                mServer.DispatchEvent(mServer.AppPrizesFailed, data);
            }
        }
        
        private void OnAppPrizesFinish(ExpandoObject data)
        {
            if ((string)data["errorCode"] == "ok")
            {
                // User info is refreshed, then completion is announced.
                mServer.Pers.Update();
                mServer.DispatchEvent(mServer.AppPrizesComplete);
            }
            else
            {
                mServer.DispatchEvent(mServer.AppPrizesFailed, data);
            }
        }
    }
}

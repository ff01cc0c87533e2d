/*
 * Keeps one race's shared state in static fields, so any code can read or write it without an
 * instance: limits, timing, player distance, phase flags, opponent motion, names, pages and social
 * profiles. Reset clears timing, distance, phase flags and opponent motion between races, but
 * leaves mDistanceLimit, mOpponentIsBot, names, pages, network ID and profiles as they were.
 */
using UnityEngine;
using CyroNor.Social;

namespace CyroNor.TunerLife
{
    public class RaceState
    {
		public static float mDistanceLimit = 0;
		public static float mStartTime = 0;
        public static float mDistance = 0;
        public static bool mRaceInitialized = false;
        public static bool mRaceReady = false;
        public static bool mRaceStarted = false;
        public static bool mRaceFinished = false;
        public static bool mRaceEnded = false;
        public static bool mRaceFullyEnded = false;

        /// <summary>
        /// Elapsed seconds since mStartTime by Unity's clock; for example, a start of 12.5 read at
        /// 20 gives 7.5. After Reset sets mStartTime to 0, it returns time since startup.
        /// </summary>
        public static float RaceTime { get { return Time.time - mStartTime; } }

        public static bool mOpponentIsBot = false;
        public static float mOpponentDistance = 0;
        public static float mOpponentVisualDistance = 0;
        public static float mOpponentSpeed = 0;
        public static float mOpponentAcceleration = 0;
        public static float mOpponentAccelAccel = 0;

        public static string mPlayerName;
        public static string mOpponentName;

        public static string mOpponentPage;
        public static string mPlayerPage;

        public static string mOpponentNetworkID;

        public static SocialUserProfile mPlayerNetworkData;
        public static SocialUserProfile mOpponentNetworkData;

        public static void Reset()
        {
            mStartTime = 0;
            mDistance = 0;
            mRaceInitialized = false;
            mRaceReady = false;
            mRaceStarted = false;
            mRaceFinished = false;
            mRaceEnded = false;
            mRaceFullyEnded = false;
            mOpponentDistance = 0;
            mOpponentVisualDistance = 0;
            mOpponentSpeed = 0;
            mOpponentAcceleration = 0;
            mOpponentAccelAccel = 0;
        }
    }
}

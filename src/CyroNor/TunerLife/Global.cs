/*
 * Holds game-wide static state shared across screens (race settings, current and viewed user ids,
 * the server connection) together with small helpers for levels, money formatting, time text and
 * name transliteration. Level lookup relies on CalculateUserLevelLimit rising with level, which
 * its positive power term provides.
 */
using System;
using System.Globalization;
using System.Xml;

namespace CyroNor.TunerLife
{
    public class Global
    {
        public static int mOtherGarageCarIndex;
        public static bool mAcceptChallenge;
        public const string EUR_COLOR_TEXT = "[00ddff]";
        /// <summary>
        /// Used by TextUtil to show speeds in miles for the en locale.
        /// </summary>
        public const float KM_PER_MILE = 1.609344f;
        public static bool race_distance_long;
        public static int race_bet;
        public static bool race_bet_eur;
        public static CyroNor.Social.UnitySocialAPIProvider mGameCenterSocialProvider;
        public static bool ignore_daily_bonus;
        public static string WALL_POST_IMAGES_PATH;
        public static XmlNode postImagesConfig;
        public static int RepetiteveRaceWinsCount;

        public static string mGarageUserNetworkId = string.Empty;
        public static string mCurrentUserId = string.Empty;
        public static string challenge_user_network_id = string.Empty;
        public static string challenge_user_network_type = string.Empty;
        public static string imageProxyURL = string.Empty;
        public static bool boast_checker_state = true;
        public static string mGameHost = string.Empty;
        /// <summary>
        /// Appended to vinyl image URLs by AppConfig.GetVinylImagePath.
        /// </summary>
        public static string AntiCacheURLSuffix = string.Empty;

        protected static NumberFormatInfo mMoneyFormatter;

        public static CyroNor.TunerLife.Net.Server Server
        {
            get;
            internal set;
        }

        /// <summary>
        /// Scans levels 1 to 199 for the first whose threshold is at least rating, and returns the
        /// level before it, never below 1. A rating equal to the threshold of level 5 gives 4, and
        /// any rating up to the first threshold gives 1. Ratings above every threshold give 199.
        /// </summary>
        public static int CalculateUserLevel(double rating)
        {
            for (int level = 1; level < 200; level++)
            {
                double limit = CalculateUserLevelLimit(level);
                if (limit < rating)
                    continue;

                return Math.Max(1, level - 1);
            }

            return rating > 0 ? 199 : 0;
        }

        public static int CalculateUserLevelLimit(int level)
        {
            if (level <= 0)
                return 0;

            // Level 1 is clamped to 2, so levels 1 and 2 share the same threshold.
            if (level < 2)
                level = 2;

            return (int)Math.Round(0.7512296897 - 0.0461680489014829 * level + 16.5796791334275 * Math.Pow(level * 0.3682732157 + 3.6366230544, 3.6650945438));
        }

        public static NumberFormatInfo MoneyFormatter
        {
            get
            {
                // Built lazily from en-US with zero decimals, so formatting 1234567 with "N"
                // yields "1,234,567".
                if (mMoneyFormatter == null)
                {
                    mMoneyFormatter = new CultureInfo("en-US", false).NumberFormat;
                    mMoneyFormatter.NumberDecimalDigits = 0;
                }
                return mMoneyFormatter;
            }
        }

        public static bool InOtherGarage
        {
            get
            {
                try
                {
                    // Viewing another garage means a garage network id is set and differs from the
                    // signed-in user's. Any exception while reading the server's user info yields
                    // false.
                    return mGarageUserNetworkId != string.Empty && mGarageUserNetworkId != (Server.Pers.Info["networkid"] as string);
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

        public static string TimeToString(int seconds)
        {
            // 3725 seconds gives 1 hour, 2 minutes and 5 seconds, formatted "01:02:05". Hours are
            // not wrapped, so they can exceed two digits.
            int hours = seconds / 3600;
            int minutes = (seconds - hours * 3600) / 60;
            int secs = seconds % 60;
            return hours.ToString("d2") + ":" + minutes.ToString("d2") + ":" + secs.ToString("d2");
        }

        public static string PrepareName(string name)
        {
            // Names are transliterated to Latin for every locale except ru.
            return AppConfig.locale != "ru" ? Translit.Transliterate(name) : name;
        }
    }
}

/*
 * Holds process-wide static configuration (server addresses, host, port and locale) and builds
 * resource and upload URLs from it. Each of the three address setters normalises its input through
 * CheckURL, and every path helper reads those normalised values, so addresses must be assigned
 * before any path is built. The locale field picks the language folder for assets and tutorial
 * sounds, and Global and TextUtil also read it. Path helpers return an empty string when their ids
 * or view names fail validation.
 */
using System;

namespace CyroNor.TunerLife
{
    public class AppConfig
    {
        private static string mClientServerAddress = string.Empty;
        public static string ClientServerAddress
        {
            get
            {
                return mClientServerAddress;
            }
            set
            {
                // Every stored address passes through CheckURL, so readers can rely on a trailing
                // slash and an http-style prefix.
                mClientServerAddress = CheckURL(value);
            }
        }
        
        private static string mResourceServerAddress = string.Empty;
        public static string ResourceServerAddress
        {
            get
            {
                return mResourceServerAddress;
            }
            set
            {
                mResourceServerAddress = CheckURL(value);
            }
        }
        
        private static string mUploadServerAddress = string.Empty;
        public static string UploadServerAddress
        {
            get
            {
                return mUploadServerAddress;
            }
            set
            {
                mUploadServerAddress = CheckURL(value);
            }
        }
        
        public static string serverHost = string.Empty;
        public static int serverPort = 0;
        public static string locale;

        private static string CheckURL(string str)
        {
            if (!str.EndsWith("/"))
                str = str + "/";

            if (!str.ToLower().StartsWith("http"))
                str = "https://" + str;

            return str;
        }

        public static string AssetsPath
        {
            get
            {
                // An address ending in /en is used as it is. Otherwise a locale folder is inserted
                // for every locale except ru: locale de gives address + "de/assets/", and ru gives
                // address + "assets/".
                if (ResourceServerAddress.EndsWith("/en") || ResourceServerAddress.EndsWith("/en/"))
                    return ResourceServerAddress + "/assets/";
                else
                    return ResourceServerAddress + (locale != "ru" ? locale + "/" : String.Empty) + "assets/";
            }
        }
        
        public static string TutorialSoundsPath
        {
            get
            {
                // Replace strips every "/en" in the address, not only the trailing one, before the
                // locale folder is added. For an address ending "/en/" and locale en, this yields
                // the base plus "en/assets/voice_tutorial/".
                if (ResourceServerAddress.EndsWith("/en") || ResourceServerAddress.EndsWith("/en/"))
                    return ResourceServerAddress.Replace("/en", String.Empty) + (locale != "ru" ? locale + "/" : String.Empty) + "assets/voice_tutorial/";
                else
                    return AssetsPath + "voice_tutorial/";
            }
        }

        public static string ClientPath
        {
            get
            {
                return ClientServerAddress;
            }
        }

        /// <summary>
        /// Returns an empty string unless car_id is positive and view is non-empty. Race views map
        /// to a .swf file and other views to .png. Views not containing "shop" also get an optional
        /// _s marker and the colour id when it is zero or more: car 12, view side, colour 3, small
        /// gives ".../client/cars/12/side_s3.png".
        /// </summary>
        public static string GetCarSpritePath(int car_id, string view, int color_id = 0, bool small = false)
        {
            if (car_id > 0 && !string.IsNullOrEmpty(view))
            {
                string res = ResourceServerAddress + "/client/cars/" + car_id + "/" + view;
                
                if (view == "race")
                    res = res + ".swf";
                else
                {
                    if (view.IndexOf("shop") < 0)
                        res = res + (small? "_s" : String.Empty) + (color_id >= 0 ? color_id.ToString() : String.Empty);
                
                    res = res + ".png";
                }
                
                return res;
            }

            return string.Empty;
        }
        
        public static string GetVinylImagePath(string user_id, int vinyl_group_id, int image_index)
        {
            if (!string.IsNullOrEmpty(user_id))
            {
                // Convert.ToUInt32 throws on text that is not a non-negative integer in range, so
                // user_id must be numeric.
                uint user_id_i = Convert.ToUInt32(user_id);
                if (user_id_i > 0)
                {
                    // Groups uploads into folders of 10000 ids. User 123456 lands in folder 12,
                    // giving "upload/custom/12/123456_<group>_<index>.png" plus the anti-cache
                    // suffix.
                    uint d = Convert.ToUInt32(Math.Floor(user_id_i / 10000.0));
		            return UploadServerAddress + "upload/custom/" + d + "/" + user_id + "_" + vinyl_group_id + "_" + image_index + ".png" + Global.AntiCacheURLSuffix;
                }
            }

            return string.Empty;
        }
        
        public static string GetWheelsSpritePath(int car_id, string view, int wheel_index, bool small = false)
        {
            // View is read through Length, so a null view throws instead of returning empty. Car
            // 5, view side, wheel 2, small gives "side_w_s2.png".
            if (car_id > 0 && view.Length > 0)
            {
                return ResourceServerAddress + "/client/cars/" + car_id + "/" + view + "_w" + (small ? "_s" : string.Empty) + wheel_index + ".png";
            }
            return string.Empty;
        }

        public static string GetDrawingImageUploadPath(int sender_id, int user_id, int image_index, string token, bool add_reputation=false)
        {
			// Builds the upload query only for positive sender and user ids and a non-negative
			// image index. The token, server host and port become query values, and r=1 is added
			// when add_reputation is set.
			if (sender_id > 0 && user_id > 0 && image_index >= 0)
            {
				string url = UploadServerAddress + "upload/index.n?id=" + sender_id +
					"&id2=" + user_id +
					"&n=" + image_index +
					"&key=" + token +
					"&h=" + serverHost +
					"&p=" + serverPort;
					
                if (add_reputation)
                    url += "&r=1";
					
				return url;
            }
            return string.Empty;
        }

        public static string GetDeleteImagePath(int sender_id, int user_id, int image_index, string token)
        {
			// Same query as the upload path plus a=delete, with the same guards and no reputation
			// flag.
			if (sender_id > 0 && user_id > 0 && image_index >= 0)
            {
				string url = UploadServerAddress + "upload/index.n?id=" + sender_id +
					"&id2=" + user_id +
					"&n=" + image_index +
					"&key=" + token +
					"&h=" + serverHost +
					"&p=" + serverPort +
					"&a=delete";
					
				return url;
            }
            return string.Empty;
        }
    }
}

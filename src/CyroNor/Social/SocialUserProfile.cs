/*
 * Holds one social network user's profile data as plain public fields.
 */
namespace CyroNor.Social
{
    public class SocialUserProfile
    {
        public string id;
        public string name;
        public string first_name;
        public string last_name;
        public string photo;
        public int gender;
    }
}

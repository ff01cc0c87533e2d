/*
 * Names which social network hosts the game, None meaning no provider.
 */
namespace CyroNor.Social
{
    public enum SocialNetworkType
    {
        None,
        VkWeb,
        OkWeb,
    }
}

namespace CyroNor.Social
{
    /// <summary>The provider over the engine's own social API, kept by Global for that platform.</summary>
    public abstract class UnitySocialAPIProvider : SocialNetwork
    {
    }
}

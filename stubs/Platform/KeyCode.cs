// Stand-in for the engine's KeyCode: the keys the game reads.
namespace UnityEngine
{
    public enum KeyCode
    {
        None,
        N,
        UpArrow,
        DownArrow,
        RightArrow,
        LeftArrow
    }
}

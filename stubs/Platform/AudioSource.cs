// Stand-in for the engine's AudioSource: counts the sounds played.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        public float pitch = 1;
        public float volume = 1;
        public int playCount;

        public void Play()
        {
            playCount++;
        }
    }
}

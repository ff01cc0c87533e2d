using UnityEngine;

namespace CyroNor.TunerLife
{
    /// <summary>The engine's sound: pitch from RPM, turbo, shift and throttle.</summary>
    public class CarEngineSoundController : MonoBehaviour
    {
        public float RPM;
        public bool Turbo;
        public bool shiftTriggered;
        public bool turboTriggered;
        public float throttle;
    }
}

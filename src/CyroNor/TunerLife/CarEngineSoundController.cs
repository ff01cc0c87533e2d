using UnityEngine;

namespace CyroNor.TunerLife
{
    /// <summary>The engine's sound: pitch from RPM, the turbo's blow-off and the shift on a gear change, louder on throttle.</summary>
    public class CarEngineSoundController : MonoBehaviour
    {
        public AudioSource engine;
        public AudioSource turbo;
        public AudioSource shift;
        public float maxRPM = 8000;

        public float RPM;
        public bool Turbo;
        public bool shiftTriggered;
        public bool turboTriggered;
        public float throttle;

        void Update()
        {
            engine.pitch = 0.5f + RPM / maxRPM;
            engine.volume = 0.5f + 0.5f * throttle;
            if (shiftTriggered && MainApp.sound)
                shift.Play();
            if (turboTriggered && Turbo && MainApp.sound)
                turbo.Play();
            shiftTriggered = turboTriggered = false;
        }
    }
}

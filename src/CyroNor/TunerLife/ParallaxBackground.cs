/*
 * Scrolls each layer left by the driven distance times that layer's own speed, wrapping every
 * layerWidth pixels. ActiveInstance points at the enabled one.
 */
using UnityEngine;

namespace CyroNor.TunerLife
{
    /// <summary>The race's background layers, moved by the distance driven, the nearer the faster.</summary>
    public class ParallaxBackground : MonoBehaviour
    {
        public static ParallaxBackground ActiveInstance;

        public Transform[] layers;
        public float[] speeds;
        public float layerWidth = 1024;
        public float pixelsPerMeter = 50;

        void OnEnable()
        {
            ActiveInstance = this;
        }

        void OnDisable()
        {
            if (ActiveInstance == this)
                ActiveInstance = null;
        }

        public float ShiftDistance
        {
            set
            {
                // With 100 m, 50 px/m and speed 0.5, the 2500 px shift wraps to x = -452. speeds
                // needs an entry for each layer.
                for (int i = 0; i < layers.Length; i++)
                    layers[i].localPosition = new Vector3(-(value * pixelsPerMeter * speeds[i]) % layerWidth, layers[i].localPosition.y);
            }
        }
    }
}

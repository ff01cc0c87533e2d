using System;
using UnityEngine;

namespace CyroNor.TunerLife
{
    /// <summary>The race's background layers, moved by the distance driven.</summary>
    public class ParallaxBackground : MonoBehaviour
    {
        public static ParallaxBackground ActiveInstance;

        public float ShiftDistance
        {
            set { throw new NotImplementedException(); }
        }
    }
}

using System;
using UnityEngine;

namespace CyroNor.TunerLife
{
    /// <summary>The car's look in a race: model, colour, disks, vinyl, wheels, body and nitro flame.</summary>
    public class RaceCar : MonoBehaviour
    {
        public float mVinylX;
        public float mVinylY;
        public float mVinylScaleX;
        public float mVinylScaleY;

        public bool Initialized { get; private set; }

        public void Init(int modelID, int colorID, int diskID, string userID, int vinylID)
        {
            throw new NotImplementedException();
        }

        public void UpdateVinylPosition()
        {
            throw new NotImplementedException();
        }

        public void RotateWheels(float distance)
        {
            throw new NotImplementedException();
        }

        public void TiltBody(float speed, float acceleration, bool nitro, float deltaTime)
        {
            throw new NotImplementedException();
        }

        public void ShowNitroFlame()
        {
            throw new NotImplementedException();
        }

        public void HideNitroFlame()
        {
            throw new NotImplementedException();
        }
    }
}

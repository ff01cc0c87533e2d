using UnityEngine;

namespace CyroNor.TunerLife
{
    /// <summary>The car's look in a race: model, colour, disks, vinyl, wheels, body tilt and nitro flame.</summary>
    public class RaceCar : MonoBehaviour
    {
        public UITexture body;
        public UITexture vinyl;
        public UITexture[] wheels;
        public GameObject nitroFlame;

        public float mVinylX;
        public float mVinylY;
        public float mVinylScaleX = 1;
        public float mVinylScaleY = 1;

        public bool Initialized { get; private set; }

        public void Init(int modelID, int colorID, int diskID, string userID, int vinylID)
        {
            ImageLoader.Load(AppConfig.GetCarSpritePath(modelID, "side", colorID), body, true);
            foreach (UITexture wheel in wheels)
                ImageLoader.Load(AppConfig.GetWheelsSpritePath(modelID, "side", diskID), wheel, true);
            vinyl.gameObject.SetActive(vinylID > 0);
            if (vinylID > 0)
                ImageLoader.Load(AppConfig.GetVinylImagePath(userID, vinylID, 0), vinyl, true);
            UpdateVinylPosition();
            HideNitroFlame();
            Initialized = true;
        }

        public void UpdateVinylPosition()
        {
            vinyl.transform.localPosition = new Vector3(mVinylX, mVinylY);
            vinyl.transform.localScale = new Vector3(mVinylScaleX, mVinylScaleY, 1);
        }

        /// <summary>Turns the wheels by the distance driven, in metres.</summary>
        public void RotateWheels(float distance)
        {
            foreach (UITexture wheel in wheels)
                wheel.transform.eulerAngles = new Vector3(0, 0, -(distance / (2 * Mathf.PI * RaceCarParameters.WHEEL_RADIUS) * 360f) % 360f);
        }

        /// <summary>Leans the body back as the car accelerates, more with nitro, easing toward it; the nitro flame goes out with the nitro.</summary>
        public void TiltBody(float speed, float acceleration, bool nitro, float deltaTime)
        {
            if (!nitro)
                HideNitroFlame();
            float target = Mathf.Clamp(acceleration * (nitro ? 0.6f : 0.4f), -3f, 3f);
            float angle = body.transform.eulerAngles.z;
            body.transform.eulerAngles = new Vector3(0, 0, angle + (target - angle) * Mathf.Min(1f, 5f * deltaTime));
        }

        public void ShowNitroFlame()
        {
            nitroFlame.SetActive(true);
        }

        public void HideNitroFlame()
        {
            nitroFlame.SetActive(false);
        }
    }
}

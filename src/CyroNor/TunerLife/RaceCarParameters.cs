/*
 * Simulates a car's straight-line run from the race.start car data. Precalculate loads the gears,
 * RPM range, torque, mass and nitro, and Reset clears the run. Each Update step counts down nitro
 * time, computes the drive force from torque and gear, subtracts quadratic drag and integrates
 * speed. It also records when 100 km/h is first reached.
 */
using System;
using System.Collections;
using UnityEngine;

namespace CyroNor.TunerLife
{
    /// <summary>The car model of a race: gears, RPM, torque, mass and nitro, integrated step by step.</summary>
    public class RaceCarParameters
    {
        internal const float WHEEL_RADIUS = 0.32f;
        private const float FINAL_DRIVE = 3.7f;
        private const float DRAG = 0.4f;
        /// <summary>
        /// 100 km/h expressed in metres per second, about 27.78.
        /// </summary>
        private const float KMH_100 = 100f / 3.6f;

        public bool Throttle;
        public int NumGears;
        public float mSpeed;
        public float Acceleration;
        public float RPM;
        public float CalculatedRPM;
        public float MinRPM;
        public float MaxRPM;
        public bool RPMLimiter;
        public int[] ShiftRPMs;
        public bool Nitro;
        public bool NitroFull;
        public bool NitroUsed;

        private float[] mGearRatios = new float[0];
        private float mTorque;
        private float mMass = 1;
        private float mNitroTime;
        private float mNitroPower = 1;
        private float mNitroLeft;
        private int mGear;
        private double mReached100kmhTime;

        /// <summary>The gear, kept within 0 (neutral) and NumGears.</summary>
        public int Gear
        {
            get { return mGear; }
            // Clamped: with 5 gears, 7 becomes 5 and -1 becomes 0.
            set { mGear = Math.Max(0, Math.Min(NumGears, value)); }
        }

        public float Speed
        {
            get { return mSpeed; }
        }

        /// <summary>Seconds from the start to 100 km/h; 0 until reached.</summary>
        public double Reached100kmhTime
        {
            get { return mReached100kmhTime; }
        }

        /// <summary>Builds the model from the race.start car data.</summary>
        public void Precalculate(ExpandoObject car)
        {
            // shiftRPMs must have at least as many entries as gearRatios. Numbers may arrive as
            // int, long or double, and the Convert calls accept all three.
            ArrayList ratios = (ArrayList)car["gearRatios"];
            ArrayList shifts = (ArrayList)car["shiftRPMs"];
            NumGears = ratios.Count;
            mGearRatios = new float[NumGears];
            ShiftRPMs = new int[NumGears];
            for (int i = 0; i < NumGears; i++)
            {
                mGearRatios[i] = Convert.ToSingle(ratios[i]);
                ShiftRPMs[i] = Convert.ToInt32(shifts[i]);
            }
            MinRPM = Convert.ToSingle(car["minRPM"]);
            MaxRPM = Convert.ToSingle(car["maxRPM"]);
            mTorque = Convert.ToSingle(car["torque"]);
            mMass = Convert.ToSingle(car["mass"]);
            NitroFull = Convert.ToBoolean(car["nitro"]);
            mNitroTime = Convert.ToSingle(car["nitroTime"]);
            mNitroPower = Convert.ToSingle(car["nitroPower"]);
            RPM = CalculatedRPM = MinRPM;
        }

        /// <summary>
        /// NitroFull is not touched, so whether nitro is left carries over a reset.
        /// </summary>
        public void Reset()
        {
            mSpeed = 0;
            Acceleration = 0;
            mGear = 0;
            RPM = CalculatedRPM = MinRPM;
            RPMLimiter = false;
            Nitro = NitroUsed = false;
            mNitroLeft = 0;
            mReached100kmhTime = 0;
        }

        /// <summary>Nitro on for its time; it can be used once.</summary>
        public void BeginUseNitro()
        {
            Nitro = true;
            NitroFull = false;
            NitroUsed = true;
            mNitroLeft = mNitroTime;
        }

        /// <summary>
        /// One step: the engine's torque through the gear pushes the car against the air; in neutral
        /// the engine revs freely. CalculatedRPM follows the wheels in gear.
        /// </summary>
        public void Update(float deltaTime, float startTime, bool log)
        {
            if (Nitro && (mNitroLeft -= deltaTime) <= 0)
                Nitro = false;
            float force = 0;
            // Neutral builds on RPM, which this method does not write. From 1000 RPM over 0.1 s,
            // throttle gives 1300 and no throttle gives 800.
            if (mGear == 0)
                CalculatedRPM = RPM + (Throttle ? 3000f : -2000f) * deltaTime;
            else
            {
                float ratio = mGearRatios[mGear - 1] * FINAL_DRIVE;
                // Turns wheel speed into engine RPM: 20 m/s with ratio 3.0 × 3.7 gives 62.5 rad/s
                // × 11.1, about 6625 RPM.
                CalculatedRPM = mSpeed / WHEEL_RADIUS * ratio * 60f / (2f * Mathf.PI);
                float load = Mathf.Clamp01((Math.Max(CalculatedRPM, MinRPM) - MinRPM) / (MaxRPM - MinRPM));
                // The torque factor is 0.6 at both ends of the RPM range and 1.0 midway. No drive
                // force is made at or above MaxRPM.
                if (Throttle && CalculatedRPM < MaxRPM)
                    force = mTorque * (0.6f + 0.4f * Mathf.Sin(Mathf.PI * load)) * ratio / WHEEL_RADIUS * (Nitro ? mNitroPower : 1f);
            }
            // Drag grows with speed squared, 360 N at 30 m/s, so acceleration can go negative;
            // speed never drops below 0.
            Acceleration = (force - DRAG * mSpeed * mSpeed) / mMass;
            mSpeed = Math.Max(0, mSpeed + Acceleration * deltaTime);
            // Uses Time.time minus startTime, so startTime must itself be a Time.time value. The
            // time is recorded once, since afterwards it is no longer 0.
            if (mReached100kmhTime == 0 && mSpeed >= KMH_100)
                mReached100kmhTime = Time.time - startTime;
            RPMLimiter = false;
        }
    }
}

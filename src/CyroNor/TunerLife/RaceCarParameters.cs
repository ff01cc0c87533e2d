using System;

namespace CyroNor.TunerLife
{
    /// <summary>The car model of a race: gears, RPM, torque, mass and nitro.</summary>
    public class RaceCarParameters
    {
        public bool Throttle;
        public int Gear;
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

        public float Speed
        {
            get { return mSpeed; }
        }

        public double Reached100kmhTime
        {
            get { throw new NotImplementedException(); }
        }

        public void Precalculate(ExpandoObject car)
        {
            throw new NotImplementedException();
        }

        public void Reset()
        {
            throw new NotImplementedException();
        }

        public void Update(float deltaTime, float startTime, bool log)
        {
            throw new NotImplementedException();
        }

        public void BeginUseNitro()
        {
            throw new NotImplementedException();
        }
    }
}

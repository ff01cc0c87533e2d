/*
 * Simulates a bot opponent by replaying a recorded log, with state shared through static
 * RaceState. InitRace builds the car and its parameters from the server's opponent data. StartRace
 * resets them and takes the first record from mBotLog. FixedUpdate applies each queued record once
 * race time reaches it (throttle, gear, speed, distance, nitro) and then steps the physics. Update
 * turns speed into distance for wheel rotation, and CalculateWeightedDistance smooths the
 * on-screen opponent position toward the log and the result time.
 */
using UnityEngine;
using System.Collections;
using System;

namespace CyroNor.TunerLife
{
	[RequireComponent(typeof(RaceCar))]
	public class BotController : MonoBehaviour 
	{
		private RaceCar		mRaceCar		= null;
		/// <summary>
		/// Created on the first InitRace and reset on later ones, so one instance lasts across
		/// races.
		/// </summary>
		internal RaceCarParameters	mCarParams		= null;
		
		/// <summary>
		/// Queue of ExpandoObject records read from the front; each record is removed as it is
		/// taken, so the list empties during a race and must be refilled before the next StartRace.
		/// </summary>
		internal System.Collections.ArrayList			mBotLog				= null;
		
		/// <summary>
		/// Last applied record that carried a distance; it is the start of the segment used for
		/// interpolation.
		/// </summary>
		private ExpandoObject		mCurrentBotLogRecord	= null;
		/// <summary>
		/// Pending record, applied once RaceTime reaches its "time" value in milliseconds.
		/// </summary>
		private ExpandoObject		mNextBotLogRecord		= null;

		private float			mPassedDistance		= 0f;
		/// <summary>
		/// Opponent finish time in seconds, used to pull the visual position toward a constant-pace
		/// schedule.
		/// </summary>
		private float			mResultTime			= 0f;

		private void Start() 
		{
			mRaceCar = gameObject.GetComponent<RaceCar>();
		}

		internal void InitRace()
		{
			// The vinyl transform is set whenever opponent data exists, but a full car Init
			// happens only for a championship challenge with a known opponent ID; otherwise only
			// the vinyl is repositioned.
			if(Global.Server != null && Global.Server.Race.CarOpponent != null)
			{
				mRaceCar.mVinylX = Convert.ToSingle(Global.Server.Race.CarOpponent["vinylRaceOffsetX"]);
				mRaceCar.mVinylY = Convert.ToSingle(Global.Server.Race.CarOpponent["vinylRaceOffsetY"]);
				mRaceCar.mVinylScaleX = Convert.ToSingle(Global.Server.Race.CarOpponent["vinylRaceScaleX"]);
				mRaceCar.mVinylScaleY = Convert.ToSingle(Global.Server.Race.CarOpponent["vinylRaceScaleY"]);

				if(Global.Server.Race.championship_challenge && !String.IsNullOrEmpty(Global.Server.Race.OpponentUserID))
				{
					mRaceCar.Init(Convert.ToInt32(Global.Server.Race.CarOpponent["modelID"]), 
					              Convert.ToInt32(Global.Server.Race.CarOpponent["colorID"]), 
					              Convert.ToInt32(Global.Server.Race.CarOpponent["diskID"]),
					              Global.Server.Race.OpponentUserID,
					              Convert.ToInt32(Global.Server.Race.CarOpponent["vinylID"]));
				}
				else
				{
					mRaceCar.UpdateVinylPosition();
				}
			}

			if(mCarParams == null)
			{
				mCarParams = new RaceCarParameters();
			}
			else
			{
				mCarParams.Reset();
			}

			mCarParams.Precalculate(Global.Server.Race.CarOpponent);
			// resultTime arrives in milliseconds, so a value of 12500 becomes 12.5 seconds.
			mResultTime = Convert.ToSingle(Global.Server.Race.CarOpponent["resultTime"])*0.001f;
		}

		internal void StartRace()
		{
			if(mCarParams != null)
			{
				mCarParams.Reset();
			}
			mCurrentBotLogRecord = null;

			// The log is replayed only against a bot; otherwise there is no pending record and
			// FixedUpdate only steps the parameters.
			if(RaceState.mOpponentIsBot && mBotLog != null && mBotLog.Count > 0)
			{
				mNextBotLogRecord = (ExpandoObject)mBotLog[0];
				mBotLog.RemoveAt(0);
			}
			else
			{
				mNextBotLogRecord = null;
			}
		}

		void Update()
		{
			if(mCarParams == null)
			{
				return;
			}

			if(RaceState.mRaceStarted)
			{
				// Distance is integrated on frame time and used only to turn the wheels.
				float delta_distance = mCarParams.Speed * Time.deltaTime;
				mPassedDistance += delta_distance;
			}
			
			if(mRaceCar != null && mRaceCar.Initialized && !RaceState.mRaceFinished)
			{
				mRaceCar.RotateWheels(mPassedDistance);
			}
		}

		
		void FixedUpdate()
		{
			if(RaceState.mRaceStarted && mCarParams != null)
			{
				// At most one record is applied per fixed step, even when several are already due.
				if(mNextBotLogRecord != null && RaceState.RaceTime >= Convert.ToSingle(mNextBotLogRecord["time"])*0.001f)
				{
					mCarParams.Throttle = Convert.ToBoolean(mNextBotLogRecord["throttle"]);
					mCarParams.Gear = Convert.ToInt32(mNextBotLogRecord["gear"]);
					if(mNextBotLogRecord.HasMember("speed"))
					{
						mCarParams.mSpeed = Convert.ToSingle(mNextBotLogRecord["speed"]);
					}

					// A record with a distance overrides the opponent's shared distance and speed
					// and becomes the start of the next interpolation segment.
					if(mNextBotLogRecord.HasMember("distance"))
					{
						RaceState.mOpponentDistance		= Convert.ToSingle(mNextBotLogRecord["distance"]);
						RaceState.mOpponentSpeed		= Convert.ToSingle(mNextBotLogRecord["speed"]);

						mCurrentBotLogRecord = mNextBotLogRecord;
					}
					
					// Nitro fires only while NitroFull is set and it clears that flag, so it fires
					// at most once per race and only in a gear above neutral.
					if(mNextBotLogRecord["nitro"] != null && mCarParams.NitroFull && 
					   RaceState.mRaceStarted && !RaceState.mRaceFinished && !RaceState.mRaceEnded &&
					   mCarParams.Gear > 0)
					{
						mCarParams.Nitro	 = true;
						mCarParams.NitroFull = false;
						mCarParams.NitroUsed = true;
						mCarParams.BeginUseNitro();
					}

					if(mBotLog != null && mBotLog.Count > 0)
					{
						mNextBotLogRecord = (ExpandoObject)mBotLog[0];
						mBotLog.RemoveAt(0);
					}
					else
					{
						mNextBotLogRecord = null;
					}
				}

				// Once the opponent reaches the distance limit, the throttle stays off for the
				// rest of the race.
				if(RaceState.mOpponentDistance >= RaceState.mDistanceLimit)
				{
					mCarParams.Throttle = false;
				}

				UpdateCarParams(Time.fixedDeltaTime);
			}
		}

		private void UpdateCarParams(float delta_time)
		{
			if(RaceState.mRaceStarted)
			{
				mCarParams.Update(delta_time, RaceState.mStartTime, false);

				// RPM above MaxRPM is clamped and flags the limiter; the final value is never
				// below MinRPM.
				if(mCarParams.CalculatedRPM > mCarParams.MaxRPM)
				{
					mCarParams.CalculatedRPM	= mCarParams.MaxRPM;
					mCarParams.RPMLimiter 		= true;
				}
				mCarParams.RPM = Math.Max(mCarParams.CalculatedRPM, mCarParams.MinRPM);
			}
		}

		/// <summary>
		/// Example: with records at 2000 ms/30 m and 4000 ms/70 m, at 3 s log_distance is 50 but
		/// its weight ((0.5*2-1)^2) is 0, so the input is kept; at 2 s the weight is 1 and the log
		/// value wins. The log therefore dominates near record times.
		/// </summary>
		public float CalculateWeightedDistance(float visual_opponent_distance)
		{
			ExpandoObject prev_data = null;

			if(mCurrentBotLogRecord != null && mCurrentBotLogRecord.HasMember("distance"))
			{
				prev_data = mCurrentBotLogRecord;
			}
			else
			{
				// Create dummy log record
				prev_data = new ExpandoObject();
				prev_data["time"] = 0;
				prev_data["distance"] = 0;
			}

			ExpandoObject next_data = null;

			if(mNextBotLogRecord != null && mNextBotLogRecord.HasMember("distance"))
			{
				next_data = mNextBotLogRecord;
			}
			else
			{
				// Create dummy log record
				next_data = new ExpandoObject();
				next_data["time"] = Global.Server.Race.CarOpponent["resultTime"];
				next_data["distance"] = RaceState.mDistanceLimit;
			}

			float prev_data_distance	= Convert.ToSingle(prev_data["distance"]);
			float next_data_distance	= Convert.ToSingle(next_data["distance"]);
			float prev_data_time		= Convert.ToSingle(prev_data["time"])*0.001f;
			float next_data_time		= Convert.ToSingle(next_data["time"])*0.001f;
			float race_time				= RaceState.RaceTime;
			
			// If log collision
			if(race_time >= prev_data_time && race_time < next_data_time &&
			   RaceState.mOpponentDistance >= prev_data_distance && 
			   RaceState.mOpponentDistance < next_data_distance)
			{
				float log_distance	= prev_data_distance + (next_data_distance-prev_data_distance)*((race_time-prev_data_time) / (next_data_time-prev_data_time));
				float log_weight	= Mathf.Pow((race_time-prev_data_time)/(next_data_time-prev_data_time)*2.0f-1.0f, 2);
				visual_opponent_distance = visual_opponent_distance*(1.0f-log_weight) + log_distance*log_weight;
			}

			// Result time change correction
			float raceProgress	= race_time / mResultTime;
			raceProgress *= raceProgress;
			// The correction weight is progress squared: at half the result time 25% comes from
			// the constant-pace position, and at the result time the position equals
			// mDistanceLimit.
			visual_opponent_distance = visual_opponent_distance*(1.0f-raceProgress) + (race_time/mResultTime)*RaceState.mDistanceLimit*raceProgress;
			
			// If we are catching up
			if(visual_opponent_distance < RaceState.mOpponentVisualDistance)
			{
				visual_opponent_distance = RaceState.mOpponentVisualDistance;
			}

			return visual_opponent_distance;
		}
	}
}

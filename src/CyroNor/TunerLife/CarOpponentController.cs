/*
 * Shows a live remote opponent from server reports. Start subscribes OnRaceReport through a queued
 * listener, so reports are handled on the main loop when Update calls ProcessEventQueue. InitRace
 * resets counters and builds the car from the opponent's server data. Each report copies distance,
 * speed and acceleration into RaceState, derives the change in acceleration, and extrapolates
 * forward to make up for report delay.
 */
using UnityEngine;
using System;

namespace CyroNor.TunerLife
{
	[RequireComponent(typeof(RaceCar))]
	public class CarOpponentController : ServerEventQueueMonoBehaviour 
	{
		private RaceCar				mRaceCar						= null;
		private RaceCarParameters	mCarParams						= null;
		private float				mPassedDistance					= 0f;
		/// <summary>
		/// Acceleration and time (in milliseconds) from the previous report, used for the finite
		/// difference; reset in InitRace.
		/// </summary>
		private float				mPrevReportAcceleration			= 0f;
		private float				mPrevReportTime					= 0f;

		private void Start() 
		{
			mRaceCar = gameObject.GetComponent<RaceCar>();
			mCarParams = new RaceCarParameters();
			
			if(Global.Server != null)
			{
				Global.Server.RaceReport += CreateQueuedListener(OnRaceReport);
			}
		}

		private void Update()
		{
			ProcessEventQueue();
		}

		internal void InitRace()
		{
			Debug.Log("[CarOpponentController] InitRace");

			mPassedDistance = 0f;

			if(Global.Server != null && Global.Server.Race.CarOpponent != null)
			{
				mRaceCar.mVinylX = Convert.ToSingle(Global.Server.Race.CarOpponent["vinylRaceOffsetX"]);
				mRaceCar.mVinylY = Convert.ToSingle(Global.Server.Race.CarOpponent["vinylRaceOffsetY"]);
				mRaceCar.mVinylScaleX = Convert.ToSingle(Global.Server.Race.CarOpponent["vinylRaceScaleX"]);
				mRaceCar.mVinylScaleY = Convert.ToSingle(Global.Server.Race.CarOpponent["vinylRaceScaleY"]);
				mRaceCar.Init(Convert.ToInt32(Global.Server.Race.CarOpponent["modelID"]), 
				              Convert.ToInt32(Global.Server.Race.CarOpponent["colorID"]), 
				              Convert.ToInt32(Global.Server.Race.CarOpponent["diskID"]),
				              Global.Server.Race.OpponentUserID,
				              Convert.ToInt32(Global.Server.Race.CarOpponent["vinylID"]));
			}

			mPrevReportTime = 0;
			mPrevReportAcceleration = 0;
		}

		private void OnRaceReport(DataEventArgs obj)
		{
			if(RaceState.mRaceStarted)
			{
				RaceState.mOpponentDistance			= Convert.ToSingle(Global.Server.Race.CarOpponent["distance"]);
				RaceState.mOpponentSpeed			= Convert.ToSingle(Global.Server.Race.CarOpponent["speed"]);
				RaceState.mOpponentAcceleration		= Convert.ToSingle(Global.Server.Race.CarOpponent["acceleration"]);

				float current_time = Convert.ToSingle(obj.Data["time"]);
				float delta_time = (current_time-mPrevReportTime)*0.001f;
				// Example: acceleration rising from 2 to 3 between reports at 1000 and 1500 ms
				// gives (3-2)/0.5 = 2 per second.
				RaceState.mOpponentAccelAccel = (RaceState.mOpponentAcceleration-mPrevReportAcceleration)/delta_time;

				mPrevReportTime	= current_time;
				mPrevReportAcceleration = RaceState.mOpponentAcceleration;

				if(obj.Data.HasMember("time"))
				{
					CompensateReportLag(current_time);
				}
			}
		}

		/// <summary>
		/// Example: report at 2000 ms, local race time 2.2 s, speed 10, acceleration 5: speed
		/// becomes 11 and distance grows by (10+11)*0.2*0.5 = 2.1. Nothing changes if the local
		/// clock is not ahead of the report.
		/// </summary>
		private void CompensateReportLag(float report_time)
		{
			float report_time_in_seconds = report_time*0.001f;
			float race_time = RaceState.RaceTime;
			if(race_time > report_time_in_seconds)
			{
				race_time -= report_time_in_seconds;

				float prev_opponent_speed = RaceState.mOpponentSpeed;

				RaceState.mOpponentSpeed		+= RaceState.mOpponentAcceleration*race_time;
				
				// Extrapolated speed is clamped at zero so deceleration cannot make it negative.
				if(RaceState.mOpponentSpeed < 0)
				{
					RaceState.mOpponentSpeed = 0;
				}

				RaceState.mOpponentDistance		+= (prev_opponent_speed+RaceState.mOpponentSpeed)*race_time*0.5f;
			}
		}

		public bool Initialized
		{
			get{ return mRaceCar != null && mRaceCar.Initialized; }
		}
	}
}

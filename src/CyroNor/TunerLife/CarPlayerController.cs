/*
 * Runs the player's car, with race state shared with the other controllers through static
 * RaceState. Start builds the car from the profile and finds the tachometer widgets. InitRace
 * loads race parameters, nitro and installed items, and StartRace resets distance and opens a
 * fresh race log, so it must run before gear or nitro input is logged. Update reads keys, sets
 * throttle, integrates distance and drives the wheels, body tilt and parallax. FixedUpdate steps
 * the RPM, logs gear changes and sends periodic reports, and FinishRace submits the log with the
 * final time and speed.
 */
using UnityEngine;
using System.Collections;
using System;

namespace CyroNor.TunerLife
{
	[RequireComponent(typeof(RaceCar))]
	public class CarPlayerController : MonoBehaviour 
	{
		public	AudioSource		NitroSound			= null;
		/// <summary>
		/// Recomputed in InitRace from the car's items; the shift lamps update only when it is set.
		/// </summary>
		internal bool			mShiftLampInstalled	= true;

		public RaceTutorial manual;
		
		private RaceCar				mRaceCar						= null;
		private CarEngineSoundController	mEngineSound ;
		
		private RaceCarParameters	mCarParams						= null;
		/// <summary>
		/// Count of consecutive perfect upshifts; a bad shift or hitting the rev limiter resets it.
		/// </summary>
		private int					mGearShiftCombo					= 0;
		private GameObject			mGearShiftComboAnimContainer	= null;
		
		private float			mPassedDistance		= 0f;
		/// <summary>
		/// Gear-change, upshift and nitro records with times in milliseconds; created by StartRace
		/// and handed to Race.Finish.
		/// </summary>
		private System.Collections.ArrayList			mRaceLog			= null;
		
		/// <summary>
		/// Compared each fixed step with the current gear so that every gear change, including
		/// downshifts, is logged once.
		/// </summary>
		private int				mLastGear			= 0;

		/// <summary>
		/// Seconds until the next report: the first report comes after 0.5 s and later ones every
		/// 0.1 s.
		/// </summary>
		private float           mReportDelay       = 0.5f;
		
		/// <summary>
		/// Makes sure nitro use is flagged in exactly one report.
		/// </summary>
		private bool			mNitroUsedReported	= false;

		// GUI things
		private UILabel			mGearLabel			= null;
		private UILabel			mSpeedLabel			= null;
		private GameObject		mTachometerArrow	= null;
		public GameObject[]		mShiftLampSprites;
		public UIButton			nitroButton;
		public UISprite			nitroButtonAnimationFiller;
		public float			nitroButtonAnimationTime = 1.0f;
		private Vector3			mTachometerArrowUpVector;

		/// <summary>
		/// Set while the nitro button is held but nitro could not fire yet; Update keeps retrying.
		/// </summary>
		private bool			mUseNitro			= false;
		
		/// <summary>
		/// Half-width of the perfect-shift window around a shift RPM; it is also the RPM drop per
		/// step when revving off throttle before the start.
		/// </summary>
		private const int		PERFECT_SHIFT_RPM_RANGE		= 150;
		/// <summary>
		/// Minimum RPM span of the shift lamp ramp below the perfect window.
		/// </summary>
		private const int		MIN_SHIFTLAMP_RPM_OFFSET	= 3000;
		private const string	TURBO_ITEM_STRING_ID		= "engine1";
		private const string	SHIFTLAMP_ITEM_STRING_ID	= "exclusive12";

		private void Start() 
		{
			GameObject soundGo = GameObject.Find("EngineSound");
			if (soundGo != null){
				mEngineSound = soundGo.GetComponent<CarEngineSoundController>();
			}
			mRaceCar = gameObject.GetComponent<RaceCar>();
			
			if(Global.Server != null && Global.Server.LoggedIn && Global.Server.Pers.Info != null)
			{
				mRaceCar.Init(Convert.ToInt32(Global.Server.Pers.Info["carID"]), 
				              Convert.ToInt32(Global.Server.Pers.Info["carColorID"]), 
				              Convert.ToInt32(Global.Server.Pers.Info["carDiskID"]),
				              Convert.ToString(Global.Server.Pers.Info["id"]),
				              Convert.ToInt32(Global.Server.Pers.Info["carVinylID"]));
			}

			GameObject tachometer = GameObject.Find("Tachometer");
			if(tachometer != null)
			{
				mGearLabel		= tachometer.transform.FindChild("GearLabel").GetComponent<UILabel>();
				mSpeedLabel		= tachometer.transform.FindChild("SpeedLabel").GetComponent<UILabel>();
				mTachometerArrow = tachometer.transform.FindChild("Arrow").gameObject;
				mTachometerArrowUpVector = mTachometerArrow.transform.up;

				// Only the first lamp sprite is lit at start; SetShiftLampState never touches
				// index 0.
				for(int i=0; i<mShiftLampSprites.Length; i++)
				{
					mShiftLampSprites[i].SetActive(i == 0);
				}
			}
			
			mGearShiftComboAnimContainer = GameObject.Find("ShiftComboText");
		}

		internal void InitRace()
		{
			if(mRaceCar != null && Global.Server != null && Global.Server.Race != null && Global.Server.Race.CarPlayer != null)
			{
				mRaceCar.mVinylX = Convert.ToSingle(Global.Server.Race.CarPlayer["vinylRaceOffsetX"]);
				mRaceCar.mVinylY = Convert.ToSingle(Global.Server.Race.CarPlayer["vinylRaceOffsetY"]);
				mRaceCar.mVinylScaleX = Convert.ToSingle(Global.Server.Race.CarPlayer["vinylRaceScaleX"]);
				mRaceCar.mVinylScaleY = Convert.ToSingle(Global.Server.Race.CarPlayer["vinylRaceScaleY"]);

				mRaceCar.HideNitroFlame();

				mRaceCar.UpdateVinylPosition();
			}

			if(mCarParams == null)
			{
				mCarParams = new RaceCarParameters();
			}
			mCarParams.Reset();
			
			mCarParams.Precalculate(Global.Server.Race.CarPlayer);
			// A championship can disable nitro regardless of the car's own nitro flag; the button
			// is shown only when nitro is available.
			if (Global.Server.Race.championship_nitro_disabled) mCarParams.NitroFull = false;
			else mCarParams.NitroFull = Convert.ToBoolean(Global.Server.Race.CarPlayer["nitro"]);

			nitroButton.gameObject.SetActive(CarParams.NitroFull);
			if (mCarParams.NitroFull) {
				nitroButton.enabled = true;
				nitroButtonAnimationFiller.fillAmount = 1.0f;
			}

			bool isTurbo = false;
			mShiftLampInstalled = false;

			System.Collections.IList carItems = (System.Collections.IList)Global.Server.Pers.Info["carItems"];
			if(carItems != null)
			{
				// Scans the items for the turbo and shift lamp IDs and stops as soon as both have
				// been seen.
				foreach(ExpandoObject s in carItems)
				{
					string carItemStringId = (string)s["stringID"];
					if(carItemStringId == TURBO_ITEM_STRING_ID)
					{
						isTurbo = true;
						
						if(mShiftLampInstalled)
						{
							break;
						}
					}
					
					if(carItemStringId == SHIFTLAMP_ITEM_STRING_ID)
					{
						mShiftLampInstalled = true;
						
						if(isTurbo)
						{
							break;
						}
					}
				}
			}

			if(mEngineSound != null)
			{
				mEngineSound.Turbo = isTurbo;
			}

			mPassedDistance = 0;
		}

		internal void StartRace()
		{
			PassedDistance = 0;
			mLastGear = 0;
			mReportDelay = 0.5f;
			mRaceLog = new System.Collections.ArrayList();
			mNitroUsedReported = false;
		}

		internal void FinishRace()
		{
			Global.Server.Race.Finish(mRaceLog, RaceState.RaceTime, CarParams.Speed, CarParams.Reached100kmhTime);
		}

		void Update()
		{
			if(mCarParams == null)
			{
				return;
			}

			if(mRaceCar != null && mRaceCar.Initialized)
			{
				if(RaceState.mRaceFinished)
				{
					// Throttle is held on automatically for the whole race and released once it is
					// finished.
					Throttle = false;
				}
				else
				{
					Throttle = true;

					if(Input.GetKeyDown(KeyCode.UpArrow))
					{
						GearUp();							
					}
					else if(Input.GetKeyDown(KeyCode.DownArrow))
					{
						GearDown();
					}
					
					if(Input.GetKeyDown(KeyCode.LeftArrow) || Input.GetKeyDown(KeyCode.RightArrow) || Input.GetKeyDown(KeyCode.N))
					{
						UseNitro();
					}
				}

				// A held nitro press is retried every frame until it succeeds, for example when it
				// was pressed in neutral or before the start.
				if(mUseNitro)
				{
					if(UseNitro())
					{
						mUseNitro = false;
					}
				}

				float delta_distance = mCarParams.Speed * Time.deltaTime;
				// Assigned through the property so RaceState.mDistance follows the player's
				// distance.
				PassedDistance += delta_distance;

				mRaceCar.RotateWheels(mPassedDistance);
				mRaceCar.TiltBody(mCarParams.Speed, mCarParams.Acceleration, mCarParams.Nitro, Time.deltaTime);
				ParallaxBackground.ActiveInstance.ShiftDistance = mPassedDistance;
			}

			UpdateGUIValues();
		}

		
		void FixedUpdate()
		{
			UpdateCarParams(Time.fixedDeltaTime);
			
			if (mEngineSound != null && mCarParams != null) {
				mEngineSound.RPM = mCarParams.RPM;
			}

			if (manual != null && RaceState.mRaceStarted)
			{
				// The tutorial moves to stage 1 once the race starts, and from stage 2 back to 1
				// when RPM goes above 5500.
				if (manual.stage == 0 || (manual.stage == 2 && mCarParams.RPM > 5500))
				{
					manual.stage = 1;
				}
			}
		}

		public void OnBtnUseNitroPressed()
		{
			// If nitro is available but cannot fire now, the press is remembered for retry.
			if(mCarParams.NitroFull && !UseNitro())
			{
				mUseNitro = true;
			}
		}

		public void OnBtnUseNitroReleased()
		{
			mUseNitro = false;
		}

		public bool UseNitro()
		{
			// Nitro fires only with full nitro, while the race is running and not finished, and in
			// a gear above neutral; each firing adds a nitro record to the log.
			if(mCarParams.NitroFull && RaceState.mRaceStarted && !RaceState.mRaceFinished && mCarParams.Gear > 0)
			{
				mCarParams.BeginUseNitro();

				ExpandoObject log_record = new ExpandoObject();
				log_record["time"]			= Convert.ToUInt32(RaceState.RaceTime*1000.0f);
				log_record["throttle"]		= mCarParams.Throttle;
				log_record["gear"]			= mCarParams.Gear;
				log_record["rpm"]			= mCarParams.RPM;
				log_record["nitro"]			= true;
				mRaceLog.Add(log_record);

				mRaceCar.ShowNitroFlame();
				
				if(NitroSound != null && MainApp.sound)
				{
					NitroSound.Play();
				}

				StartCoroutine(NitroButtonAnimation());

				return true;
			}

			return false;
		}

		/// <summary>
		/// Disables the button and drains the filler from 1 to 0; with an animation time of 1 s the
		/// fill is 0.75 after 0.25 s.
		/// </summary>
		private System.Collections.IEnumerator NitroButtonAnimation()
		{
			nitroButton.enabled = false;
			float time = 0.0f;
			nitroButtonAnimationFiller.fillAmount = 1.0f;

			while (time < nitroButtonAnimationTime)
			{
				yield return null;
				time += Time.deltaTime;
				// The filler empties over nitroButtonAnimationTime.
				nitroButtonAnimationFiller.fillAmount = Mathf.Lerp(1.0f, 0, time/nitroButtonAnimationTime);
			}

		}

		private void UpdateCarParams(float delta_time)
		{
			if(mCarParams == null)
			{
				return;
			}

			// During the race the parameters run the physics. Before the start, throttle revs the
			// engine up by 250 per step and the limiter knocks it back by 300, so with MaxRPM 7000
			// the RPM cycles 7000, 6700, 6950, clamped back to 7000.
			if(RaceState.mRaceStarted)
			{
				mCarParams.Update(delta_time, RaceState.mStartTime, false);
				
				if(mCarParams.CalculatedRPM > mCarParams.MaxRPM)
				{
					mCarParams.CalculatedRPM	= mCarParams.MaxRPM;
					mCarParams.RPMLimiter 		= true;
					mGearShiftCombo = 0;
				}
				
				mCarParams.RPM = System.Math.Max(mCarParams.CalculatedRPM, mCarParams.MinRPM);
			}
			else if(mCarParams.Throttle)
			{
				if(mCarParams.RPMLimiter)
				{
					// The drop after a limiter hit clears the flag, so the next step revs up
					// again.
					mCarParams.CalculatedRPM	= mCarParams.RPM-300;
					mCarParams.RPMLimiter		= false;
				}
				else
				{
					mCarParams.CalculatedRPM	= mCarParams.RPM+250;
				}
			}
			else
			{
				// Off throttle before the start, the RPM falls by 150 per step down to MinRPM.
				mCarParams.CalculatedRPM	= mCarParams.RPM - PERFECT_SHIFT_RPM_RANGE;
			}

			// A second clamp covers the pre-start branches, which can also exceed MaxRPM.
			if(mCarParams.CalculatedRPM > mCarParams.MaxRPM)
			{
				mCarParams.CalculatedRPM	= mCarParams.MaxRPM;
				mCarParams.RPMLimiter 		= true;
				mGearShiftCombo = 0;
			}
			
			mCarParams.RPM = Mathf.Max(mCarParams.CalculatedRPM, mCarParams.MinRPM);

			if(RaceState.mRaceStarted && !RaceState.mRaceFinished && !RaceState.mRaceEnded)
			{
				if(mCarParams.Gear != mLastGear)
				{
					ExpandoObject log_record = new ExpandoObject();
					log_record["time"]			= Convert.ToUInt32(RaceState.RaceTime*1000.0f);
					log_record["speed"]			= CarParams.Speed;
					log_record["distance"]		= mPassedDistance;
					log_record["throttle"]		= mCarParams.Throttle;
					log_record["gear"]			= mCarParams.Gear;
					log_record["rpm"]			= mCarParams.RPM;
					mRaceLog.Add(log_record);
					
					mLastGear = mCarParams.Gear;
				}
				
				mReportDelay -= Time.fixedDeltaTime;
				if(mReportDelay <= 0.0f)
				{
					bool nitro_used = mCarParams.NitroUsed && !mNitroUsedReported;
					if(nitro_used)
					{
						mNitroUsedReported = true;
					}
					
					// Against a bot, reports are sent only to flag nitro use; against a live
					// opponent every report is sent.
					if(!RaceState.mOpponentIsBot || nitro_used)
					{
						Global.Server.Race.Report(RaceState.RaceTime, mPassedDistance, mCarParams.Speed, mCarParams.Acceleration, mCarParams.RPM, nitro_used);
					}
					
					// After the first 0.5 s delay, reports repeat every 0.1 s of fixed time.
					mReportDelay = 0.1f;
				}
			}
		}
		
		private void UpdateGUIValues()
		{
			if(mCarParams == null || mCarParams.ShiftRPMs == null)
			{
				return;
			}

			if(mGearLabel != null)
			{
				mGearLabel.text = (mCarParams.Gear > 0 ? (mCarParams.Gear.ToString()) : "N");
			}

			if(mSpeedLabel != null)
			{
				// Speed is in metres per second; 25 m/s shows as 90 km/h.
				float kmph = mCarParams.Speed*3.6f;
				mSpeedLabel.text = Mathf.Round(kmph).ToString();
			}

			if(mTachometerArrow != null)
			{
				// Arrow obj rotation = 150 + -300 * RPM / 10000
				float arrow_rotation = 150 + -300 * mCarParams.RPM / 10000.0f;
				// 0 RPM points at 150 degrees and 10000 RPM at -150 degrees. If the arrow's angle
				// from its starting up direction changes by more than 2 degrees in one frame, the
				// target is offset by half that change to damp the jump.
				float prev_arrow_rotation = Vector3.Angle(mTachometerArrowUpVector, mTachometerArrow.transform.up);
				mTachometerArrow.transform.eulerAngles = new Vector3(0, 0, arrow_rotation);
				float new_arrow_rotation = Vector3.Angle(mTachometerArrowUpVector, mTachometerArrow.transform.up);
				
				float rotation_diff = new_arrow_rotation-prev_arrow_rotation;
				if(Mathf.Abs(rotation_diff) > 2)
				{
					arrow_rotation -= rotation_diff*0.5f;
				}
				
				mTachometerArrow.transform.eulerAngles = new Vector3(0, 0, arrow_rotation);
			}
			
			if(mShiftLampSprites != null && mShiftLampInstalled)
			{
				// In neutral or first gear the first gear's shift RPM is used, as GearUp does.
				int gear_index = mCarParams.Gear > 1 ? (mCarParams.Gear-1) : 0;
				int shiftRPM = mCarParams.ShiftRPMs[gear_index];

				// Example: shift RPM 6000 and MaxRPM 7000 give a ramp from 3000 (the gap is at
				// least 3000 and the floor is 1000) to 5850. At 4425 RPM the ramp fraction is 0.5,
				// so lamp state 2 is lit.
				int shiftLampMinRPM = (int)Mathf.Max(1000.0f, shiftRPM - Mathf.Max(mCarParams.MaxRPM-shiftRPM, MIN_SHIFTLAMP_RPM_OFFSET));
				int shiftLampMaxRPM = shiftRPM - PERFECT_SHIFT_RPM_RANGE;

				// States 1 to 4 fill the ramp, 5 is just below the shift RPM, 6 is the perfect
				// window above it and 7 is over-revving. At exactly the shift RPM the earlier
				// branch wins with state 5.
				if(mCarParams.RPM > shiftLampMinRPM && mCarParams.RPM < shiftLampMaxRPM)
				{
					SetShiftLampState((uint)Mathf.Ceil(4 * ((mCarParams.RPM - shiftLampMinRPM)/(shiftLampMaxRPM - shiftLampMinRPM))));
				}
				else if(mCarParams.RPM >= shiftLampMaxRPM && mCarParams.RPM <= shiftRPM)
				{
					SetShiftLampState(5);
				}
				else if(mCarParams.RPM >= shiftRPM && mCarParams.RPM <= shiftRPM+PERFECT_SHIFT_RPM_RANGE)
				{
					SetShiftLampState(6);
				}
				else if(mCarParams.RPM > shiftRPM+PERFECT_SHIFT_RPM_RANGE)
				{
					SetShiftLampState(7);
				}
				else
				{
					SetShiftLampState(0);
				}
			}
		}
		
		/// <summary>
		/// Lights only the sprite at the given index from index 1 upward; index 0 turns all of
		/// those off while sprite 0 stays as it is.
		/// </summary>
		void SetShiftLampState(uint index)
		{
			if(mShiftLampSprites != null)
			{
				for(int i=1; i<mShiftLampSprites.Length; i++)
				{
					GameObject shiftLampObj = mShiftLampSprites[i];
					if(shiftLampObj != null)
					{
						shiftLampObj.SetActive(i == index);
					}
				}
			}
		}

		private void ShowGearShiftComboAnim(string state)
		{
			if(mGearShiftComboAnimContainer != null &&
			   RaceState.mRaceStarted && !RaceState.mRaceFinished && !RaceState.mRaceEnded)
			{
				// The child is named after the state, such as "Perfect1", "Perfect2" or "Bad".
				GameObject anim = mGearShiftComboAnimContainer.transform.FindChild(state).gameObject;
				if(anim != null)
				{
					UITweener[] tweeners = anim.GetComponentsInChildren<UITweener>();
					if(tweeners != null)
					{
						foreach(UITweener tweener in tweeners)
						{
							tweener.enabled = true;
							tweener.ResetToBeginning();
							tweener.Play(true);
						}
					}
				}
			}
		}
		
		public void GearUp()
		{
			if(mCarParams != null && RaceState.mRaceStarted)
			{
				mCarParams.Gear++;
				
				// Shifting from neutral into first is neither judged nor logged here. For a shift
				// into gear n the previous gear's shift RPM is used: with ShiftRPMs[1] = 6000, a
				// shift from 2 to 3 is perfect at 5850 to 6150 RPM.
				if(mCarParams.Gear > 1)
				{
					int shiftRPM = mCarParams.ShiftRPMs[mCarParams.Gear-2];
					if(mCarParams.RPM >= shiftRPM-PERFECT_SHIFT_RPM_RANGE && mCarParams.RPM <= shiftRPM+PERFECT_SHIFT_RPM_RANGE)
					{
						mGearShiftCombo++;
						ShowGearShiftComboAnim("Perfect"+mGearShiftCombo.ToString());
					}
					else
					{
						mGearShiftCombo = 0;
						ShowGearShiftComboAnim("Bad");
					}

					ExpandoObject log_record = new ExpandoObject();
					log_record["time"]			= Convert.ToUInt32(RaceState.RaceTime*1000.0f);
					log_record["throttle"]		= mCarParams.Throttle;
					log_record["gear"]			= mCarParams.Gear;
					log_record["rpm"]			= mCarParams.RPM;
					mRaceLog.Add(log_record);
					
					if (mEngineSound != null)
					{
						mEngineSound.shiftTriggered = true;
						mEngineSound.turboTriggered = true;
					}
				}
			}
			// The tutorial advance from stage 1 happens even when the race has not started.
			if (manual != null && manual.stage == 1)
				manual.stage = 2;
		}
		
		public void GearDown()
		{
			if(mCarParams != null)
			{
				// Downshifts are not logged here; the mLastGear check in UpdateCarParams records
				// the change.
				mCarParams.Gear--;
				if (mEngineSound != null)
				{
					mEngineSound.shiftTriggered = true;
				}
			}
		}
		
		public bool Initialized
		{
			get{ return mRaceCar != null && mRaceCar.Initialized; }
		}
		
		public float PassedDistance
		{
			get{ return mPassedDistance; }
			set{
				mPassedDistance = value;
				RaceState.mDistance = value;
			}
		}
		
		public bool Throttle
		{
			get{ return mCarParams.Throttle; } 
			internal set{
				if(mCarParams != null)
				{
					// An unchanged value returns early, so the engine sound is touched only on a
					// real change.
					if(mCarParams.Throttle == value)
					{
						return;
					}

					mCarParams.Throttle = value;
				}
				
				if (mEngineSound != null){
					mEngineSound.throttle = value ? 1 : 0 ;
				}
			}
		}
		
		public int Gear
		{
			get { return mCarParams.Gear; }
		}
		
		public float Speed
		{
			get { return mCarParams.Speed; }
		}
		
		public double Reached100kmhTime
		{ get { return mCarParams.Reached100kmhTime; } }
		
		public RaceCarParameters CarParams
		{ get { return mCarParams; } }
	}
}

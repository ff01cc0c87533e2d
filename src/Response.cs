/*
 * Receives server replies through a queued DataReceived listener and routes each one by its "type"
 * field to game events, follow-up requests, state changes or message windows. Error replies go
 * through one shared DC_Message whose text is picked per error code and, for some commands, per
 * command. Login is kept in order by waitCommand: while it names an expected reply type, replies
 * of any other type are parked in bufferCommands. Each handled reply either names the next awaited
 * type or lets the parked replies drain through StartBufferCommands. Social network events fill
 * the user list with friends, send online checks in chunks and relay invites to the server.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CyroNor;
using CyroNor.Utils;
using CyroNor.TunerLife;
using CyroNor.TunerLife.Net;
using CyroNor.Analytics;
using CyroNor.Social;

/// <summary>
/// Server replies reach OnDataUpdated through the delegate from CreateQueuedListener, and Update
/// calls ProcessEventQueue every frame, so Init must have run before any reply is handled.
/// </summary>
public class Response : ServerEventQueueMonoBehaviour
{
	/// <summary>
	/// Set by Init and cleared by OnDestroy; the handlers below call Request on it directly.
	/// </summary>
	public  static       Server       server;
	/// <summary>
	/// Set for every non-null reply that reaches the main handler, including replies that are then
	/// parked in the buffer.
	/// </summary>
	public  static float              LastResponseTime { get; private set; }

	/// <summary>
	/// When it is non-null at a successful shop.buy reply, the part list is reloaded and the
	/// bought-car window is shown with it.
	/// </summary>
	public  static DC_ShopCar         bought_car;
	/// <summary>
	/// Set to true by the userNotFound error; the shown code never resets it.
	/// </summary>
	public  static bool               userNotFound;
	/// <summary>
	/// Parsed from a user.login reply only when that reply has chatHost or tutorialStage; its id
	/// and name are read later, in the login and first user.info handling.
	/// </summary>
	public  static DC_UserLogin       userLogin;

	private bool                      userInfoLoaded;
	private bool                      shopLoaded;
	/// <summary>
	/// Makes sure the per-group shop requests in GetShopItems are sent only after the first
	/// shop.get reply.
	/// </summary>
	private bool                      shopGroupsLoaded;
	private bool                      loadGarage;

	private DC_Message                message;
	/// <summary>
	/// True from a race.start reply until race.finished; while it is set, the notices about other
	/// players acting on this garage are not shown.
	/// </summary>
	private bool                      inRace;
	/// <summary>
	/// Makes the start-up steps in the user.info case run once, on the first user.info reply.
	/// </summary>
	private bool                      startGame;

	private bool                      chatConnected;
	/// <summary>
	/// True while StartBufferCommands runs, so a reply handled during the drain does not start a
	/// second drain.
	/// </summary>
	private bool                      draining;

	/// <summary>
	/// Empty means no reply is awaited; any other value is the reply type that must arrive next,
	/// and replies of other types are parked.
	/// </summary>
	private string                    waitCommand;
	/// <summary>
	/// Parked replies in arrival order; they are removed either by a matching RunCommandFromBuffer
	/// call or by the drain.
	/// </summary>
	private List<ExpandoObject>       bufferCommands;


	void Awake()
	{
		// Created here so the buffer and the shared message exist before Init subscribes and the
		// first reply arrives.
		bufferCommands = new List<ExpandoObject>();
		message        = new DC_Message();
	}

	/// <summary>
	/// Kept so OnDestroy can remove the exact delegate that Init added.
	/// </summary>
	private Server.ServerEventHandler mQueuedDataReceivedListener;

	public void Init(Server _server)
	{
		Debug.Log("Response Init".SetFormating("color:yellow"));
		server = _server;
		server.DataReceived += mQueuedDataReceivedListener = CreateQueuedListener(OnDataUpdated);

		SocialNetwork.FriendsEvent += OnFriends;
		SocialNetwork.ApplicationFriendsEvent += OnAppFriends;
		SocialNetwork.InvitableFriendsEvent += OnInvitableFriends;
		SocialNetwork.WallPostEvent += OnWallPost;
		SocialNetwork.UsersInvitedEvent += OnSocUsersInvited;
		SocialNetwork.UsersRequestSentEvent += OnSocUsersRequestSent;
		SocialNetwork.ErrorEvent += OnSocNetError;

		// Before login, user.login is awaited, so any reply that arrives before it is parked until
		// the login reply has been handled.
		waitCommand = server.LoggedIn ? string.Empty : "user.login";
	}

	void OnDestroy()
	{
		if(server != null && mQueuedDataReceivedListener != null)
		{
			server.DataReceived -= mQueuedDataReceivedListener;
			mQueuedDataReceivedListener = null;
		}

		server = null;

		SocialNetwork.FriendsEvent              -= OnFriends;
		SocialNetwork.ApplicationFriendsEvent   -= OnAppFriends;
		SocialNetwork.InvitableFriendsEvent     -= OnInvitableFriends;
		SocialNetwork.WallPostEvent             -= OnWallPost;
		SocialNetwork.UsersInvitedEvent         -= OnSocUsersInvited;
		SocialNetwork.UsersRequestSentEvent     -= OnSocUsersRequestSent;
		SocialNetwork.ErrorEvent                -= OnSocNetError;
	}

	void Update()
	{
		ProcessEventQueue();
	}

	/// <summary>
	/// Raises ComAdd with the reply type, with the user name added for user.info, and then passes
	/// the payload to the main handler.
	/// </summary>
	void OnDataUpdated(DataEventArgs e)
	{
		string command = (string)e.Data["type"];

		if(command == "user.info")
			command += " " + (string)e.Data["name"];
		GameEventDispatcher.GameEvent(ClientEvent.ComAdd, command);

		OnDataUpdated(e.Data);
	}

	/// <summary>
	/// Main handler for every reply, both fresh replies and replies taken back out of the buffer. A
	/// reply goes through the wait check, then the error branch, then the per-command switch, and
	/// at the end the buffer may start draining.
	/// </summary>
	void OnDataUpdated(ExpandoObject data)
	{
		if(data == null)
			return;
		LastResponseTime = Time.realtimeSinceStartup;

		// requested command
		string com = (string)data["type"];
		// error code
		string error = (string)data["errorCode"];

		Debug.Log("[Response] " + com + " - " + error + data.ToJSONString());

		// A reply that is not the awaited one is parked. RunCommandFromBuffer then clears
		// waitCommand and scans for a parked reply of the awaited type. When none is found,
		// waitCommand is set back to the same value, so the wait goes on.
		if(!string.IsNullOrEmpty(waitCommand) && (com != waitCommand))
		{
			Debug.Log(("waitCommand = " + waitCommand + " is not empty. Received: " + com).SetFormating("color:#006400;style:b"));
			bufferCommands.Add(data);

			RunCommandFromBuffer(waitCommand);
			return;
		}

		string comName = com;
		if(com == "user.info")
			comName += " " + (string)data["name"];
		// ComRun carries the reply name plus the current waitCommand, which is empty when nothing
		// is awaited.
		GameEventDispatcher.GameEvent(ClientEvent.ComRun, comName + " " + (waitCommand));

		// An error is any errorCode other than null or "ok". The first switch either handles the
		// error and returns, or sets message.text and falls through to the per-command checks
		// below.
		if((error != null) && (error != "ok"))
		{
			message.title = LocaleManager.GetString("SYSTEM_MESSAGE_HEADER");
			message.error = error;
			// The shared message object is reused for every message. Its text is cleared first, so
			// an error without its own text shows nothing instead of a stale message.
			message.text  = string.Empty;

			Debug.Log(("ERROR: " + error + " IN " + com).SetFormating("color:red;style:b"));

			switch(error)
			{
				// The error is answered by starting the login again through MainApp.
				case "networkidExists":
					FindObjectOfType<MainApp>().Login();
					return;

				case "noSuchUser":
					return;

				// Clears the wait and handles a parked user.login reply if there is one; otherwise
				// user.login becomes the awaited reply again.
				case "userNotFound":
					userNotFound = true;
					RunCommandFromBuffer("user.login");
					return;

				case "userLinked":
					// The key gets an optional suffix: a networktype of "x" gives
					// SOCNET_AUTH_NEEDED_x, and no networktype gives SOCNET_AUTH_NEEDED. Closing
					// the window opens the account-merge login screen, and a pref flag is stored.
					string networktype = data.HasMember("networktype") ? ("_" + (string)data["networktype"]) : string.Empty;
					message.text = LocaleManager.GetString("SOCNET_AUTH_NEEDED" + networktype);
					GameEventDispatcher.GameEvent(ClientEvent.WindowMessageShow, message, () => MergeAccounts.ShowLoginScreen());
					PlayerPrefs.SetInt("ask_login_network", 1);
					return;

				// These errors end handling with no message, and so do the other cases that only
				// return.
				case "notInPool":
				case "inPool":
				case "notInRace":
					return;

				case "waitingCannotStop":
					return;

				case "notIdle":
					return;

				case "noPoints":
					return;

				case "tooManyCars":
					message.text        = LocaleManager.GetString("CARSHOP_TOO_MANY_CARS");
					// Closing the window raises ErrorCodeTooManyCars through ShowBuySlotCar.
					GameEventDispatcher.GameEvent(ClientEvent.WindowMessageShow, message, ()=>ShowBuySlotCar());
					return;

				case "notEnoughEnergy":
					// Returns here, so this error never reaches the per-command branches below. In
					// a race scene the garage is loaded; elsewhere the user info is requested
					// again.
					NotEnoughEnergyWindow.Show();
					if(SceneLoader.loadedSceneName.Contains("Race"))
						LoadSceneGarage();
					else
						Request.GetUserInfo();
					return;

				// The cases that break only set the text; whether it is shown depends on the
				// per-command branches below.
				case "notEnoughMoney":
					message.text        = LocaleManager.GetString("NOT_ENOUGH_MONEY");
				break;

				case "notEnoughMoneyForNewCar":
					message.text        = LocaleManager.GetString("CARSHOP_CAR_SELL_NO_MONEY");
				break;

				case "notEnoughReputation":
					if(com == "garage.giveMoney")
						message.text          = LocaleManager.GetString("GARAGE_OTHER_GIVE_MONEY_FAIL_REPUTATION");
					else
					if(com == "race.start")
						message.text        = LocaleManager.GetString("RACE_NOT_ENOUGH_REPUTATION");
					else
						message.text        = LocaleManager.GetString("NOT_ENOUGH_REPUTATION");
				break;

				case "moneyReceivedMax":
					message.text          = LocaleManager.GetString("GARAGE_OTHER_GIVE_MONEY_LIMIT");
				break;

				// Only four commands get a text here. For any other command the text stays empty,
				// so the generic window below shows nothing.
				case "userInTop":
					if(com == "garage.giveMoney")
						message.text        = LocaleManager.GetString("GARAGE_OTHER_GIVE_MONEY_FAIL_IN_TOP");
					else
					if(com == "garage.giveBeer")
						message.text        = LocaleManager.GetString("GARAGE_OTHER_GIVE_BEER_FAIL_IN_TOP");
					else
					if(com == "garage.callCops")
						message.text        = LocaleManager.GetString("GARAGE_OTHER_CALL_COPS_FAIL_IN_TOP");
					else
					if(com == "garage.punctureTire")
						message.text        = LocaleManager.GetString("GARAGE_OTHER_PUNCTURE_TIRES_FAIL_IN_TOP");
				break;

				case "beerSentMax":
					message.text        = LocaleManager.GetString("GARAGE_OTHER_GIVE_BEER_LIMIT");
				break;

				case "beerReceivedMax":
					message.text        = LocaleManager.GetString("GARAGE_OTHER_GIVE_BEER_LIMIT");
				break;

				case "parentLocked":
					message.text        = LocaleManager.GetString("CARSHOP_CAR_UNLOCK_PARENT_LOCKED");
				break;

				case "maxAmountReached":
					return;

				case ";)":
					return;

				case "notInGroup":
					message.text = LocaleManager.GetString("GROUP_JOINED_FAILED");
				break;

				case "minMoneyRU":
					// %value% is replaced with the reply's minMoneyRU field, converted to a
					// string.
					message.text = LocaleManager.GetString("MIN_MONEY_LIMIT_NOTE").Replace("%value%", Convert.ToString(data["minMoneyRU"]));
				break;

				default:
					break;
			}

			// For challenges, a text set above is replaced and shown only for the errors listed
			// here, and closing the window loads the garage. Any other error returns without
			// showing anything.
			if(com == "race.challenge" || com == "race.accept")
			{
				switch(error)
				{
					case "userNotOnline":
						message.text = LocaleManager.GetString("RACE_CHALLENGE_OFFLINE");
						GameEventDispatcher.GameEvent(ClientEvent.WindowMessageShow, message, () => LoadSceneGarage());
					break;

					case "notEnoughReputation":
						message.text = LocaleManager.GetString("NOT_ENOUGH_REPUTATION");
						GameEventDispatcher.GameEvent(ClientEvent.WindowMessageShow, message, () => LoadSceneGarage());
					break;

					case "notEnoughMoney":
						message.text = LocaleManager.GetString("NOT_ENOUGH_MONEY");
						GameEventDispatcher.GameEvent(ClientEvent.WindowMessageShow, message, () => LoadSceneGarage());
					break;

					case "userInTop":
						message.text = LocaleManager.GetString("RACE_CHALLENGE_IN_TOP");
						GameEventDispatcher.GameEvent(ClientEvent.WindowMessageShow, message, () => LoadSceneGarage());
					break;

					case "notEnoughEnergy":
						LoadSceneGarage();
					break;

					case "notChallenger":
					case "challengerNotIdle":
					case "challengerNotOnline":
						message.text = LocaleManager.GetString("RACE_CHALLENGE_CANCELED");
						GameEventDispatcher.GameEvent(ClientEvent.WindowMessageShow, message, () => LoadSceneGarage());
					break;
				}
				return;
			}
			else
			if(com == "track.start")
			{
				message.text = LocaleManager.GetString(
					error == "noCar"? "RACE_TRACK_NO_CAR" :
					error == "wrongCar"? "RACE_TRACK_WRONG_CAR" :
					error == "notEnoughReputation"? "RACE_TRACK_NOT_ENOUGH_REPUTATION" :
					error == "notEnoughEnginePower"? "RACE_TRACK_NOT_ENOUGH_ENGINE_POWER" :
					error == "enginePowerTooHigh" ? "RACE_TRACK_ENGINE_POWER_TOO_HIGH" :
					error == "fuelDisabled" ? "RACE_TRACK_FUEL_DISABLED" :
					"RACE_TRACK_INIT_FAILED"
				);

				GameEventDispatcher.GameEvent(ClientEvent.WindowMessageShow, message, () => LoadSceneGarage());
				return;
			}
			else
			if (com == "garage.steal")
			{
				// A failed steal shows no window; the error code is handed to GarageStealFailed
				// listeners.
				GameEventDispatcher.GameEvent(ClientEvent.GarageStealFailed, error);
				return;
			}
			else
			if(message != null && !string.IsNullOrEmpty(message.text))
			{
				GameEventDispatcher.GameEvent(ClientEvent.WindowMessageShow, message);
			}

			return;
		}

		// Success replies: most cases raise a game event, request fresh user info or both.
		switch(com)
		{
			case "race.start":
				inRace = true;
			break;

			case "race.finished":
				inRace = false;
			break;

			case "user.login":
				GameEventDispatcher.GameEvent(ClientEvent.ResponseUserLogin);
				// The login data is parsed and the Wallet is initialised only when the reply
				// carries chatHost or tutorialStage.
				if(data.HasMember("chatHost") || data.HasMember("tutorialStage"))
				{
					userLogin = DataClass.Parse<DC_UserLogin>(data);
					FindObjectOfType<Wallet>().Init();
				}

				// Both conditions must hold: no race connection and a loginCount field. Then a
				// parked dailyMoney reply is handled without changing the wait, shop.get is
				// requested, and the shop.get reply becomes the awaited one.
				if(!Global.Server.RaceConnected)
				if(data.HasMember("loginCount"))
				{
					RunCommandFromBuffer("user.dailyMoney", false);
					server.Request("shop.get");
					RunCommandFromBuffer("shop.get");

					GATracker.TrackEvent("Page", "Login", (userLogin.name + "[" + userLogin.id + "]"));
				}
			break;

			case "user.setInfo":
			break;

			// Shop loading takes several replies. The first shop.get reply sends the per-group
			// requests in GetShopItems, and each of their replies comes back here. Until
			// ShopModule.loaded is set, the next shop.get reply is awaited. After that the player
			// is set up and user.info becomes the awaited reply.
			case "shop.get":
				GameEventDispatcher.GameEvent(ClientEvent.ResponseShopGet, data);

				if(!shopGroupsLoaded)
				{
					shopGroupsLoaded = true;
					GetShopItems();
				}

				if(ShopModule.loaded)
				{
					Player.SetPlayer();
					RunCommandFromBuffer("user.info");
				}
				else
				{
					RunCommandFromBuffer("shop.get");
				}
			break;

			// Every user.info reply raises ResponseUserInfo. Only the first one also opens the
			// main garage scene, requests app friends, starts the periodic GetOnline loop,
			// requests the chat channels once and requests the tournament.
			case "user.info":
				GameEventDispatcher.GameEvent(ClientEvent.ResponseUserInfo, data);

				if(!startGame)
				{
					startGame = true;
					GameEventDispatcher.GameEvent(ClientEvent.SceneSet, GarageSceneType.Main);

					SocialNetwork.Provider.RequestAppFriends();
					StartCoroutine(GetOnline());

					if(!chatConnected)
					{
						chatConnected = true;
						// The login id is stored in Server.dataLogin before the channel list is
						// requested.
						Server.dataLogin["id"] = userLogin.id;
						Global.Server.Chat.RequestChannelList();
					}
					Global.Server.Tournament.Request();
				}
			break;

			case "user.moneyOnReturn":
				UIComebackWindow.dataReturn = DataClass.Parse<DC_Return>(data);
			break;

			case "user.dailyMoney":
				if(!Global.ignore_daily_bonus)
				{
					UIDailyBonus.userDailyMoney = DataClass.Parse<DC_UserDailyMoney>(data);
					GameEventDispatcher.GameEvent(ClientEvent.ResponseDailyMoney);
				}
			break;

			case "user.level":
				GameEventDispatcher.GameEvent(ClientEvent.ResponseUserLevel, data);
			break;

			case "user.list":
				GameEventDispatcher.GameEvent(ClientEvent.ResponseUserList, data);
			break;

			case "chat.add":
				GameEventDispatcher.GameEvent(ClientEvent.ResponseChatAdd, data);
			break;

			case "chat.getNetworkInfo":
				DC_ChatMessage dMessage = DataClass.Parse<DC_ChatMessage>(data);
				// A reply without networkInfo changes nothing and raises no event.
				if (dMessage.networkInfo == null)
					break;

				User.SetUserNetInfo(dMessage.networkInfo);
				GameEventDispatcher.GameEvent(ClientEvent.ResponseChatGetNetworkInfo, dMessage.networkInfo);
			break;


			case "chat.mute":
				GameEventDispatcher.GameEvent(ClientEvent.ResponseChatMute, data);
			break;

			case "chat.muted":
				GameEventDispatcher.GameEvent(ClientEvent.ResponseChatMuted, data);
			break;

			case "user.rating":
				GameEventDispatcher.GameEvent(ClientEvent.ResponseUserRating, data);
			break;

			case "customize.getKey":
				GameEventDispatcher.GameEvent(ClientEvent.ResponseCustomizeGetKey, data);
			break;

			case "calendar.events":
				GameEventDispatcher.GameEvent(ClientEvent.ResponseCalendarEvents, data);
			break;

			case "shop.unlock":
				Request.GetUserInfo();
				Request.ShopGetCarList();
			break;

			case "shop.buy":
				Request.GetUserInfo();
				// The part list and the bought-car window depend on bought_car being set before
				// the reply arrives; user info is requested either way.
				if(bought_car != null)
				{
					Request.ShopGetPartList();
					GameEventDispatcher.GameEvent(ClientEvent.CarShopWindowBuyedShow, bought_car);
				}
			break;

			case "shop.sellCar":
				Request.GetUserInfo();
			break;

			case "user.setCurrentCar":
				Request.GetUserInfo();
				Request.ShopGetPartList();
			break;

			// Giving money refreshes both this user's info and the friend's info. The other garage
			// actions below refresh only the friend, the one in Player.curFriend.
			case "garage.giveMoney":
				Request.GetUserInfo();
				Request.GetUserInfo(Player.curFriend.id, Player.curFriend.nt);

				message.title = LocaleManager.GetString("SYSTEM_MESSAGE_HEADER");
				message.text = LocaleManager.GetString("GARAGE_OTHER_GIVE_MONEY_SUCCESS");
				GameEventDispatcher.GameEvent(ClientEvent.WindowMessageShow, message);

				GATracker.TrackEvent("Common", "Other garage action", "Give Money");
			break;

			case "garage.giveBeer":
				Request.GetUserInfo(Player.curFriend.id, Player.curFriend.nt);

				message.title = LocaleManager.GetString("SYSTEM_MESSAGE_HEADER");
				message.text = LocaleManager.GetString("GARAGE_OTHER_GIVE_BEER_SUCCESS");
				GameEventDispatcher.GameEvent(ClientEvent.WindowMessageShow, message);

				GATracker.TrackEvent("Common", "Other garage action", "Give Beer");
			break;

			case "garage.punctureTire":
				Request.GetUserInfo(Player.curFriend.id, Player.curFriend.nt);

				message.title = LocaleManager.GetString("SYSTEM_MESSAGE_HEADER");
				message.text = LocaleManager.GetString("GARAGE_OTHER_PUNCTURE_TIRES_SUCCESS");
				GameEventDispatcher.GameEvent(ClientEvent.WindowMessageShow, message);

				GATracker.TrackEvent("Common", "Other garage action", "Puncture Tires");
			break;

			case "garage.callCops":
				Request.GetUserInfo(Player.curFriend.id, Player.curFriend.nt);


				message.title = LocaleManager.GetString("SYSTEM_MESSAGE_HEADER");
				message.text = LocaleManager.GetString("GARAGE_OTHER_CALL_COPS_SUCCESS");
				GameEventDispatcher.GameEvent(ClientEvent.WindowMessageShow, message);

				GATracker.TrackEvent("Common", "Other garage action", "Call Cops");
			break;

			// Notices about other players acting on this garage are skipped during a race.
			// Otherwise the sender's name is looked up by networktype and networkid before the
			// window is shown.
			case "garage.receiveMoney":
				if (!inRace)
				{
					string networktype = data.HasMember("networktype") ? (string)data["networktype"] : string.Empty;
					ShowUsernameNotifyWindow(LocaleManager.GetString("GARAGE_OTHER_MONEY_RECEIVED"), (string)data["networkid"], networktype);
					Request.GetUserInfo();
				}
			break;

			case "garage.beerReceived":
				if (!inRace)
				{
					string networktype = data.HasMember("networktype") ? (string)data["networktype"] : string.Empty;
					ShowUsernameNotifyWindow(LocaleManager.GetString("GARAGE_OTHER_BEER_RECEIVED"), (string)data["networkid"], networktype);
					Request.GetUserInfo();
				}
			break;

			case "garage.tirePunctured":
				if (!inRace)
				{
					string networktype = data.HasMember("networktype") ? (string)data["networktype"] : string.Empty;
					ShowUsernameNotifyWindow(LocaleManager.GetString("GARAGE_OTHER_TIRES_PUNCTURED"), (string)data["networkid"], networktype);
					Request.GetUserInfo();
				}
			break;

			case "garage.reputationChanged":
				if (!inRace)
				{
					string networktype = data.HasMember("networktype") ? (string)data["networktype"] : string.Empty;
					// A missing isPlus field counts as a decrease.
					ShowUsernameNotifyWindow(LocaleManager.GetString(data.HasMember("isPlus") && (bool)data["isPlus"] ? "GARAGE_OTHER_REPUTATION_INCREASED" : "GARAGE_OTHER_REPUTATION_DECREASED"), (string)data["networkid"], networktype);
					Request.GetUserInfo();
				}
				break;

			case "garage.copsCalled":
				if (!inRace)
				{
					string networktype = data.HasMember("networktype") ? (string)data["networktype"] : string.Empty;
					ShowUsernameNotifyWindow(LocaleManager.GetString("GARAGE_OTHER_COPS_CALLED"), (string)data["networkid"], networktype);
					Request.GetUserInfo();
				}
			break;

			case "garage.itemStolen":
				if (!inRace)
				{
					message.title = LocaleManager.GetString("SYSTEM_MESSAGE_HEADER");
					message.text = LocaleManager.GetString("GARAGE_ITEM_STOLEN").Replace("%item%", Convert.ToString(data["item"]));
					GameEventDispatcher.GameEvent(ClientEvent.WindowMessageShow, message);
					Request.GetUserInfo();
				}
				break;

			case "garage.upgrade":
				Request.GetUserInfo();
			break;

			case "customize.setRPM":
				Request.GetUserInfo();
				break;

			case "customize.buyRPM":
				Request.GetUserInfo();
				break;

			case "customize.setMaxSpeed":
				GATracker.TrackEvent("Page", "Open", "Max Speed change");
				Request.GetUserInfo();
			break;

			case "customize.setTransmissions":
				Request.GetUserInfo();
			break;

			case "garage.install":
				Request.GetUserInfo();
			break;

			// The repair reply updates the user info fields in place instead of asking for them
			// again, and the pending buy item is reset to 0.
			case "garage.repair":
			case "garage.repairAll":
				Player.buyItemID = 0;
				Player.UserInfo.UpdateFields(data, true);
				break;

			case "garage.steal":
				GATracker.TrackEvent("Common", "Steal", "Steal Succeeded", Convert.ToInt64(data["moneyStolen"]));
				GameEventDispatcher.GameEvent(ClientEvent.GarageStealSucceeded, data);
				Request.GetUserInfo();
				break;

			case "customize.buyMomentBonus":
				GATracker.TrackEvent("Common", "CPU apply");
				Request.GetUserInfo();
				break;

			case "customize.resetMomentBonus":
				GATracker.TrackEvent("Common", "CPU revert");
				Request.GetUserInfo();
				break;

			case "shop.buyCarSlot":
				Request.GetUserInfo();
			break;

			case "customize.setDisks":
				Request.GetUserInfo();
			break;

			case "premium.buy":
				Request.GetUserInfo();
			break;

			case "gamble.get":
				GameEventDispatcher.GameEvent(ClientEvent.ResponseGambleGet, data);
			break;

			case "gamble.roll":
				GameEventDispatcher.GameEvent(ClientEvent.ResponseGambleRoll, data);
			break;

			case "quest.get":
				GameEventDispatcher.GameEvent(ClientEvent.ResponseQuestGet, data);
			break;

			case "quest.completed":
				// A true hasFailed raises the failed event; otherwise the completed event and
				// window are shown. Both paths then request quests and user info again.
				if(data.HasMember("hasFailed") && Convert.ToBoolean(data["hasFailed"]))
				{
					GameEventDispatcher.GameEvent(ClientEvent.ResponseQuestFailed, data);
				}
				else
				{
					GameEventDispatcher.GameEvent(ClientEvent.ResponseQuestCompleted, data);
					QuestCompleteWindow.Show(data);
				}

				Request.QuestGet();
				Request.GetUserInfo();
			break;

			case "friend.getEnergyInvites":
				GameEventDispatcher.GameEvent(ClientEvent.ResponseFriendGetEnergyInvites, data);
			break;

			case "user.checkInactive":
				GameEventDispatcher.GameEvent(ClientEvent.ResponseUserCheckInactive, data);
			break;

			case "vinyl.get":
				GameEventDispatcher.GameEvent(ClientEvent.ResponseVinylGet, data);
			break;

			case "race.challenged":
				GameEventDispatcher.GameEvent(ClientEvent.ResponseRaceChallenged, data);
			break;

			case "race.getCount":
				GameEventDispatcher.GameEvent(ClientEvent.ResponseRaceGetCount, data);
			break;

			case "user.checkOnline":
				// Each reply is one portion of an online check. The portion counter goes down by
				// one, and the all-received event fires only when it reaches exactly zero.
				DC_CheckOnlineGet user_list = DataClass.Parse<DC_CheckOnlineGet>(data);
				foreach(DC_CheckOnlineGetItem user in user_list.list)
					User.SetOnline(user.networkid, user.on, user.rating);

				Request.CheckOnlinePortionsCount--;
				if(Request.CheckOnlinePortionsCount == 0)
					GameEventDispatcher.GameEvent(ClientEvent.CheckOnlineAllPortionsReceived);
			break;

			case "user.postWall":
				Request.GetUserInfo();
			break;

			case "common/friendsBlob.get":
				string blob = data["blob"] as string;
				// The blob is a JSON array of ids turned into a plain comma-separated list by
				// stripping brackets and quotes. For example, ["1","2"] becomes the ids 1 and 2.
				// An empty blob gives no ids.
				blob = blob.Replace("[", string.Empty).Replace("]", string.Empty).Replace("\"", string.Empty);
				// RemoveEmptyEntries drops the empty pieces, so an empty blob gives an empty array
				// and OnWebAppFriends requests no profiles.
				string[] uid = blob.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
				OnWebAppFriends(uid);
				break;

			case "bank.convert":
			case "bank.convertNetwork":
				Request.GetUserInfo();
				// The new balances are read by casting moneyRU and moneyEU straight to int.
				BalanceIncreasedWindow.Show(
						(int)data["moneyRU"],
						(int)data["moneyEU"]
					);
				break;

            case "badge.get":
                GameEventDispatcher.GameEvent(ClientEvent.BadgeGet, data);
                break;

            case "badge.received":
                AchievementReachedWindow.Show(data);
			break;
        }
        
		// Once nothing is awaited, the parked replies are drained in arrival order, by one drain
		// at a time. A reply handled during the drain may set waitCommand again, and its own
		// buffering then takes over.
		if(waitCommand == string.Empty && bufferCommands.Count > 0 && !draining)
			StartCoroutine(StartBufferCommands());
	}

	/// <summary>
	/// Looks up one social profile and shows text with %username% replaced by that profile's name.
	/// The temporary ProfilesEvent listener removes itself only when a result contains networkid.
	/// The profile id sent is networktype followed by networkid, so "" and "123" give "123". A new
	/// DC_Message is made here instead of using the shared one.
	/// </summary>
	private void ShowUsernameNotifyWindow(string text, string networkid, string networktype = "")
	{
		SocialNetwork.SocNetEventHandler listener = null;
		listener = (e) =>
		{
			foreach(SocialUserProfile profile in (IList)e.Data["data"])
			{
				if(profile.id == networkid)
				{
					SocialNetwork.ProfilesEvent -= listener;

					DC_Message message = new DC_Message();
					message.title = LocaleManager.GetString("SYSTEM_MESSAGE_HEADER");
					message.text = text.Replace("%username%", Global.PrepareName(profile.name));
					GameEventDispatcher.GameEvent(ClientEvent.WindowMessageShow, message);
					break;
				}
			}
		};

		SocialNetwork.ProfilesEvent += listener;

		SocialNetwork.RequestProfiles(networktype + networkid);
	}

	/// <summary>
	/// Handles the first parked reply of type comName and returns true, or returns false when there
	/// is none. With wait, waitCommand is cleared first so the found reply passes the wait check,
	/// and it is set to comName when nothing matches. Without wait, waitCommand is left alone, so a
	/// found reply of another type is parked again. The reply is removed before it is handled and
	/// the method returns at once, since the list cannot change under a running foreach.
	/// </summary>
	bool RunCommandFromBuffer(string comName, bool wait = true)
	{
		if(wait)
			waitCommand = string.Empty;

		foreach(ExpandoObject dataCommand in bufferCommands)
		{
			string bufferCom = (string)dataCommand["type"];

			if(bufferCom == comName)
			{
				bufferCommands.Remove(dataCommand);
				OnDataUpdated(dataCommand);
				return true;
			}
		}

		if(wait)
			waitCommand = comName;

		return false;
	}

	IEnumerator StartCommand(ExpandoObject obj)
	{
		yield return new WaitForSeconds(0.1f);
		OnDataUpdated(obj);
	}

	/// <summary>
	/// Handles the oldest parked reply, then pauses 0.5 seconds before the next. Three parked
	/// replies are handled at 0, 0.5 and 1.0 seconds. The count is checked again on each pass, so
	/// replies parked during the drain are handled too, and the loop ends only when the buffer is
	/// empty.
	/// </summary>
	IEnumerator StartBufferCommands()
	{
		draining = true;
		while(bufferCommands.Count > 0)
		{
			ExpandoObject obj = bufferCommands[0];
			bufferCommands.RemoveAt(0);
			OnDataUpdated(obj);
			
			yield return new WaitForSeconds(0.5f);
		}
		draining = false;
	}

	void LoadSceneGarage()
	{
		SceneLoader.Load("Main");
	}
	
	void ShowBuySlotCar()
	{
		GameEventDispatcher.GameEvent(ClientEvent.ErrorCodeTooManyCars);
	}

	/// <summary>
	/// Marks every received profile as a friend. When the provider is not an
	/// ISocNetInvitableFriendsRequester, ResponseGetInvitableFriends is raised here as well.
	/// </summary>
	private void OnFriends(DataEventArgs e)
	{
		Debug.Log(">>>> OnFriends:" + (((e != null)&&(e.Data != null))?e.Data.ToJSONString():"null"));

		foreach(SocialUserProfile profile in (IList)e.Data["data"])
		{
			DC_User user = User.SetUser(profile, false, false);
			user.friend = true;
		}

		GameEventDispatcher.GameEvent(ClientEvent.ResponseGetFriends);

		if(!(SocialNetwork.Provider is ISocNetInvitableFriendsRequester))
			GameEventDispatcher.GameEvent(ClientEvent.ResponseGetInvitableFriends);
	}

	private void OnAppFriends(DataEventArgs e)
	{
		Debug.Log(">>>> OnAppFriends");

		// Raised before the data check, so listeners hear about the response even when it is empty
		// or missing.
		GameEventDispatcher.GameEvent(ClientEvent.ResponseGetAppFriends);

		if(e == null || e.Data == null || e.Data["data"] == null || ((IList)e.Data["data"]).Count < 1) return;

		foreach(SocialUserProfile profile in (IList)e.Data["data"])
		{
			DC_User user = User.SetUser(profile, false, true);
			user.friend = true;
			user.friendApp = true;
		}

		List<DC_User> app_fr = User.GetAppFriends();
		Debug.Log(("OnAppFriends: " + app_fr.Count).SetFormating("color:magenta"));

		// Ids are sent in chunks of at most 50. For example, 120 app friends give three
		// UserCheckOnline requests, with counts 50, 50 and 20.
		DC_CheckOnlineSend user_list = new DC_CheckOnlineSend();
		// Ids are sent in chunks of at most 50. For example, 120 friends give requests of 50, 50
		// and 20. The same user_list object is reused for every request, with a new list each time.
		while(app_fr.Count > 0)
		{
			int count = app_fr.Count;
			if(count > 50) count = 50;

			user_list.count = count;
			user_list.list = new List<string>();
			for(int i = 0; i < count; i++)
				user_list.list.Add(app_fr[i].networkInfo.id);

			app_fr.RemoveRange(0, count);

			Request.UserCheckOnline(user_list);
		}

		// On OkWeb the friends blob is requested until its first reply has set mWebFriendsUids.
		if(mWebFriendsUids == null && SocialNetwork.NetworkType == SocialNetworkType.OkWeb)
		{
			server.Request("common/friendsBlob.get");
		}
	}

	private List<string> mWebFriendsUids;

	/// <summary>
	/// The uid list is stored even when it is empty, which stops any later blob request; an empty
	/// list sends no profile request.
	/// </summary>
	private void OnWebAppFriends(string[] uids)
	{
		mWebFriendsUids = new List<string>(uids);

		if(uids.Length <= 0)
			return;

		SocialNetwork.ProfilesEvent += OnWebAppFriendsProfiles;
		SocialNetwork.RequestProfiles(uids);
	}

	/// <summary>
	/// Stays subscribed to ProfilesEvent until a result contains at least one stored uid. It then
	/// sends one online check with the whole uid list, not in chunks and without setting count.
	/// </summary>
	private void OnWebAppFriendsProfiles(DataEventArgs e)
	{
		bool requestCheckOnline = false;
		foreach(SocialUserProfile netProfile in (IList)e.Data["data"])
		{
			DC_User user = User.SetUser(netProfile, false, true);
			if(mWebFriendsUids.Contains(netProfile.id))
			{
				user.friend = true;
				user.friendApp = true;
				requestCheckOnline = true;
			}
		}
		
		if(requestCheckOnline)
		{
			SocialNetwork.ProfilesEvent -= OnWebAppFriendsProfiles;
			Request.UserCheckOnline(new DC_CheckOnlineSend() { list = mWebFriendsUids });
		}
	}
	
	/// <summary>
	/// Invitable profiles are marked as friends who do not use the app.
	/// </summary>
	private void OnInvitableFriends(DataEventArgs e)
	{
		Debug.Log(">>>> OnInvitableFriends");
		foreach(SocialUserProfile profile in (IList)e.Data["data"])
		{
			DC_User user = User.SetUser(profile, false, true);
			user.friend = true;
			user.friendApp = false;
		}

		GameEventDispatcher.GameEvent(ClientEvent.ResponseGetInvitableFriends);
	}

	/// <summary>
	/// Waits one second, then requests app friends again every 3000 seconds for as long as the
	/// coroutine runs. Each answer goes through OnAppFriends and sends new online checks.
	/// </summary>
	IEnumerator GetOnline()
	{
		yield return new WaitForSeconds(1.0f);

		while(true)
		{
			SocialNetwork.Provider.RequestAppFriends();
			yield return new WaitForSeconds(3000);
		}
	}

	/// <summary>
	/// A successful wall post is reported to the server, asking for moneyRU, moneyEU and reputation
	/// back. The user.postWall reply then triggers a user info request.
	/// </summary>
	private void OnWallPost(DataEventArgs e)
	{
		bool result = Convert.ToBoolean(e.Data["result"]);

		if(result)
		{
			ExpandoObject parameters = new ExpandoObject();
			parameters["get"] = new string[]{"moneyRU", "moneyEU", "reputation"};
			server.Request("user.postWall", parameters);
		}
	}

	#region Invites and requests

	/// <summary>
	/// Invited users are reported with the social event data, while request-sent reports go without
	/// data.
	/// </summary>
	private void OnSocUsersInvited(DataEventArgs e)
	{
		Global.Server.Request("common/invite.sent", e.Data);
	}

	private void OnSocUsersRequestSent(DataEventArgs e)
	{
		Global.Server.Request("common/invite.sent");
	}

	private void OnSocNetError(DataEventArgs e)
	{
		// Only on OkWeb, and only for an error_code of 15 that comes with an error_msg, is the
		// error text shown as a message window.
		if(SocialNetwork.NetworkType.Equals(SocialNetworkType.OkWeb))
		{
			if(e != null && e.Data != null && e.Data.HasMember("error_code") && (int)e.Data["error_code"] == 15 && e.Data.HasMember("error_msg"))
			{ 
				GameEventDispatcher.GameEvent(ClientEvent.WindowMessageShow, (string)e.Data["error_msg"]); 
			}
		}
	}

	#endregion

	/// <summary>
	/// Sends five shop.get requests, one each for the gadgets, parts, disks, colors and cars
	/// groups, all with offset 0. The same parameters object has its groupID changed between the
	/// calls, and every reply returns through the shop.get case.
	/// </summary>
	void GetShopItems()
	{
		ExpandoObject parameters = new ExpandoObject();
		parameters["offset"] = 0;
		parameters["groupID"] = ShopModule.GetGroupID("gadgets");
		server.Request("shop.get", parameters);
		parameters["groupID"] = ShopModule.GetGroupID("parts");
		server.Request("shop.get", parameters);
		parameters["groupID"] = ShopModule.GetGroupID("disks");
		server.Request("shop.get", parameters);
		parameters["groupID"] = ShopModule.GetGroupID("colors");
		server.Request("shop.get", parameters);
		parameters["groupID"] = ShopModule.GetGroupID("cars");
		server.Request("shop.get", parameters);
	}
}

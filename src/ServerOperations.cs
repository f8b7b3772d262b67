/*
 * Turns game actions into named server commands and hands their replies back through callbacks.
 * Most methods build parallel key and value string arrays and pass them to CallUniversallCommand,
 * which checks MainInterface.isConnectedToServer, pairs the arrays into
 * ConnectionManager.Parameter objects and reduces every failure to the text "OperationFailed".
 * Other methods call ConnectionManager.SendRequest, SendAdminRequest or CallServerApi directly, so
 * they skip that connection check. Several read PlayerData.preferences to build a request, and
 * some decode JSON replies with MiniJSON_dortador and write the results back into
 * PlayerData.preferences. Lists go out as comma-joined strings and booleans mostly as "1" or "0".
 */
using System;
using System.Collections;
using static LocalizationEnum;

//This class contains all commands for server that you can send from client
public class ServerOperations {

	public static ServerResponseDelegate invitationListener = null; //delegate for possible incoming invites
	public static ServerResponseDelegate gameStartListener = null; //delegate for possible game start
	public static ServerResponseDelegate turnListener = null; //delegate for possible turn message

	/// <summary>
	/// Each constant's string value, not its identifier, is what gets passed as the command name.
	/// For example, REGISTER_DEVICE_ID sends "get_device_id".
	/// </summary>
	public const string GET_PLAYER_INFO = "get_char_info";
	public const string BUY_ITEM = "buy_item";
	public const string EQUIP_ITEM = "equip_item";
	public const string SET_START_DATA = "set_start_data";
	public const string UPDATE_STATS = "update_stats";
	public const string FIND_PEOPLE = "find_people";
	public const string ADD_CONTACT = "add_contact";
	public const string GET_STATUSES = "get_statuses";
	public const string SEND_MESSAGE = "send_message";
	public const string CHANGE_READY_STATUS = "change_ready_status";
	public const string INVITE_CONFIRM = "invite_confirm";
	public const string MAKE_TURN = "make_turn";
	public const string LEAVE_FROM_BATTLE = "leave_from_battle";
	public const string UPDATE_ITEMS = "update_items_state";
	public const string UPDATE_GOLD = "update_gold_count";
	public const string GET_REQUEST_AWARD = "get_request_award";
	public const string GET_ACHIEVEMENT_REWARD = "get_achievement_reward";
	public const string RESET_ACHIEVEMENT_REWARDS = "reset_achievement_reward";
	public const string UPDATE_WIN_COUNT = "update_win_count";
	public const string UPDATE_TIME_STAMP = "update_lives_time_stamp";
	public const string UPDATE_ACTIVE_SKILLS = "update_active_skills";
	public const string INVITE_FRIEND_FOR_BATTLE = "invite_friend_for_battle";
	public const string INVITE_FRIEND_CONFIRM = "invite_friend_for_battle_confirm";
	public const string CHANGE_AVAILABILITY_STATUS = "change_availability_status";
	public const string UPDATE_GUIDE_STATUS = "update_guide_status";
	public const string LINK_FACEBOOK_ACCOUNT = "add_facebook_link";
	public const string UPDATE_USE_STATICSTICS = "update_use_statistics";
	public const string UPDATE_PUSH = "update_device_push_token";
	public const string SEND_PUSH_NOTIFICATION = "send_push_notification";
	public const string SHOW_SMILE = "show_smile";
	public const string QUESTIONARY_ANSWER = "questionary_answer";
	public const string SET_HEALTH_SUBSCRIPTION = "set_health_subscription";
	public const string LINK_VK_ACCOUNT = "add_vk_link";
	public const string LINK_OK_ACCOUNT = "add_ok_link";
	public const string LINK_GP_ACCOUNT = "add_gp_link";
	public const string LINK_MS_ACCOUNT = "add_ms_link";
	public const string LINK_GAMECENTER_ACCOUNT = "add_gamecenter_link";
	public const string MERGE_ACCOUNTS = "merge_accounts";
	public const string GET_COMBINED_SOCIAL_UIDS = "get_social_friends_uid_list_comb";
	public const string GET_FRIENDS_STATUS = "get_friends_online_statuses";
	public const string GET_ONLINE_STATUSES = "get_online_statuses";
	public const string GET_USERS_LOCALE_CODES = "get_users_locale_codes";
	public const string EXCHANGE_CRYSTALS = "exchange_crystals";
	public const string GET_CHEST_AWARD = "get_chest_award";
	public const string APPLY_CHEST_AWARD = "apply_chest_award";
	public const string UPDATE_ADDITIONAL_GUIDE_PROGRESS = "update_additional_guide_progress";
	public const string SEND_LICENCE_RESULT = "send_licence_check_result";
	public const string NEED_CHECK_LICENCE = "need_check_licence";
	public const string REGISTER_DEVICE_ID = "get_device_id";
	public const string SEND_DEVICE_STAT = "send_device_stat";

	public static void ShowSmile(int smileIndex)
	{
		// The empty lambda discards the reply. Because a non-null delegate is passed, it still
		// receives "OperationFailed" when there is no connection, and it ignores that too.
		ServerOperations.CallUniversallCommand(SHOW_SMILE, new string[]{"smile_index"}, new string[]{smileIndex.ToString()}, (string jsonString) => {});
	}
	
	public static void ChangeAvailabilityStatus(AvailabilityStatus newPlayerStatus)
	{
		// The enum is cast to int and sent as a decimal string under "new_status".
		ServerOperations.CallUniversallCommand(CHANGE_AVAILABILITY_STATUS, new string[]{"new_status"}, new string[]{((int)newPlayerStatus).ToString()}, (string jsonString) => 
		{
			// The local status changes only when the reply is exactly "OperationSuccess".
			// "OperationFailed" or any other text keeps the previous value, so local state never
			// runs ahead of the server.
			if(jsonString == "OperationSuccess")
				PlayerData.preferences.onlineStatus = newPlayerStatus;
		});
	}

	public static void SendBattleNotificationConfirm(int opponentId, bool isChatIvite, ServerResponseDelegate newDelegate)
	{
		// The bool is sent as "1" for a chat invite and "0" otherwise.
		ServerOperations.CallUniversallCommand(INVITE_FRIEND_CONFIRM, new string[]{"opponent_id", "is_chat_invite"}, new string[]{opponentId.ToString(), (isChatIvite ? 1 : 0).ToString()}, newDelegate);
	}

	public static void SendBattleInviteNotification(string friendId, ServerResponseDelegate newDelegate)
	{
		// "id_type" is fixed at "0", and the message key is the string form of
		// Localizations.PushKeys.pushDuel.
		CallUniversallCommand(INVITE_FRIEND_FOR_BATTLE, new string[]{"id_type", "friend_id", "message_key"}, new string[]{"0", friendId, Localizations.PushKeys.pushDuel.ToString()}, newDelegate);
	}

	public static void GetLinkVKId(string vkId, ServerResponseDelegate operationCompleteDelegate)
	{
		// The wrapping lambda lets operationCompleteDelegate be null while CallUniversallCommand
		// still gets a non-null delegate. The caller therefore sees "OperationFailed" on failure
		// only if it supplied a delegate.
		CallUniversallCommand(LINK_VK_ACCOUNT, new string[]{"vk_id"}, new string[]{vkId}, (string jsonString) => { if(operationCompleteDelegate != null) operationCompleteDelegate(jsonString); });
	}

	public static void GetUIDsForSocial(string[] social_ids, string[] social_types, ServerResponseDelegate operationCompleteDelegate)
	{
		// Both arrays are comma-joined separately and sent under separate keys. For example, ids
		// {"a","b"} with types {"1","2"} become "a,b" and "1,2".
		CallUniversallCommand(GET_COMBINED_SOCIAL_UIDS, new string[]{"friend_ids", "social_types"}, new string[]{String.Join(",", social_ids), String.Join(",", social_types)}, (string response) =>  { if(operationCompleteDelegate != null) operationCompleteDelegate(response); });
	}

	public static void GetFriendsStatusesByUID(string[] friends_uids, ServerResponseDelegate operationCompleteDelegate)
	{
		// An empty array joins to an empty string, which is still sent.
		string uids_list = String.Join(",", friends_uids);
		CallUniversallCommand(GET_FRIENDS_STATUS, new string[]{"friend_list"}, new string[]{uids_list}, (string jsonString) => { if(operationCompleteDelegate != null) operationCompleteDelegate(jsonString); });
	}

	public static void GetOnlineStatuses(int[] uids_list, Action<int[]> finish_deleagte)
	{
		// The ids are joined by hand with commas between them. For example, {5,12,7} becomes
		// "5,12,7".
		string uids_list_string = string.Empty;
		for(int i = 0; i < uids_list.Length; i++)
		{
			if(i > 0)
				uids_list_string += ",";
			uids_list_string += uids_list[i].ToString();
		}
		CallUniversallCommand(GET_ONLINE_STATUSES, new string[]{"uids"}, new string[]{uids_list_string}, 
	    (string response) => { 
			// On failure the callback gets a one-element array holding 0, not an empty array, so a
			// caller reading index 0 sees status 0.
			if(response == "OperationFailed")
				finish_deleagte(new int[1]);
			else
			{
				// ","[0] is the char ','. Each piece goes through int.Parse, so a reply "1,0,2"
				// becomes {1,0,2}, and every piece must be an integer.
				string[] statuses_list = response.Split(","[0]);
				int[] status_list_int = new int[statuses_list.Length];
				for(int i = 0; i < status_list_int.Length; i++)
				{
					status_list_int[i] = int.Parse(statuses_list[i]);
				}
				finish_deleagte(status_list_int);
			}
		});
	}

	/// <summary>
	/// The caller passes the uids already joined into one string, unlike GetOnlineStatuses.
	/// </summary>
	public static void GetLocaleCodes(string uids_list_string, Action<string[]> finish_deleagte)
	{
		CallUniversallCommand(GET_USERS_LOCALE_CODES, new string[]{"uids"}, new string[]{uids_list_string}, 
	    (string response) => { 
			// On failure the callback gets an empty array. Otherwise it gets the reply split on
			// ',', with each code left as text.
			if(response == "OperationFailed")
				finish_deleagte(new string[0]);
			else
			{
				string[] codes_list = response.Split(","[0]);
				finish_deleagte(codes_list);
			}
		});
	}

	public static void UpdateActiveSkills()
	{ 
		// This requires activeSkills to have at least three entries. Skills {4,0,7} are sent as
		// "4;0;7", separated by ';' rather than ','. The null callback means the reply is never
		// seen.
		CallUniversallCommand(UPDATE_ACTIVE_SKILLS, new string[]{"active_skills"}, new string[]{PlayerData.preferences.activeSkills[0].ToString() + ";" + PlayerData.preferences.activeSkills[1].ToString() + ";" + PlayerData.preferences.activeSkills[2].ToString()}, null); 
	}

	public static void UpdateItemsOnServer()
	{
		// The local weapon and shield durability levels are sent with no callback.
		CallUniversallCommand(UPDATE_ITEMS, new string[]{"weapon_level", "shield_level"}, new string[]{PlayerData.preferences.weaponDurabilityLevel.ToString(), PlayerData.preferences.shieldDurabilityLevel.ToString()}, null);
	}

	public static void UpdateGoldOnServer(ServerResponseDelegate newDelegate = null)
	{ 
		// The client sends its own current gold and crystal totals, not a difference. An optional
		// delegate receives the server text or "OperationFailed".
		CallUniversallCommand(UPDATE_GOLD, new string[]{"gold_count", "crystals_count"}, new string[]{PlayerData.preferences.goldCount.ToString(), PlayerData.preferences.crystallsCount.ToString()}, newDelegate); 
	}

	public static void UpdateWinCountOnServer(int roundsCount = 0)
	{ 
		// The same four counters as UpdateStatisticsOnServer are sent, plus "rounds", which
		// defaults to 0, under the UPDATE_WIN_COUNT command.
		CallUniversallCommand(UPDATE_WIN_COUNT, new string[]{"win_count", "defeat_count", "tournament_wins", "tournament_count", "rounds"}, new string[]{PlayerData.preferences.countWins.ToString(), PlayerData.preferences.countLoses.ToString(), PlayerData.preferences.tournamentWins.ToString(), PlayerData.preferences.tournamentCount.ToString(), roundsCount.ToString()}, null);
	}
	
	public static void UpdateUseStatisticsOnServer()
	{
		// bool.ToString gives "True" or "False" here, unlike the "1"/"0" form used for other
		// booleans in this class.
		CallUniversallCommand(UPDATE_USE_STATICSTICS, new string[]{"is_player_invited", "facebook_request_count"}, new string[]{PlayerData.preferences.isPlayerInvited.ToString(), "0" /*fake, old parameter*/}, null);
	}


	public static void UpdateStatisticsOnServer()
	{
		// The wins, losses, tournament wins and tournament count are sent under UPDATE_STATS,
		// without a rounds value.
		CallUniversallCommand(UPDATE_STATS, new string[]{"win_count", "defeat_count", "tournament_wins", "tournament_count"}, new string[]{PlayerData.preferences.countWins.ToString(), PlayerData.preferences.countLoses.ToString(), PlayerData.preferences.tournamentWins.ToString(), PlayerData.preferences.tournamentCount.ToString()}, null);
	}

	public static void UpdateGuideStatus(int guideStatus)
	{
		// The guide status number is sent as given, with no callback.
		CallUniversallCommand(UPDATE_GUIDE_STATUS, new string[]{"guide_status"}, new string[]{guideStatus.ToString()}, null);
	}

	public static void SendCharacterInfo(string newNickName, int newAvatarId, int newSkinId, int newFlagId, int newGender, ServerResponseDelegate newDelegate)
	{
		// These keys are camelCase, unlike the snake_case keys used elsewhere. The values line up
		// with the keys by position.
		CallUniversallCommand(SET_START_DATA, new string[]{"newNickName", "newAvatarId", "newSkinId", "newFlagId", "newGender"}, new string[]{newNickName, newAvatarId.ToString(), newSkinId.ToString(), newFlagId.ToString(), newGender.ToString()}, newDelegate);
	}

	/// <summary>
	/// One entry is built for each element of the decoded GetFriendsStatuses reply.
	/// </summary>
	public class FriendsStatusInfo
	{
		public string socialId;
		public int serverId;
		public string name;
		public int statuse;
		public int avatarId;
		public int skinId;
		public int flagId;
		public int winCount;
		public int loseCount;
	}

	/// <summary>
	/// Asks which of the given social ids have a game account; only those come back, with their
	/// status and statistics. A failed request gives an empty array.
	/// </summary>
	public static void GetFriendsStatuses(string[] socialIds, FriendsStatuses statusesDelegate)
	{
		CallUniversallCommand(GET_STATUSES, new string[]{"friend_list"}, new string[]{String.Join(",", socialIds)}, (string response) =>
		{
			// A failed call, or a reply that does not decode to a list (the as cast gives null),
			// yields a zero-length array. The delegate is then still called with no entries.
			IList statusesList = response == "OperationFailed" ? null : MiniJSON_dortador.jsonDecode(response) as IList;
			FriendsStatusInfo[] statuses = new FriendsStatusInfo[statusesList == null ? 0 : statusesList.Count];
			for(int i = 0; i < statuses.Length; i++)
			{
				// Each list element is cast to IDictionary, so an element that is not a JSON
				// object throws InvalidCastException.
				IDictionary statusData = (IDictionary)statusesList[i];
				statuses[i] = new FriendsStatusInfo();
				statuses[i].socialId = Catalogs.GetStringField(statusData, "social_id");
				// "id" is the only field read with -1 as the extra GetIntField argument. The other
				// integer fields use the two-argument form.
				statuses[i].serverId = Catalogs.GetIntField(statusData, "id", -1);
				statuses[i].name = Catalogs.GetStringField(statusData, "name");
				statuses[i].statuse = Catalogs.GetIntField(statusData, "status");
				statuses[i].avatarId = Catalogs.GetIntField(statusData, "avatar_id");
				statuses[i].skinId = Catalogs.GetIntField(statusData, "skin_id");
				statuses[i].flagId = Catalogs.GetIntField(statusData, "flag_id");
				statuses[i].winCount = Catalogs.GetIntField(statusData, "win_count");
				statuses[i].loseCount = Catalogs.GetIntField(statusData, "defeat_count");
			}
			// The array is built even when no delegate is given. The null check only skips
			// delivering it.
			if(statusesDelegate != null)
				statusesDelegate(statuses);
		});
	}

	public static void SendPushTokenOnServer(string token, string planform)
	{
		// ConnectionManager.SendRequest is called directly, so there is no connection check, and
		// the null callback drops any reply.
		ConnectionManager.Parameter[] parameters = new ConnectionManager.Parameter[]{new ConnectionManager.Parameter("token", token), new ConnectionManager.Parameter("platform", planform)};
		ConnectionManager.SendRequest(UPDATE_PUSH, parameters, null);
	}

	/// <summary>
	/// Every request routed through here ends with the delegate, if one is given, receiving either
	/// the server's text or "OperationFailed".
	/// </summary>
	public static void CallUniversallCommand(string commandType, string[] commandKeys, string[] commandValues, ServerResponseDelegate newDelegate = null)
	{
		// Without a connection no request is built, and the delegate is called at once with
		// "OperationFailed" before returning.
		if(!MainInterface.isConnectedToServer)
		{
			if(newDelegate != null)
				newDelegate("OperationFailed");
			return;
		}
		// Keys and values are paired by index, so commandValues needs at least commandKeys.Length
		// entries or an IndexOutOfRangeException is thrown. Extra values are ignored.
		ConnectionManager.Parameter[] parameters = new ConnectionManager.Parameter[commandKeys.Length];
		for(int i = 0; i < commandKeys.Length; i++)
		{
			parameters[i] = new ConnectionManager.Parameter(commandKeys[i], commandValues[i]);
		}
		ConnectionManager.SendRequest(commandType, parameters, (string message, bool success) => 
		{
			if(newDelegate != null)
			{
				// A transport success whose body is exactly "WrongConnection" counts as a failure,
				// so callers only ever compare against "OperationFailed".
				if(success && message != "WrongConnection")
				   newDelegate(message);
				else
				   newDelegate("OperationFailed");
			}
		});		
	}


	/// <summary>
	/// There is no connection check here, and only the success flag is tested. A body of
	/// "WrongConnection" is passed through unchanged.
	/// </summary>
	public static void CallAdminCommand(string commandType, string[] commandKeys, string[] commandValues, ServerResponseDelegate newDelegate)
	{
		ConnectionManager.Parameter[] parameters = new ConnectionManager.Parameter[commandKeys.Length];
		for(int i = 0; i < commandKeys.Length; i++)
		{
			parameters[i] = new ConnectionManager.Parameter(commandKeys[i], commandValues[i]);
		}
		ConnectionManager.SendAdminRequest(commandType, parameters, delegate(string message, bool success) 
		{
			if(newDelegate != null)
			{
				if(success)
					newDelegate(message);
				else
					newDelegate("OperationFailed");
			}
		});		
	}

	public static void GetPlayerInfo(ServerResponseDelegate responseDelegate)
	{
		// The request carries null parameters. responseDelegate is called without a null check, so
		// callers must supply one.
		ConnectionManager.SendRequest(GET_PLAYER_INFO, null, (string message, bool success) => 
		{
			if(success)
			{
				responseDelegate(message);
			}
			else
			{
				responseDelegate("OperationFailed");
			}
		});
	}

	public static void SendMessageToAnotherPlayer(string messageToSend, int contactId, ServerResponseDelegate newDelegate)
	{
		// newDelegate is invoked on both outcomes without a null check, so it must not be null.
		ConnectionManager.Parameter[] parameters = new ConnectionManager.Parameter[]{new ConnectionManager.Parameter("target_contact_id", contactId.ToString()), new ConnectionManager.Parameter("message", messageToSend)};
		ConnectionManager.SendRequest(SEND_MESSAGE, parameters, (string message, bool success) => 
		{
			if(success)
			{
				newDelegate(message);		
			}
			else
			{
				newDelegate("OperationFailed");		
			}
		});
	}
	
	public static void SendToServerReadyToBattleStatus(bool newReadyToBattleStatus, ServerResponseDelegate newDelegate)
	{
		// The ready flag is sent as "1" or "0". Unlike SendMessageToAnotherPlayer, a null delegate
		// is allowed.
		ConnectionManager.Parameter[] parameters = new ConnectionManager.Parameter[]{new ConnectionManager.Parameter("new_status", newReadyToBattleStatus ? "1" : "0")};
		ConnectionManager.SendRequest(CHANGE_READY_STATUS, parameters, (string message, bool success) => 
		{
			if(newDelegate != null)
			{
				if(success)
					newDelegate(message);		
				else
					newDelegate("OperationFailed");		
			}
		});		
	}
	
	public static void SendBattleInvitationConfirm(bool isBattleAccepted)
	{ 		
		ConnectionManager.Parameter[] parameters = new ConnectionManager.Parameter[]{new ConnectionManager.Parameter("confirm_invite", isBattleAccepted ? "1" : "0")};
		// The empty callback means acceptance or refusal is sent without looking at the reply.
		ConnectionManager.SendRequest(INVITE_CONFIRM, parameters, (string message, bool success) => {});			
	}

	public static void SendTurnData(string turnMessage, ServerResponseDelegate newDelegate)
	{
		ConnectionManager.Parameter[] parameters = new ConnectionManager.Parameter[]{new ConnectionManager.Parameter("message", turnMessage)};
		// The turn text goes as a single "message" parameter, and ConnectionManager gets a null
		// callback.
		ConnectionManager.SendRequest(MAKE_TURN, parameters, null);			
	}

	public static void SendLeaveFromBattle()
	{
		// An empty parameter array is passed rather than null, unlike GetPlayerInfo.
		ConnectionManager.Parameter[] parameters = new ConnectionManager.Parameter[]{};
		ConnectionManager.SendRequest(LEAVE_FROM_BATTLE, parameters, null);			
	}
	
	//STATISTIC
	public enum ServerStatEvents : int 
	{
			/// <summary>
			/// SendStatisticsEvent casts these members to int, so the numeric values are what gets
			/// sent. Renumbering a member changes the event it logs.
			/// </summary>
			ChangeSettings = 24,
			LessonEquip = 60,
			LessonSpeedUp = 61,
			LessonSkills = 62,
			SkillEquipped = 63,
			SkillUpgraded = 64,
			LessonLiveShop = 65,
			LessonCrystalShop = 66,
			WheelQuestion = 70,
			AchvComplete = 90,
			AchvGetReward = 91,
			NetworkTypeSet = 92,
			UseActiveSkill = 93,
			QuickInviteReceived = 160,
			RateLikeGame = 163,
			RateItStore = 164,
			RateItMail = 165,
			HealthCountError = 166,
			ShowNoGold = 410,
			CancelNoGold = 411,
			ApplyNoGold = 412,
			ShowNoCrystals = 413,
			CancelNoCrystals = 414,
			ApplyNoCrystals = 415,
			ShowLinkFBBanner = 416,
			ApplyLinkFBBanner = 417,
			Show2XBanner = 418,
			Apply2XBanner = 419,
			ShowNoLives = 420,
			CancelNoLives = 421,
			ApplyNoLives = 422,
			ShowLifeBanner = 423,
			ApplyLifeBanner = 424,
			ShowInterstitional = 500,
			ChestBannerShowed = 510,
			ChestVideoStarted = 511,
			ChestVideoEnded = 512,
			LifeVideoStarted = 514,
			LifeVideoEnded = 515,
			GuideMain = 800,
			GuideMultiplayer = 801,
			GuideChat = 802,
			GuideCrixusAlert = 803,
			GuideNeedBuyEquip = 804,
			GuideNeedResources = 805,
			GuideNeedEquipSkill = 806,
			/// <summary>
			/// This member has the same value, 806, as GuideNeedEquipSkill, so both are sent as the
			/// same event number.
			/// </summary>
			GuideFBMultiplayer=806,
			GuideAchievement = 808,
			GuideNeedEquip = 809,
			GuideRandomBattle = 810,
			GuideGuardianBattle = 811,
			GuideTournament = 812,
			GuideChangeName = 820,
			GuideRageToSkill = 821,
			GuideSkillSkip = 822,
			GuideUseSkill = 823,
			GuideUseSkillClick = 824,
			/// <summary>
			/// In the G members the number in the name equals the value; for example,
			/// G905FirstStrike is 905.
			/// </summary>
			G900Login = 900,
			G901FirstBanner = 901,
			G902inBattle = 902,
			G903BattleGuide = 903,
			G904FakeStrike = 904,
			G905FirstStrike = 905,
			G906ShowZones = 906,
			G907SecondStrike = 907,
			G908ChestScreen = 908,
			G909SelectChest = 909,
			G910BattleResult = 910,
			G911GetAward = 911,
			G912ShopGuide = 912,
			G913GoToShop = 913,
			G914GoToSkillSection = 914,
			G915SelectSection = 915,
			G916ShowSkills = 916,
			G917SelectSkill = 917,
			G918ShowDetails = 918,
			G920StartPurchase = 920,
			G921ShowPurchase = 921,
			G922PurchaseApply = 922,
			G923EquipGuide = 923,
			G924ShowGoToMap = 924,
			G925GoToMap = 925,
			G926ShowBossGuide = 926,
			G927CloseBossGuide = 927,
			G928TapBossMarker = 928,
			G929ShowBoss = 929,
			G930ShowBattles = 930,
			G931OpenBattleScreen = 931
	};

	public static void SendStatisticsEvent(ServerStatEvents statEvent, int eventParam = 0)
	{
		// The event number and parameter go under the short keys "e" and "p" through
		// CallServerApi. eventParam defaults to 0, and the call has no callback.
		ConnectionManager.CallServerApi ("log_stat", new string[]{ "e", "p" }, new string[]{ ((int)statEvent).ToString(), eventParam.ToString() }, null);
	}

	public static void GetSocialRequestAward(string friendSocialId, SocialNet network = SocialNet.SOC_NET_NONE)
	{
		// The network enum is sent as its int value and defaults to SOC_NET_NONE.
		ConnectionManager.CallServerApi (GET_REQUEST_AWARD, new string[] { "friend_id", "type" }, new string[] {friendSocialId, ((int)network).ToString ()},
		                                delegate(string result, bool success) {
			if (success) {
					// On success the reply must decode to a JSON object, which is then handed to
					// ParseGoldAndCrystals. On failure nothing happens.
					IDictionary jsonObj = (IDictionary) MiniJSON_dortador.jsonDecode(result);
					PlayerData.preferences.ParseGoldAndCrystals(jsonObj);
			}
		});
	}

	public static void GetAchievementReward(int anum, string aid, int fulfillment, Action<bool, int> set_received_awards_count)
	{
		// set_received_awards_count is called exactly once on every path, with true only when
		// currency keys came back.
		ConnectionManager.CallServerApi (GET_ACHIEVEMENT_REWARD, 
			                            new string[] {"anum", "aid", "fulfillment"}, 
			                            new string[] {anum.ToString(), aid, fulfillment.ToString()},
			                             delegate(string result, bool success) {
			UnityEngine.Debug.Log("ACH RESULT:" + result);
			if (success) {
					IDictionary jsonObj = (IDictionary) MiniJSON_dortador.jsonDecode(result);
					// Either currency key is enough to treat the reply as a reward.
					if ((jsonObj.Contains("gold_count"))||(jsonObj.Contains("crystal_count")))
					{
						PlayerData.preferences.ParseGoldAndCrystals(jsonObj);
						// The value under "rac" must be a boxed double, because unboxing needs the
						// exact type. For example, 3.0 becomes 3, and a missing "rac" throws on
						// the unbox.
						int received_awards_count = (int)(double)jsonObj ["rac"];
						set_received_awards_count(true, received_awards_count);
					}
					else if (!jsonObj.Contains("error")) {
						UnityEngine.Debug.Log ("Hasn't reward for this");
						set_received_awards_count(false, 0);
					}
					else {
						UnityEngine.Debug.Log("ERROR GET ACHIEVEMENT REWARD:" + jsonObj["error"]);
						set_received_awards_count(false, 0);
					}
			}
			else
				set_received_awards_count(false, 0);
			
		});
	}

	public static void ResetAchievementRewards(int anum, Action<bool, int> reset_received_awards_count)
	{
		ConnectionManager.CallServerApi (RESET_ACHIEVEMENT_REWARDS, 
		                                 new string[] {"anum"}, 
		                                 new string[] {anum.ToString()},
		                                 delegate(string result, bool success) {
			if (success) {
				IDictionary jsonObj = (IDictionary) MiniJSON_dortador.jsonDecode(result);
				// Here any reply without "error" counts as success, even when it carries no
				// currency keys, so "rac" must be present.
				if (!jsonObj.Contains("error")) {
					PlayerData.preferences.ParseGoldAndCrystals(jsonObj);
					int received_awards_count = (int)(double)jsonObj ["rac"];
					reset_received_awards_count(true, received_awards_count);
			    }
				else {
					UnityEngine.Debug.Log("ERROR GET ACHIEVEMENT REWARD:" + jsonObj["error"]);
					reset_received_awards_count(false, 0);
				}
			}
			else
				reset_received_awards_count(false, 0);
		});
	}

	public static void SendLisenceCheckResult(LicenseCheckComponent.LicenseStatus licenceCheckResult)
	{
		// The device id, store enum number, client version and result number are sent. The empty
		// callback ignores the reply.
		ConnectionManager.CallServerApi (SEND_LICENCE_RESULT, 
		                                 new string[] { "udid", "store", "version", "result" }, 
		                                 new string[] {UnityEngine.SystemInfo.deviceUniqueIdentifier, ((int)PluginParameters.pluginParameters.usedStoreName).ToString(), MainInterface.clientVersion.ToString(), ((int)licenceCheckResult).ToString()},
		                                 delegate(string res, bool success) {
			
		});
	}
	
	public static void IsNeedCheckLisence(CheckLicenceDelegate needLicenceDelegate)
	{
		ConnectionManager.CallServerApi (NEED_CHECK_LICENCE, 
		                                 new string[] {  "store", "version"}, 
		                                 new string[] { ((int)PluginParameters.pluginParameters.usedStoreName).ToString(), MainInterface.clientVersion.ToString()},
		                                 delegate(string res, bool success) {
			bool needLicense = false;
			// Only the exact reply "True" turns the check on. A failure or any other text gives
			// false, and the delegate is always called.
			if (success && (res == "True"))
			{
				needLicense = true;
			}
			needLicenceDelegate(needLicense);
		});
	}

	public static void RegisterDevice(GetIdDelegate returnDeviceIdDelegate)
	{
		// The device is described by its unique id, store, model, OS, GPU name, system language
		// name and client version.
		ConnectionManager.CallServerApi (REGISTER_DEVICE_ID, 
		                                 new string[] {  "udid", "store_type", "model", "os", "gpu", "loc", "ver"}, 
		                                 new string[] { UnityEngine.SystemInfo.deviceUniqueIdentifier, ((int)PluginParameters.pluginParameters.usedStoreName).ToString(), UnityEngine.SystemInfo.deviceModel,
				                        				UnityEngine.SystemInfo.operatingSystem, UnityEngine.SystemInfo.graphicsDeviceName,
				                        				UnityEngine.Application.systemLanguage.ToString(), MainInterface.clientVersion.ToString()},
		                                 delegate(string res, bool success) {
			if (success) {
					IDictionary jsonObj = (IDictionary)MiniJSON_dortador.jsonDecode(res);
					if (jsonObj.Contains("device_id")){
						// "device_id" is read as a double and truncated to int. A missing key or a
						// failed call returns -1 instead.
						int device_id = (int)(double)jsonObj ["device_id"];
						returnDeviceIdDelegate(device_id);
					}
					else {
						returnDeviceIdDelegate(-1);
					}
			}
			else {
				returnDeviceIdDelegate(-1);
			}
		});
	}

	public static void SendDeviceStatistics(int deviceId, int eventId, int eventParameter)
	{
		// Negative ids, such as the -1 from RegisterDevice, skip the request entirely, while 0 is
		// still sent.
		if (deviceId >= 0) {
			ConnectionManager.CallServerApi (SEND_DEVICE_STAT, 
			                                 new string[] { "device_id", "event", "param"}, 
			                                 new string[] { deviceId.ToString(), eventId.ToString(), eventParameter.ToString()},
			                                 delegate(string res, bool success) {		
			});
		}
	}

	public static void PreloadLocalizationFiles(Action ofFinish) {
		// The request sends the current language code, the JSON-encoded catalog hashcodes and the
		// comma-joined list of files to preload.
		ConnectionManager.CallServerApi("get_preload_localizations", 
		                                    new string[] {"lang_id", "hashcodes", "files"}, 
		                                    new string[] { Localizations.currentLangCode, MiniJSON_dortador.jsonEncode(Catalogs.GetHashcodes()), String.Join(",",Localizations.preloadFiles) }, 
		                                    delegate(string result, bool success) {
			// Files are loaded only on success with a non-empty reply and while Catalogs.is_loaded
			// is false. ofFinish runs in every case, so the caller carries on even when preloading
			// does nothing.
			if (success && !String.IsNullOrEmpty(result) && !Catalogs.is_loaded) {
				IDictionary jsonObj = (IDictionary)MiniJSON_dortador.jsonDecode(result);
				Localizations.LoadDataFiles(jsonObj, Localizations.preloadFiles);	
			}
			ofFinish();
		});
	}
}

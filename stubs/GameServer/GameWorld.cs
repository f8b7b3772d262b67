// A plain stand-in for the game's server, not a rebuilt server: players kept in memory, the catalogs
// from catalogs.json, and the answers to the client's login, commands and api calls.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;

namespace GameServer
{
	internal sealed partial class GameWorld
	{
		private readonly GameServerHost host;
		private readonly JsonObject data;
		private readonly ConcurrentDictionary<string, PlayerState> players = new ConcurrentDictionary<string, PlayerState>();
		private readonly ConcurrentDictionary<int, PlayerState> tokens = new ConcurrentDictionary<int, PlayerState>();
		private int lastToken = 1000;
		private int lastDeviceNumber;
		internal readonly ChatRoom chat;

		public GameWorld(GameServerHost host)
		{
			this.host = host;
			using (Stream stream = typeof(GameWorld).Assembly.GetManifestResourceStream("GameServer.catalogs.json"))
				data = (JsonObject)JsonNode.Parse(stream, null, new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip });
			chat = new ChatRoom(host);
		}

		private JsonNode CatalogPart(string name)
		{
			return data["catalogs"][name];
		}

		public PlayerState FindPlayer(string key)
		{
			if (key == null)
				return null;
			PlayerState player;
			if (players.TryGetValue(key, out player))
				return player;
			return PlayerByToken(key);
		}

		public PlayerState PlayerByToken(string token)
		{
			int number;
			PlayerState player;
			if (int.TryParse(token, NumberStyles.Integer, CultureInfo.InvariantCulture, out number) && tokens.TryGetValue(number, out player))
				return player;
			return null;
		}

		private PlayerState CreatePlayer(string deviceId)
		{
			JsonObject start = (JsonObject)data["new_player"];
			PlayerState player = new PlayerState();
			player.DeviceId = deviceId;
			player.Token = Interlocked.Increment(ref lastToken);
			player.Name = "Player" + player.Token;
			player.Gold = (int)start["gold"];
			player.Crystals = (int)start["crystals"];
			player.Level = (int)start["title_id"];
			player.MaxLives = (int)CatalogPart("main")["max_lives"];
			player.Lives = player.MaxLives;
			player.SecondsToRestore = (int)(double)CatalogPart("main")["live_regenerate_time"];
			player.GuideProgress = (int)start["guide_progress"];
			foreach (KeyValuePair<string, JsonNode> guide in (JsonObject)start["guide_data"])
				player.Guides[guide.Key] = (int)guide.Value;
			player.Weapons.Add(NewItem(0, ItemIds("weapons")[0]));
			player.Shields.Add(NewItem(1, ItemIds("shields")[0]));
			player.Armors.Add(NewItem(2, ItemIds("armors")[0]));
			return player;
		}

		private List<int> ItemIds(string catalog)
		{
			List<int> ids = new List<int>();
			foreach (JsonNode item in (JsonArray)CatalogPart(catalog))
				ids.Add((int)item["item_level"]);
			return ids;
		}

		private ItemState NewItem(int type, int id)
		{
			return new ItemState { Type = type, Id = id, Level = 1, NextUpgradeCost = UpgradeCost(type, id) };
		}

		private static string CatalogName(int type)
		{
			return type == 0 ? "weapons" : type == 1 ? "shields" : "armors";
		}

		private JsonNode CatalogItem(int type, int id)
		{
			foreach (JsonNode item in (JsonArray)CatalogPart(CatalogName(type)))
			{
				if ((int)item["item_level"] == id)
					return item;
			}
			return null;
		}

		private int UpgradeCost(int type, int id)
		{
			JsonNode item = CatalogItem(type, id);
			return item == null ? 0 : (int)item["upgrade_cost"];
		}

		public string Login(NameValueCollection form, string deviceHeader)
		{
			int loginType = int.Parse(form["login_type"] ?? "3", CultureInfo.InvariantCulture);
			if (loginType == 1)
				return Json(new JsonObject { ["result"] = "check", ["exist"] = false });
			if (loginType == -1)
			{
				LeaveGame(PlayerByToken(form["login"]));
				return Json(new JsonObject { ["result"] = "Logout" });
			}
			if (loginType != 3)
				return Json(new JsonObject { ["result"] = "MissingLoginTypeArgument" });

			string deviceId = string.IsNullOrEmpty(form["login"]) ? deviceHeader : form["login"];
			PlayerState player = players.GetOrAdd(deviceId, CreatePlayer);
			tokens[player.Token] = player;
			bool isNew = player.IsNew;
			player.IsNew = false;
			player.SessionNumber++;
			player.OnlineStatus = 1;

			JsonObject answer = new JsonObject
			{
				["result"] = "Success",
				["client_token"] = player.Token,
				["is_new_player"] = isNew,
				["player_data"] = player.ToJson(),
				["chat_server_url"] = host.Url + "/chat/",
				["glory_count"] = player.Glory,
				["need_restore_activity"] = false
			};
			answer["player_data"]["clan_info"] = PlayerClanInfo(player);
			if (host.SuperDealJson != null)
				answer["player_data"]["superdeal_update"] = new JsonObject { ["superdeal_data"] = JsonNode.Parse(host.SuperDealJson) };
			if (achievementProgress.ContainsKey(player.DeviceId))
				answer["player_data"]["achievements_data"] = AchievementsJson(player);
			return Json(answer);
		}

		public string Api(string api, NameValueCollection form, string deviceId)
		{
			PlayerState player = PlayerByToken(form["uid"]);
			switch (api)
			{
				case "need_check_licence":
					return "True";
				case "send_licence_check_result":
				case "send_device_stat":
				case "log_stat":
					return "OK";
				case "get_device_id":
					return Json(new JsonObject { ["device_id"] = Interlocked.Increment(ref lastDeviceNumber) });
				case "get_catalogs":
					return Catalogs(form["locale_files"]);
				case "get_preload_localizations":
					return Json(LocalizationFiles((JsonObject)data["preload_localizations"], form["files"]));
			}
			if (player == null)
				return "WrongConnection";
			lock (player)
			{
				switch (api)
				{
					case "get_items_upgrade_params":
						return ItemsAnswer(player, null);
					case "upgrade_item":
						return UpgradeItem(player, Int(form, "type"), Int(form, "id"));
					case "upgrade_skill":
						return UpgradeSkill(player, Int(form, "skill_id"));
					case "buy_skin":
						return BuySkin(player, Int(form, "skin_id"));
					case "speed_up_item_upgrade":
						return SpeedUp(player, player.FindItem(Int(form, "type"), Int(form, "id")));
					case "speed_up_skill_upgrade":
						return SpeedUp(player, player.FindItem(3, Int(form, "skill_id")));
					case "speed_up_skin_upgrade":
						return SpeedUp(player, player.FindItem(4, Int(form, "skin_id")));
					case "get_achievement_reward":
						return AchievementReward(player, Int(form, "anum"), Int(form, "fulfillment"));
					case "reset_achievement_reward":
						player.AchievementRewards[form["anum"]] = 0;
						return Json(Money(player, "rac", 0));
					case "get_request_award":
						return Json(player.MoneyJson());
				}
			}
			return Json(Money(player, "result", "Success"));
		}

		public string Command(string command, NameValueCollection form)
		{
			PlayerState player = PlayerByToken(form["uid"]);
			if (player == null)
				return "WrongConnection";
			lock (player)
				return PlayerCommand(player, command, form);
		}

		private string PlayerCommand(PlayerState player, string command, NameValueCollection form)
		{
			switch (command)
			{
				case "login_completed":
				case "Ping":
					return "Success";
				case "get_char_info":
					return Json(player.ToJson());
				case "change_availability_status":
					player.OnlineStatus = Int(form, "new_status");
					return "OperationSuccess";
				case "get_player_online_status":
					return IsOnline(PlayerByToken(form["player_id"])) ? "online" : "offline";
				case "get_online_statuses":
					return OnlineStatuses(form["uids"]);
				case "get_users_locale_codes":
					return LocaleCodes(form["uids"]);
				case "set_start_data":
					return SetStartData(player, form);
				case "update_guide_data":
					player.Guides[form["guide_name"]] = Int(form, "guide_state");
					return "Success";
				case "update_additional_guide_progress":
					player.SkillGuideComplete = Int(form, "new_skill_guide_progress");
					player.SettingsGuideComplete = Int(form, "new_settings_guide_progress");
					player.CampaignGuideComplete = Int(form, "new_campaign_guide_progress");
					player.GameModeGuidePhase = Int(form, "new_game_mode_guide_phase");
					player.ActiveSkillGuideState = Int(form, "new_active_skill_guide_state");
					return "Success";
				case "update_active_skills":
					player.ActiveSkills = form["active_skills"];
					return "Success";
				case "update_items_state":
					player.WeaponDurability = Int(form, "weapon_level");
					player.ShieldDurability = Int(form, "shield_level");
					return "Success";
				case "update_gold_count":
					player.Gold = Int(form, "gold_count");
					player.Crystals = Int(form, "crystals_count");
					return "Success";
				case "update_win_count":
					player.Wins = Int(form, "win_count");
					player.Loses = Int(form, "defeat_count");
					player.TournamentWins = Int(form, "tournament_wins");
					player.TournamentCount = Int(form, "tournament_count");
					return "Success";
				case "update_use_statistics":
					player.IsPlayerInvited = Int(form, "is_player_invited");
					return "Success";
				case "update_lives_time_stamp":
					player.Lives = Int(form, "lives_count");
					return "Success";
				case "update_device_push_token":
					player.PushToken = form["token"];
					return "Success";
				case "get_win_statistic":
					return WinStatistic(player);
				case "get_live_data":
					return Json(player.LiveData());
				case "consume_live":
					if (player.AdditionalLives > 0)
						player.AdditionalLives--;
					else if (player.Lives > 0)
						player.Lives--;
					return Json(player.LiveData());
				case "restore_lives":
					player.Lives = player.MaxLives;
					return Json(player.LiveData());
				case "add_additional_lives":
					player.AdditionalLives++;
					return Json(player.LiveData());
				case "exchange_crystals":
					return ExchangeCrystals(player, Int(form, "exchange_group_id"));
				case "repair_item":
					return RepairItem(player, Int(form, "item_type") == 1);
				case "get_daily_quest_award":
					if (player.QuestProgress >= 3 && !player.QuestAwardTaken)
					{
						player.QuestAwardTaken = true;
						player.Gold += 200;
						host.Push(player.DeviceId, Json(new JsonObject { ["com"] = "DailyQuestUpdate", ["get_award"] = player.MoneyJson() }));
					}
					return "Success";
				case "apply_daily_reward":
					return ApplyDailyReward(player);
				case "get_banner_data":
					return Json(new JsonObject { ["result"] = "Success", ["first_banner_type"] = 0, ["second_banner_type"] = 0 });
				case "start_map_point":
					return TrainingBattle(player, form["point_id"]) ?? StartMapPoint(player, form["point_id"]);
				case "send_message_to_game_activity":
					return GameActivity(player, form["command_type"], form["data"]);
				case "get_another_player_info":
					return AnotherPlayerInfo(PlayerByToken(form["player_id"]) ?? player);
				case "merge_accounts":
					return "OperationFailed";
				case "invite_friend_for_battle":
					return InviteForBattle(player, PlayerByToken(form["friend_id"]));
				case "invite_friend_for_battle_confirm":
					return ConfirmInvite(player, PlayerByToken(form["opponent_id"]));
			}
			string social = SocialCommand(player, command, form);
			if (social != null)
				return social;
			string friends = FriendsCommand(player, command, form);
			if (friends != null)
				return friends;
			return Json(Money(player, "result", "Success"));
		}

		private string Catalogs(string localeFiles)
		{
			JsonObject answer = (JsonObject)data["catalogs"].DeepClone();
			JsonObject hashcodes = new JsonObject();
			foreach (KeyValuePair<string, JsonNode> part in answer)
				hashcodes[part.Key] = "1";
			answer["localization_strings"] = LocalizationFiles((JsonObject)data["localization_strings"], localeFiles);
			answer["multilanguage_localizations"] = data["multilanguage_localizations"].DeepClone();
			answer["hashcodes"] = hashcodes;
			return Json(answer);
		}

		private static JsonObject LocalizationFiles(JsonObject source, string files)
		{
			JsonObject answer = new JsonObject();
			foreach (string file in (files ?? string.Empty).Split(',', StringSplitOptions.RemoveEmptyEntries))
				answer[file] = source.ContainsKey(file) ? source[file].DeepClone() : new JsonObject();
			return answer;
		}

		private string ItemsAnswer(PlayerState player, bool? isItemUpgraded)
		{
			JsonObject answer = player.ItemsJson();
			answer["gold_count"] = player.Gold;
			answer["crystal_count"] = player.Crystals;
			if (isItemUpgraded != null)
				answer["is_item_upgraded"] = isItemUpgraded.Value;
			return Json(answer);
		}

		private bool Pay(PlayerState player, int cost, int costType)
		{
			if (costType == 1)
			{
				if (player.Crystals < cost)
					return false;
				player.Crystals -= cost;
			}
			else
			{
				if (player.Gold < cost)
					return false;
				player.Gold -= cost;
			}
			return true;
		}

		private string UpgradeItem(PlayerState player, int type, int id)
		{
			ItemState item = player.FindItem(type, id);
			int cost = item == null ? UpgradeCost(type, id) : item.NextUpgradeCost;
			JsonNode entry = CatalogItem(type, id);
			if (entry == null || item != null && item.Upgrading || !Pay(player, cost, 0))
				return ItemsAnswer(player, false);
			int level = item == null ? 1 : item.Level + 1;
			if (item == null)
				player.ItemsOfType(type).Add(item = NewItem(type, id));
			item.StartUpgrade(level, (int)entry["seconds_to_upgrade"]);
			return ItemsAnswer(player, item.Seconds == 0);
		}

		// The card's step from the given level to the next one, or null at its last level.
		private JsonNode CardLevel(int skillId, int level)
		{
			JsonNode card = null;
			foreach (JsonNode entry in (JsonArray)CatalogPart("cards"))
			{
				if ((int)entry["id"] == skillId)
					card = entry;
			}
			JsonArray levels = card == null ? null : (JsonArray)card["levels"];
			return levels == null || level >= levels.Count ? null : levels[level];
		}

		private string UpgradeSkill(PlayerState player, int skillId)
		{
			ItemState skill = player.FindItem(3, skillId);
			JsonNode step = CardLevel(skillId, skill == null ? 0 : skill.Level);
			if (step == null || skill != null && skill.Upgrading)
				return ItemsAnswer(player, null);
			int costType = step["cost_type"] == null ? 0 : (int)step["cost_type"];
			if (!Pay(player, (int)step["upgrade_cost"], costType))
				return ItemsAnswer(player, null);
			if (skill == null)
			{
				skill = new ItemState { Type = 3, Id = skillId, Level = 0 };
				player.Skills.Add(skill);
			}
			skill.StartUpgrade(skill.Level + 1, step["upgrade_time"] == null ? 0 : (int)step["upgrade_time"]);
			return ItemsAnswer(player, null);
		}

		private string BuySkin(PlayerState player, int skinId)
		{
			JsonArray skins = (JsonArray)CatalogPart("skins");
			if (skinId < 0 || skinId >= skins.Count || player.FindItem(4, skinId) != null)
				return ItemsAnswer(player, null);
			JsonNode skin = skins[skinId];
			int costType = skin["cost_type"] == null ? 0 : (int)skin["cost_type"];
			if (Pay(player, (int)skin["upgrade_cost"], costType))
				player.Skins.Add(new ItemState { Type = 4, Id = skinId, Level = skinId });
			return ItemsAnswer(player, null);
		}

		private string SpeedUp(PlayerState player, ItemState item)
		{
			if (item != null && item.Seconds > 0)
			{
				JsonNode entry = item.Type <= 2 ? CatalogItem(item.Type, item.Id) : item.Type == 3 ? CardLevel(item.Id, item.Level) : null;
				int cost = entry == null || entry["crystals_cost"] == null ? 0 : SpeedUpCost((int)entry["crystals_cost"], (int)(entry["seconds_to_upgrade"] ?? entry["upgrade_time"]), item.Seconds);
				if (Pay(player, cost, 1))
					item.Seconds = 0;
			}
			return ItemsAnswer(player, null);
		}

		// The crystals that end an upgrade of fullSeconds early with the given seconds left, priced
		// as the client prices it: a line between whole-crystal prices at a minute, an hour, a day
		// and a week left, scaled by the main catalog's portions.
		private int SpeedUpCost(float fullCost, float fullSeconds, float seconds)
		{
			if (fullSeconds == 0)
				return 0;
			JsonNode main = CatalogPart("main");
			float[] marks = { 60f, 3600f, 86400f, 604800f };
			float[] portions = { (float)main["minute_portion"], (float)main["hour_portion"], (float)main["day_portion"], (float)main["week_portion"] };
			int span = fullSeconds <= marks[1] ? 0 : fullSeconds <= marks[2] ? 1 : 2;
			float full = fullCost / ((fullSeconds - marks[span]) * (portions[span + 1] - portions[span]) / (marks[span + 1] - marks[span]) + portions[span]);
			if (seconds < marks[0])
				return (int)Math.Ceiling(full * portions[0]);
			int step = seconds < marks[1] ? 0 : seconds < marks[2] ? 1 : 2;
			float low = (float)Math.Ceiling(full * portions[step]);
			float high = (float)Math.Ceiling(full * portions[step + 1]);
			return (int)Math.Ceiling((high - low) / (marks[step + 1] - marks[step]) * (seconds - marks[step]) + low);
		}

		private string AchievementReward(PlayerState player, int anum, int fulfillment)
		{
			JsonNode shape = null;
			foreach (JsonNode entry in (JsonArray)CatalogPart("achievements"))
			{
				if ((int)entry["anum"] == anum)
					shape = entry;
			}
			string key = anum.ToString(CultureInfo.InvariantCulture);
			int received;
			player.AchievementRewards.TryGetValue(key, out received);
			if (shape == null || fulfillment <= received || fulfillment > 3)
				return Json(new JsonObject { ["error"] = "NoReward" });
			for (int tier = received; tier < fulfillment; tier++)
				player.Crystals += (int)shape["rewards"][tier];
			player.AchievementRewards[key] = fulfillment;
			return Json(Money(player, "rac", fulfillment));
		}

		private string SetStartData(PlayerState player, NameValueCollection form)
		{
			player.Name = form["newNickName"] ?? player.Name;
			player.AvatarType = Int(form, "avatar_data_type");
			player.AvatarId = Int(form, "avatar_data_id");
			player.AvatarColor = Int(form, "avatar_data_color");
			player.SkinId = Int(form, "newSkinId");
			player.FlagId = Int(form, "newFlagId");
			player.Gender = Int(form, "newGender");
			player.FlagColor = Int(form, "new_flag_color");
			player.EquippedWeapon = Int(form, "equipped_weapon");
			player.EquippedShield = Int(form, "equipped_shield");
			player.EquippedArmor = Int(form, "equipped_armor");
			player.EquippedSkin = Int(form, "equipped_skin");
			if (!string.IsNullOrEmpty(form["extended_skin"]))
				player.ExtendedSkin = JsonNode.Parse(form["extended_skin"]) as JsonObject;
			return "OperationSuccess";
		}

		private string WinStatistic(PlayerState player)
		{
			return Json(new JsonObject
			{
				["win_count"] = player.Wins,
				["lose_count"] = player.Loses,
				["win_count_per_title"] = player.Wins,
				["lose_count_per_title"] = player.Loses,
				["tournament_win_count"] = player.TournamentWins,
				["tournament_lose_count"] = player.TournamentCount - player.TournamentWins,
				["tournament_win_count_per_title"] = player.TournamentWins,
				["tournament_lose_count_per_title"] = player.TournamentCount - player.TournamentWins
			});
		}

		private string ExchangeCrystals(PlayerState player, int group)
		{
			JsonArray perTitle = (JsonArray)CatalogPart("currency")["crystals_in_purchase_per_title"];
			JsonArray groups = (JsonArray)perTitle[Math.Min(player.Level, perTitle.Count - 1)];
			if (group < 0 || group >= groups.Count)
				return "OperationFailed";
			int crystals = (int)groups[group];
			if (player.Crystals < crystals)
				return "NotEnoughCrystals";
			player.Crystals -= crystals;
			player.Gold += crystals * (int)CatalogPart("currency")["crystals_to_gold_exchange_rate"];
			return Json(new JsonObject { ["new_gold"] = player.Gold, ["new_crystals"] = player.Crystals });
		}

		private string RepairItem(PlayerState player, bool isWeapon)
		{
			JsonArray costs = (JsonArray)CatalogPart("main")["repair"];
			int cost = (int)costs[Math.Min(player.Level, costs.Count - 1)];
			if (!Pay(player, cost, 0))
				return Json(new JsonObject { ["operation_result"] = "NotEnoughGold" });
			if (isWeapon)
				player.WeaponDurability = 0;
			else
				player.ShieldDurability = 0;
			return Json(new JsonObject
			{
				["operation_result"] = "Success",
				["gold_data"] = player.Gold,
				["weapon_durability"] = player.WeaponDurability,
				["shield_durability"] = player.ShieldDurability
			});
		}

		private string ApplyDailyReward(PlayerState player)
		{
			if (player.DailyRewardDay < 0)
				return Json(new JsonObject { ["result"] = "Failed" });
			JsonObject answer = new JsonObject { ["result"] = "Success" };
			foreach (JsonNode reward in (JsonArray)CatalogPart("daily_rewards"))
			{
				if ((int)reward["dn"] != player.DailyRewardDay)
					continue;
				int amount = (int)reward["ra"];
				switch ((int)reward["rt"])
				{
					case 0:
						player.Gold += amount;
						answer["gold_change"] = player.Gold;
						break;
					case 1:
						player.Crystals += amount;
						answer["crystal_change"] = player.Crystals;
						break;
					default:
						player.AdditionalLives += amount;
						answer["live_change"] = player.LiveData();
						break;
				}
			}
			player.DailyRewardDay = -1;
			answer["seconds_to_next"] = 86400;
			return Json(answer);
		}

		private JsonObject MapPoint(string pointId)
		{
			JsonObject map = (JsonObject)CatalogPart("map");
			return pointId != null && map.ContainsKey(pointId) ? (JsonObject)map[pointId] : null;
		}

		private string StartMapPoint(PlayerState player, string pointId)
		{
			JsonObject point = MapPoint(pointId);
			if (point == null)
				return Json(new JsonObject { ["result"] = "Failed" });
			int type = point["type"] == null ? 0 : (int)point["type"];
			int award = point["award_count"] == null ? 0 : (int)point["award_count"];
			if (type == 4)
			{
				player.Gold += award;
				return Json(new JsonObject { ["result"] = "AddGold", ["new_gold_count"] = player.Gold });
			}
			if (type == 5)
			{
				player.Crystals += award;
				return Json(new JsonObject { ["result"] = "AddCrystals", ["new_crystal_count"] = player.Crystals });
			}
			if (type == 0 || type == 2 || type == 11)
				return StartModeGrid(player, pointId, type);
			int mainGuide;
			player.Guides.TryGetValue("main_guide", out mainGuide);
			// Until the main guide ends, a lord gives his quest in his dialog and no battle.
			if (type == 3 && mainGuide != MainGuideEnded)
				return Json(new JsonObject { ["result"] = "NextStage" });
			player.PendingAward = new JsonObject { ["point_id"] = pointId };
			int battleType = type == 1 ? 2 : type == 3 ? 4 : 0;
			host.Push(player.DeviceId, Json(new JsonObject
			{
				["com"] = "battle_message",
				["battle_command_type"] = "new_battle",
				["data"] = new JsonObject
				{
					["battle_type"] = battleType,
					["battle_location"] = 0,
					["player_index"] = 0,
					["players"] = new JsonArray(BattlePlayer(player), BotPlayer(player, pointId))
				}
			}));
			return Json(new JsonObject { ["result"] = "NextStage" });
		}

		private string StartModeGrid(PlayerState player, string pointId, int type)
		{
			JsonArray players = new JsonArray();
			for (int i = 0; i < (type == 2 ? 8 : 3); i++)
			{
				players.Add(new JsonObject
				{
					["name"] = i == 0 && type == 2 ? player.Name : pointId + "_" + i,
					["title_id"] = player.Level,
					["avatar_data"] = new JsonObject { ["type"] = player.AvatarType, ["id"] = player.AvatarId, ["color"] = player.AvatarColor },
					["flag_border_id"] = 0,
					["award_data"] = new JsonObject { ["count"] = 100 * (i + 1), ["award_type"] = 0, ["is_award_received"] = false },
					["is_bot_defeated"] = i < player.GuardianRound
				});
			}
			if (type == 2)
				StartTournament(player, pointId, players);
			else if (type == 11)
				StartGuardians(player, players);
			else
			{
				if (player.Lives > 0)
					player.Lives--;
				host.Push(player.DeviceId, Json(new JsonObject { ["com"] = "GameActivity", ["command_parameters"] = new JsonObject { ["command_type"] = "update_lives", ["live_data"] = player.LiveData() } }));
				JsonArray awards = new JsonArray();
				for (int i = 0; i < 16; i++)
					awards.Add(new JsonObject { ["type"] = i % 2, ["count"] = 10 * (i + 1) });
				randomBattles[player.DeviceId] = new RandomBattle { PointId = pointId, Awards = awards };
				host.PushCommand(player.DeviceId, "start_multiplayer_layer", Json(new JsonObject { ["awards"] = awards.DeepClone() }));
			}
			return Json(new JsonObject { ["result"] = "NextStage" });
		}

		private void GuardianAward(PlayerState player)
		{
			int oldGold = player.Gold;
			player.Gold += 100 * player.GuardianRound;
			host.PushCommand(player.DeviceId, "award_applied_on_guardian_mode", Json(new JsonObject { ["gold"] = new JsonObject { ["old_value"] = oldGold, ["new_value"] = player.Gold } }));
		}

		private JsonObject BattlePlayer(PlayerState player)
		{
			JsonArray skills = new JsonArray();
			foreach (string skill in player.ActiveSkills.Split(';'))
			{
				ItemState owned = player.FindItem(3, int.Parse(skill, CultureInfo.InvariantCulture));
				skills.Add(owned != null ? new JsonObject { ["skill_id"] = owned.Id, ["skill_level"] = owned.Level } : new JsonObject { ["skill_id"] = 0, ["skill_level"] = 1 });
			}
			return new JsonObject
			{
				["PlayerName"] = player.Name,
				["PlayerHealth"] = CatalogPart("battle_parameters")["training_bot_health"].ToString(),
				["AvatarData"] = new JsonObject { ["type"] = player.AvatarType, ["id"] = player.AvatarId, ["color"] = player.AvatarColor },
				["Flag"] = player.FlagId.ToString(CultureInfo.InvariantCulture),
				["Skills"] = skills,
				["ExtendedSkin"] = player.ExtendedSkin != null ? player.ExtendedSkin.DeepClone() : new JsonObject(),
				["ExperienceLevel"] = player.Level.ToString(CultureInfo.InvariantCulture),
				["WinCount"] = player.Wins.ToString(CultureInfo.InvariantCulture),
				["LoseCount"] = player.Loses.ToString(CultureInfo.InvariantCulture),
				["ServerId"] = player.Token.ToString(CultureInfo.InvariantCulture)
			};
		}

		private JsonObject BotPlayer(PlayerState player, string pointId)
		{
			return new JsonObject
			{
				["PlayerName"] = pointId,
				["PlayerHealth"] = CatalogPart("battle_parameters")["training_bot_health"].ToString(),
				["Flag"] = "0",
				["Skills"] = new JsonArray(new JsonObject { ["skill_id"] = 0, ["skill_level"] = 1 }, new JsonObject { ["skill_id"] = 0, ["skill_level"] = 1 }, new JsonObject { ["skill_id"] = 0, ["skill_level"] = 1 }),
				["ExtendedSkin"] = new JsonObject(),
				["ExperienceLevel"] = player.Level.ToString(CultureInfo.InvariantCulture),
				["ServerId"] = "0"
			};
		}

		private string GameActivity(PlayerState player, string commandType, string data)
		{
			switch (commandType)
			{
				case "turn_data":
					BattleRound(player, data);
					break;
				case "player_want_leave":
					LeaveBattle(player);
					break;
				case "battle_finished":
					if (!FinishModeBattle(player))
						FinishBattle(player);
					break;
				case "get_next_battle":
					NextModeBattle(player);
					break;
				case "get_award_in_main_grid":
					TakeGuardianAward(player);
					break;
				case "on_guardian_mode_finished":
					FinishGuardians(player);
					break;
				case "winner_viewed":
				case "player_want_exit_from_tournament":
					EndTournament(player);
					break;
				case "chest_award_get":
					ChestAward(player);
					break;
				case "on_result_menu_close":
					if (!ReturnToModeGrid(player))
						BackToMainMenu(player);
					break;
				case "on_exit_from_activity_layer":
					LeaveGuardians(player);
					BackToMainMenu(player);
					break;
			}
			return "Success";
		}

		private const int HitDamage = 1000;

		// One round against the bot, which defends zones 0 and 1 and attacks zone 0, or between two
		// players once both have sent their turn: a blow on a zone that is not defended takes
		// HitDamage; the first at zero health loses. Each side's rage, less the rage_cost of the skill
		// its turn activates, grows per blow landed and per blow received or blocked, up to the limit.
		// The battle's health, rage and turns are kept with the first player, each side's own count
		// and outcome with that side.
		private void BattleRound(PlayerState player, string turn)
		{
			JsonObject move = (JsonObject)JsonNode.Parse(turn);
			if (player.PendingAward == null)
				player.PendingAward = new JsonObject();
			int index = player.PendingAward["player_index"] == null ? 0 : (int)player.PendingAward["player_index"];
			PlayerState opponent = Opponent(player);
			PlayerState[] sides = opponent == null ? new[] { player } : index == 0 ? new[] { player, opponent } : new[] { opponent, player };
			lock (sides[0])
			{
				JsonObject battle = sides[0].PendingAward;
				if (battle == null || sides[sides.Length - 1].PendingAward == null)
					return;
				battle["turn_" + index] = new JsonObject { ["skill_id"] = move["activated_skill"] == null ? -1 : int.Parse((string)move["activated_skill"], CultureInfo.InvariantCulture), ["defend_zones"] = JsonNode.Parse((string)move["defend_zones"]), ["attack_zones"] = JsonNode.Parse((string)move["attack_zones"]) };
				if (opponent == null)
					battle["turn_1"] = new JsonObject { ["skill_id"] = -1, ["defend_zones"] = new JsonArray(0, 1), ["attack_zones"] = new JsonArray(0) };
				else if (battle["turn_" + (1 - index)] == null)
					return;
				JsonArray turns = new JsonArray(battle["turn_0"].DeepClone(), battle["turn_1"].DeepClone());
				battle.Remove("turn_0");
				battle.Remove("turn_1");
				int start = int.Parse(CatalogPart("battle_parameters")["training_bot_health"].ToString(), CultureInfo.InvariantCulture);
				if (battle["health"] == null)
					battle["health"] = new JsonArray(start, start);
				JsonArray health = (JsonArray)battle["health"];
				bool[] hits = new bool[2];
				int[] oldHealth = { (int)health[0], (int)health[1] };
				for (int i = 0; i < 2; i++)
				{
					JsonArray attack = (JsonArray)turns[i]["attack_zones"];
					hits[i] = attack.Count > 0 && !((JsonArray)turns[1 - i]["defend_zones"]).Any(zone => (int)zone == (int)attack[0]);
				}
				health[0] = Math.Max(0, oldHealth[0] - (hits[1] ? HitDamage : 0));
				health[1] = Math.Max(0, oldHealth[1] - (hits[0] ? HitDamage : 0));
				bool[] wins = { (int)health[1] == 0, (int)health[0] == 0 && (int)health[1] > 0 };
				JsonNode parameters = CatalogPart("battle_parameters");
				if (battle["rage"] == null)
					battle["rage"] = new JsonArray(0, 0);
				JsonArray rage = (JsonArray)battle["rage"];
				int[] landed = new int[2], taken = new int[2];
				for (int i = 0; i < 2; i++)
				{
					landed[i] = hits[i] ? (int)parameters["rage_for_success_hit"] : 0;
					taken[i] = ((JsonArray)turns[1 - i]["attack_zones"]).Count > 0 ? (int)parameters["rage_for_received_hit"] : 0;
					rage[i] = Math.Min((int)parameters["rage_limit"], Math.Max(0, (int)rage[i] - RageCost(i < sides.Length ? sides[i] : null, (int)turns[i]["skill_id"])) + landed[i] + taken[i]);
				}
				for (int i = 0; i < sides.Length; i++)
				{
					JsonObject side = sides[i].PendingAward;
					Count(side, "rounds_count", true);
					Count(side, "hits", hits[i]);
					Count(side, "blocks", !hits[1 - i]);
					Count(side, "failed_blocks", hits[1 - i]);
					side["won"] = wins[i];
				}
				string round = Json(new JsonObject
				{
					["com"] = "battle_message",
					["battle_command_type"] = "round_data",
					["data"] = new JsonObject
					{
						["is_first_player"] = true,
						["attack_animations"] = new JsonArray(0, 0),
						["block_animations"] = new JsonArray(0, 0),
						["receive_damage_animations"] = new JsonArray(0, 0),
						["players"] = turns,
						["turn_dump"] = new JsonObject
						{
							["is_hit_success"] = new JsonArray(hits[0], hits[1]),
							["is_player_win"] = new JsonArray(wins[0], wins[1]),
							["hits"] = new JsonArray(
								new JsonArray(new JsonObject { ["rage_change"] = landed[0] }, new JsonObject { ["health"] = (int)health[1] - oldHealth[1], ["control_health"] = (int)health[1], ["rage_change"] = taken[1], ["control_rage"] = (int)rage[1] }),
								new JsonArray(new JsonObject { ["health"] = (int)health[0] - oldHealth[0], ["control_health"] = (int)health[0], ["rage_change"] = taken[0], ["control_rage"] = (int)rage[0] }, new JsonObject { ["rage_change"] = landed[1] })),
							["on_round_end"] = new JsonArray(new JsonObject(), new JsonObject())
						}
					}
				});
				foreach (PlayerState side in sides)
					host.Push(side.DeviceId, round);
			}
		}

		// The rage_cost of the card in the player's active skill slot, at the level the player owns it.
		private int RageCost(PlayerState player, int slot)
		{
			ItemState skill = slot < 0 ? null : player.FindItem(3, int.Parse(player.ActiveSkills.Split(';')[slot], CultureInfo.InvariantCulture));
			return skill == null ? 0 : (int)CardLevel(skill.Id, skill.Level - 1)["rage_cost"];
		}

		private static void Count(JsonObject side, string key, bool counted)
		{
			side[key] = Tally(side, key) + (counted ? 1 : 0);
		}

		private static int Tally(JsonObject side, string key)
		{
			return side[key] == null ? 0 : (int)side[key];
		}

		private PlayerState Opponent(PlayerState player)
		{
			return player.PendingAward == null || player.PendingAward["opponent"] == null ? null : PlayerByToken(player.PendingAward["opponent"].ToString());
		}

		// The leaver loses; the other player, if any, is told and wins.
		private void LeaveBattle(PlayerState player)
		{
			bool leaverFirst = player.PendingAward == null || player.PendingAward["player_index"] == null || (int)player.PendingAward["player_index"] == 0;
			string message = Json(new JsonObject { ["com"] = "battle_message", ["battle_command_type"] = "leave_accepted", ["data"] = new JsonObject { ["win_players"] = new JsonArray(!leaverFirst, leaverFirst) } });
			PlayerState opponent = Opponent(player);
			lock (leaverFirst || opponent == null ? player : opponent)
			{
				if (player.PendingAward != null)
					player.PendingAward["won"] = false;
				if (opponent != null && opponent.PendingAward != null)
					opponent.PendingAward["won"] = true;
			}
			host.Push(player.DeviceId, message);
			if (opponent != null)
				host.Push(opponent.DeviceId, message);
		}

		private string InviteForBattle(PlayerState player, PlayerState friend)
		{
			string refusal = InviteRefusal(friend);
			if (refusal != null)
				return refusal;
			host.Push(friend.DeviceId, Json(new JsonObject
			{
				["com"] = "invite_command",
				["invite_type"] = 1,
				["player_data"] = new JsonObject
				{
					["id"] = player.Token,
					["name"] = player.Name,
					["title_id"] = player.Level,
					["sex"] = player.Gender,
					["avatar_data"] = new JsonObject { ["type"] = player.AvatarType, ["id"] = player.AvatarId, ["color"] = player.AvatarColor },
					["flag_color_id"] = player.FlagColor,
					["leader_boards_score"] = player.Glory,
					["win_count"] = player.Wins,
					["defeat_count"] = player.Loses,
					["main_leader_board_score_per_title"] = player.Glory,
					["win_count_per_title"] = player.Wins,
					["defeat_count_per_title"] = player.Loses
				}
			}));
			return "InviteSuccess";
		}

		// The accepted invite starts a battle of the two players, listed inviter first.
		private string ConfirmInvite(PlayerState player, PlayerState inviter)
		{
			if (!IsOnline(inviter))
				return "PlayerOffline";
			foreach (PlayerState side in new[] { player, inviter })
			{
				side.PendingAward = new JsonObject { ["player_index"] = side == player ? 1 : 0, ["opponent"] = (side == player ? inviter : player).Token };
				host.Push(side.DeviceId, Json(new JsonObject
				{
					["com"] = "battle_message",
					["battle_command_type"] = "new_battle",
					["data"] = new JsonObject
					{
						["battle_type"] = 1,
						["battle_location"] = 0,
						["is_direct_invite"] = true,
						["player_index"] = side == player ? 1 : 0,
						["players"] = new JsonArray(BattlePlayer(inviter), BattlePlayer(player))
					}
				}));
			}
			return "InviteSuccess";
		}

		// The result of the battle as it went for this player: its gold, xp and glory, won or lost.
		private void FinishBattle(PlayerState player)
		{
			JsonObject battle = (JsonObject)CatalogPart("battle_parameters");
			JsonObject result = player.PendingAward ?? new JsonObject();
			bool won = result["won"] != null && (bool)result["won"];
			JsonArray goldPerTitle = (JsonArray)battle[won ? "gold_on_win" : "gold_on_lose"];
			JsonArray gloryPerTitle = (JsonArray)battle[won ? "glory_on_win" : "glory_on_lose"];
			int gold = (int)goldPerTitle[Math.Min(player.Level, goldPerTitle.Count - 1)];
			int glory = (int)gloryPerTitle[Math.Min(player.Level, gloryPerTitle.Count - 1)];
			if (!won)
				glory = -Math.Min(player.Glory, glory);
			int xp = (int)CatalogPart("levels")["events_data"][won ? "win" : "lose"];
			string pointId = (string)result["point_id"];
			JsonObject award = new JsonObject
			{
				["old_gold"] = player.Gold,
				["old_crystals"] = player.Crystals
			};
			player.Gold += gold;
			player.Glory += glory;
			if (won)
				player.Wins++;
			else
				player.Loses++;
			player.Xp += xp;
			JsonObject levels = (JsonObject)CatalogPart("levels")["levels_data"];
			string next = (player.Level + 1).ToString(CultureInfo.InvariantCulture);
			if (levels.ContainsKey(next) && player.Xp >= (int)levels[next])
				player.Level++;
			if (pointId != null)
				CountMapPoint(player, pointId, won);
			ClanBattleFinished(player, award, won);
			player.PendingAward = award;
			host.Push(player.DeviceId, Json(new JsonObject
			{
				["com"] = "GameActivity",
				["command_parameters"] = new JsonObject
				{
					["command_type"] = "battle_result_menu",
					["data"] = new JsonObject
					{
						["title_loc"] = "BattleResults",
						["rounds_count"] = Tally(result, "rounds_count"),
						["hits"] = Tally(result, "hits"),
						["blocks"] = Tally(result, "blocks"),
						["failed_blocks"] = Tally(result, "failed_blocks"),
						["gained_gold"] = gold,
						["gained_crystals"] = 0,
						["glory_count"] = glory
					}
				}
			}));
		}

		// A battle at a map point counts there as a win or a loss, and the client hears the point's new totals.
		private void CountMapPoint(PlayerState player, string pointId, bool won)
		{
			int[] progress;
			if (!player.MapProgress.TryGetValue(pointId, out progress))
				player.MapProgress[pointId] = progress = new int[2];
			progress[won ? 0 : 1]++;
			host.Push(player.DeviceId, Json(new JsonObject
			{
				["com"] = "update_map_points",
				["points_data"] = new JsonObject
				{
					["updated_points"] = new JsonArray(new JsonObject
					{
						["id"] = pointId,
						["data"] = new JsonObject { ["win"] = progress[0], ["lose"] = progress[1] }
					})
				}
			}));
		}

		public void OfferChest(PlayerState player, int gold)
		{
			player.PendingAward = new JsonObject { ["old_gold"] = player.Gold, ["old_crystals"] = player.Crystals, ["chest_gold"] = gold };
			host.PushCommand(player.DeviceId, "chest_menu", Json(new JsonObject
			{
				["chest_count"] = 3,
				["select_count"] = 1,
				["win_awards"] = new JsonArray(new JsonObject { ["gold"] = gold }),
				["other_awards"] = new JsonArray(new JsonObject { ["gold"] = gold / 2 }, new JsonObject { ["crystals"] = 5 })
			}));
		}

		private void ChestAward(PlayerState player)
		{
			if (player.PendingAward != null && player.PendingAward["chest_gold"] != null)
				player.Gold += (int)player.PendingAward["chest_gold"];
			BackToMainMenu(player);
		}

		public void BackToMainMenu(PlayerState player)
		{
			JsonObject award = player.PendingAward;
			int oldGold = award != null && award["old_gold"] != null ? (int)award["old_gold"] : player.Gold;
			int oldCrystals = award != null && award["old_crystals"] != null ? (int)award["old_crystals"] : player.Crystals;
			player.PendingAward = null;
			host.Push(player.DeviceId, Json(new JsonObject
			{
				["com"] = "GameActivity",
				["command_parameters"] = new JsonObject
				{
					["command_type"] = "back_to_main_menu",
					["data"] = new JsonObject
					{
						["gold"] = new JsonObject { ["old_value"] = oldGold, ["new_value"] = player.Gold },
						["crystals"] = new JsonObject { ["old_value"] = oldCrystals, ["new_value"] = player.Crystals },
						["live_data"] = player.LiveData(),
						["title_id"] = player.Level,
						["step"] = player.Step,
						["is_need_return_to_clan_quets"] = award != null && award["clan_quest"] != null
					}
				}
			}));
		}

		private string AnotherPlayerInfo(PlayerState other)
		{
			JsonObject info = new JsonObject
			{
				["avatar_data"] = new JsonObject { ["type"] = other.AvatarType, ["id"] = other.AvatarId, ["color"] = other.AvatarColor },
				["avatar_id"] = other.AvatarId,
				["title_id"] = other.Level,
				["title_xp"] = other.Xp,
				["win_count"] = other.Wins,
				["defeat_count"] = other.Loses,
				["win_count_per_title"] = other.Wins,
				["lose_count_per_title"] = other.Loses,
				["tournament_count"] = other.TournamentCount,
				["tournament_win_count"] = other.TournamentWins,
				["tournament_win_count_per_title"] = other.TournamentWins,
				["tournament_lose_count_per_title"] = other.TournamentCount - other.TournamentWins,
				["leader_board_score"] = other.Glory,
				["leader_board_score_per_title"] = other.Glory,
				["flag_id"] = other.FlagId,
				["flag_color"] = other.FlagColor,
				["sex"] = other.Gender,
				["server_id"] = other.Token,
				["nickname"] = other.Name,
				["extended_skin"] = other.ExtendedSkin != null ? other.ExtendedSkin.DeepClone() : new JsonObject(),
				["campaign_progress"] = new JsonArray(),
				["map_progress"] = other.ToJson()["map_progress"].DeepClone(),
				["achieve"] = AchievementsJson(other)
			};
			return Json(new JsonObject { ["player_data"] = info });
		}

		private string OnlineStatuses(string uids)
		{
			List<string> statuses = new List<string>();
			foreach (string uid in (uids ?? string.Empty).Split(','))
				statuses.Add(IsOnline(PlayerByToken(uid)) ? "1" : "0");
			return string.Join(",", statuses);
		}

		private static string LocaleCodes(string uids)
		{
			List<string> codes = new List<string>();
			foreach (string uid in (uids ?? string.Empty).Split(','))
				codes.Add("en");
			return string.Join(",", codes);
		}

		private static JsonObject Money(PlayerState player, string key, JsonNode value)
		{
			JsonObject answer = player.MoneyJson();
			answer[key] = value;
			return answer;
		}

		private static int Int(NameValueCollection form, string key)
		{
			int value;
			int.TryParse(form[key], NumberStyles.Integer, CultureInfo.InvariantCulture, out value);
			return value;
		}

		internal static string Json(JsonNode node)
		{
			return node.ToJsonString();
		}
	}
}

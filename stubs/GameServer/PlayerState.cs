// A plain stand-in for the game's server, not a rebuilt server: one player's values, kept in memory.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json.Nodes;

namespace GameServer
{
	public sealed class ItemState
	{
		public int Type;
		public int Id;
		public int Level = 1;
		public int NextUpgradeCost;
		public bool Upgrading;
		public int LevelAfterUpgrade;
		public DateTime UpgradeEnds;

		// Seconds left of a running upgrade; setting it moves the upgrade's end.
		public int Seconds
		{
			get { return Upgrading ? Math.Max(0, (int)Math.Ceiling((UpgradeEnds - DateTime.UtcNow).TotalSeconds)) : 0; }
			set { UpgradeEnds = DateTime.UtcNow.AddSeconds(value); }
		}

		public void StartUpgrade(int level, int seconds)
		{
			Upgrading = true;
			LevelAfterUpgrade = level;
			Seconds = seconds;
		}

		public JsonObject ToJson()
		{
			return new JsonObject
			{
				["item_id"] = Id,
				["item_level"] = Level,
				["seconds"] = Seconds,
				["item_type"] = Type,
				["next_upgrade_cost"] = NextUpgradeCost
			};
		}
	}

	public sealed class PlayerState
	{
		public string DeviceId;
		public int Token;
		public bool IsNew = true;
		public string Name = string.Empty;
		public int Gold;
		public int Crystals;
		public int Level = 1;
		public int Xp;
		public int Step;
		public int AdditionalLives;
		public int MaxLives;
		public int SecondsToRestore;
		private int lives;
		private DateTime restoreStarted = DateTime.UtcNow;

		// Lives come back one each SecondsToRestore, counted from the time the lives fell below
		// MaxLives, up to MaxLives.
		public int Lives
		{
			get { RestoreLives(); return lives; }
			set { RestoreLives(); lives = value; }
		}

		private void RestoreLives()
		{
			if (lives >= MaxLives || SecondsToRestore <= 0)
			{
				restoreStarted = DateTime.UtcNow;
				return;
			}
			int restored = Math.Min(MaxLives - lives, (int)((DateTime.UtcNow - restoreStarted).TotalSeconds / SecondsToRestore));
			lives += restored;
			restoreStarted = restoreStarted.AddSeconds(restored * SecondsToRestore);
		}

		public int SkinId;
		public int FlagId;
		public int FlagColor;
		public int Gender = 1;
		public int AvatarType;
		public int AvatarId;
		public int AvatarColor;
		public JsonObject ExtendedSkin;
		public int WeaponDurability;
		public int ShieldDurability;
		public int EquippedWeapon;
		public int EquippedShield;
		public int EquippedArmor;
		public int EquippedSkin = -1;
		public string ActiveSkills = "0;0;0";
		public int Wins;
		public int GuardianRound;
		public int Loses;
		public int TournamentWins;
		public int TournamentCount;
		public int IsPlayerInvited;
		public int GuideProgress;
		public int SkillGuideComplete;
		public int SettingsGuideComplete;
		public int CampaignGuideComplete;
		public int GameModeGuidePhase = 1;
		public int ActiveSkillGuideState;
		public int Glory;
		public int WheelGlory;
		public int ClanId = -1;
		public string ClanName = string.Empty;
		public int DailyRewardDay = -1;
		public int Day;
		public int SessionNumber;
		public int OnlineStatus;
		public string PushToken = string.Empty;
		public string ChatUserData = "{}";
		public Dictionary<string, int> Guides = new Dictionary<string, int>();
		public Dictionary<string, int[]> MapProgress = new Dictionary<string, int[]>();
		public List<int> Friends = new List<int>();
		public Dictionary<string, int> AchievementRewards = new Dictionary<string, int>();
		public List<ItemState> Weapons = new List<ItemState>();
		public List<ItemState> Shields = new List<ItemState>();
		public List<ItemState> Armors = new List<ItemState>();
		public List<ItemState> Skills = new List<ItemState>();
		public List<ItemState> Skins = new List<ItemState>();
		public JsonObject PendingAward;
		public int QuestProgress;
		public bool QuestAwardTaken;

		public JsonObject DailyQuestJson()
		{
			JsonArray quests = new JsonArray();
			for (int i = 1; i <= 3; i++)
				quests.Add(new JsonObject { ["id"] = i, ["current_progress"] = Math.Min(QuestProgress, i), ["target_progress"] = i, ["localization_key"] = "daily_quest_" + i });
			return new JsonObject
			{
				["award_data"] = new JsonObject { ["award_type"] = 0, ["count"] = 200 },
				["is_locked_quest"] = false,
				["is_new_quest"] = false,
				["date_end"] = 3600,
				["quests"] = quests
			};
		}

		public JsonObject LiveData()
		{
			int secondsLeft = Lives < MaxLives ? Math.Max(0, SecondsToRestore - (int)(DateTime.UtcNow - restoreStarted).TotalSeconds) : 0;
			return new JsonObject
			{
				["current_lives"] = Lives,
				["additional_lives"] = AdditionalLives,
				["seconds_to_restore"] = secondsLeft,
				["seconds_to_full_restore"] = Lives < MaxLives ? secondsLeft + SecondsToRestore * (MaxLives - Lives - 1) : 0
			};
		}

		public List<ItemState> ItemsOfType(int type)
		{
			switch (type)
			{
				case 0: return Weapons;
				case 1: return Shields;
				case 2: return Armors;
				case 3: return Skills;
				default: return Skins;
			}
		}

		public ItemState FindItem(int type, int id)
		{
			foreach (ItemState item in ItemsOfType(type))
			{
				if (item.Id == id)
					return item;
			}
			return null;
		}

		// Upgrades that have run out end here and are told to the client once, in upgrade_info.
		public JsonObject ItemsJson()
		{
			JsonArray finished = new JsonArray();
			for (int type = 0; type <= 4; type++)
			{
				foreach (ItemState item in ItemsOfType(type))
				{
					if (item.Upgrading && item.Seconds == 0)
					{
						item.Upgrading = false;
						item.Level = item.LevelAfterUpgrade;
						finished.Add(new JsonObject { ["item_type"] = item.Type, ["item_id"] = item.Id });
					}
				}
			}
			return new JsonObject
			{
				["weapon_upgrade_info"] = ItemList(Weapons),
				["shield_upgrade_info"] = ItemList(Shields),
				["armor_upgrade_info"] = ItemList(Armors),
				["skills_upgrade_info"] = ItemList(Skills),
				["skins_upgrade_info"] = ItemList(Skins),
				["upgrade_info"] = finished
			};
		}

		private static JsonObject ItemList(List<ItemState> items)
		{
			JsonObject list = new JsonObject();
			foreach (ItemState item in items)
				list[item.Id.ToString(CultureInfo.InvariantCulture)] = item.ToJson();
			return list;
		}

		public JsonObject MoneyJson()
		{
			return new JsonObject
			{
				["gold_count"] = Gold,
				["crystal_count"] = Crystals
			};
		}

		public JsonObject ToJson()
		{
			JsonObject guides = new JsonObject();
			foreach (KeyValuePair<string, int> guide in Guides)
				guides[guide.Key] = guide.Value;

			JsonObject mapProgress = new JsonObject();
			foreach (KeyValuePair<string, int[]> point in MapProgress)
				mapProgress[point.Key] = new JsonObject { ["win"] = point.Value[0], ["lose"] = point.Value[1] };

			JsonObject data = new JsonObject
			{
				["name"] = Name,
				["gold_count"] = Gold,
				["crystal_count"] = Crystals,
				["avatar_data"] = new JsonObject { ["type"] = AvatarType, ["id"] = AvatarId, ["color"] = AvatarColor },
				["skin_id"] = SkinId,
				["flag_id"] = FlagId,
				["flag_color"] = FlagColor,
				["gender"] = Gender,
				["weapon_durability_level"] = WeaponDurability,
				["shield_durability_level"] = ShieldDurability,
				["win_count"] = Wins,
				["defeat_count"] = Loses,
				["tournament_wins"] = TournamentWins,
				["tournament_count"] = TournamentCount,
				["is_player_invited"] = IsPlayerInvited,
				["live_time_stamp"] = DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss", CultureInfo.InvariantCulture),
				["active_skills"] = ActiveSkills,
				["guide_progress"] = GuideProgress,
				["title_id"] = Level,
				["title_current_xp"] = Xp,
				["equipped_weapon"] = EquippedWeapon,
				["equipped_shield"] = EquippedShield,
				["equipped_armor"] = EquippedArmor,
				["equipped_skin"] = EquippedSkin,
				["map_progress"] = mapProgress,
				["additional_json_data"] = ItemsJson(),
				["skill_guide_complete"] = SkillGuideComplete,
				["settings_guide_complete"] = SettingsGuideComplete,
				["campaign_guide_complete"] = CampaignGuideComplete,
				["live_data"] = LiveData(),
				["game_mode_guide_phase"] = GameModeGuidePhase,
				["active_skill_guide_state"] = ActiveSkillGuideState,
				["is_have_any_purchase"] = false,
				["session_number"] = SessionNumber,
				["day"] = Day,
				["main_leader_boards_score"] = Glory,
				["win_per_title"] = Wins,
				["lose_per_title"] = Loses,
				["guide_data"] = guides,
				["wheel_glory"] = WheelGlory,
				["step"] = Step,
				["balance_id"] = 0,
				["clan_id"] = ClanId,
				["clan_name"] = ClanName,
				["daily_quest"] = DailyQuestJson()
			};
			if (ExtendedSkin != null)
				data["extended_skin"] = ExtendedSkin.DeepClone();
			if (DailyRewardDay >= 0)
				data["daily_reward"] = DailyRewardDay;
			return data;
		}
	}
}

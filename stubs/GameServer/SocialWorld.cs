// A plain stand-in for the game's server, not a rebuilt server: the leaderboards and clans answers
// (join requests, the clan's daily quests and its battles), changing the players' values plainly.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	public sealed class ClanState
	{
		public int Id;
		public string Name = string.Empty;
		public string Description = string.Empty;
		public JsonNode Flag = new JsonObject();
		public int Points;
		public int LeaderToken;
		public List<int> Members = new List<int>();
		public List<ClanInvite> Invites = new List<ClanInvite>();
		public int[] QuestProgress;
		public Dictionary<int, int> QuestScores = new Dictionary<int, int>();
		public Dictionary<string, int[]> Battles = new Dictionary<string, int[]>();
	}

	public sealed class ClanInvite
	{
		public int Id;
		public int Token;
		public DateTime Sent;
	}

	internal sealed partial class GameWorld
	{
		private readonly Dictionary<int, ClanState> clans = new Dictionary<int, ClanState>();
		private int lastClanId;
		private int lastInviteId;

		public ClanState FindClan(int clanId)
		{
			lock (clans)
			{
				ClanState clan;
				return clans.TryGetValue(clanId, out clan) ? clan : null;
			}
		}

		private string SocialCommand(PlayerState player, string command, NameValueCollection form)
		{
			switch (command)
			{
				case "get_leader_board":
					return LeaderBoard(player, Int(form, "board_type"));
				case "get_clan_leaderboard":
					return ClanLeaderBoard(FindClan(player.ClanId), Int(form, "league_number"));
				case "create_clan":
					return CreateClan(player, form["clan_name"], form["description"], form["flag_data"]);
				case "get_clan_info":
					ClanState shown = FindClan(Int(form, "clan_id"));
					return shown == null ? Json(new JsonObject { ["result"] = "Failed" }) : Json(ClanInfo(shown));
				case "change_clan_settings":
					return ChangeClanSettings(player, FindClan(Int(form, "clan_id")), form["description"], form["flag_data"]);
				case "process_kick_player":
					return KickPlayer(player, Int(form, "clan_id"), Int(form, "user_id"));
				case "add_clan_invite_request":
					return AddInvite(player, FindClan(Int(form, "clan_id")));
				case "process_invite_request":
					return ProcessInvite(player, FindClan(Int(form, "clan_id")), Int(form, "invite_id"), form["action"] == "accept");
				case "on_player_start_clan_battle":
					return StartClanBattle(player, FindClan(Int(form, "clan_id")), Int(form, "quest_id"));
				case "get_clan_battles_statistic":
					return ClanBattles(FindClan(Int(form, "clan_id")));
			}
			return null;
		}

		// Board type 2 is the player's friends' board: the player and his friends only.
		private string LeaderBoard(PlayerState player, int boardType)
		{
			JsonArray rows = new JsonArray();
			foreach (PlayerState other in tokens.Values.Distinct().Where(p => boardType != 2 || p == player || player.Friends.Contains(p.Token)).OrderByDescending(p => p.Glory))
			{
				rows.Add(new JsonObject
				{
					["id"] = other.Token,
					["n"] = other.Name,
					["wc"] = other.Wins,
					["lc"] = other.Loses,
					["tid"] = other.Level,
					["a_data"] = new JsonObject { ["type"] = other.AvatarType, ["id"] = other.AvatarId, ["color"] = other.AvatarColor },
					["s"] = other.Glory,
					["m"] = 0
				});
			}
			return Json(new JsonObject { ["result"] = "UpdatedData", ["data"] = rows });
		}

		// The clans of the asked league; the player's clan, when it is in another league, comes apart.
		private string ClanLeaderBoard(ClanState own, int league)
		{
			JsonArray rows = new JsonArray();
			lock (clans)
			{
				foreach (ClanState clan in clans.Values.OrderByDescending(c => c.Points))
				{
					JsonObject row = ClanRow(clan);
					if ((int)row["league"] == league)
						rows.Add(row);
				}
			}
			JsonObject answer = new JsonObject { ["result"] = "Success", ["data"] = rows };
			JsonObject ownRow = own == null ? null : ClanRow(own);
			if (ownRow != null && (int)ownRow["league"] != league)
				answer["current_clan"] = ownRow;
			return Json(answer);
		}

		// The league is the last one whose first rank the clan's points reach, the rank the last of
		// that league's ranks they reach (both from 1), by the catalog's rank points.
		private JsonObject ClanRow(ClanState clan)
		{
			JsonArray table = (JsonArray)CatalogPart("clans")["rank_points_per_rank"];
			int league = 0;
			int rank = 0;
			for (int i = 0; i < table.Count; i++)
			{
				for (int j = 0; j < ((JsonArray)table[i]).Count; j++)
				{
					if (clan.Points >= (int)table[i][j])
					{
						league = i + 1;
						rank = j + 1;
					}
				}
			}
			return new JsonObject
			{
				["id"] = clan.Id,
				["clan_name"] = clan.Name,
				["clan_points"] = clan.Points,
				["league"] = league,
				["rank"] = rank,
				["flag_data"] = clan.Flag.DeepClone()
			};
		}

		private JsonObject ClanInfo(ClanState clan)
		{
			JsonArray members = new JsonArray();
			foreach (int token in clan.Members)
			{
				PlayerState member = PlayerByToken(token.ToString(CultureInfo.InvariantCulture));
				members.Add(new JsonObject
				{
					["user_id"] = member.Token,
					["user_nickname"] = member.Name,
					["clan_points"] = 0,
					["title_id"] = member.Level,
					["sex"] = member.Gender,
					["avatar_data"] = new JsonObject { ["type"] = member.AvatarType, ["id"] = member.AvatarId, ["color"] = member.AvatarColor },
					["clan_role"] = member.Token == clan.LeaderToken ? 0 : 1,
					["win_count"] = member.Wins,
					["lose_count"] = member.Loses,
					["position_change"] = 0
				});
			}
			return new JsonObject
			{
				["profile_info"] = new JsonObject
				{
					["clan_id"] = clan.Id,
					["clan_name"] = clan.Name,
					["description"] = clan.Description,
					["clan_points"] = clan.Points,
					["flag"] = clan.Flag.DeepClone()
				},
				["clan_members"] = members,
				["daily_quest_info"] = ClanQuest(clan)
			};
		}

		private JsonNode PlayerClanInfo(PlayerState player)
		{
			ClanState clan = FindClan(player.ClanId);
			return clan == null ? null : ClanInfo(clan);
		}

		private JsonObject ClanQuest(ClanState clan)
		{
			JsonArray definitions = (JsonArray)data["clan_quests"];
			if (clan.QuestProgress == null)
				clan.QuestProgress = new int[definitions.Count];
			JsonArray quests = new JsonArray();
			int done = 0;
			int target = 0;
			for (int i = 0; i < definitions.Count; i++)
			{
				int needed = (int)definitions[i]["target_progress"];
				done += Math.Min(clan.QuestProgress[i], needed);
				target += needed;
				quests.Add(new JsonObject
				{
					["pointId"] = (string)definitions[i]["point_id"],
					["current_progress"] = clan.QuestProgress[i],
					["target_progress"] = needed,
					["localization_key"] = (string)definitions[i]["localization_key"]
				});
			}
			JsonObject top = new JsonObject();
			foreach (KeyValuePair<int, int> score in clan.QuestScores)
				top[score.Key.ToString(CultureInfo.InvariantCulture)] = score.Value;
			return new JsonObject
			{
				["date_end"] = (int)(86400 - DateTime.UtcNow.TimeOfDay.TotalSeconds),
				["complete"] = target == 0 ? 0 : done * 100 / target,
				["quests"] = quests,
				["top"] = top
			};
		}

		private string StartClanBattle(PlayerState player, ClanState clan, int quest)
		{
			JsonArray definitions = (JsonArray)data["clan_quests"];
			if (clan == null || !clan.Members.Contains(player.Token) || quest < 0 || quest >= definitions.Count)
				return Json(new JsonObject { ["result"] = "Failed" });
			string answer = StartMapPoint(player, (string)definitions[quest]["point_id"]);
			if (player.PendingAward != null)
				player.PendingAward["clan_quest"] = quest;
			return answer;
		}

		// A finished battle of a clan quest counts for the clan's battles as won or lost, and a won
		// one for the quest.
		private void ClanBattleFinished(PlayerState player, JsonObject award, bool won)
		{
			ClanState clan = FindClan(player.ClanId);
			if (clan == null || player.PendingAward == null || player.PendingAward["clan_quest"] == null)
				return;
			int quest = (int)player.PendingAward["clan_quest"];
			string pointId = (string)player.PendingAward["point_id"];
			lock (clans)
			{
				ClanQuest(clan);
				if (won)
				{
					clan.QuestProgress[quest]++;
					int score;
					clan.QuestScores.TryGetValue(player.Token, out score);
					clan.QuestScores[player.Token] = score + 1;
				}
				int[] battles;
				if (!clan.Battles.TryGetValue(pointId, out battles))
					clan.Battles[pointId] = battles = new int[2];
				battles[won ? 0 : 1]++;
			}
			award["clan_quest"] = quest;
		}

		private string ClanBattles(ClanState clan)
		{
			if (clan == null)
				return Json(new JsonObject { ["result"] = "Failed" });
			JsonObject statistic = new JsonObject();
			lock (clans)
			{
				foreach (KeyValuePair<string, int[]> point in clan.Battles)
					statistic[point.Key] = new JsonObject { ["win_count"] = point.Value[0], ["lose_count"] = point.Value[1] };
			}
			return Json(new JsonObject { ["result"] = "Success", ["battles_statistic"] = statistic });
		}

		private string AddInvite(PlayerState player, ClanState clan)
		{
			if (clan == null || player.ClanId != -1)
				return Json(new JsonObject { ["result"] = "Failed" });
			lock (clans)
			{
				clan.Invites.RemoveAll(i => i.Token == player.Token);
				clan.Invites.Add(new ClanInvite { Id = ++lastInviteId, Token = player.Token, Sent = DateTime.UtcNow });
			}
			PushClanMessage(clan.LeaderToken, new JsonObject { ["invite_list"] = InviteList(clan) });
			return Json(new JsonObject { ["result"] = "Success" });
		}

		private JsonArray InviteList(ClanState clan)
		{
			JsonArray invites = new JsonArray();
			lock (clans)
			{
				foreach (ClanInvite invite in clan.Invites)
				{
					PlayerState asking = PlayerByToken(invite.Token.ToString(CultureInfo.InvariantCulture));
					invites.Add(new JsonObject
					{
						["user_id"] = asking.Token,
						["invite_request_id"] = invite.Id,
						["user_name"] = asking.Name,
						["title_id"] = asking.Level,
						["sex"] = asking.Gender,
						["avatar_data"] = new JsonObject { ["type"] = asking.AvatarType, ["id"] = asking.AvatarId, ["color"] = asking.AvatarColor },
						["time_has_passed"] = (int)(DateTime.UtcNow - invite.Sent).TotalSeconds
					});
				}
			}
			return invites;
		}

		private string ProcessInvite(PlayerState player, ClanState clan, int inviteId, bool accepted)
		{
			ClanInvite invite;
			lock (clans)
			{
				invite = clan == null || clan.LeaderToken != player.Token ? null : clan.Invites.Find(i => i.Id == inviteId);
				if (invite == null)
					return Json(new JsonObject { ["result"] = "Failed" });
				clan.Invites.Remove(invite);
			}
			PlayerState joining = PlayerByToken(invite.Token.ToString(CultureInfo.InvariantCulture));
			if (accepted && joining.ClanId == -1 && clan.Members.Count < (int)CatalogPart("clans")["max_members_in_clan"])
			{
				lock (clans)
					clan.Members.Add(joining.Token);
				joining.ClanId = clan.Id;
				joining.ClanName = clan.Name;
				PushClanMessage(joining.Token, new JsonObject
				{
					["on_clan_id_changed"] = new JsonObject { ["clan_id"] = clan.Id, ["cause"] = 1 },
					["on_clan_data_changed"] = new JsonObject { ["clan_id"] = clan.Id, ["clan_info"] = ClanInfo(clan) }
				});
			}
			PushClanMessage(player.Token, new JsonObject
			{
				["invite_list"] = InviteList(clan),
				["on_clan_data_changed"] = new JsonObject { ["clan_id"] = clan.Id, ["clan_info"] = ClanInfo(clan) }
			});
			return Json(new JsonObject { ["result"] = "Success" });
		}

		private void PushClanMessage(int token, JsonObject message)
		{
			host.Push(token.ToString(CultureInfo.InvariantCulture), Json(new JsonObject { ["com"] = "clan_manager", ["message_data"] = message }));
		}

		private string CreateClan(PlayerState player, string name, string description, string flagData)
		{
			lock (clans)
			{
				if (clans.Values.Any(c => c.Name == name))
					return Json(new JsonObject { ["result"] = "NameAlreadyInUse" });
				if (!Pay(player, (int)CatalogPart("clans")["create_crystal_cost"], 1))
					return Json(new JsonObject { ["result"] = "NotEnoughCrystals" });
				ClanState clan = new ClanState { Id = ++lastClanId, Name = name, Description = description ?? string.Empty, LeaderToken = player.Token };
				clan.Flag = Flag(flagData);
				clan.Members.Add(player.Token);
				clans[clan.Id] = clan;
				player.ClanId = clan.Id;
				player.ClanName = clan.Name;
				return Json(new JsonObject { ["result"] = "Success", ["clan_info"] = ClanInfo(clan), ["new_crystals"] = player.Crystals });
			}
		}

		private string ChangeClanSettings(PlayerState player, ClanState clan, string description, string flagData)
		{
			if (clan == null || clan.LeaderToken != player.Token)
				return Json(new JsonObject { ["result"] = "Failed" });
			lock (clans)
			{
				clan.Description = description ?? string.Empty;
				clan.Flag = Flag(flagData);
				return Json(new JsonObject { ["result"] = "Success", ["clan_info"] = ClanInfo(clan) });
			}
		}

		private static JsonObject Flag(string flagData)
		{
			JsonObject sent = string.IsNullOrEmpty(flagData) ? new JsonObject() : (JsonObject)JsonNode.Parse(flagData);
			JsonObject flag = new JsonObject { ["color_ids"] = new JsonArray() };
			foreach (KeyValuePair<string, JsonNode> field in sent)
			{
				int number = int.Parse(field.Value.ToString(), CultureInfo.InvariantCulture);
				if (field.Key.StartsWith("c", StringComparison.Ordinal))
					((JsonArray)flag["color_ids"]).Add(number);
				else
					flag[field.Key] = number;
			}
			return flag;
		}

		// The kicked player is told with cause 2 (kicked out), the leader gets the clan without him.
		private string KickPlayer(PlayerState player, int clanId, int userToken)
		{
			ClanState clan = FindClan(clanId);
			PlayerState member = PlayerByToken(userToken.ToString(CultureInfo.InvariantCulture));
			if (clan == null || member == null || !clan.Members.Remove(userToken))
				return Json(new JsonObject { ["result"] = "Failed" });
			member.ClanId = -1;
			member.ClanName = string.Empty;
			host.Push(member.DeviceId, Json(new JsonObject
			{
				["com"] = "clan_manager",
				["message_data"] = new JsonObject { ["on_clan_id_changed"] = new JsonObject { ["clan_id"] = -1, ["cause"] = 2 } }
			}));
			PushClanMessage(player.Token, new JsonObject { ["on_clan_data_changed"] = new JsonObject { ["clan_id"] = clan.Id, ["clan_info"] = ClanInfo(clan) } });
			return Json(new JsonObject { ["result"] = "Success" });
		}
	}
}

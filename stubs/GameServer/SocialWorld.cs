// A plain stand-in for the game's server, not a rebuilt server: the leaderboards, clans and friends
// answers, changing the players' values plainly.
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
	}

	internal sealed partial class GameWorld
	{
		private readonly Dictionary<int, ClanState> clans = new Dictionary<int, ClanState>();
		private int lastClanId;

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
					return LeaderBoard();
				case "get_clan_leaderboard":
					return ClanLeaderBoard();
				case "create_clan":
					return CreateClan(player, form["clan_name"], form["description"], form["flag_data"]);
				case "get_clan_info":
					ClanState shown = FindClan(Int(form, "clan_id"));
					return shown == null ? Json(new JsonObject { ["result"] = "Failed" }) : Json(ClanInfo(shown));
				case "process_kick_player":
					return KickPlayer(Int(form, "clan_id"), Int(form, "user_id"));
			}
			return null;
		}

		private string LeaderBoard()
		{
			JsonArray rows = new JsonArray();
			foreach (PlayerState other in tokens.Values.Distinct().OrderByDescending(p => p.Glory))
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

		private string ClanLeaderBoard()
		{
			JsonArray rows = new JsonArray();
			lock (clans)
			{
				foreach (ClanState clan in clans.Values.OrderByDescending(c => c.Points))
				{
					rows.Add(new JsonObject
					{
						["id"] = clan.Id,
						["clan_name"] = clan.Name,
						["clan_points"] = clan.Points,
						["league"] = 0,
						["rank"] = 0,
						["flag_data"] = clan.Flag.DeepClone()
					});
				}
			}
			return Json(new JsonObject { ["result"] = "Success", ["data"] = rows });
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
				["clan_members"] = members
			};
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

		private string KickPlayer(int clanId, int userToken)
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
				["message_data"] = new JsonObject { ["on_clan_id_changed"] = new JsonObject { ["clan_id"] = -1, ["cause"] = 0 } }
			}));
			return Json(new JsonObject { ["result"] = "Success" });
		}
	}
}

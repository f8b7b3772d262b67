// The tournament, guardian and random battle modes of the server stand-in: the grids the client shows,
// the battles they start, and where the player goes after each result.
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace GameServer
{
	internal sealed partial class GameWorld
	{
		// A bracket of 15 slots: 0-7 play the first round, their winners take 8-11, then 12-13, and
		// the winner 14. The player starts in slot 0 and always meets the slot after their own.
		private sealed class Tournament
		{
			public string PointId;
			public int Round;
			public bool Defeated;
			public JsonArray Slots;
			public JsonArray Results = new JsonArray();
		}

		private sealed class Guardians
		{
			public JsonArray Players;
			public List<bool> Defeated = new List<bool>();
			public int AwardsTaken;
			public bool Active;
		}

		// The random battle's wheel: the first ask for a battle turns it to a sector, whose award the
		// player gets, and finds the opponent; the ask after the wheel stops starts the battle.
		private sealed class RandomBattle
		{
			public string PointId;
			public JsonArray Awards;
			public JsonObject Opponent;
		}

		private static readonly int[] RoundStart = { 0, 8, 12, 14 };

		private readonly ConcurrentDictionary<string, Tournament> tournaments = new ConcurrentDictionary<string, Tournament>();
		private readonly ConcurrentDictionary<string, Guardians> guardians = new ConcurrentDictionary<string, Guardians>();
		private readonly ConcurrentDictionary<string, RandomBattle> randomBattles = new ConcurrentDictionary<string, RandomBattle>();

		private void StartTournament(PlayerState player, string pointId, JsonArray players)
		{
			Tournament tournament = new Tournament { PointId = pointId, Slots = players };
			tournaments[player.DeviceId] = tournament;
			PushTournamentGrid(player, tournament);
		}

		private void PushTournamentGrid(PlayerState player, Tournament tournament)
		{
			host.PushCommand(player.DeviceId, "start_tournament", Json(new JsonObject
			{
				["point"] = tournament.PointId,
				["round"] = tournament.Round,
				["is_tournament_defeated"] = tournament.Defeated,
				["players_data"] = tournament.Slots.DeepClone(),
				["battle_results"] = tournament.Results.DeepClone()
			}));
		}

		// Decides one round: the player's pair as their battle went, every other pair to its first slot.
		private void PlayTournamentRound(Tournament tournament, bool playerWon)
		{
			int round = tournament.Round;
			int playerSlot = tournament.Defeated ? -1 : RoundStart[round];
			for (int slot = RoundStart[round]; slot < RoundStart[round + 1]; slot += 2)
			{
				bool firstWins = slot != playerSlot || playerWon;
				tournament.Results.Add(firstWins ? 1 : 0);
				tournament.Results.Add(firstWins ? 0 : 1);
				tournament.Slots.Add(tournament.Slots[firstWins ? slot : slot + 1].DeepClone());
			}
			tournament.Round++;
		}

		private void StartGuardians(PlayerState player, JsonArray players)
		{
			Guardians mode = guardians.GetOrAdd(player.DeviceId, key => new Guardians());
			if (mode.Players == null)
				mode.Players = players;
			mode.Active = true;
			PushGuardianGrid(player, mode);
		}

		private void PushGuardianGrid(PlayerState player, Guardians mode)
		{
			JsonArray players = (JsonArray)mode.Players.DeepClone();
			for (int i = 0; i < players.Count; i++)
			{
				players[i]["is_bot_defeated"] = i < mode.Defeated.Count && mode.Defeated[i];
				players[i]["award_data"]["is_award_received"] = i < mode.AwardsTaken;
			}
			bool finished = mode.Defeated.Count >= players.Count || mode.Defeated.Contains(false);
			host.PushCommand(player.DeviceId, "start_guardian_battle", Json(new JsonObject
			{
				["round"] = mode.Defeated.Count,
				["is_guardian_mode_finished"] = finished,
				["players_data"] = players
			}));
		}

		private void TakeGuardianAward(PlayerState player)
		{
			Guardians mode;
			if (guardians.TryGetValue(player.DeviceId, out mode) && mode.AwardsTaken < mode.Defeated.Count && mode.Defeated[mode.Defeated.Count - 1])
			{
				mode.AwardsTaken = mode.Defeated.Count;
				GuardianAward(player);
			}
		}

		private void NextModeBattle(PlayerState player)
		{
			Tournament tournament;
			Guardians mode;
			RandomBattle random = null;
			string kind;
			JsonNode opponent;
			if (tournaments.TryGetValue(player.DeviceId, out tournament) && !tournament.Defeated && tournament.Round < 3)
			{
				kind = "tournament";
				opponent = tournament.Slots[RoundStart[tournament.Round] + 1];
			}
			else if (guardians.TryGetValue(player.DeviceId, out mode) && mode.Active && mode.Defeated.Count < mode.Players.Count)
			{
				kind = "guardian";
				opponent = mode.Players[mode.Defeated.Count];
			}
			else if (randomBattles.TryGetValue(player.DeviceId, out random) && random.Opponent == null)
			{
				SpinWheel(player, random);
				return;
			}
			else if (randomBattles.TryRemove(player.DeviceId, out random))
			{
				kind = "random";
				opponent = random.Opponent;
			}
			else
				return;
			player.PendingAward = kind == "random" ? new JsonObject { ["point_id"] = random.PointId } : new JsonObject { ["mode"] = kind };
			host.Push(player.DeviceId, Json(new JsonObject
			{
				["com"] = "battle_message",
				["battle_command_type"] = "new_battle",
				["data"] = new JsonObject
				{
					["battle_type"] = kind == "tournament" ? 3 : kind == "guardian" ? 9 : 0,
					["battle_location"] = 0,
					["player_index"] = 0,
					["players"] = new JsonArray(BattlePlayer(player), BotPlayer(player, (string)opponent["name"]))
				}
			}));
		}

		private void SpinWheel(PlayerState player, RandomBattle random)
		{
			int prize = System.Random.Shared.Next(random.Awards.Count);
			int type = (int)random.Awards[prize]["type"];
			int count = (int)random.Awards[prize]["count"];
			if (type < 4)
				player.Gold += count;
			else if (type < 8)
				player.Crystals += count;
			random.Opponent = new JsonObject
			{
				["name"] = random.PointId + "_" + prize,
				["title_id"] = player.Level,
				["avatar_data"] = new JsonObject { ["type"] = player.AvatarType, ["id"] = player.AvatarId, ["color"] = player.AvatarColor },
				["prize_index"] = prize
			};
			host.PushCommand(player.DeviceId, "update_enemy_avatar", Json(random.Opponent));
		}

		// A mode battle is won when the bot's health reached zero; leaving it loses it.
		private bool FinishModeBattle(PlayerState player)
		{
			JsonObject battle = player.PendingAward;
			if (battle == null || battle["mode"] == null)
				return false;
			string kind = (string)battle["mode"];
			bool won = battle["health"] != null && (int)battle["health"][1] == 0;
			if (kind == "tournament")
			{
				Tournament tournament = tournaments[player.DeviceId];
				PlayTournamentRound(tournament, won);
				if (!won)
				{
					tournament.Defeated = true;
					while (tournament.Round < 3)
						PlayTournamentRound(tournament, false);
				}
			}
			else
			{
				guardians[player.DeviceId].Defeated.Add(won);
				player.GuardianRound = guardians[player.DeviceId].Defeated.Count;
			}
			if (won)
				player.Wins++;
			else
				player.Loses++;
			player.PendingAward = new JsonObject { ["mode"] = kind, ["old_gold"] = player.Gold, ["old_crystals"] = player.Crystals };
			host.PushCommand(player.DeviceId, "battle_result_menu", Json(new JsonObject
			{
				["title_loc"] = kind == "tournament" ? "TournamentResults" : "BattleResults",
				["rounds_count"] = Tally(battle, "rounds_count"),
				["hits"] = Tally(battle, "hits"),
				["blocks"] = Tally(battle, "blocks"),
				["failed_blocks"] = Tally(battle, "failed_blocks"),
				["gained_gold"] = 0,
				["gained_crystals"] = 0
			}));
			return true;
		}

		private bool ReturnToModeGrid(PlayerState player)
		{
			JsonObject award = player.PendingAward;
			if (award == null || award["mode"] == null)
				return false;
			player.PendingAward = null;
			if ((string)award["mode"] == "tournament")
				PushTournamentGrid(player, tournaments[player.DeviceId]);
			else
				PushGuardianGrid(player, guardians[player.DeviceId]);
			return true;
		}

		// The tournament ends when the player has seen its winner or left it; its point counts it as
		// a win or a loss.
		private void EndTournament(PlayerState player)
		{
			Tournament tournament;
			if (!tournaments.TryRemove(player.DeviceId, out tournament))
				return;
			bool won = !tournament.Defeated && tournament.Round == 3;
			CountMapPoint(player, tournament.PointId, won);
			player.TournamentCount++;
			if (won)
				player.TournamentWins++;
			host.PushCommand(player.DeviceId, "leave_from_tournament", "{}");
		}

		private void FinishGuardians(PlayerState player)
		{
			Guardians mode;
			guardians.TryRemove(player.DeviceId, out mode);
			player.GuardianRound = 0;
			host.Push(player.DeviceId, Json(new JsonObject
			{
				["com"] = "GameActivity",
				["command_parameters"] = new JsonObject
				{
					["command_type"] = "back_to_main_menu",
					["data"] = new JsonObject { ["is_exit_from_guardian_battle"] = true, ["go_to_shop"] = false }
				}
			}));
		}

		private void LeaveGuardians(PlayerState player)
		{
			Guardians mode;
			if (guardians.TryGetValue(player.DeviceId, out mode))
				mode.Active = false;
		}
	}
}

// The achievements of the server stand-in: each player's progress, pushed to the client with a notice
// for every level reached anew, and shown in the player's profile to others.
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json.Nodes;

namespace GameServer
{
	internal sealed partial class GameWorld
	{
		// Per device id: achievement number -> { counter, fulfilled levels }.
		private readonly ConcurrentDictionary<string, SortedDictionary<int, int[]>> achievementProgress = new ConcurrentDictionary<string, SortedDictionary<int, int[]>>();

		public void AchievementProgress(PlayerState player, int anum, int counter, int fulfillment)
		{
			SortedDictionary<int, int[]> progress = achievementProgress.GetOrAdd(player.DeviceId, key => new SortedDictionary<int, int[]>());
			int[] old;
			int reached;
			lock (progress)
			{
				reached = progress.TryGetValue(anum, out old) ? old[1] : 0;
				progress[anum] = new int[] { counter, fulfillment };
			}
			JsonObject message = new JsonObject { ["com"] = "achievements_updates", ["achievements_data"] = AchievementsJson(player) };
			if (fulfillment > reached)
				message["notify_list"] = new JsonArray(new JsonObject { ["anum"] = anum, ["ff"] = fulfillment });
			host.Push(player.DeviceId, Json(message));
		}

		private string AchievementsJson(PlayerState player)
		{
			JsonArray list = new JsonArray();
			SortedDictionary<int, int[]> progress;
			if (achievementProgress.TryGetValue(player.DeviceId, out progress))
			{
				lock (progress)
				{
					foreach (KeyValuePair<int, int[]> achievement in progress)
					{
						int received;
						player.AchievementRewards.TryGetValue(achievement.Key.ToString(CultureInfo.InvariantCulture), out received);
						list.Add(new JsonObject { ["anum"] = achievement.Key, ["cn"] = achievement.Value[0], ["ffm"] = achievement.Value[1], ["rca"] = received });
					}
				}
			}
			return Json(new JsonObject { ["progress"] = list });
		}
	}
}

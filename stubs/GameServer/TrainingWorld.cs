// A plain stand-in for the game's server, not a rebuilt server: the training battle, the first battle
// of a player whose main guide has not ended, with the scenario from catalogs.json.
using System.Text.Json.Nodes;

namespace GameServer
{
	internal sealed partial class GameWorld
	{
		private const int MainGuideEnded = 8;

		private string TrainingBattle(PlayerState player, string pointId)
		{
			JsonObject training = (JsonObject)data["training_battle"];
			int mainGuide;
			player.Guides.TryGetValue("main_guide", out mainGuide);
			if (pointId != (string)training["point_id"] || mainGuide == MainGuideEnded || MapPoint(pointId) == null)
				return null;
			player.PendingAward = new JsonObject { ["point_id"] = pointId };
			host.Push(player.DeviceId, Json(new JsonObject
			{
				["com"] = "battle_message",
				["battle_command_type"] = "new_battle",
				["data"] = new JsonObject
				{
					["battle_type"] = 2,
					["battle_location"] = 0,
					["player_index"] = 0,
					["scenario_data"] = training["scenario_data"].DeepClone(),
					["player_target_percents"] = training["player_target_percents"].DeepClone(),
					["enemy_target_percents"] = training["enemy_target_percents"].DeepClone(),
					["players"] = new JsonArray(BattlePlayer(player), BotPlayer(player, pointId))
				}
			}));
			return Json(new JsonObject { ["result"] = "NextStage" });
		}
	}
}

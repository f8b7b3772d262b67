// A plain stand-in for the game's server, not a rebuilt server: the friends answers, keeping each
// player's friends list plainly, and whether a player is in the game (from his login to his logout).
using System.Collections.Specialized;
using System.Text.Json.Nodes;

namespace GameServer
{
	internal sealed partial class GameWorld
	{
		private string FriendsCommand(PlayerState player, string command, NameValueCollection form)
		{
			switch (command)
			{
				case "get_friends_data":
					return FriendsData(player);
				case "add_friend":
					PlayerState added = PlayerByToken(form["friend_id"]);
					if (added == null || added == player)
						return "OperationFailed";
					if (!player.Friends.Contains(added.Token))
						player.Friends.Add(added.Token);
					return FriendsData(player);
				case "delete_friend":
					player.Friends.Remove(Int(form, "friend_id"));
					return "Success";
			}
			return null;
		}

		private const int InBattle = 3;

		private static bool IsOnline(PlayerState player)
		{
			return player != null && player.OnlineStatus != 0;
		}

		private static void LeaveGame(PlayerState player)
		{
			if (player != null)
				player.OnlineStatus = 0;
		}

		// A player who can't take the invite now: the answer carries after '#' the push text the
		// inviter sends him instead.
		private string InviteRefusal(PlayerState friend)
		{
			string pushText = "#" + (string)data["multilanguage_localizations"]["GaveYouFight"]["en"];
			if (friend == null)
				return "WrongId" + pushText;
			if (!IsOnline(friend))
				return "PlayerOffline" + pushText;
			if (friend.OnlineStatus == InBattle)
				return "PlayerBusy";
			return null;
		}

		private string FriendsData(PlayerState player)
		{
			JsonArray friends = new JsonArray();
			foreach (int token in player.Friends)
			{
				PlayerState friend = PlayerByToken(token.ToString());
				if (friend == null)
					continue;
				friends.Add(new JsonObject
				{
					["id"] = friend.Token,
					["name"] = friend.Name,
					["title_id"] = friend.Level,
					["avatar_data"] = new JsonObject { ["type"] = friend.AvatarType, ["id"] = friend.AvatarId, ["color"] = friend.AvatarColor },
					["is_server_friend"] = 1
				});
			}
			return Json(new JsonObject { ["result"] = "Success", ["friends"] = friends, ["friends_data"] = new JsonArray(), ["requested_friends"] = new JsonArray() });
		}
	}
}

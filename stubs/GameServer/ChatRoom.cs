// A plain stand-in for the game's chat server, not a rebuilt server: channels and messages kept in
// memory, answered at the chat url that the login answer gives.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Text.Json.Nodes;

namespace GameServer
{
	internal sealed class ChatRoom
	{
		private const string PublicChannel = "public";

		private readonly Dictionary<string, List<JsonObject>> channels = new Dictionary<string, List<JsonObject>>();
		private readonly Dictionary<string, List<int>> abonents = new Dictionary<string, List<int>>();
		private readonly Dictionary<int, JsonObject> senders = new Dictionary<int, JsonObject>();
		private int lastMessageId;

		public ChatRoom()
		{
			channels[PublicChannel] = new List<JsonObject>();
		}

		public string Api(string command, NameValueCollection form)
		{
			lock (this)
			{
				int userId;
				int.TryParse(form["user_id"], NumberStyles.Integer, CultureInfo.InvariantCulture, out userId);
				switch (command)
				{
					case "connect_user":
						return Connect(form);
					case "update_user_data":
						Sender(form["datadict"]);
						return Norm();
					case "send_message":
						return Send(userId, form["chan_name"], form["text"], form["mtype"]);
					case "read_channel":
					case "add_observer_to_channel":
						return Messages(form["chan_name"]);
					case "get_or_create_private_channel":
						return PrivateChannel(userId, form["opponent_id"]);
					case "set_clan_channel":
						return Norm();
				}
				return Norm();
			}
		}

		private static string Norm()
		{
			return GameWorld.Json(new JsonObject { ["r_code"] = "Norm" });
		}

		private int Sender(string dataDict)
		{
			JsonObject sender = new JsonObject();
			JsonObject sent = JsonNode.Parse(string.IsNullOrEmpty(dataDict) ? "{}" : dataDict) as JsonObject;
			foreach (KeyValuePair<string, JsonNode> field in sent)
			{
				string text = field.Value == null ? string.Empty : field.Value.ToString();
				int number;
				if (field.Key != "name" && int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out number))
					sender[field.Key] = number;
				else
					sender[field.Key] = text;
			}
			int userId = sender["uid"] == null ? 0 : (int)sender["uid"];
			senders[userId] = sender;
			return userId;
		}

		private string Connect(NameValueCollection form)
		{
			int userId = Sender(form["datadict"]);
			JsonArray subscriptions = new JsonArray();
			foreach (KeyValuePair<string, List<int>> channel in abonents)
			{
				if (!channel.Value.Contains(userId))
					continue;
				JsonArray members = new JsonArray();
				foreach (int member in channel.Value)
					members.Add(member);
				subscriptions.Add(new JsonObject { ["nm"] = channel.Key, ["bk"] = 2, ["ifl"] = channels[channel.Key].Count, ["ab"] = members });
			}
			string clanId = form["clan_id"];
			if (!string.IsNullOrEmpty(clanId) && clanId != "-1")
			{
				string clanChannel = "clan_" + clanId;
				if (!channels.ContainsKey(clanChannel))
					channels[clanChannel] = new List<JsonObject>();
				subscriptions.Add(new JsonObject { ["nm"] = clanChannel, ["bk"] = 1, ["ifl"] = channels[clanChannel].Count });
			}
			return GameWorld.Json(new JsonObject
			{
				["r_code"] = "Norm",
				["current_server_time"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds(),
				["subscriptions"] = subscriptions,
				["public_chan"] = PublicChannel
			});
		}

		private string Send(int userId, string channelName, string text, string messageType)
		{
			List<JsonObject> channel;
			if (channelName == null || !channels.TryGetValue(channelName, out channel))
				return GameWorld.Json(new JsonObject { ["r_code"] = "NoChan" });
			JsonObject sender;
			if (!senders.TryGetValue(userId, out sender))
				sender = new JsonObject { ["uid"] = userId };
			int type;
			int.TryParse(messageType, NumberStyles.Integer, CultureInfo.InvariantCulture, out type);
			int messageId = ++lastMessageId;
			channel.Add(new JsonObject
			{
				["mid"] = messageId,
				["txt"] = text ?? string.Empty,
				["tp"] = type,
				["tm"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds(),
				["sd"] = sender.DeepClone()
			});
			return GameWorld.Json(new JsonObject { ["r_code"] = "Norm", ["message_id"] = messageId });
		}

		private string Messages(string channelName)
		{
			JsonArray messages = new JsonArray();
			List<JsonObject> channel;
			if (channelName != null && channels.TryGetValue(channelName, out channel))
			{
				foreach (JsonObject message in channel)
					messages.Add(message.DeepClone());
			}
			return GameWorld.Json(new JsonObject { ["r_code"] = "Norm", ["messages"] = messages });
		}

		private string PrivateChannel(int userId, string opponent)
		{
			int opponentId;
			int.TryParse(opponent, NumberStyles.Integer, CultureInfo.InvariantCulture, out opponentId);
			string name = "private_" + Math.Min(userId, opponentId) + "_" + Math.Max(userId, opponentId);
			if (!channels.ContainsKey(name))
			{
				channels[name] = new List<JsonObject>();
				abonents[name] = new List<int> { userId, opponentId };
			}
			return GameWorld.Json(new JsonObject
			{
				["r_code"] = "Norm",
				["chan_name"] = name,
				["abonents"] = new JsonArray(userId, opponentId)
			});
		}
	}
}

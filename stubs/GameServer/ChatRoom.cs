// A plain stand-in for the game's chat server, not a rebuilt server: channels and messages kept in
// memory, answered at the chat url that the login answer gives; a new message is told to the
// channel's other users through the game server's long poll.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
	internal sealed class ChatRoom
	{
		private const string PublicChannel = "public";
		private const int PublicBank = 0;
		private const int ClanBank = 1;
		private const int PrivateBank = 2;

		private readonly GameServerHost host;
		private readonly Dictionary<string, List<JsonObject>> channels = new Dictionary<string, List<JsonObject>>();
		private readonly Dictionary<string, List<int>> abonents = new Dictionary<string, List<int>>();
		private readonly Dictionary<int, string> clanChannels = new Dictionary<int, string>();
		private readonly Dictionary<int, Dictionary<string, int>> unread = new Dictionary<int, Dictionary<string, int>>();
		private readonly Dictionary<int, JsonObject> senders = new Dictionary<int, JsonObject>();
		private int lastMessageId;

		public ChatRoom(GameServerHost host)
		{
			this.host = host;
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
						if (form["mark_as_readed"] == "1")
							Unread(userId).Remove(form["chan_name"] ?? string.Empty);
						return Messages(form["chan_name"]);
					case "add_observer_to_channel":
						return Messages(form["chan_name"]);
					case "get_or_create_private_channel":
						return PrivateChannel(userId, form["opponent_id"]);
					case "set_clan_channel":
						return GameWorld.Json(new JsonObject { ["r_code"] = "Norm", ["channel_data"] = ClanChannel(userId, form["clan_id"]) });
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

		private JsonObject SenderData(int userId)
		{
			JsonObject sender;
			return senders.TryGetValue(userId, out sender) ? (JsonObject)sender.DeepClone() : new JsonObject { ["uid"] = userId };
		}

		private Dictionary<string, int> Unread(int userId)
		{
			Dictionary<string, int> counts;
			if (!unread.TryGetValue(userId, out counts))
				unread[userId] = counts = new Dictionary<string, int>();
			return counts;
		}

		private int UnreadCount(int userId, string channel)
		{
			int count;
			Unread(userId).TryGetValue(channel, out count);
			return count;
		}

		private JsonArray AbonentsData(string channel)
		{
			JsonArray members = new JsonArray();
			foreach (int member in abonents[channel])
				members.Add(SenderData(member));
			return members;
		}

		private string Connect(NameValueCollection form)
		{
			int userId = Sender(form["datadict"]);
			JsonArray subscriptions = new JsonArray();
			foreach (KeyValuePair<string, List<int>> channel in abonents)
			{
				if (channel.Value.Contains(userId))
					subscriptions.Add(new JsonObject { ["nm"] = channel.Key, ["bk"] = PrivateBank, ["ifl"] = UnreadCount(userId, channel.Key), ["ab"] = AbonentsData(channel.Key) });
			}
			JsonObject clanChannel = ClanChannel(userId, form["clan_id"]);
			if (clanChannel["nm"] != null)
			{
				clanChannel["bk"] = ClanBank;
				subscriptions.Add(clanChannel);
			}
			return GameWorld.Json(new JsonObject
			{
				["r_code"] = "Norm",
				["current_server_time"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds(),
				["subscriptions"] = subscriptions,
				["public_chan"] = PublicChannel
			});
		}

		private JsonObject ClanChannel(int userId, string clanId)
		{
			if (string.IsNullOrEmpty(clanId) || clanId == "-1")
			{
				clanChannels.Remove(userId);
				return new JsonObject();
			}
			string name = "clan_" + clanId;
			if (!channels.ContainsKey(name))
				channels[name] = new List<JsonObject>();
			clanChannels[userId] = name;
			return new JsonObject { ["nm"] = name, ["ifl"] = UnreadCount(userId, name) };
		}

		private string Send(int userId, string channelName, string text, string messageType)
		{
			List<JsonObject> channel;
			if (channelName == null || !channels.TryGetValue(channelName, out channel))
				return GameWorld.Json(new JsonObject { ["r_code"] = "NoChan" });
			int type;
			int.TryParse(messageType, NumberStyles.Integer, CultureInfo.InvariantCulture, out type);
			int messageId = ++lastMessageId;
			long time = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
			channel.Add(new JsonObject
			{
				["mid"] = messageId,
				["txt"] = text ?? string.Empty,
				["tp"] = type,
				["tm"] = time,
				["sd"] = SenderData(userId)
			});
			Notify(userId, channelName, time);
			return GameWorld.Json(new JsonObject { ["r_code"] = "Norm", ["message_id"] = messageId });
		}

		private void Notify(int senderId, string channelName, long time)
		{
			int bank;
			IEnumerable<int> readers;
			if (abonents.ContainsKey(channelName))
			{
				bank = PrivateBank;
				readers = abonents[channelName];
			}
			else if (channelName == PublicChannel)
			{
				bank = PublicBank;
				readers = senders.Keys;
			}
			else
			{
				bank = ClanBank;
				readers = clanChannels.Where(c => c.Value == channelName).Select(c => c.Key);
			}
			foreach (int reader in readers.Where(r => r != senderId).ToList())
			{
				Unread(reader)[channelName] = UnreadCount(reader, channelName) + 1;
				JsonObject data = new JsonObject { ["channel_name"] = channelName, ["channel_bank"] = bank, ["last_update"] = time };
				if (bank == PrivateBank)
					data["abonents"] = AbonentsData(channelName);
				host.Push(reader.ToString(CultureInfo.InvariantCulture), GameWorld.Json(new JsonObject
				{
					["com"] = "chat_update",
					["notify_type"] = "channel_update",
					["notify_data"] = data,
					["custom_data"] = new JsonObject { ["inflow"] = UnreadCount(reader, channelName) }
				}));
			}
		}

		private string Messages(string channelName)
		{
			JsonArray messages = new JsonArray();
			List<JsonObject> channel;
			if (channelName != null && channels.TryGetValue(channelName, out channel))
			{
				foreach (JsonObject message in Enumerable.Reverse(channel))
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
				["abonents"] = AbonentsData(name)
			});
		}
	}
}

/*
 * Keeps the client side of a game chat in static state: connection flags, a name-to-channel map,
 * the blacklist, ban expiry and caches of sender and clan data. Every request goes to
 * CHAT_SERVER_URL + "/api/" through ConnectionManager.SendFreeRequest, and each reply is decoded
 * with MiniJSON_dortador inside a callback. Connect must succeed first, because it sets
 * is_connected and builds channels from the server's subscription list; most request methods
 * return early while is_active is false. Incoming messages reach Channel.FetchMessages through
 * UpdateChannel or ObservePublicChannel replies, and pushes arrive through
 * ServerNotificationReceiver. Outgoing messages are shown at once with id -1 and take the server
 * id from the reply, and UpdateUIContents refreshes the UI layers of whichever bank changed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class ChatManager
{
	/// <summary>
	/// Sent as the "API" parameter with most requests; SetClanChat sends no API value.
	/// </summary>
	public static string API_VERSION		= "2";
	
	/// <summary>
	/// Every request appends "/api/" to this base. Connect also checks it for "192.168" to tell
	/// whether the chat server is on the same local network as the game server.
	/// </summary>
	public static string CHAT_SERVER_URL	= string.Empty;
	/// <summary>
	/// Filled from "chat_server_desc" in a successful connect reply.
	/// </summary>
	public static string CHAT_SERVER_DESC	= string.Empty;
	
	/// <summary>
	/// Set once, the first time Connect sees a local game server together with an external chat
	/// server. It keeps ReadChannelsLoop from being started a second time.
	/// </summary>
	public static bool is_local_gameserver	= false;
	
	public static bool is_connected			= false;
	public static bool is_tech_work			= false;
	/// <summary>
	/// Read from "tech_work" in the connect reply or from "tech_work_duration" in a tech_work
	/// notification. In the connect reply, any value above zero turns is_tech_work on.
	/// </summary>
	public static int tech_work_duration	= 0;
	/// <summary>
	/// True only after a connect reply other than "TechWork" and while no tech work is flagged. A
	/// tech_work notification turns this false without touching is_connected.
	/// </summary>
	public static bool is_active
	{
		get{
			return is_connected && !is_tech_work;
		}
	}
	
	/// <summary>
	/// Set back to true by a full Connect and by a tech_work notification. A successful connect
	/// clears it, and so does ShowAlertIfNeed once it has shown its dialog, so the alert appears at
	/// most once per setting.
	/// </summary>
	public static bool need_show_sorry_mi_obosralis = true;
	/// <summary>
	/// Set when a channel_update notification raises a channel's inflow. It is consumed at the end
	/// of ServerNotificationReceiver, which plays the sound a single time.
	/// </summary>
	public static bool need_notify_sound			= false;
	
	/// <summary>
	/// Local seconds minus server seconds, taken at connect. Server timestamps have it added before
	/// conversion so they read on the local clock. Example: local 1000 and server 990 give a delta
	/// of 10, so a server time of 995 shows as 1005.
	/// </summary>
	public static double timedelta_with_server		= 0;
	
	public static string public_channel_name		= string.Empty;
	/// <summary>
	/// Kept even while the chat is inactive, so each successful Connect can send the observe
	/// request again.
	/// </summary>
	public static bool need_observe_public_channel	= false;
	
	public static bool is_moderator			= false;
	public static int moderator_mode		= 0;
	/// <summary>
	/// Starts at the current time, so IsBanned is false until a ban_seconds reply or a ban
	/// notification moves the date forward.
	/// </summary>
	static DateTime ban_end_date			= DateTime.Now;
	/// <summary>
	/// Only a ban notification sets this. A ban learned from the connect reply leaves it null, and
	/// string concatenation turns null into empty text in the dialog.
	/// </summary>
	static string ban_desc;
		
	/// <summary>
	/// Values are cast directly from the integers in "bk" and "channel_bank", so the order here
	/// must match the server's numbering: Public 0, Clan 1, Private 2.
	/// </summary>
	public enum ChannelBank
	{
		Public,
		Clan,
		Private
	}
	
	/// <summary>
	/// Cast from "tp" and sent as "mtype". Simple (0) is the only type SendPublicMessage sends
	/// without a paid chat_command first.
	/// </summary>
	public enum MessageType
	{
		Simple,
		Premium,
		ClanPost,
	}
	
	/// <summary>
	/// Keyed by the server's channel name and holding public, clan and private channels together. A
	/// full Connect empties it.
	/// </summary>
	public static Dictionary<string, Channel> channels = new Dictionary<string, Channel>();
	public static Channel public_channel;
	public static Channel clan_channel;
	/// <summary>
	/// JSON profile per user id, sent as "opponent_data" when a private channel has to be created.
	/// </summary>
	static Dictionary<int, string> abonent_advance = new Dictionary<int,string>();
	/// <summary>
	/// Blocked user ids. Filled from the connect reply and kept in step by BlockUsers after a
	/// "Norm" reply.
	/// </summary>
	static List<int> blacklist = new List<int>();
	
	/// <summary>
	/// Filled only through SetSenderData.
	/// </summary>
	public static Dictionary<int, SenderData> senders = new Dictionary<int, SenderData>();
	/// <summary>
	/// Clan details per clan id, filled by UpdateClansData and by GetSelfClanData for the player's
	/// own clan.
	/// </summary>
	public static Dictionary<int, SenderClanData> clans_data = new Dictionary<int, SenderClanData>();
	
	/// <summary>
	/// Empties only the sender and clan caches; channels, the blacklist and the connection flags
	/// stay as they are.
	/// </summary>
	public static void Clean()
	{
		senders.Clear();
		clans_data.Clear();
	}
	
	/// <summary>
	/// Every value is made a string by concatenating with string.Empty, so the server gets a flat
	/// string-to-string JSON object. The keys are the same ones SenderData reads back from server
	/// data. Sent as "datadict" by Connect and SendUserData.
	/// </summary>
	public static string UserDataJson()
	{
		Dictionary<string, string> dict = new Dictionary<string, string>();
		dict.Add("uid", string.Empty + ConnectionManager.ClientToken);
		dict.Add("name", PlayerData.preferences.playerName);
		dict.Add("aid", string.Empty + PlayerData.preferences.avatarData.id);
		dict.Add("atp", string.Empty + (int)PlayerData.preferences.avatarData.type);
		dict.Add("aclr", string.Empty + PlayerData.preferences.avatarData.colorId);
		dict.Add("ttl", string.Empty + PlayerData.preferences.level);
		dict.Add("sls", string.Empty + PlayerData.preferences.countLoses);
		dict.Add("swn", string.Empty + PlayerData.preferences.countWins);
		dict.Add("cln", string.Empty + PlayerData.preferences.clanId);
		dict.Add("sex", string.Empty + PlayerData.preferences.isMale);
		
		string json = MiniJSON_dortador.jsonEncode(dict);
		return json;
	}
	
	/// <summary>
	/// Builds the same key set as UserDataJson but from a PlayerAdvance, and stores it under
	/// server_id. A second call for the same id replaces the earlier JSON.
	/// </summary>
	public static void AddAbonentAdvanceToJSON(PlayerAdvance advance)
	{
		Dictionary<string, string> dict = new Dictionary<string, string>();
		dict.Add("uid", string.Empty + advance.server_id);
		dict.Add("name", advance.name);
		dict.Add("aid", string.Empty + advance.avatarData.id);
		dict.Add("atp", string.Empty + (int)advance.avatarData.type);
		dict.Add("aclr", string.Empty + advance.avatarData.colorId);
		dict.Add("ttl", string.Empty + advance.level);
		dict.Add("sls", string.Empty + advance.loseCount);
		dict.Add("swn", string.Empty + advance.winCount);
		dict.Add("cln", string.Empty + advance.clanId);
		dict.Add("sex", string.Empty + PlayerData.preferences.isMale);
		
		string json = MiniJSON_dortador.jsonEncode(dict);
		if( abonent_advance.ContainsKey(advance.server_id) )
		{
			abonent_advance[advance.server_id] = json;
		}
		else
		{
			abonent_advance.Add(advance.server_id, json);
		}
	}
	
	/// <summary>
	/// Looks through the abonent lists of all channels, not only private ones, and skips channels
	/// without abonent data. The break leaves only the inner loop, so if several channels list the
	/// id, the last one enumerated is returned. Returns null when none matches.
	/// </summary>
	public static Channel AbonentChannel(int abonent_id)
	{
		Channel abonent_channel = null;
		
		foreach (KeyValuePair<string, Channel> kv in channels)
		{
			SenderData[] abonents = kv.Value.abonents;
			
			if( abonents != null )
			{
				for( int i = 0; i < abonents.Length; i++ )
				{
					if( abonents[i].user_id == abonent_id )
					{
						abonent_channel = kv.Value;
						break;
					}
				}
			}
		}
		
		return abonent_channel;
	}
	
	public class Message
	{
		/// <summary>
		/// Locally created messages carry -1 until a send reply supplies a positive id.
		/// </summary>
		public int message_id;
		public string text			= string.Empty;
		public MessageType type;
		
		public DateTime send_time;
		public Channel channel;
		public SenderData sender;
		public int from_moderator;
		
		/// <summary>
		/// Reads channel.bank, so the message must have a channel.
		/// </summary>
		public bool is_private
		{
			get{
				return (channel.bank == ChannelBank.Private);
			}
		}
		
		/// <summary>
		/// The JSON decoder returns numbers as double, which is why each one goes through
		/// (int)(double). The keys "mid", "txt", "tp", "tm" and "sd" must be present or a cast or
		/// lookup throws. A "md" key marks a moderator message and renames the sender. ClanPost
		/// text is itself JSON and is localized, and the sender's clan is set to the player's clan.
		/// </summary>
		public Message(IDictionary data, Channel _channel)
		{
			message_id		= (int)(double)	data["mid"];
			text			=		(string)data["txt"];
			type			= (MessageType)(int)(double)data["tp"];
			
			channel			= _channel;
			
			send_time		= ChatManager.DateTimeFromSeconds((double)data["tm"] + ChatManager.timedelta_with_server);
			
			sender			= new SenderData((IDictionary)data["sd"]);
			if( data.Contains("md") )
			{
				from_moderator = (int)(double)data["md"];
				sender.name = "Support";
			}
			if( type == MessageType.ClanPost )
			{
				LocalizeClanMessage();
				sender.clan_id = PlayerData.preferences.clanId;
			}
		}
		
		/// <summary>
		/// Used for the local copy of a message being sent. The time is the local clock, and the
		/// sender is built from the current player's data.
		/// </summary>
		public Message(int _id, string _text, MessageType _type, int _moderator, Channel _channel, int _sender_id)
		{
			message_id		= _id;
			text			= _text;
			type			= _type;
			send_time		= DateTime.Now;
			
			channel			= _channel;
			sender			= SenderData.CurrentUser();
		}
		
		/// <summary>
		/// Parses text as JSON. When it has "loc_id", the text is replaced by the localized string.
		/// "#name" is blanked when the sender has a positive user id and is otherwise filled from
		/// the "name" field, so a template "#name joined" with name X and sender id 0 becomes "X
		/// joined". Parse or cast errors are logged and leave the text as it was.
		/// </summary>
		void LocalizeClanMessage()
		{
			try{
				IDictionary msg_data = (IDictionary)MiniJSON_dortador.jsonDecode(text);
				if( msg_data.Contains("loc_id") )
				{
					string locale = Localizations.GetString((string)msg_data["loc_id"]);
					if( this.sender.user_id > 0 )
					{
						locale = locale.Replace("#name", string.Empty);
					}
					else if( msg_data.Contains("name") )
					{
						locale = locale.Replace("#name", (string)msg_data["name"]);
					}
					
					this.text = locale;
				}
				if( msg_data.Contains("refer_id") )
				{
					int refer_id = (int)(double)msg_data["refer_id"];
				}
			}
			catch (Exception e) {
				UnityEngine.Debug.Log("Localize Clan Message Error(" + e.Message + "); text: " + text);
			}
		}
	}
	
	public class SenderData
	{
		/// <summary>
		/// The -1 defaults stay when the data leaves out "uid"-derived or "cln" values elsewhere. A
		/// clan_id of -1 is what FetchMessages treats as no clan.
		/// </summary>
		public int user_id			= -1;
		public string name			= string.Empty;
		public AvatarData avatar_data;
		public int title;
		public int win_count;
		public int lose_count;
		public int clan_id			= -1;
		public bool is_male			= true;
		
		public SenderData()
		{
		}
		
		/// <summary>
		/// Only "uid" is required. The avatar is built only when "aid", "atp" and "aclr" are all
		/// present and stays null otherwise. A "sex" of 1 means male, any other number means
		/// female, and a missing key keeps the default of male.
		/// </summary>
		public SenderData(IDictionary sender_data)
		{
			user_id					= (int)(double)	sender_data["uid"];
			
			if( sender_data.Contains("name") )
				name				= 	(string)sender_data["name"];
			if( sender_data.Contains("aid") && sender_data.Contains("atp") && sender_data.Contains("aclr") )
				avatar_data			= new AvatarData( (AvatarData.Type)(int)(double)sender_data["atp"], (int)(double)sender_data["aid"], (int)(double)sender_data["aclr"] );
			if( sender_data.Contains("ttl") )
				title				= (int)(double)sender_data["ttl"];
			if( sender_data.Contains("swn") )
				win_count			= (int)(double)sender_data["swn"];
			if( sender_data.Contains("sls") )
				lose_count			= (int)(double)sender_data["sls"];
			if( sender_data.Contains("cln") )
				clan_id				= (int)(double)sender_data["cln"];
			if( sender_data.Contains("sex") )
				is_male				= ((int)(double)sender_data["sex"] == 1) ? true : false;
		}
		
		/// <summary>
		/// title holds level minus one, so level 5 gives title 4.
		/// </summary>
		public SenderData(PlayerAdvance advance)
		{
			user_id			= advance.server_id;
			name			= advance.name;
			avatar_data		= advance.avatarData;
			title			= advance.level - 1;
			win_count		= advance.winCount;
			lose_count		= advance.loseCount;
			clan_id			= advance.clanId;
			is_male			= advance.is_male;
		}
		
		/// <summary>
		/// A snapshot of the player's preferences taken at call time; later changes to the
		/// preferences are not reflected in it.
		/// </summary>
		public static SenderData CurrentUser()
		{
			SenderData res	= new SenderData();
			res.user_id		= ConnectionManager.ClientToken;
			res.name		= PlayerData.preferences.playerName;
			res.avatar_data	= PlayerData.preferences.avatarData;
			res.title		= PlayerData.preferences.level;
			res.win_count	= PlayerData.preferences.countWins;
			res.lose_count	= PlayerData.preferences.countLoses;
			res.clan_id		= PlayerData.preferences.clanId;
			res.is_male		= (PlayerData.preferences.isMale == 1) ? true : false;
			return res;
		}
	}
	
	public class SenderClanData
	{
		public int clan_id;
		public string name;
		public ClanFlagData flag;
		public Clan.League league;
		public int rank;
		public int leaderboard_position;
		
		public SenderClanData()
		{
		}
		
		/// <summary>
		/// Only "clan_id" is required. The other fields keep their defaults (null or 0) when their
		/// keys are missing.
		/// </summary>
		public SenderClanData(IDictionary _data)
		{
			clan_id = (int)(double)	_data["clan_id"];
			
			if( _data.Contains("name") )
				name	= (string)_data["name"];
			if( _data.Contains("flag") )
				flag	= new ClanFlagData((IDictionary)_data["flag"]);
			if( _data.Contains("league") )
				league	= (Clan.League)(int)(double)_data["league"];
			if( _data.Contains("rank") )
				rank	= (int)(double)_data["rank"];
			
			if( _data.Contains("lboard_pos") )
				leaderboard_position	= (int)(double)_data["lboard_pos"];
		}
	}
	
	/// <summary>
	/// Compares against the local clock, the same one used to set ban_end_date.
	/// </summary>
	public static bool IsBanned()
	{
		return ban_end_date > DateTime.Now;
	}
	
	/// <summary>
	/// The remaining time is truncated to whole seconds before being turned into text, and the ban
	/// description goes on a second line.
	/// </summary>
	public static void ShowBanDialog()
	{
		TimeSpan duration = ban_end_date - DateTime.Now;
		
		string duration_text = EquipmentMenu.ConvertSecondsToText((int)duration.TotalSeconds);
		string text1 = Localizations.GetString("you_are_banned_cs") + " " + duration_text;
		string text = text1 + "\n" + ban_desc;
		
		DialogLayer.ShowWithText(text, 2.0f);
	}
	
	public static void ShowAlertIfNeed()
	{
		if( need_show_sorry_mi_obosralis )
		{
			DialogLayer.ShowWithText(Localizations.GetString("chat_sorry_technical_break"), 1.0f);
			need_show_sorry_mi_obosralis = false;
		}
	}
	
	/// <summary>
	/// Schedules itself again every 1.8 seconds with no end condition. Each tick does a soft
	/// Connect while connected, which re-reads subscriptions and inflow without clearing channels
	/// or the UI.
	/// </summary>
	static void ReadChannelsLoop()
	{
		Timer.Add(
		1.8f,
		() => {
			if( is_connected )
			{
				ChatManager.Connect(null, true);
			}
			
			ReadChannelsLoop();
		}
		);
	}
	
	/// <summary>
	/// A full connect (is_soft_reconnect false) clears all channel, moderator and blacklist state
	/// and the three chat UIs before sending. With no game-server token (below 1), finish_action
	/// runs at once and nothing is sent. Otherwise finish_action runs only after a successful reply
	/// that is not "TechWork".
	/// </summary>
	public static void Connect(System.Action finish_action = null, bool is_soft_reconnect = false)
	{
		if( !is_soft_reconnect )
		{
			channels.Clear();
			is_connected			= false;
			is_tech_work			= false;
			need_show_sorry_mi_obosralis = true;
			
			public_channel_name		= string.Empty;
			public_channel			= null;
			clan_channel			= null;
			
			abonent_advance.Clear();
			blacklist.Clear();
			
			is_moderator			= false;
			moderator_mode			= 0;
			
			ChatCommonControlLayer.ClearUI();
			ChatPrivateControlLayer.ClearUI();
			ChatClanControlLayer.ClearUI();
		}
		
		if( ConnectionManager.ClientToken < 1 )
		{
			Debug.Log("Try connect to chat without game server connect");
			if( finish_action != null )
				finish_action();
			return;
		}
		
		// The game server address gets a trailing slash. It is sent as empty when the game server
		// is on a local network and the chat server is not.
		string gs_ip = ConnectionManager.CurrentServer() + "/";
		if( gs_ip.Contains("192.168") && !CHAT_SERVER_URL.Contains("192.168") )
		{
			gs_ip = string.Empty;
			if( !is_local_gameserver )
			{
				UnityEngine.Debug.Log("WARNING, ChatManager: local gameserver with external chatserver - uses ReadChannelsLoop() for synchronisation");
				is_local_gameserver = true;
				
				ReadChannelsLoop();
			}
		}

		string lang_code	= Localizations.currentLangCode;
		// Windows Store builds always send "ru", whatever the current language.
		if (PluginParameters.pluginParameters.usedStoreName == PluginConstants.StoreNames.WindowsStore)
			lang_code = "ru";

		ConnectionManager.Parameter[] parameters	= 
		{
			new ConnectionManager.Parameter("datadict", ChatManager.UserDataJson()),
			new ConnectionManager.Parameter("lang_code", lang_code),
			new ConnectionManager.Parameter("clan_id", string.Empty + PlayerData.preferences.clanId),
			new ConnectionManager.Parameter("gameserver", gs_ip),
			new ConnectionManager.Parameter("API", API_VERSION)
		};
		
		ConnectionManager.SendFreeRequest(
		ChatManager.CHAT_SERVER_URL + "/api/",
		"connect_user",
		parameters,
		(string response_json, bool success) => {
			// Only full connects are logged, since ReadChannelsLoop repeats soft connects every
			// 1.8 seconds.
			if( !is_soft_reconnect )
			{
				Debug.Log("Connect Chat (" + ChatManager.CHAT_SERVER_URL + "), API: " + API_VERSION + " langcode: " + lang_code + " response_json: " + success + ", " + response_json );
			}
			
			if( success )
			{
				IDictionary response_dict	= (IDictionary)MiniJSON_dortador.jsonDecode(response_json);
				string r_code 				= (string)response_dict["r_code"];
				
				// Leaves is_connected unchanged and skips finish_action, so callers waiting on the
				// connect get no callback.
				if( r_code == "TechWork" )
				{
					is_tech_work = true;
				}
				else
				{
					is_connected = true;
					need_show_sorry_mi_obosralis = false;
					
					if( response_dict.Contains("chat_server_desc") )
						CHAT_SERVER_DESC = (string)response_dict["chat_server_desc"];
					
					if( response_dict.Contains("tech_work") )
					{
						tech_work_duration 	= (int)(double)response_dict["tech_work"];
						is_tech_work		= (tech_work_duration > 0);
					}
					
					// Example: local NowInSeconds 5000 and server time 4980 give a delta of 20.
					if( response_dict.Contains("current_server_time") )
						timedelta_with_server	= ChatManager.NowInSeconds() - (double)response_dict["current_server_time"];
					
					if( response_dict.Contains("is_moderator") )
					{
						if( ((string)response_dict["is_moderator"]) == "1" )
						{
							is_moderator = true;
							moderator_mode = (int)(double)response_dict["moderator_mode"];
						}
					}
					
					// A full connect has already emptied the list; after a soft reconnect the ids
					// are added to the entries already there.
					if( response_dict.Contains("blacklist") )
					{
						IList users_ids = (IList)response_dict["blacklist"];
						
						for( int i = 0; i < users_ids.Count; i++ )
						{
							blacklist.Add((int)(double)users_ids[i]);
						}
					}
					
					if( response_dict.Contains("ban_seconds") )
					{
						// Counted from the moment the reply is handled, on the local clock.
						double ban_seconds = (double)response_dict["ban_seconds"];
						ban_end_date = DateTime.Now.AddSeconds(ban_seconds);
					}
					
					// "subscriptions" must be present. Known channels keep their messages, and a
					// changed inflow only marks them need_update. Example: a stored inflow of 2
					// against a server value of 3 flags the channel, which GetPrivateMessages or
					// GetClanMessages will then re-read.
					IList subscriptions = (IList)response_dict["subscriptions"];
					for(int i = 0; i < subscriptions.Count; i++)
					{
						IDictionary info	= (IDictionary)subscriptions[i];
						
						string name			= (string)info["nm"];
						ChannelBank bank	= (ChannelBank)(int)(double)info["bk"];
						int inflow			= (int)(double)info["ifl"];
						
						Channel chan;
						if( !channels.ContainsKey(name) )
						{
							IList chan_abonents = null;
							if( info.Contains("ab") )
								chan_abonents		= (IList)info["ab"];
							chan = new Channel(name, bank, chan_abonents);
							
							channels.Add(name, chan);
						}
						else
						{
							chan = channels[name];
							if( chan.inflow != inflow )
							{
								chan.need_update = true;
							}
						}
						chan.inflow = inflow;
						
						if( info.Contains("ltm") )
							chan.last_update_time	= DateTimeFromSeconds((double)info["ltm"] + timedelta_with_server);
						
						// If more than one Clan subscription comes in, the last one becomes
						// clan_channel.
						if( bank == ChannelBank.Clan )
							clan_channel = chan;
					}
					
					// Moves the locally saved block list to the server. BlockUsers calls its
					// callback whether or not the request succeeded, so the local list is cleared
					// once the request completes either way.
					if( GamePreferences.gamePreferences.blackList.Count > 0 )
					{
						int[] ignored = GamePreferences.gamePreferences.blackList.ToArray();
						BlockUsers( ignored, true,
						delegate(){
							GamePreferences.gamePreferences.blackList.Clear();
						});
					}
					
					// "public_chan" is required. public_channel is assigned only when the channel
					// is newly created here.
					public_channel_name				= (string)response_dict["public_chan"];
					if( !channels.ContainsKey(public_channel_name) )
					{
						public_channel				= new Channel(public_channel_name, ChannelBank.Public);
						channels.Add(public_channel_name, public_channel);
					}
					
					// The observe request is sent again after every successful connect, soft ones
					// included. Otherwise only the public UI is refreshed.
					if( need_observe_public_channel )
					{
						ChatManager.ObservePublicChannel(true);
					}
					else
					{
						UpdateUIContents(ChannelBank.Public);
					}
					
					UpdateUIContents(ChannelBank.Clan);
					UpdateUIContents(ChannelBank.Private);
					
					if( finish_action != null)
						finish_action();
				}
			}
		});
	}
	
	/// <summary>
	/// The connected flag drops at once, before any reply arrives. The reply is only logged.
	/// </summary>
	public static void Disconnect()
	{
		is_connected = false;
		
		ConnectionManager.Parameter[] parameters = 
		{
			new ConnectionManager.Parameter("user_id", string.Empty + ConnectionManager.ClientToken),
			new ConnectionManager.Parameter("API", API_VERSION)
		};
		
		ConnectionManager.SendFreeRequest(
		ChatManager.CHAT_SERVER_URL + "/api/",
		"disconnect_user",
		parameters,
		(string response_json, bool success) => {
			if( success )
			{
				IDictionary response_dict	= (IDictionary)MiniJSON_dortador.jsonDecode(response_json);
				string r_code 				= (string)response_dict["r_code"];
				
				if( r_code == "Norm" )
				{
					Debug.Log("Disconnected from chat server");
				}
			}
		});
	}
	
	/// <summary>
	/// Sends the current player profile under the player's token; the reply is ignored.
	/// </summary>
	public static void SendUserData(System.Action finish_action = null)
	{
		ConnectionManager.Parameter[] parameters = 
		{
			new ConnectionManager.Parameter("user_id", string.Empty + ConnectionManager.ClientToken),
			new ConnectionManager.Parameter("datadict", ChatManager.UserDataJson()),
			new ConnectionManager.Parameter("API", API_VERSION)
		};
		
		ConnectionManager.SendFreeRequest(
		ChatManager.CHAT_SERVER_URL + "/api/",
		"update_user_data",
		parameters,
		(string response_json, bool success) => {
			
		});
	}
	
	/// <summary>
	/// Does nothing for non-moderators. The local mode changes, and finish_action runs, only after
	/// a "Norm" reply.
	/// </summary>
	public static void SetModeratorMode(int mode, System.Action finish_action = null)
	{
		if( !is_moderator )
			return;
		
		ConnectionManager.Parameter[] parameters = 
		{
			new ConnectionManager.Parameter("user_id", string.Empty + ConnectionManager.ClientToken),
			new ConnectionManager.Parameter("mode", string.Empty + mode),
			new ConnectionManager.Parameter("API", API_VERSION)
		};
		
		ConnectionManager.SendFreeRequest(
		ChatManager.CHAT_SERVER_URL + "/api/",
		"set_moderator_mode",
		parameters,
		(string response_json, bool success) => {
			Debug.Log("Set Moderator Mode response: " + success + ", " + response_json );
			if( success )
			{
				IDictionary response_dict	= (IDictionary)MiniJSON_dortador.jsonDecode(response_json);
				string r_code 				= (string)response_dict["r_code"];
				
				if( r_code == "Norm" )
				{
					moderator_mode = mode;
					if( finish_action != null )
						finish_action();
				}
			}
		});
	}
	
	/// <summary>
	/// Replaces clan_channel when the server's channel name differs from the current one, and
	/// removes the old channel from the map. An empty or missing name leaves clan_channel null.
	/// Example: current "c1" with reply "c2" removes c1 and adds c2 with the reply's inflow.
	/// </summary>
	public static void SetClanChat(int clan_id)
	{
		if( !is_active ) return;
		
		ConnectionManager.Parameter[] parameters = 
		{
			new ConnectionManager.Parameter("user_id", string.Empty + ConnectionManager.ClientToken),
			new ConnectionManager.Parameter("clan_id", string.Empty + clan_id),
		};
		
		ConnectionManager.SendFreeRequest(
		ChatManager.CHAT_SERVER_URL + "/api/",
		"set_clan_channel",
		parameters,
		(string response_json, bool success) => {
			if( success )
			{
				IDictionary response_dict	= (IDictionary)MiniJSON_dortador.jsonDecode(response_json);
				string r_code 				= (string)response_dict["r_code"];
				
				if( response_dict.Contains("channel_data") )
				{
					IDictionary clan_data	= (IDictionary)response_dict["channel_data"];
					string clan_channel_name = string.Empty;
					
					if( clan_data.Contains("nm") )
					{
						clan_channel_name = (string)clan_data["nm"];
						Debug.Log("Connect clan channel: " + clan_channel_name);
					}
					
					if( clan_channel == null || clan_channel.name != clan_channel_name )
					{
						if( clan_channel != null )
						{
							channels.Remove(clan_channel.name);
							clan_channel	= null;
						}
						
						if( !string.IsNullOrEmpty(clan_channel_name) )
						{
							clan_channel	= new Channel(clan_channel_name, ChannelBank.Clan);
							
							if( clan_data.Contains("ifl") )
								clan_channel.inflow = (int)(double)clan_data["ifl"];
							
							channels.Add(clan_channel_name, clan_channel);
						}
					}
					
					UpdateUIContents(ChannelBank.Clan);
				}
			}
		});
	}
	
	/// <summary>
	/// Stores the request before the is_active check so a later Connect can apply it. Add and
	/// remove send the same parameters, and only an observe reply's "messages" are fetched into
	/// public_channel.
	/// </summary>
	public static void ObservePublicChannel(bool observe)
	{
		need_observe_public_channel	= observe;
		
		if( !is_active ) return;
		
		ConnectionManager.Parameter[] parameters = 
		{
			new ConnectionManager.Parameter("user_id", string.Empty + ConnectionManager.ClientToken),
			new ConnectionManager.Parameter("chan_name", ChatManager.public_channel_name),
			new ConnectionManager.Parameter("need_read", "1"),
			new ConnectionManager.Parameter("API", API_VERSION)
		};
		
		string func_name = (observe) ? "add_observer_to_channel" : "remove_observer_from_channel";
		
		ConnectionManager.SendFreeRequest(
		ChatManager.CHAT_SERVER_URL + "/api/",
		func_name,
		parameters,
		(string response_json, bool success) => {
			if( success )
			{
				IDictionary response_dict	= (IDictionary)MiniJSON_dortador.jsonDecode(response_json);
				string r_code 				= (string)response_dict["r_code"];
				
				if( observe && response_dict.Contains("messages") )
				{
					IList messages_outside	= (IList)response_dict["messages"];
					
					public_channel.FetchMessages(messages_outside);
				}
			}
		});
	}
	
	/// <summary>
	/// exist_data lists the ids from the last fetch, so ids [5, 7] become "5,7". Local messages
	/// still at -1 are not in message_ids and are left out. The reply replaces the channel's whole
	/// message list. mark_as_readed zeroes inflow, and finish_action runs only when the reply
	/// contains "messages".
	/// </summary>
	public static void UpdateChannel(Channel chan, bool mark_as_readed = false, System.Action finish_action = null)
	{
		if( !is_active ) return;
		
		string exist_data				= chan.message_ids.Count > 0 ? string.Join(",", chan.message_ids.Select(x => x.ToString()).ToArray()) : string.Empty;
		
		ConnectionManager.Parameter[] parameters = 
		{
			new ConnectionManager.Parameter("user_id", string.Empty + ConnectionManager.ClientToken),
			new ConnectionManager.Parameter("chan_name", chan.name),
			new ConnectionManager.Parameter("exist_data", exist_data),
			new ConnectionManager.Parameter("mark_as_readed", (mark_as_readed) ? "1" : "0"),
			new ConnectionManager.Parameter("API", API_VERSION)
		};
		
		ConnectionManager.SendFreeRequest(
		ChatManager.CHAT_SERVER_URL + "/api/",
		"read_channel",
		parameters,
		(string response_json, bool success) => {
			if( success )
			{
				IDictionary response_dict	= (IDictionary)MiniJSON_dortador.jsonDecode(response_json);
				string r_code 				= (string)response_dict["r_code"];
				
				if( response_dict.Contains("messages") )
				{
					IList messages_outside = (IList)response_dict["messages"];
					
					if( mark_as_readed )
						chan.inflow				= 0;
					chan.FetchMessages(messages_outside);
					
					if( finish_action != null )
						finish_action();
				}
			}
		});
	}
	
	/// <summary>
	/// Clan ids seen in messages whose details are not cached yet. Filled by FetchMessages and
	/// emptied after every UpdateClansData reply, whether the request succeeded or not.
	/// </summary>
	static List<int> check_clans_ids = new List<int>();
	/// <summary>
	/// Sends the queued ids as one comma list. The reply's "clans_data" is keyed by the id as a
	/// string, and ids missing from it are simply not cached. All three chat layers are then told
	/// which ids were requested.
	/// </summary>
	public static void UpdateClansData()
	{
		string clans_ids = string.Join(",", check_clans_ids.Select(x => x.ToString()).ToArray());
		ServerOperations.CallUniversallCommand(
		"get_minimal_clans_info",
		new string[] { "clans_ids" },
		new string[] { clans_ids },
		delegate( string response ) {
			IDictionary response_dict = (IDictionary)MiniJSON_dortador.jsonDecode(response);
			if( response_dict.Contains("result") && (string)response_dict["result"] == "Success" )
			{
				IDictionary clans_data_list = (IDictionary)response_dict["clans_data"];
				
				foreach( int c_id in check_clans_ids )
				{
					if( clans_data_list.Contains("" + c_id) )
					{
						SenderClanData clan_data = new SenderClanData((IDictionary)clans_data_list["" + c_id]);
						
						if( ChatManager.clans_data.ContainsKey(c_id) )
						{
							ChatManager.clans_data[c_id] = clan_data;
						}
						else
						{
							ChatManager.clans_data.Add(c_id, clan_data);
						}
					}
				}
				
				ChatCommonControlLayer.UpdateUIClansContent(ChatManager.check_clans_ids);
				ChatPrivateControlLayer.UpdateUIClansContent(ChatManager.check_clans_ids);
				ChatClanControlLayer.UpdateUIClansContent(ChatManager.check_clans_ids);
			}
			ChatManager.check_clans_ids.Clear();
		});
	}
	
	/// <summary>
	/// The local copy goes into the public channel before any payment, so it shows at once. Simple
	/// messages are sent directly. Other types first call chat_command and send only if
	/// "operation_result" is "Success"; "OperationFailed" returns without sending, and the local
	/// copy stays with id -1.
	/// </summary>
	public static void SendPublicMessage(string text, MessageType type)
	{
		if( !is_active ) return;
		
		if( public_channel_name.Length == 0 )
		{
			Debug.Log("No public channel");
			return;
		}
		
		string type_str = string.Empty + (int)type;
		
		Message temporary_message = null;
		
		if(channels.ContainsKey(public_channel_name))
		{
			Channel chan = channels[public_channel_name];
			temporary_message = new Message(-1, text, type, moderator_mode, chan, ConnectionManager.ClientToken);
			chan.InsertMessage(temporary_message);
		}
		
		System.Action make_send = delegate()
		{
			ConnectionManager.Parameter[] parameters = 
			{
				new ConnectionManager.Parameter("user_id", string.Empty + ConnectionManager.ClientToken),
				new ConnectionManager.Parameter("chan_name", ChatManager.public_channel_name),
				new ConnectionManager.Parameter("text", text),
				new ConnectionManager.Parameter("mtype", type_str),
				new ConnectionManager.Parameter("API", API_VERSION)
			};
			
			ConnectionManager.SendFreeRequest(
			ChatManager.CHAT_SERVER_URL + "/api/",
			"send_message",
			parameters,
			(string response_json, bool success) => {
				// The id is written only while the local copy still holds -1 and the server id is
				// positive, so the reply sets it once.
				int msg_id = -1;
				if( success )
				{
					IDictionary response_dict	= (IDictionary)MiniJSON_dortador.jsonDecode(response_json);
					string r_code 				= (string)response_dict["r_code"];
					
					// These codes are only logged. If no "message_id" comes back, the local copy
					// keeps id -1.
					if( r_code == "TiKtoBlya" || r_code == "YoureBanned" || r_code == "NoChan" || r_code == "YoureInBL" )
					{
						Debug.Log("Send public message fail: " + r_code);
					}
					
					if( response_dict.Contains("message_id") )
					{
						msg_id = (int)(double)response_dict["message_id"];
						
						if( temporary_message != null && temporary_message.message_id == -1 && msg_id > 0 )
						{
							temporary_message.message_id = msg_id;
						}
					}
				}
			});
		};
		
		if( type == MessageType.Simple )
		{
			make_send();
		}
		else
		{
			ServerOperations.CallUniversallCommand(
			"chat_command",
			new string[] {
				"pay_for_public_message",
				"message_type"
			},
			new string[] {
				"yo",
				type_str
			},
			delegate( string serverResponse ) {
				if (serverResponse == "OperationFailed")
				{
					return;
				}
				
				IDictionary response_dict	= (IDictionary)MiniJSON_dortador.jsonDecode(serverResponse);
				if( response_dict.Contains("operation_result") && (string)response_dict["operation_result"] == "Success" )
				{
					if( response_dict.Contains("crystals") )
						PlayerData.preferences.SetCrystalWithAnimation((int)(double)response_dict["crystals"]);
					
					make_send();
				}
			});
		}
	}
	
	/// <summary>
	/// Uses an existing channel that lists the abonent. Otherwise it asks
	/// get_or_create_private_channel, passing the cached profile JSON or empty text, and sends on
	/// the channel built from the "Norm" reply. make_send inserts the local copy and refreshes the
	/// private UI before the request goes out.
	/// </summary>
	public static void SendPrivateMessage(string text, int abonent_id)
	{
		System.Action<Channel> make_send = delegate( Channel chan ) {
			
			Message temporary_message = null;
			
			temporary_message = new Message(-1, text, MessageType.Simple, moderator_mode, chan, ConnectionManager.ClientToken);
			chan.InsertMessage(temporary_message);
			
			ChatManager.UpdateUIContents(ChatManager.ChannelBank.Private);
			
			// check_offline_ids names the abonent so the reply can list which of these users are
			// offline.
			ConnectionManager.Parameter[] parameters = 
			{
				new ConnectionManager.Parameter("user_id", string.Empty + ConnectionManager.ClientToken),
				new ConnectionManager.Parameter("chan_name", chan.name),
				new ConnectionManager.Parameter("text", text),
				new ConnectionManager.Parameter("mtype", string.Empty + (int)0),
				new ConnectionManager.Parameter("check_offline_ids", string.Empty + abonent_id),
				new ConnectionManager.Parameter("API", API_VERSION)
			};
			
			ConnectionManager.SendFreeRequest(
			ChatManager.CHAT_SERVER_URL + "/api/",
			"send_message",
			parameters,
			(string response_json, bool success) => {
				int msg_id = -1;
				if( success )
				{
					IDictionary response_dict	= (IDictionary)MiniJSON_dortador.jsonDecode(response_json);
					string r_code 				= (string)response_dict["r_code"];
					
					if( r_code == "YoureInBL" )
					{
						Debug.Log("You're in user's " + abonent_id + " black list");
					}
					else if( r_code == "TiKtoBlya" || r_code == "YoureBanned" || r_code == "NoChan" )
					{
						Debug.Log("Send private message fail: " + response_dict);
					}
					
					if( response_dict.Contains("message_id") )
					{
						msg_id = (int)(double)response_dict["message_id"];
						
						if( temporary_message != null && temporary_message.message_id == -1 && msg_id > 0 )
						{
							temporary_message.message_id = msg_id;
						}
						
						// The ids under "offline_ids" are joined with commas, for example [12, 40]
						// becoming "12,40", and their language codes are fetched. Each id then
						// gets a push notification in its own language, sent from the player's
						// name and token.
						if( response_dict.Contains("offline_ids") )
						{
							IList online_ids	= (IList)response_dict["offline_ids"];
							string ids_string	= string.Empty;
							for( int i = 0; i < online_ids.Count; i++ )
							{
								if( i > 0 )
									ids_string	+= ",";
								ids_string		+= online_ids[i].ToString();
							}
							ServerOperations.GetLocaleCodes(ids_string, delegate(string[] lang_codes) {
								// Ids and codes are paired by index, so no pushes go out when the
								// two counts differ.
								if( online_ids.Count == lang_codes.Length )
								{
									for( int i = 0; i < online_ids.Count; i++ )
									{
										string lang_code	= lang_codes[i];
										string message		= PlayerData.preferences.playerName + " " + Localizations.GetStringForLang("SentYouAMessage", lang_code);
										Debug.Log("Send push to: " + (int)(double)online_ids[i] + ", " + lang_code + " - " + message);
										
										ParsePushNotifications.Send(
											"" + online_ids[i], message, ParsePushNotifications.NotifyType.Message, ConnectionManager.ClientToken.ToString());
									}
								}
							});
						}
					}
				}
			});
		};
		
		Channel abonent_channel = ChatManager.AbonentChannel(abonent_id);
		if( abonent_channel == null )
		{
			ConnectionManager.Parameter[] parameters = 
			{
				new ConnectionManager.Parameter("user_id", string.Empty + ConnectionManager.ClientToken),
				new ConnectionManager.Parameter("opponent_id", string.Empty + abonent_id),
				new ConnectionManager.Parameter("opponent_data", abonent_advance.ContainsKey(abonent_id) ? abonent_advance[abonent_id] : string.Empty),
				new ConnectionManager.Parameter("API", API_VERSION)
			};
			
			ConnectionManager.SendFreeRequest(
			ChatManager.CHAT_SERVER_URL + "/api/",
			"get_or_create_private_channel",
			parameters,
			(string response_json, bool success) => {
				Debug.Log("Get Private Channel response: " + success + ", " + response_json );
				if( success )
				{
					IDictionary response_dict	= (IDictionary)MiniJSON_dortador.jsonDecode(response_json);
					string r_code 				= (string)response_dict["r_code"];
					
					if( r_code == "Norm" && response_dict.Contains("chan_name") )
					{
						string chan_name		= (string)response_dict["chan_name"];
						
						IList chan_abonents		= null;
						if( response_dict.Contains("abonents") )
							chan_abonents		= (IList)response_dict["abonents"];
						
						abonent_channel	= new Channel(chan_name, ChannelBank.Private, chan_abonents);
						make_send(abonent_channel);
					}
				}
			});
		}
		else
		{
			make_send(abonent_channel);
		}
	}
	
	/// <summary>
	/// Inserts the local copy into clan_channel and sends it with no payment step, whatever the
	/// type.
	/// </summary>
	public static void SendClanMessage(string text, MessageType type)
	{
		if( !is_active ) return;
		
		if( clan_channel == null )
		{
			Debug.Log("No clan channel");
			return;
		}
		
		Message temporary_message = new Message(-1, text, type, moderator_mode, clan_channel, ConnectionManager.ClientToken);
		clan_channel.InsertMessage(temporary_message);
		
		ConnectionManager.Parameter[] parameters = 
		{
			new ConnectionManager.Parameter("user_id", string.Empty + ConnectionManager.ClientToken),
			new ConnectionManager.Parameter("chan_name", clan_channel.name),
			new ConnectionManager.Parameter("text", text),
			new ConnectionManager.Parameter("mtype", string.Empty + (int)type),
			new ConnectionManager.Parameter("API", API_VERSION)
		};
		
		ConnectionManager.SendFreeRequest(
		ChatManager.CHAT_SERVER_URL + "/api/",
		"send_message",
		parameters,
		(string response_json, bool success) => {
			int msg_id = -1;
			if( success )
			{
				IDictionary response_dict	= (IDictionary)MiniJSON_dortador.jsonDecode(response_json);
				string r_code 				= (string)response_dict["r_code"];
				
				if( r_code == "TiKtoBlya" || r_code == "YoureBanned" || r_code == "NoChan" || r_code == "YoureInBL" )
				{
					Debug.Log("Send public message fail: " + r_code);
				}
				
				if( response_dict.Contains("message_id") )
				{
					msg_id = (int)(double)response_dict["message_id"];
					
					if( temporary_message != null && temporary_message.message_id == -1 && msg_id > 0 )
					{
						temporary_message.message_id = msg_id;
					}
				}
			}
		});
	}
	
	/// <summary>
	/// Reports one message by its channel name and id. After a "Norm" reply the channel is looked
	/// up by name in channels and read again.
	/// </summary>
	public static void ClaimMessage(Message message)
	{
		ConnectionManager.Parameter[] parameters = 
		{
			new ConnectionManager.Parameter("user_id", string.Empty + ConnectionManager.ClientToken),
			new ConnectionManager.Parameter("chan_name", message.channel.name),
			new ConnectionManager.Parameter("message_id", string.Empty + message.message_id),
			new ConnectionManager.Parameter("API", API_VERSION)
		};
		
		ConnectionManager.SendFreeRequest(
		ChatManager.CHAT_SERVER_URL + "/api/",
		"claim_message",
		parameters,
		(string response_json, bool success) => {
			Debug.Log("Claim Message " + message.text + " in " + message.channel.name + " response: " + success + ", " + response_json );
			if( success )
			{
				IDictionary response_dict	= (IDictionary)MiniJSON_dortador.jsonDecode(response_json);
				string r_code 				= (string)response_dict["r_code"];
				
				if( r_code == "Norm" )
				{
					UpdateChannel(ChatManager.channels[message.channel.name]);
				}
			}
		});
	}
	
	/// <summary>
	/// Ids are joined with commas, so [3, 9] becomes "3,9". After a "Norm" reply the local
	/// blacklist is changed without creating duplicates, the public channel is re-read and the
	/// private UI is refreshed. finish_action runs after any reply, including failed ones.
	/// </summary>
	public static void BlockUsers(int[] user_ids, bool is_block, System.Action finish_action = null)
	{
		string ids_string = string.Join(",", user_ids.Select(x => x.ToString()).ToArray());
		
		ConnectionManager.Parameter[] parameters = 
		{
			new ConnectionManager.Parameter("user_id", string.Empty + ConnectionManager.ClientToken),
			new ConnectionManager.Parameter("block_ids", ids_string),
			new ConnectionManager.Parameter("is_block", string.Empty + ((is_block) ? "1" : "0")),
			new ConnectionManager.Parameter("API", API_VERSION)
		};
		
		ConnectionManager.SendFreeRequest(
		ChatManager.CHAT_SERVER_URL + "/api/",
		"block_users",
		parameters,
		(string response_json, bool success) => {
			Debug.Log("Block Users " + ids_string + " response: " + success + ", " + response_json );
			if( success )
			{
				IDictionary response_dict	= (IDictionary)MiniJSON_dortador.jsonDecode(response_json);
				string r_code 				= (string)response_dict["r_code"];
				
				if( r_code == "Norm" )
				{
					for( int i = 0; i < user_ids.Length; i++ )
					{
						if( is_block && !blacklist.Contains(user_ids[i]) )
						{
							blacklist.Add(user_ids[i]);
						}
						else if( !is_block && blacklist.Contains(user_ids[i]) )
						{
							blacklist.Remove(user_ids[i]);
						}
					}
					
					UpdateChannel(public_channel);
					ChatPrivateControlLayer.UpdateUIContent();
				}
			}
			
			if( finish_action != null )
				finish_action();
		});
	}
	
	/// <summary>
	/// Both "notify_type" and "notify_data" must be present. Each type is checked with its own if,
	/// and any pending sound is played once at the end.
	/// </summary>
	public static void ServerNotificationReceiver(IDictionary data_dict)
	{
		if( !data_dict.Contains("notify_type") || !data_dict.Contains("notify_data")  )
		{
			return;
		}

		string notify_type = (string)data_dict["notify_type"];
		
		IDictionary notify_data	= (IDictionary)data_dict["notify_data"];
		
		if( notify_type == "channel_update" )
		{
			string channel_name	= (string)notify_data["channel_name"];
			
			// A channel the client does not know yet is created from the notification, so
			// "channel_bank" is required in that case.
			if( !channels.ContainsKey(channel_name) )
			{
				ChannelBank channel_bank	= (ChannelBank)(int)(double)notify_data["channel_bank"];
				
				IList chan_abonents = null;
				if( notify_data.Contains("abonents") )
					chan_abonents		= (IList)notify_data["abonents"];
				
				Channel c = new Channel(channel_name, channel_bank, chan_abonents);
				channels.Add(channel_name, c);
			}
			
			if( notify_data.Contains("last_update") )
				channels[channel_name].last_update_time = DateTimeFromSeconds((double)notify_data["last_update"] + timedelta_with_server);
			
			if( data_dict.Contains("custom_data") )
			{
				IDictionary custom_data	= (IDictionary)data_dict["custom_data"];
				
				// Only an increase sets the sound flag: 1 to 2 rings, while 2 to 0 just stores 0.
				if( custom_data.Contains("inflow") )
				{
					int new_inflow 	= (int)(double)custom_data["inflow"];
					if( channels[channel_name].inflow < new_inflow )
					{
						need_notify_sound = true;
					}
					channels[channel_name].inflow = new_inflow;
				}
			}
			
			// Public channels are fetched at once. Clan and private channels are only flagged and
			// their UI refreshed, and their messages are fetched when they are opened.
			if(channels[channel_name].bank == ChannelBank.Public)
			{
				UpdateChannel(channels[channel_name]);
			}
			else
			{
				channels[channel_name].need_update = true;
				UpdateUIContents(channels[channel_name].bank);
			}
		}
		
		// Makes is_active false while leaving is_connected set, and refreshes all three banks so
		// the UI reflects the pause.
		if( notify_type == "tech_work" )
		{
			Debug.Log("Technical work started!");
			
			if( notify_data.Contains("tech_work_duration") )
				tech_work_duration		= (int)(double)notify_data["tech_work_duration"];
			
			is_tech_work					= true;
			need_show_sorry_mi_obosralis	= true;
			
			UpdateUIContents(ChannelBank.Public);
			UpdateUIContents(ChannelBank.Clan);
			UpdateUIContents(ChannelBank.Private);
		}
		
		// The moderator fields are read from the top level of data_dict, not from notify_data.
		// "moderator_mode" must be present there.
		if( notify_type == "moderator_mode_update" )
		{
			is_moderator	= false;
			if( data_dict.Contains("is_moderator") )
			{
				if( ((string)data_dict["is_moderator"]) == "1" )
				{
					is_moderator = true;
				}
			}
			moderator_mode	= (int)(double)data_dict["moderator_mode"];
			
			ChatCommonControlLayer.UpdateUIModeratorMode();
		}

		// Hours arrive as a number and are truncated to an integer before being added to the local
		// clock.
		if( notify_type == "ban" )
		{
			int ban_hours	= (int)(double)notify_data["ban_hours"];
			ban_desc		= (string)notify_data["ban_desc"];
			
			ban_end_date	= DateTime.Now.AddHours(ban_hours);
		}

		// A full reconnect, which clears all channels and chat UIs before connecting again.
		if( notify_type == "chat_server_reloaded" )
		{
			Connect(null);
		}
		
		if( need_notify_sound )
		{
			need_notify_sound = false;
			PlaySound.playSound("message_sound", 1.0f, false, 0.8f);
		}
	}
	
	/// <summary>
	/// Returns the channel's own list object. InsertMessage changes that list in place, but
	/// FetchMessages replaces it, so a held reference stops seeing new fetches.
	/// </summary>
	public static List<Message> GetPublicMessages()
	{
		if( public_channel == null )
			return new List<Message>();
		return public_channel.messages;
	}
	
	/// <summary>
	/// The callback runs at once when there is no channel or nothing is pending. Otherwise it waits
	/// for a read that also marks the channel read. If that reply fails or has no "messages", the
	/// callback never runs.
	/// </summary>
	public static void GetPrivateMessages(int abonent_id, System.Action<List<Message>> finish_action)
	{
		Channel abonent_channel = ChatManager.AbonentChannel(abonent_id);
		if( abonent_channel == null )
		{
			finish_action(new List<Message>());
		}
		else
		{
			
			if( !abonent_channel.need_update )
			{
				finish_action(abonent_channel.messages);
			}
			else
			{
				UpdateChannel(abonent_channel, true, delegate() {
					finish_action(abonent_channel.messages);
				});
			}
		}
	}
	
	/// <summary>
	/// Works like GetPrivateMessages for clan_channel: immediate when there is no channel or
	/// nothing pending, otherwise after a read that marks it read.
	/// </summary>
	public static void GetClanMessages(System.Action<List<Message>> finish_action)
	{
		if( clan_channel == null )
		{
			finish_action(new List<Message>());
		}
		else
		{
			if( !clan_channel.need_update )
			{
				finish_action(clan_channel.messages);
			}
			else
			{
				UpdateChannel(clan_channel, true, delegate() {
					finish_action(clan_channel.messages);
				});
			}
		}
	}
	
	/// <summary>
	/// Ids of 0 or below give null. Other clans give null until UpdateClansData has cached them,
	/// while the player's own clan is built on demand.
	/// </summary>
	public static SenderClanData GetClanData(int clan_id)
	{
		if( clan_id > 0 )
		{
			if( clans_data.ContainsKey(clan_id) )
			{
				return clans_data[clan_id];
			}
			else if( clan_id == PlayerData.preferences.clanId )
			{
				return GetSelfClanData();
			}
		}
		return null;
	}
	
	/// <summary>
	/// Builds the entry from preferences only the first time and then returns the cached copy until
	/// Clean empties the cache. Returns null when the player has no clan.
	/// </summary>
	public static SenderClanData GetSelfClanData()
	{
		if( PlayerData.preferences.clan != null )
		{
			int clan_id = PlayerData.preferences.clanId;
			if( !ChatManager.clans_data.ContainsKey(clan_id) )
			{
				SenderClanData o_data			= new SenderClanData();
				o_data.clan_id					= clan_id;
				o_data.name						= PlayerData.preferences.clanName;
				o_data.flag						= PlayerData.preferences.clan.flag;
				o_data.league					= PlayerData.preferences.clan.league;
				o_data.rank						= PlayerData.preferences.clan.rank;
				o_data.leaderboard_position		= PlayerData.preferences.clan.leaderboardPosition;
				ChatManager.clans_data.Add(clan_id, o_data);
			}
			return ChatManager.clans_data[clan_id];
		}
		return null;
	}
	
	public static void SetSenderData(int user_id, SenderData _data)
	{
		if( senders.ContainsKey(user_id) )
		{
			senders[user_id] = _data;
		}
		else
		{
			senders.Add(user_id, _data);
		}
	}
	
	public static void BlockUser(int user_id, bool is_block, System.Action finish_action = null)
	{
		BlockUsers(new int[] { user_id }, is_block, finish_action);
	}
	
	public static bool IsUserInBlackList(int user_id)
	{
		return blacklist.Contains(user_id);
	}
	
	/// <summary>
	/// Premium is checked against crystals and Simple against gold, each by its catalog cost.
	/// ClanPost always counts as affordable.
	/// </summary>
	public static bool IsEnoughMoneyToSend(ChatManager.MessageType m_type)
	{
		bool enough = true;
		if( m_type == ChatManager.MessageType.Premium )
		{
			enough = PlayerData.preferences.crystallsCount >= MainCatalog.advanced_message_cost;
		}
		else if( m_type == ChatManager.MessageType.Simple )
		{
			enough = PlayerData.preferences.goldCount >= MainCatalog.simple_message_cost;
		}
		
		return enough;
	}
	
	/// <summary>
	/// Counts channels, not messages: each private channel with unread inflow whose other abonent
	/// is not blacklisted adds one.
	/// </summary>
	public static int InflowPrivateChannelsCount()
	{
		int count = 0;
		
		foreach (KeyValuePair<string, Channel> kv in ChatManager.channels)
		{
			Channel chan = kv.Value;
			if( chan.bank == ChannelBank.Private && !IsUserInBlackList(chan.GetPrivateAbonent().user_id) && chan.inflow > 0 )
			{
				count++;
			}
		}
		
		return count;
	}
	
	/// <summary>
	/// Adds up gifted lives, invite requests (for the clan leader only), live requests that can be
	/// gifted, and clan channel inflow. Example: 2 gifts, a leader with 1 invite, 2 giftable
	/// requests and an inflow of 4 give 9. Without a clan the result is 0.
	/// </summary>
	public static int InflowClanChannelCount()
	{
		int count	= 0;
		
		if( PlayerData.preferences.clan != null )
		{
			count += ClanManager.giftedLifes.Count;
			if( PlayerData.preferences.clan.IsPlayerClanLeader(ConnectionManager.ClientToken) )
				count += ClanManager.inviteRequests.Count;
			int counter = 0;
			for( int i = 0; i < ClanManager.liveRequests.Count; i++ )
			{
				if( ClanManager.liveRequests[i].IsCanGiftLive() )
					counter++;
			}
			count += counter;
			
			if( clan_channel != null )
				count += clan_channel.inflow;
		}
		
		return count;
	}
	
	/// <summary>
	/// Public refreshes only the common chat layer. Clan and Private each refresh the navigation
	/// and main button layers as well as their own layer.
	/// </summary>
	public static void UpdateUIContents(ChannelBank bank)
	{
		if( bank == ChannelBank.Public )
		{
			ChatCommonControlLayer.UpdateUIContent();
		}
		if( bank == ChannelBank.Clan )
		{
			NavigationLayer.UpdateUIContent();
			ChatMainButtonsLayer.UpdateUIContent();
			
			ChatClanControlLayer.UpdateUIContent();
		}
		if( bank == ChannelBank.Private )
		{
			NavigationLayer.UpdateUIContent();
			ChatMainButtonsLayer.UpdateUIContent();
			ChatPrivateControlLayer.UpdateUIContent();
		}
	}
	
	/// <summary>
	/// Shares its base date with DateTimeFromSeconds, so the two convert back and forth on the
	/// local clock. The difference from server time is handled by timedelta_with_server.
	/// </summary>
	public static double NowInSeconds()
	{
		DateTime now		= DateTime.Now;
		DateTime epoch		= new DateTime(1970, 1, 9, 0, 0, 0);
		
		TimeSpan timedelta	= now - epoch;
		
		return timedelta.TotalSeconds;
	}
	
	public static DateTime DateTimeFromSeconds(double seconds)
	{
		DateTime epoch	= new DateTime(1970, 1, 9, 0, 0, 0);
		return epoch.AddSeconds(seconds);
	}
	
	/// <summary>
	/// Always returns false.
	/// </summary>
	public static bool IsLastMessagesOnTop()
	{
		return false;
	}

	public class Channel
	{
		public string name;
		public ChannelBank bank;
		public List<Message> messages	= new List<Message>();
		/// <summary>
		/// Holds the ids in the same order as messages at the last fetch. InsertMessage adds
		/// nothing here, so local copies are not listed.
		/// </summary>
		public List<int>message_ids		= new List<int>();
		
		public SenderData[] abonents;
		/// <summary>
		/// Unread count as reported by the server. UpdateChannel with mark_as_readed sets it to
		/// zero.
		/// </summary>
		public int inflow;
		
		public DateTime last_update_time	= DateTime.MinValue;
		
		/// <summary>
		/// The constructor sets this true, so a new channel is read the first time it is opened.
		/// FetchMessages clears it.
		/// </summary>
		public bool need_update			= false;
		
		public Channel(string _name, ChannelBank _bank, IList abonents_data = null)
		{
			name	= _name;
			bank	= _bank;
			
			if( abonents_data != null )
			{
				abonents = new SenderData[abonents_data.Count];
				for( int i = 0; i < abonents_data.Count; i++ )
				{
					abonents[i] = new SenderData((IDictionary)abonents_data[i]);
				}
			}
			
			need_update		= true;
		}
		
		/// <summary>
		/// Rebuilds the list in the server's order. Messages with known ids reuse the existing
		/// object, keeping its localized text and sender, and new ones are parsed. Example: old ids
		/// [5, 7] and reply [7, 9] reuse 7, parse 9 and drop 5. The UI is refreshed before clan
		/// details are requested for newly seen clans.
		/// </summary>
		public void FetchMessages(IList messages_list)
		{
			List<Message> current_messages = new List<Message>();
			List<int> current_message_ids = new List<int>();
			
			for(int i = 0; i < messages_list.Count; i++)
			{
				IDictionary msg_data	= (IDictionary)messages_list[i];
				int message_id			= (int)(double)	msg_data["mid"];
				
				Message message			= (this.message_ids.Contains(message_id)) ?
					System.Linq.Enumerable.First(System.Linq.Enumerable.Where(this.messages, x => x.message_id == message_id))
					: new Message(msg_data, this);
				
				current_messages.Add(message);
				current_message_ids.Add(message_id);
				
				// Ставим в очередь Запрос на обновление данных о клане
				int message_clan_id = message.sender.clan_id;
				// -1 is the default for no clan. The player's own clan is left out because
				// GetSelfClanData builds it from preferences.
				if( message_clan_id > -1 && !ChatManager.clans_data.ContainsKey(message_clan_id) && ! ChatManager.check_clans_ids.Contains(message_clan_id) && message_clan_id != PlayerData.preferences.clanId )
				{
					ChatManager.check_clans_ids.Add(message_clan_id);
				}
			}
			
			this.messages		= current_messages;
			this.message_ids	= current_message_ids;
			
			this.need_update	= false;
			ChatManager.UpdateUIContents(this.bank);
			
			// Делаем запрос на недостающие данные о кланах
			if( ChatManager.check_clans_ids.Count > 0 )
			{
				ChatManager.UpdateClansData();
			}
		}
		
		/// <summary>
		/// A Premium message at index 0 stays on top of new Simple ones: [P, A] plus Simple B gives
		/// [P, B, A]. Premium and ClanPost messages go to index 0. Only the first element is
		/// checked.
		/// </summary>
		public void InsertMessage(Message message)
		{
			int index = 0;
			if( messages.Count > 0 && messages[0].type == ChatManager.MessageType.Premium && message.type == ChatManager.MessageType.Simple )
			{
				index = 1;
			}
			
			messages.Insert(index, message);
			ChatManager.UpdateUIContents(this.bank);
		}
		
		/// <summary>
		/// Returns the first abonent whose id is not the player's token. Returns null for
		/// non-private channels, channels without abonent data, or a list that holds only the
		/// player.
		/// </summary>
		public SenderData GetPrivateAbonent()
		{
			SenderData res = null;
			if( bank != ChannelBank.Private || abonents == null )
				return res;
			
			for( int i = 0; i < abonents.Length; i++ )
			{
				if( abonents[i].user_id != ConnectionManager.ClientToken )
				{
					res	= abonents[i];
					break;
				}
			}
			
			return res;
		}
	}
}

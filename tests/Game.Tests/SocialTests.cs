/*
 * Tests the clan, chat and leaderboard screens against other players that exist only on the test
 * server. The client goes through GameScene and its layers. The other players are driven by raw
 * form posts to scene.server.Url: Post sends them, LogInPlayer creates a player, and CreateClan,
 * AcceptIntoClan and ConnectToChat act for them. ClanMessage reads their long poll, and
 * ChannelMessages reads a chat channel as one of them. Most tests set these players up before
 * scene.LogIn, so the client finds them on its first load.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text.Json.Nodes;
using GameServer;
using UnityEngine;
using Xunit;

public class SocialTests
{
	/// <summary>
	/// Fields alternate name and value, each value turned into text with ToString: ("login_type",
	/// 3, "login", "x") posts login_type=3 and login=x. A repeated name keeps the last value. The
	/// call blocks on Result and returns the reply body as a string.
	/// </summary>
	static string Post(GameScene scene, string path, params object[] fields)
	{
		Dictionary<string, string> form = new Dictionary<string, string>();
		for (int i = 0; i < fields.Length; i += 2)
			form[(string)fields[i]] = fields[i + 1].ToString();
		using (HttpClient client = new HttpClient())
			return client.PostAsync(scene.server.Url + path, new FormUrlEncodedContent(form)).Result.Content.ReadAsStringAsync().Result;
	}

	/// <summary>
	/// Logs in a player by device id under the given name, as another device's client would.
	/// </summary>
	static PlayerState LogInPlayer(GameScene scene, string deviceId, string name)
	{
		// Logs in with login_type 3 and the device id; the server state for that player is then
		// read back directly.
		Post(scene, "/login/", "login_type", 3, "login", deviceId);
		PlayerState player = scene.server.GetPlayer(deviceId);
		// The name is written straight into the server's player state, not sent as a request.
		player.Name = name;
		return player;
	}

	static void ConnectToChat(GameScene scene, PlayerState player)
	{
		// Joins the player to the chat under its clan id, passing its token as uid and its name in
		// a JSON datadict.
		Post(scene, "/chat/api/", "com", "connect_user", "clan_id", player.ClanId,
			"datadict", new JsonObject { ["uid"] = player.Token.ToString(), ["name"] = player.Name }.ToJsonString());
	}

	/// <summary>
	/// Waits on the player's long poll for a clan message carrying the given part.
	/// </summary>
	static JsonNode ClanMessage(GameScene scene, PlayerState player, string part)
	{
		// Tries up to ten polls, discarding replies that lack the part. After that it returns
		// null, and callers that index the result directly then throw.
		for (int i = 0; i < 10; i++)
		{
			string text = Post(scene, "/listen/", "uid", player.Token);
			// Replies that do not start with '{' are not JSON objects and count as empty polls.
			JsonNode message = text.StartsWith("{") ? JsonNode.Parse(text) : null;
			if (message != null && message["message_data"] != null && message["message_data"][part] != null)
				return message["message_data"][part];
		}
		return null;
	}

	static void CreateClan(GameScene scene, PlayerState leader, string name)
	{
		// Creates the clan for the leader's token with a default ClanFlagData.
		Post(scene, "/command/", "com", "create_clan", "uid", leader.Token, "clan_name", name, "flag_data", new ClanFlagData().JsonData());
	}

	static void AcceptIntoClan(GameScene scene, PlayerState leader, PlayerState joining)
	{
		Post(scene, "/command/", "com", "add_clan_invite_request", "uid", joining.Token, "clan_id", leader.ClanId, "user_id", joining.Token);
		// The join request reaches the leader as an invite_list on his long poll; the first
		// entry's id is the one accepted.
		int invite = (int)ClanMessage(scene, leader, "invite_list")[0]["invite_request_id"];
		Post(scene, "/command/", "com", "process_invite_request", "uid", leader.Token, "clan_id", leader.ClanId, "invite_id", invite, "action", "accept");
	}

	static JsonArray ChannelMessages(GameScene scene, PlayerState reader, string channel)
	{
		// Reads the channel as the given player and returns its messages array.
		return (JsonArray)JsonNode.Parse(Post(scene, "/chat/api/", "com", "read_channel", "user_id", reader.Token, "chan_name", channel))["messages"];
	}

	[Fact]
	public void TheLeaderboardOpensFromTheDuelsScreenWithThePlayersRowAndItsFriendsTabListsNoStranger()
	{
		using (GameScene scene = new GameScene())
		{
			// The stranger exists before the client logs in, so the first tab holds exactly two
			// records: the stranger and the client.
			int stranger = LogInPlayer(scene, "stranger", "Stranger").Token;
			scene.LogIn();
			Assert.True(scene.RunUntil(() => NavigationLayer.instance != null));
			NavigationLayer.instance.OnButtonFriends();
			Assert.True(scene.RunUntil(() => BaseLayer.IsDisplayed<MultiplayerLayer>()));
			Object.FindObjectOfType<MultiplayerLayer>().OnButtonLeaderboards();

			Assert.IsType<LeaderboardMenu>(BaseMenu.current_menu);
			Assert.True(scene.RunUntil(() => LeaderBoardLayer.instance.leaderboardTabs.Count == 3
				&& LeaderBoardLayer.instance.leaderboardTabs[0].tabRecords.Count == 2));
			// Record ids come back as JSON numbers, so they are compared as double.
			Assert.Contains(LeaderBoardLayer.instance.leaderboardTabs[0].tabRecords, r => (double)r["id"] == stranger);

			LeaderBoardLayer.instance.OnTabClick(1);
			Assert.True(scene.RunUntil(() => LeaderBoardLayer.instance.leaderboardTabs[1].tabRecords.Count > 0));
			// The friends tab lists only the client, as the single record with its token.
			Assert.Equal((double)ConnectionManager.ClientToken, Assert.Single(LeaderBoardLayer.instance.leaderboardTabs[1].tabRecords)["id"]);
		}
	}

	[Fact]
	public void APlayerCreatesAClanPaysCrystalsAndLeavesIt()
	{
		string deviceId = System.Guid.NewGuid().ToString("N");
		using (GameScene scene = new GameScene(deviceId))
		{
			scene.LogIn();
			Assert.True(scene.RunUntil(() => NavigationLayer.instance != null));
			NavigationLayer.instance.OnButtonClansClick();
			Assert.True(scene.RunUntil(() => BaseLayer.IsDisplayed<NoClanLayer>()));
			Object.FindObjectOfType<NoClanLayer>().OnCreateClanClick();
			Assert.IsType<CreateClanMenu>(BaseMenu.current_menu);

			ClanSettingsLayer settings = Object.FindObjectOfType<ClanSettingsLayer>();
			settings.nameInput.text = "Blades";
			settings.OnApplyClick();

			Assert.True(scene.RunUntil(() => BaseLayer.IsDisplayed<ClanLayer>()));
			Assert.IsType<ClanMenu>(BaseMenu.current_menu);
			Assert.Equal("Blades", ClanLayer.instance.clanInfo.name);
			Assert.Equal(scene.server.GetPlayer(deviceId).ClanId, PlayerData.preferences.clanId);
			// Creating the clan is paid in crystals; 10 remain both on the server and in the
			// client.
			Assert.Equal(10, scene.server.GetCrystals(deviceId));
			Assert.Equal(10, PlayerData.preferences.crystallsCount);

			ClanLayer.instance.OnClanSettingsClick();
			settings = Object.FindObjectOfType<ClanSettingsLayer>();
			settings.descriptionInput.text = "Steel first";
			settings.OnApplyClick();
			Assert.True(scene.RunUntil(() => BaseLayer.IsDisplayed<ClanLayer>() && ClanLayer.instance.clanDescription.text == "Steel first"));

			ClanLayer.instance.LeaveClan();
			// A clan id of -1 means no clan; after leaving, both sides show it and the client
			// returns to the start menu.
			Assert.True(scene.RunUntil(() => PlayerData.preferences.clanId == -1));
			Assert.Equal(-1, scene.server.GetPlayer(deviceId).ClanId);
			Assert.IsType<StartMenu>(BaseMenu.current_menu);
		}
	}

	[Fact]
	public void AMessageSentInTheCommonChatComesBackFromTheChatServer()
	{
		using (GameScene scene = new GameScene())
		{
			scene.LogIn();
			Assert.True(scene.RunUntil(() => NavigationLayer.instance != null));
			NavigationLayer.instance.OnButtonChat();
			Assert.IsType<ChatCommonMenu>(BaseMenu.current_menu);
			Assert.True(scene.RunUntil(() => BaseLayer.IsDisplayed<ChatCommonControlLayer>()));

			ChatMessageInputComponent input = Object.FindObjectOfType<ChatMessageInputComponent>();
			input.inputMessage.text = "hello all";
			input.buttonSend.onClick.Invoke();

			// The message is looked for in the list the chat server sends back, and its sender
			// must be the client's token.
			Assert.True(scene.RunUntil(() => ChatManager.GetPublicMessages().Exists(m => m.text == "hello all")));
			Assert.Equal(ConnectionManager.ClientToken, ChatManager.GetPublicMessages().Find(m => m.text == "hello all").sender.user_id);
		}
	}

	[Fact]
	public void TheClanLeaderboardListsTheClansOfTheLeagueShown()
	{
		using (GameScene scene = new GameScene())
		{
			// The rival's clan exists before the client logs in; the default league lists it as
			// the only clan, and league 2 lists none.
			CreateClan(scene, LogInPlayer(scene, "lions-leader", "Rival"), "Lions");
			scene.LogIn();
			NavigationLayer.instance.OnButtonClansClick();
			Assert.True(scene.RunUntil(() => BaseLayer.IsDisplayed<NoClanLayer>()));
			Object.FindObjectOfType<NoClanLayer>().OnFindClanClick();
			Assert.True(scene.RunUntil(() => ClanLeaderboardsLayer.instance != null && ClanLeaderboardsLayer.instance.scrollComponent.elements.Count == 1));
			ClanLeaderboardsLayer.instance.OnChangeLeagueClick(2);
			Assert.True(scene.RunUntil(() => ClanLeaderboardsLayer.instance.scrollComponent.elements.Count == 0));
		}
	}

	[Fact]
	public void APlayerAsksToJoinAnotherPlayersClanAndIsListedAmongItsMembersOnceTheLeaderAccepts()
	{
		string deviceId = System.Guid.NewGuid().ToString("N");
		using (GameScene scene = new GameScene(deviceId))
		{
			PlayerState leader = LogInPlayer(scene, System.Guid.NewGuid().ToString("N"), "Rival");
			CreateClan(scene, leader, "Lions");
			scene.LogIn();
			NavigationLayer.instance.OnButtonClansClick();
			Assert.True(scene.RunUntil(() => BaseLayer.IsDisplayed<NoClanLayer>()));
			Object.FindObjectOfType<NoClanLayer>().OnFindClanClick();
			ClanRowComponent row = null;
			// The row is assigned inside the condition so that the loop ends holding the matching
			// row.
			Assert.True(scene.RunUntil(() => (row = Object.FindObjectsOfType<ClanRowComponent>().FirstOrDefault(r => r.clanNameText.text == "Lions")) != null));
			row.OnClanProfileButtonClick();
			Assert.True(scene.RunUntil(() => BaseLayer.IsDisplayed<ClanLayer>() && ClanLayer.instance.clanInfo != null));
			Assert.Equal("Lions", ClanLayer.instance.clanName.text);

			ClanLayer.instance.OnClanRequestClick();
			// The request-sent label shows at once, before any server reply.
			Assert.True(ClanLayer.instance.requestSendedToClanText.gameObject.activeSelf);
			JsonNode invite = ClanMessage(scene, leader, "invite_list")[0];
			Assert.Equal(scene.server.GetPlayer(deviceId).Name, (string)invite["user_name"]);
			Post(scene, "/command/", "com", "process_invite_request", "uid", leader.Token, "clan_id", leader.ClanId, "invite_id", (int)invite["invite_request_id"], "action", "accept");

			Assert.True(scene.RunUntil(() => BaseLayer.IsDisplayed<ClanChangeDialogLayer>()));
			// Acceptance shows the clan-change dialog with the accepted text formatted with 0, and
			// the client takes the leader's clan id.
			Assert.Equal(Localizations.GetString(LocalizationEnum.ClanInviteAcceptedLabel, 0), ClanChangeDialogLayer.instance.descriptionText.text);
			Assert.Equal(leader.ClanId, PlayerData.preferences.clanId);
			Assert.True(ClanLayer.instance.exitFromClan.gameObject.activeSelf);

			ReopenClanMembers(scene);
			List<ClanMemberRowComponent> rows = ClanMembersLayer.instance.scrollComponent.elements.Cast<ClanMemberRowComponent>().ToList();
			// The leader is listed first, then the new member; only the leader's row shows the
			// leader icon, and the member's row shows no kick button.
			Assert.Equal(new[] { "Rival", scene.server.GetPlayer(deviceId).Name }, rows.Select(r => r.nicknameLabel.text));
			Assert.True(rows[0].leaderIcon.activeSelf && rows[0].profileButtonObject.activeSelf);
			Assert.False(rows[1].leaderIcon.activeSelf || rows[1].kickButtonObject.activeSelf);
		}
	}

	[Fact]
	public void TheLeaderKicksAMemberWhoIsToldSoAndLeavesTheLeadersList()
	{
		string deviceId = System.Guid.NewGuid().ToString("N");
		using (GameScene scene = new GameScene(deviceId))
		{
			PlayerState leader = LogInPlayer(scene, deviceId, "Hero");
			CreateClan(scene, leader, "Lions");
			PlayerState member = LogInPlayer(scene, System.Guid.NewGuid().ToString("N"), "Rival");
			AcceptIntoClan(scene, leader, member);
			// The member's long poll reports the clan change with cause 1 after being accepted,
			// and cause 2 below after the kick.
			Assert.Equal(1, (int)ClanMessage(scene, member, "on_clan_id_changed")["cause"]);
			scene.LogIn();
			NavigationLayer.instance.OnButtonClansClick();
			Assert.True(scene.RunUntil(() => BaseLayer.IsDisplayed<ClanLayer>()));
			ClanLayer.instance.OnClanMembersClick();
			Assert.True(scene.RunUntil(() => BaseLayer.IsDisplayed<ClanMembersLayer>() && ClanMembersLayer.instance.scrollComponent.elements.Count == 2));
			ClanMembersLayer.instance.scrollComponent.elements.Cast<ClanMemberRowComponent>().Last().OnKickButtonClick();
			// The kick goes ahead only after OK on the confirmation dialog.
			Object.FindObjectOfType<DialogLayer>().OnButtonOk();
			Assert.Equal(2, (int)ClanMessage(scene, member, "on_clan_id_changed")["cause"]);
			// The client's clan data drops to one member once the kick is processed.
			Assert.True(scene.RunUntil(() => PlayerData.preferences.clan.members.Count == 1));

			ReopenClanMembers(scene);
			Assert.Equal(new[] { "Hero" }, ClanMembersLayer.instance.scrollComponent.elements.Cast<ClanMemberRowComponent>().Select(r => r.nicknameLabel.text));
		}
	}

	[Fact]
	public void ALostClanQuestBattleCountsForTheClansBattlesAndNotForTheQuest()
	{
		string deviceId = System.Guid.NewGuid().ToString("N");
		using (GameScene scene = new GameScene(deviceId))
		{
			PlayerState player = LogInPlayer(scene, deviceId, "Hero");
			CreateClan(scene, player, "Lions");
			scene.LogIn();
			NavigationLayer.instance.OnButtonClansClick();
			Assert.True(scene.RunUntil(() => BaseLayer.IsDisplayed<ClanLayer>()));
			ClanLayer.instance.OnClanDailyQuestClick();
			Assert.True(scene.RunUntil(() => BaseLayer.IsDisplayed<ClanDailyQuestLayer>()));
			// Quest 1 asks for two Monster_2 battles and starts at 0 of 2.
			Assert.Equal("clan_quest_monster_2", ClanDailyQuestLayer.instance.questConditionText[1].text);
			Assert.Equal("0 / 2", ClanDailyQuestLayer.instance.questProgressBars[1].barTextComponent.text);

			ClanDailyQuestLayer.instance.StartQuestMission(1);
			Assert.True(scene.RunUntil(() => BaseLayer.IsDisplayed<BattleLayer>()));
			Assert.Equal("Monster_2", Battle.currentBattle.enemy.alias);
			// Leaving and confirming ends the battle as lost, which leads to the result menu.
			BattleLayer.instance.OnLeaveButtonClick();
			BattleLayer.instance.OnConfirmLeave();
			Assert.True(scene.RunUntil(() => BaseMenu.current_menu is BattleResultMenu));
			Object.FindObjectOfType<BattleResultLayer>().OnGetAwardButtonClick();
			Assert.True(scene.RunUntil(() => BaseLayer.IsDisplayed<ClanDailyQuestLayer>()));
			Assert.IsType<ClanDailyQuestMenu>(BaseMenu.current_menu);
			// The lost battle leaves the quest at 0 / 2, while the clan statistics below count it
			// as one battle with no wins.
			Assert.Equal("0 / 2", ClanDailyQuestLayer.instance.questProgressBars[1].barTextComponent.text);

			NavigationLayer.instance.OnButtonClansClick();
			Assert.True(scene.RunUntil(() => BaseLayer.IsDisplayed<ClanLayer>()));
			ClanLayer.instance.OnClanStatisticsClick();
			Assert.True(scene.RunUntil(() => BaseLayer.IsDisplayed<ClanBattleDetailLayer>() && ClanBattleDetailLayer.instance.allBattlesCount.text == "1"));
			Assert.Equal("0", ClanBattleDetailLayer.instance.allWinsCount.text);
			Assert.Single(ClanBattleDetailLayer.instance.monsterRows);
		}
	}

	[Fact]
	public void AClanMatesMessageShowsInTheClanChatAndTheReplyReachesHim()
	{
		string deviceId = System.Guid.NewGuid().ToString("N");
		using (GameScene scene = new GameScene(deviceId))
		{
			PlayerState rival = LogInPlayer(scene, System.Guid.NewGuid().ToString("N"), "Rival");
			CreateClan(scene, rival, "Lions");
			PlayerState player = LogInPlayer(scene, deviceId, "Hero");
			AcceptIntoClan(scene, rival, player);
			ConnectToChat(scene, rival);
			scene.LogIn();
			// The client is joined to the clan channel only after login, so the test waits for it
			// before reading its name.
			Assert.True(scene.RunUntil(() => ChatManager.clan_channel != null));
			string channel = ChatManager.clan_channel.name;

			Post(scene, "/chat/api/", "com", "send_message", "user_id", rival.Token, "chan_name", channel, "text", "to arms", "mtype", 0);
			// The rival's message counts as one incoming clan message before the chat screen is
			// opened.
			Assert.True(scene.RunUntil(() => ChatManager.InflowClanChannelCount() == 1));
			NavigationLayer.instance.OnButtonChat();
			Assert.IsType<ChatClanMenu>(BaseMenu.current_menu);
			Assert.True(scene.RunUntil(() => ChatClanControlLayer.scroll_component.elements.OfType<ChatScrollElement>()
				.Any(e => e.message != null && e.text_text.text == "to arms" && e.text_name.text == "Rival")));

			ChatClanControlLayer.message_input.inputMessage.text = "on my way";
			ChatClanControlLayer.message_input.buttonSend.onClick.Invoke();
			// The channel holds the rival's message and the reply; the reply is at index 0 and
			// carries the client's name.
			Assert.True(scene.RunUntil(() => ChannelMessages(scene, rival, channel).Count == 2));
			JsonNode reply = ChannelMessages(scene, rival, channel)[0];
			Assert.Equal("on my way", (string)reply["txt"]);
			Assert.Equal("Hero", (string)reply["sd"]["name"]);
		}
	}

	[Fact]
	public void APrivateMessageShowsInThePrivateChatAndTheReplyReachesItsSender()
	{
		using (GameScene scene = new GameScene())
		{
			scene.LogIn();
			Assert.True(scene.RunUntil(() => ChatManager.is_connected));
			PlayerState rival = LogInPlayer(scene, System.Guid.NewGuid().ToString("N"), "Rival");
			ConnectToChat(scene, rival);
			// The rival opens a private channel with the client's token and posts in it; the
			// client must then report one private channel with incoming messages.
			string channel = (string)JsonNode.Parse(Post(scene, "/chat/api/", "com", "get_or_create_private_channel", "user_id", rival.Token, "opponent_id", ConnectionManager.ClientToken))["chan_name"];
			Post(scene, "/chat/api/", "com", "send_message", "user_id", rival.Token, "chan_name", channel, "text", "duel me?", "mtype", 0);

			Assert.True(scene.RunUntil(() => ChatManager.InflowPrivateChannelsCount() == 1));
			NavigationLayer.instance.OnButtonChat();
			Assert.IsType<ChatPrivateMenu>(BaseMenu.current_menu);
			ChatPrivateScrollElement header = null;
			Assert.True(scene.RunUntil(() => (header = ChatPrivateControlLayer.scroll_component.elements.OfType<ChatPrivateScrollElement>()
				.FirstOrDefault(e => e.abonent != null && e.abonent.name == "Rival")) != null));
			// OnDDSwitch opens the conversation, whose messages then appear in the same scroll.
			header.OnDDSwitch();
			Assert.True(scene.RunUntil(() => ChatPrivateControlLayer.scroll_component.elements.OfType<ChatPrivateScrollElement>()
				.Any(e => e.message != null && e.text_text.text == "duel me?")));

			ChatPrivateControlLayer.message_input.inputMessage.text = "anytime";
			ChatPrivateControlLayer.message_input.buttonSend.onClick.Invoke();
			Assert.True(scene.RunUntil(() => ChannelMessages(scene, rival, channel).Count == 2));
			Assert.Equal("anytime", (string)ChannelMessages(scene, rival, channel)[0]["txt"]);
		}
	}

	// Leaves the clan screens for the map and opens the clan's members again.
	static void ReopenClanMembers(GameScene scene)
	{
		// The battle button leaves the clan screens so that reopening them loads the members list
		// again.
		NavigationLayer.instance.OnButtonBattle();
		Assert.True(scene.RunUntil(() => !BaseLayer.IsDisplayed<ClanLayer>()));
		NavigationLayer.instance.OnButtonClansClick();
		Assert.True(scene.RunUntil(() => BaseLayer.IsDisplayed<ClanLayer>()));
		ClanLayer.instance.OnClanMembersClick();
		Assert.True(scene.RunUntil(() => BaseLayer.IsDisplayed<ClanMembersLayer>()));
	}
}

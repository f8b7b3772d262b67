using System.Collections.Generic;
using System.Net.Http;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

public class BattleTests
{
	[Fact]
	public void BotBattleFromTheMap()
	{
		using (GameScene scene = new GameScene())
		{
			scene.LogIn();
			string deviceId = SystemInfo.deviceUniqueIdentifier;
			int goldBefore = scene.server.GetGold(deviceId);
			MapInfo.ProcessInterface("Master_0");
			Assert.True(scene.RunUntil(() => BaseLayer.IsDisplayed<BattleLayer>()));
			Assert.Equal(2600, Battle.currentBattle.enemy.health);

			ZoneButtonsComponent zones = BattleLayer.instance.zoneButtonsComponent;
			// Three defend picks and two attack picks: the turn checked below keeps only the last
			// two defend zones (2, 3) and the last attack zone (3).
			zones.OnDefendZoneSelected(1);
			zones.OnDefendZoneSelected(2);
			zones.OnDefendZoneSelected(3);
			zones.OnAttackZoneSelected(0);
			zones.OnAttackZoneSelected(3);
			// The condition is never true, so this only runs the engine loop until the one-second
			// limit; its false result is ignored.
			scene.RunUntil(() => false, 1f);
			BattleLayer.instance.OnFightButtonClick();
			Assert.True(scene.RunUntil(() => Battle.currentBattle.player.turns.Count == 1));
			// Waits until some HideByTimer object has a four-vertex mesh and a material.
			Assert.True(scene.RunUntil(() => System.Array.Exists(UnityEngine.Object.FindObjectsOfType<HideByTimer>(), blood => blood.GetComponent<MeshFilter>().mesh.vertices.Length == 4 && blood.GetComponent<Renderer>().material != null)));

			Assert.Equal(new[] { 3 }, Battle.currentBattle.player.GetCurrentTurn().attackZones);
			Assert.Equal(new[] { 2, 3 }, Battle.currentBattle.player.GetCurrentTurn().defendZones);
			// controlHealth already holds both 1000-point hits once the turn is recorded, while
			// health is waited for below because it may reach 1600 only later.
			Assert.Equal(2600 - 1000, Battle.currentBattle.enemy.controlHealth);
			Assert.Equal(2600 - 1000, Battle.currentBattle.player.controlHealth);
			Assert.True(scene.RunUntil(() => Battle.currentBattle.enemy.health == 2600 - 1000 && Battle.currentBattle.player.health == 2600 - 1000));

			// Two more turns with the same attack; the asserts expect the player to have won by
			// then.
			PlayTurn(scene, 3, 0, 1);
			PlayTurn(scene, 3, 0, 1);
			Assert.True(scene.RunUntil(() => BaseMenu.current_menu is BattleResultMenu, 30f));
			Assert.Equal(Battle.currentBattle.player.alias, Battle.currentBattle.winnerName);
			BattleResultLayer result = UnityEngine.Object.FindObjectOfType<BattleResultLayer>();
			// The gold text equals the server's gain, which the server already holds before the
			// award button is pressed.
			Assert.Equal((scene.server.GetGold(deviceId) - goldBefore).ToString(), result.gainedGoldCountText.text);
			result.OnGetAwardButtonClick();
			Assert.True(scene.RunUntil(() => BaseMenu.current_menu is BattleMapMenu));
			// The panel groups digits with spaces and trims the leading ones: 1234 formats as " 1
			// 234" and shows "1 234", while 50 shows "50".
			Assert.True(scene.RunUntil(() => UnityEngine.Object.FindObjectOfType<MoneyPanelLayer>().text_gold.text == scene.server.GetGold(deviceId).ToString("### ### ##0").Trim()));
		}
	}

	[Fact]
	public void BotBattleLostFromTheMap()
	{
		using (GameScene scene = new GameScene())
		{
			scene.LogIn();
			MapInfo.ProcessInterface("Master_0");
			// Three turns attacking zone 0 and defending 2 and 3; the asserts expect the bot to
			// have won by then, with the player's health at exactly 0.
			for (int turn = 0; turn < 3; turn++)
			{
				PlayTurn(scene, 0, 2, 3);
			}
			Assert.True(scene.RunUntil(() => BaseMenu.current_menu is BattleResultMenu, 30f));
			Assert.Equal(Battle.currentBattle.enemy.alias, Battle.currentBattle.winnerName);
			Assert.Equal(0, Battle.currentBattle.player.health);
			// The loss reaches the locally kept map progress only later, hence the wait; winCount
			// stays 0.
			Assert.True(scene.RunUntil(() => PlayerData.preferences.MapPointProgress("Master_0").loseCount == 1));
			Assert.Equal(0, PlayerData.preferences.MapPointProgress("Master_0").winCount);
		}
	}

	[Fact]
	public void RageFromBlowsLetsTheSkillInTheFirstSlotActivate()
	{
		using (GameScene scene = new GameScene())
		{
			scene.LogIn();
			GameServer.PlayerState state = scene.server.GetPlayer(SystemInfo.deviceUniqueIdentifier);
			// The skills are put on the server account before the battle starts; ActiveSkills
			// lists ids by slot, so 13 is in slot 0 and 14 in slot 1.
			state.Skills.Add(new GameServer.ItemState { Type = 3, Id = 13 });
			state.Skills.Add(new GameServer.ItemState { Type = 3, Id = 14 });
			state.ActiveSkills = "13;14;0";
			MapInfo.ProcessInterface("Master_0");
			Assert.True(scene.RunUntil(() => BaseLayer.IsDisplayed<BattleLayer>()));
			// With no rage yet, slot 0 only shows the not-ready text and activatedSkillId stays
			// -1.
			BattleLayer.instance.activeSkillsComponent.OnSkillPressed(0);
			Assert.Equal(Localizations.GetString(LocalizationEnum.skill_not_ready), BattleLayer.instance.bottomText.text);
			Assert.Equal(-1, Battle.currentBattle.player.activatedSkillId);

			PlayTurn(scene, 3, 0, 1);
			// After one turn the player's bar shows 30 rage (20 + 10) and the enemy has 10.
			Assert.True(scene.RunUntil(() => BattleLayer.instance.playersUI[0].rageBar.currentRageCount == 20 + 10 && Battle.currentBattle.enemy.rageCount == 10));
			// The enemy's health bar is waited for as the fraction health / maxHelth of its stored
			// values.
			Assert.True(scene.RunUntil(() => BattleLayer.instance.playersUI[1].rageBar.currentRageCount == 10 && BattleLayer.instance.playersUI[1].healthBar.currentProgressValue == (float)Battle.currentBattle.enemy.health / Battle.currentBattle.enemy.maxHelth));
			Assert.NotEqual(Battle.currentBattle.player.health, Battle.currentBattle.enemy.health);
			Assert.Equal((float)Battle.currentBattle.player.health / Battle.currentBattle.player.maxHelth, BattleLayer.instance.playersUI[0].healthBar.currentProgressValue);
			PlayTurn(scene, 3, 0, 1);
			// A second such turn brings the player's rage to 60.
			Assert.True(scene.RunUntil(() => BattleLayer.instance.IsPlayerTurn && Battle.currentBattle.player.rageCount == 60));
			BattleLayer.instance.activeSkillsComponent.OnSkillPressed(0);
			// Slot 0's skill now activates: activatedSkillId holds the slot index 0, and its cost
			// of 40 leaves 20 rage.
			Assert.Equal(0, Battle.currentBattle.player.activatedSkillId);
			Assert.True(Battle.currentBattle.player.activeSkills[0].isSkillActivated);
			Assert.Equal(60 - 40, Battle.currentBattle.player.rageCount);

			PlayTurn(scene, 0, 0, 1);
			Assert.True(scene.RunUntil(() => BattleLayer.instance.IsPlayerTurn));
			// One more turn adds 10, giving 30, and the same value is on the server account under
			// PendingAward["rage"].
			Assert.Equal(60 - 40 + 10, Battle.currentBattle.player.rageCount);
			Assert.Equal(60 - 40 + 10, (int)state.PendingAward["rage"][0]);
			// The thrust in the second slot costs 30, as much rage as the player has.
			BattleLayer.instance.activeSkillsComponent.OnSkillPressed(1);
			Assert.Equal(1, Battle.currentBattle.player.activatedSkillId);
			Assert.Equal(0, Battle.currentBattle.player.rageCount);
		}
	}

	// One turn through the battle screen: defend and attack zones, then the fight button, once the player's turn comes.
	internal static void PlayTurn(GameScene scene, int attack, params int[] defend)
	{
		// Waits up to 30 seconds for the battle screen and the player's turn, so it also covers
		// the wait after a battle start or the previous turn.
		Assert.True(scene.RunUntil(() => BaseLayer.IsDisplayed<BattleLayer>() && BattleLayer.instance.IsPlayerTurn, 30f));
		// Counted before pressing, so the last wait knows that the fight press added exactly one
		// recorded turn.
		int turns = Battle.currentBattle.player.turns.Count;
		// Defend zones are picked before the attack, in the order given.
		foreach (int zone in defend)
		{
			BattleLayer.instance.zoneButtonsComponent.OnDefendZoneSelected(zone);
		}
		BattleLayer.instance.zoneButtonsComponent.OnAttackZoneSelected(attack);
		// The same one-second run of the engine loop used in the tests before pressing fight.
		scene.RunUntil(() => false, 1f);
		BattleLayer.instance.OnFightButtonClick();
		Assert.True(scene.RunUntil(() => Battle.currentBattle.player.turns.Count == turns + 1));
	}

	[Fact]
	public void BattleResultAwardsReachTheMoneyPanelAndThePlayer()
	{
		using (GameScene scene = new GameScene())
		{
			scene.LogIn();
			string deviceId = SystemInfo.deviceUniqueIdentifier;
			int goldBefore = scene.server.GetGold(deviceId);
			MapInfo.ProcessInterface("Master_0");
			Assert.True(scene.RunUntil(() => BaseLayer.IsDisplayed<BattleLayer>()));

			// Leaving needs both the leave button and the confirmation; the server then counts a
			// loss and no win.
			BattleLayer.instance.OnLeaveButtonClick();
			BattleLayer.instance.OnConfirmLeave();
			Assert.True(scene.RunUntil(() => BaseMenu.current_menu is BattleResultMenu, 30f));
			Assert.True(Battle.currentBattle.isBattleFinished);
			BattleResultLayer result = UnityEngine.Object.FindObjectOfType<BattleResultLayer>();
			Assert.Equal((scene.server.GetGold(deviceId) - goldBefore).ToString(), result.gainedGoldCountText.text);
			Assert.Equal(Localizations.GetString(LocalizationEnum.BattleResults), result.statisticTitleText.text);
			Assert.Equal(1, scene.server.GetPlayer(deviceId).Loses);
			Assert.Equal(0, scene.server.GetPlayer(deviceId).Wins);

			result.OnGetAwardButtonClick();
			Assert.True(scene.RunUntil(() => BaseMenu.current_menu is BattleMapMenu));
			int goldAfter = scene.server.GetGold(deviceId);
			// Gold still rises after a lost battle, and once the award is taken the local gold
			// count matches the server.
			Assert.True(goldAfter > goldBefore);
			Assert.Equal(goldAfter, PlayerData.preferences.goldCount);
			Assert.True(scene.RunUntil(() => UnityEngine.Object.FindObjectOfType<MoneyPanelLayer>().text_gold.text == goldAfter.ToString("### ### ##0").Trim()));
		}
	}

	[Fact]
	public void AnInviteFromAnotherPlayerArrivesAndStartsTheirBattle()
	{
		using (GameScene scene = new GameScene())
		using (HttpClient other = new HttpClient())
		{
			scene.LogIn();
			int myId = scene.server.GetPlayer(SystemInfo.deviceUniqueIdentifier).Token;
			// A second client signs in as "other-device" the same way NewPlayer does, giving the
			// server an account that can send the invite.
			other.PostAsync(scene.server.Url + "/login/", new FormUrlEncodedContent(new Dictionary<string, string> { { "login_type", "3" }, { "login", "other-device" } })).Result.EnsureSuccessStatusCode();
			GameServer.PlayerState inviter = scene.server.GetPlayer("other-device");
			// The invite names the inviter by token in uid and the local player by token in
			// friend_id; the server answers in plain text.
			string answer = other.PostAsync(scene.server.Url + "/command/", new FormUrlEncodedContent(new Dictionary<string, string> { { "com", "invite_friend_for_battle" }, { "uid", inviter.Token.ToString() }, { "friend_id", myId.ToString() } })).Result.Content.ReadAsStringAsync().Result;
			Assert.Equal("InviteSuccess", answer);

			Assert.True(scene.RunUntil(() => BaseLayer.IsDisplayed<IncomingBattleRequestLayer>()));
			IncomingBattleRequestLayer request = UnityEngine.Object.FindObjectOfType<IncomingBattleRequestLayer>();
			Assert.Equal(inviter.Name, request.flag.playerName);

			request.OnButtonAccept();
			Assert.True(scene.RunUntil(() => BaseLayer.IsDisplayed<BattleLayer>()));
			// Accepting starts an online battle whose enemy is the inviter, matched by name and
			// server token.
			Assert.True(Battle.currentBattle.isOnLineBattle);
			Assert.Equal(inviter.Name, Battle.currentBattle.enemy.alias);
			Assert.Equal(inviter.Token, Battle.currentBattle.enemy.serverId);
		}
	}

	[Fact]
	public void TurnsOfABattleWithAnotherPlayerReachBothAndLeavingItGivesThemTheWin()
	{
		using (GameScene scene = new GameScene())
		using (HttpClient other = new HttpClient())
		{
			scene.LogIn();
			int myId = scene.server.GetPlayer(SystemInfo.deviceUniqueIdentifier).Token;
			other.PostAsync(scene.server.Url + "/login/", new FormUrlEncodedContent(new Dictionary<string, string> { { "login_type", "3" }, { "login", "other-device" } })).Result.EnsureSuccessStatusCode();
			GameServer.PlayerState inviter = scene.server.GetPlayer("other-device");
			Command(scene, other, inviter, "invite_friend_for_battle", "friend_id", myId.ToString());
			Assert.True(scene.RunUntil(() => BaseLayer.IsDisplayed<IncomingBattleRequestLayer>()));
			UnityEngine.Object.FindObjectOfType<IncomingBattleRequestLayer>().OnButtonAccept();
			Assert.True(scene.RunUntil(() => BaseLayer.IsDisplayed<BattleLayer>()));

			ZoneButtonsComponent zones = BattleLayer.instance.zoneButtonsComponent;
			zones.OnDefendZoneSelected(2);
			zones.OnDefendZoneSelected(3);
			zones.OnAttackZoneSelected(3);
			scene.RunUntil(() => false, 1f);
			BattleLayer.instance.OnFightButtonClick();
			// The inviter's turn is sent as a game-activity message whose zone lists are JSON
			// arrays written as strings.
			Command(scene, other, inviter, "send_message_to_game_activity", "command_type", "turn_data", "data", "{\"attack_zones\":\"[1]\",\"defend_zones\":\"[0,3]\"}");
			Assert.True(scene.RunUntil(() => Battle.currentBattle.enemy.turns.Count == 1));
			Assert.Equal(new[] { 1 }, Battle.currentBattle.enemy.GetCurrentTurn().attackZones);
			// Only the player lost 1000: the enemy attacked 1 against the player's defence of 2
			// and 3, while the player attacked 3 against the enemy's defence of 0 and 3.
			Assert.Equal(2600 - 1000, Battle.currentBattle.player.controlHealth);
			Assert.Equal(2600, Battle.currentBattle.enemy.controlHealth);
			// The inviter's long poll gets the round; entry 1 of its players holds the local
			// player's attack on zone 3.
			Assert.Equal("[3]", Listen(scene, other, inviter, "round_data")["data"]["players"][1]["attack_zones"].ToJsonString());

			BattleLayer.instance.OnLeaveButtonClick();
			BattleLayer.instance.OnConfirmLeave();
			Assert.True(scene.RunUntil(() => Battle.currentBattle.isBattleFinished));
			Assert.Equal(inviter.Name, Battle.currentBattle.winnerName);
			Assert.Equal(0, Battle.currentBattle.player.health);
			// After the leave, the inviter is told that the first player won and the second did
			// not.
			Assert.Equal("[true,false]", Listen(scene, other, inviter, "leave_accepted")["data"]["win_players"].ToJsonString());
			Assert.True(scene.RunUntil(() => BaseMenu.current_menu is BattleResultMenu, 30f));
			Assert.Equal(1, scene.server.GetPlayer(SystemInfo.deviceUniqueIdentifier).Loses);
			// Once the inviter also reports the battle finished, its result menu shows 1 hit and
			// its account gets the win.
			Command(scene, other, inviter, "send_message_to_game_activity", "command_type", "battle_finished", "data", "");
			Assert.Equal(1, (int)Listen(scene, other, inviter, "battle_result_menu")["command_parameters"]["data"]["hits"]);
			Assert.Equal(1, inviter.Wins);
		}
	}

	/// <summary>
	/// Posts a command as the given player: fields come in name/value pairs added after com and
	/// uid, a repeated name keeps its last value, and a failing status throws.
	/// </summary>
	static void Command(GameScene scene, HttpClient client, GameServer.PlayerState player, string command, params string[] fields)
	{
		Dictionary<string, string> form = new Dictionary<string, string> { { "com", command }, { "uid", player.Token.ToString() } };
		for (int i = 0; i < fields.Length; i += 2)
			form[fields[i]] = fields[i + 1];
		client.PostAsync(scene.server.Url + "/command/", new FormUrlEncodedContent(form)).Result.EnsureSuccessStatusCode();
	}

	// Waits on the player's long poll for a battle message or a command of the given type.
	static JsonNode Listen(GameScene scene, HttpClient client, GameServer.PlayerState player, string type)
	{
		// Polls at most ten times; answers that are not JSON objects and messages of other types
		// are read and dropped, and null comes back if none matches.
		for (int i = 0; i < 10; i++)
		{
			string text = client.PostAsync(scene.server.Url + "/listen/", new FormUrlEncodedContent(new Dictionary<string, string> { { "uid", player.Token.ToString() } })).Result.Content.ReadAsStringAsync().Result;
			JsonNode message = text.StartsWith("{") ? JsonNode.Parse(text) : null;
			// A battle message carries its type in battle_command_type, while a command carries it
			// in command_parameters.command_type.
			if (message != null && ((string)message["battle_command_type"] == type || message["command_parameters"] != null && (string)message["command_parameters"]["command_type"] == type))
				return message;
		}
		return null;
	}

	[Fact]
	public void TheWelcomeGuidesStartButtonOpensTheTrainingBattleAndItsDemoStrikeAndLeadsToTheShopGuide()
	{
		string deviceId = "new-player";
		using (GameScene scene = new GameScene(deviceId))
		{
			// Unlike LogIn, the guides are not ended first, so the account keeps the server's
			// starting guide state and the welcome guide appears.
			LogInBeforeTheMainGuide(scene, deviceId);
			((StartGuideLayer)BaseLayer.registered_layers[typeof(StartGuideLayer)]).OnStartGameButtonClick();
			Assert.True(scene.RunUntil(() => BaseLayer.IsDisplayed<GuideTrainingBattleLayer>()));
			Assert.True(BaseLayer.IsDisplayed<BattleLayer>());
			Assert.Equal("Monster_0_0", Battle.currentBattle.enemy.alias);
			// The training battle hides the leave button.
			Assert.False(BattleLayer.instance.leaveButtonTransform.gameObject.activeSelf);
			// The main guide becomes Started on the server, and one turn is recorded before the
			// player acts.
			Assert.True(scene.RunUntil(() => scene.server.GetPlayer(deviceId).Guides[Guides.mainGuideName] == (int)Guides.MainState.Started));
			Assert.True(scene.RunUntil(() => Battle.currentBattle.player.turns.Count == 1));

			GuideTrainingBattleLayer guide = GuideTrainingBattleLayer.instance;
			Assert.True(scene.RunUntil(() => BattleLayer.instance.IsPlayerTurn, 30f));
			scene.RunUntil(() => false, 1f);
			// Zones are picked through the guide layer, which closes after the two defend picks
			// and one attack; fight is then pressed on the battle screen.
			guide.OnDefendZoneSelected(1);
			guide.OnDefendZoneSelected(3);
			guide.OnAttackZoneSelected(2);
			Assert.True(scene.RunUntil(() => !BaseLayer.IsDisplayed<GuideTrainingBattleLayer>()));
			BattleLayer.instance.OnFightButtonClick();
			Assert.True(scene.RunUntil(() => Battle.currentBattle.player.turns.Count == 2));
			// Plays turns until the enemy's controlHealth reaches 0, with no turn limit beyond
			// PlayTurn's own 30-second waits.
			while (Battle.currentBattle.enemy.controlHealth > 0)
				PlayTurn(scene, 2, 1, 3);
			Assert.True(scene.RunUntil(() => BaseMenu.current_menu is BattleResultMenu, 30f));
			Assert.Equal(Battle.currentBattle.player.alias, Battle.currentBattle.winnerName);
			Assert.True(scene.RunUntil(() => BaseLayer.IsDisplayed<GuideEndBattle>()));
			UnityEngine.Object.FindObjectOfType<GuideEndBattle>().OnGetAwardClick();
			// The guides go on after the award: first the purchase prompt, then the equip menu
			// with its shop guide, where the server's main guide state becomes GoToShop, and last
			// the skill purchase guide.
			Assert.True(scene.RunUntil(() => BaseLayer.IsDisplayed<GuideGoToPurchaseSkillLayer>(), 30f));
			UnityEngine.Object.FindObjectOfType<GuideGoToPurchaseSkillLayer>().OnShopButtonClick();
			Assert.True(scene.RunUntil(() => BaseMenu.current_menu is EquipMenu && BaseLayer.IsDisplayed<GuideGoSkillShopLayer>(), 30f));
			Assert.True(scene.RunUntil(() => scene.server.GetPlayer(deviceId).Guides[Guides.mainGuideName] == (int)Guides.MainState.GoToShop));
			UnityEngine.Object.FindObjectOfType<GuideGoSkillShopLayer>().OnSkillSectionButtonClick();
			Assert.True(scene.RunUntil(() => BaseLayer.IsDisplayed<GuidePurchaseSkillLayer>(), 30f));
		}
	}

	// A new account: the start shows its welcome guide.
	static void LogInBeforeTheMainGuide(GameScene scene, string deviceId)
	{
		scene.LoadBundles();
		// Signs in by device id without EndGuides, so the server's starting guides stay in place
		// and StartGuideLayer is awaited.
		UnityEngine.Object.FindObjectOfType<LoginLayer>().OnUdidLoginButtonPressed();
		Assert.True(scene.RunUntil(() => BaseLayer.IsDisplayed<StartGuideLayer>(), 60f));
	}
}

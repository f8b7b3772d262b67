/*
 * Exercises the battle map and the screens around it against the test server. Covered here are
 * money display, map point awards, wheel battles that unlock markers, the main guide and Crixus
 * alert guides, a failed Facebook sign-in and quitting by the back action. Several tests use a
 * fresh Guid device id so each starts as a new server player. Others seed server state before the
 * client logs in so it is read at login. WinTheWheelBattle is shared by two tests and expects
 * MapRandomDialogLayer to be open already.
 */
using System;
using UnityEngine;
using Xunit;

public class MapTests
{
	[Fact]
	public void TheMapShowsTheServersGoldAndCrystalsAndTheNavigationOpensItsScreens()
	{
		// A Guid in "N" form gives 32 hex digits with no dashes, so this player is new and its
		// 1000 starting gold is known.
		string deviceId = Guid.NewGuid().ToString("N");
		using (GameScene scene = new GameScene(deviceId))
		{
			scene.LogIn();
			Assert.True(scene.RunUntil(() => BaseLayer.IsDisplayed<NavigationLayer>()));

			NavigationLayer.instance.OnButtonBattle();
			Assert.True(scene.RunUntil(() => BaseLayer.IsDisplayed<BattleMapLayer>()));
			Assert.IsType<BattleMapMenu>(BaseMenu.current_menu);
			MoneyPanelLayer money = UnityEngine.Object.FindObjectOfType<MoneyPanelLayer>();
			// The panel groups thousands with a space, so 1000 gold reads "1 000".
			Assert.Equal("1 000", money.text_gold.text);
			Assert.Equal(1000, scene.server.GetGold(deviceId));
			// Crystals are compared as the plain number, without grouping.
			Assert.Equal(scene.server.GetCrystals(deviceId).ToString(), money.text_crystals.text);

			NavigationLayer.instance.OnButtonShop();
			Assert.True(scene.RunUntil(() => BaseLayer.IsDisplayed<EquipLayer>()));
			NavigationLayer.instance.OnButtonFriends();
			Assert.True(scene.RunUntil(() => BaseLayer.IsDisplayed<MultiplayerLayer>()));
			NavigationLayer.instance.OnButtonClansClick();
			Assert.True(scene.RunUntil(() => BaseLayer.IsDisplayed<NoClanLayer>()));
			NavigationLayer.instance.OnButtonSettings();
			Assert.True(scene.RunUntil(() => BaseLayer.IsDisplayed<SettingsLayer>()));
		}
	}

	[Fact]
	public void AGoldPointsAwardRisesOverItsMarker()
	{
		using (GameScene scene = new GameScene())
		{
			scene.LogIn();
			// Read before the award so the label can be checked against the server's increase.
			int goldBefore = scene.server.GetGold(SystemInfo.deviceUniqueIdentifier);
			NavigationLayer.instance.OnButtonBattle();
			Assert.True(scene.RunUntil(() => GameObject.Find("MapPoint_Gold_1") != null));
			MapInfo.ProcessInterface("Gold_1");
			Assert.True(scene.RunUntil(() => GameObject.Find("AwardCount") != null));
			// The floating AwardCount label must show exactly the gold the server added for
			// Gold_1. For example, 1000 before and 1100 after gives "100".
			Assert.Equal((scene.server.GetGold(SystemInfo.deviceUniqueIdentifier) - goldBefore).ToString(), GameObject.Find("AwardCount").GetComponent<TextMesh>().text);
		}
	}

	// From the random point's dialog, through the wheel, three won turns lead to the battle's result.
	private static void WinTheWheelBattle(GameScene scene)
	{
		MapRandomDialogLayer.instance.OnFightButtonClick();
		Assert.True(scene.RunUntil(() => BaseLayer.IsDisplayed<RandomBattleGridLayer>()));
		// Invokes the grid's fight button listener directly instead of simulating a click.
		RandomBattleGridLayer.instance.fightButton.onClick.Invoke();
		for (int turn = 0; turn < 3; turn++)
		{
			// Three turns, each played through the BattleTests helper with the same arguments.
			BattleTests.PlayTurn(scene, 3, 0);
		}
		// A whole battle can take longer than the default wait, so the limit is raised to 30.
		Assert.True(scene.RunUntil(() => BaseMenu.current_menu is BattleResultMenu, 30f));
	}

	[Fact]
	public void AWonBattleAtAPointReachesTheMapAndUnlocksTheMarkerThatAsksForIt()
	{
		using (GameScene scene = new GameScene())
		{
			scene.LogIn();
			NavigationLayer.instance.OnButtonBattle();
			Assert.True(scene.RunUntil(() => GameObject.Find("MapPoint_Monster_1") != null));
			MapMarker monster = GameObject.Find("MapPoint_Monster_1").GetComponent<MapMarker>();
			// Confirms the marker starts locked, so the unlock seen later comes from this win.
			Assert.True(monster.IsLocked);
			MapInfo.ProcessInterface("Random_1");
			Assert.True(scene.RunUntil(() => BaseLayer.IsDisplayed<MapRandomDialogLayer>()));
			WinTheWheelBattle(scene);
			// The win is already counted for Random_1 on the result screen, before the award is
			// taken.
			Assert.Equal(1, PlayerData.preferences.MapPointProgress("Random_1").winCount);
			UnityEngine.Object.FindObjectOfType<BattleResultLayer>().OnGetAwardButtonClick();
			Assert.True(scene.RunUntil(() => BaseMenu.current_menu is BattleMapMenu));
			// Looked up again on the returned map so the checks below read the marker present now.
			monster = GameObject.Find("MapPoint_Monster_1").GetComponent<MapMarker>();
			Assert.True(scene.RunUntil(() => BaseLayer.IsDisplayed<DialogLayer>()));
			// While the dialog shown on return is open, the marker stays locked; it unlocks only
			// after the dialog is cancelled.
			Assert.True(monster.IsLocked);
			UnityEngine.Object.FindObjectOfType<DialogLayer>().OnButtonCancel();
			Assert.True(scene.RunUntil(() => !monster.IsLocked));
		}
	}

	[Fact]
	public void TheMastersDialogLeadsTheMainGuideToTheFirstKnightAndItsEnd()
	{
		string deviceId = Guid.NewGuid().ToString("N");
		using (GameScene scene = new GameScene(deviceId))
		{
			scene.LoadBundles();
			// The new player is created on the server with the main guide already at SkillEquipped
			// before the client logs in, so login resumes the guide from that step.
			scene.NewPlayer(deviceId).Guides[Guides.mainGuideName] = (int)Guides.MainState.SkillEquipped;
			UnityEngine.Object.FindObjectOfType<LoginLayer>().OnUdidLoginButtonPressed();
			Assert.True(scene.RunUntil(() => BaseLayer.IsDisplayed<GuideShowBossAndStartBattleLayer>(), 60f));
			GuideShowBossAndStartBattleLayer boss = UnityEngine.Object.FindObjectOfType<GuideShowBossAndStartBattleLayer>();
			// The predicate is never true, so this runs the scene for the full limit to let the
			// boss presentation play; the result is not asserted.
			scene.RunUntil(() => false, 4f);
			boss.OnCloseBossMarkerClick();
			scene.RunUntil(() => false, 1f);
			boss.OnBossMarkerClick();
			Assert.True(scene.RunUntil(() => BaseLayer.IsDisplayed<GuideMaster_0_overlay>() && BaseLayer.IsDisplayed<CustomDialogLayer>()));
			// After a further pause the dialog must still be up and the menu must be the battle
			// map, meaning the dialog waits for the overlay click.
			scene.RunUntil(() => false, 2.5f);
			Assert.True(BaseLayer.IsDisplayed<CustomDialogLayer>() && BaseMenu.current_menu is BattleMapMenu);
			UnityEngine.Object.FindObjectOfType<GuideMaster_0_overlay>().OnClick();
			Assert.True(scene.RunUntil(() => BaseLayer.IsDisplayed<GuideAfterMasterQuestLayer>() && !BaseLayer.IsDisplayed<CustomDialogLayer>()));
			GuideAfterMasterQuestLayer knight = UnityEngine.Object.FindObjectOfType<GuideAfterMasterQuestLayer>();
			Assert.True(scene.RunUntil(() => knight.randomMarkerButton.gameObject.activeSelf));
			knight.OnRandomMarkerClick();
			Assert.True(scene.RunUntil(() => BaseLayer.IsDisplayed<MapRandomDialogLayer>()));
			Assert.True(GuideManager.IsMainGuideEnded());
			// The client ending the guide is not enough; the server must also record
			// MainState.Ended.
			Assert.True(scene.RunUntil(() => scene.server.GetPlayer(deviceId).Guides[Guides.mainGuideName] == (int)Guides.MainState.Ended));
			// No registered layer whose type name starts with "Guide" may still be displayed once
			// the guide has ended.
			Assert.DoesNotContain(BaseLayer.registered_layers.Values, layer => layer.GetType().Name.StartsWith("Guide") && BaseLayer.IsDisplayed(layer));
			WinTheWheelBattle(scene);
			UnityEngine.Object.FindObjectOfType<BattleResultLayer>().OnGetAwardButtonClick();
			Assert.True(scene.RunUntil(() => BaseMenu.current_menu is BattleMapMenu));
			MapInfo.ProcessInterface("Master_0");
			// Checked without waiting, so ProcessInterface must show this layer synchronously.
			Assert.True(BaseLayer.IsDisplayed<GuideNeedEquipToKillCrixusLayer>());
		}
	}

	[Fact]
	public void TheCrixusAlertShowsOnceAtTheMasterForTheStartingGearOnceTheFirstKnightIsBeaten()
	{
		string deviceId = Guid.NewGuid().ToString("N");
		using (GameScene scene = new GameScene(deviceId))
		{
			scene.LoadBundles();
			// Guides are ended, and the Crixus alert's entry is then removed on the server. Only
			// that alert is left unseen, together with the Knight_0_0 progress seeded next.
			scene.EndGuides(deviceId);
			GameServer.PlayerState player = scene.server.GetPlayer(deviceId);
			player.Guides.Remove(Guides.crixusAlertGuideName);
			// Seeded on the server before login, so the client reads this map progress as it logs
			// in.
			player.MapProgress["Knight_0_0"] = new[] { 1, 0 };
			UnityEngine.Object.FindObjectOfType<LoginLayer>().OnUdidLoginButtonPressed();
			Assert.True(scene.RunUntil(() => BaseMenu.current_menu is StartMenu, 60f));

			MapInfo.ProcessInterface("Master_0");
			// First visit to Master_0: the guide layer appears instead of the usual dialog, and a
			// battle then starts by itself.
			Assert.True(BaseLayer.IsDisplayed<GuideNeedEquipToKillCrixusLayer>());
			Assert.False(BaseLayer.IsDisplayed<CustomDialogLayer>());
			Assert.True(scene.RunUntil(() => BaseLayer.IsDisplayed<BattleLayer>()));
			// Leaves the battle, then confirms, which is the two-step path to the result screen.
			BattleLayer.instance.OnLeaveButtonClick();
			BattleLayer.instance.OnConfirmLeave();
			Assert.True(scene.RunUntil(() => BaseMenu.current_menu is BattleResultMenu, 30f));
			UnityEngine.Object.FindObjectOfType<BattleResultLayer>().OnGetAwardButtonClick();
			Assert.True(scene.RunUntil(() => BaseMenu.current_menu is BattleMapMenu));

			MapInfo.ProcessInterface("Master_0");
			// Second visit: the regular dialog shows and the guide does not, so the alert appears
			// only once.
			Assert.True(BaseLayer.IsDisplayed<CustomDialogLayer>());
			Assert.False(BaseLayer.IsDisplayed<GuideNeedEquipToKillCrixusLayer>());
		}
	}

	[Fact]
	public void AFailedFacebookSignInTellsTheLoginScreenAndThePlayerStillPlaysByDeviceId()
	{
		string deviceId = Guid.NewGuid().ToString("N");
		using (GameScene scene = new GameScene(deviceId))
		{
			scene.LoadBundles();
			scene.EndGuides(deviceId);
			// Only bundles are loaded and guides ended; no login has happened, so the login layer
			// is still on screen.
			LoginLayer login = UnityEngine.Object.FindObjectOfType<LoginLayer>();

			login.StartFacebookLogin();
			Assert.True(scene.RunUntil(() => BaseLayer.IsDisplayed<DisconnectDialogLayer>()));
			DisconnectDialogLayer notice = UnityEngine.Object.FindObjectOfType<DisconnectDialogLayer>();
			// The notice must show the second line of the localized GUI_403 text, the part after
			// its first '\n'.
			Assert.True(scene.RunUntil(() => notice.disconnectText.text == Localizations.GetString(LocalizationEnum.GUI_403).Split('\n')[1], 5f));
			Assert.True(login.playButton.activeSelf);
			Assert.False(LoginManager.isFacebookLogined);

			login.OnUdidLoginButtonPressed();
			Assert.True(scene.RunUntil(() => BaseMenu.current_menu is StartMenu, 60f));
			// The client ends up holding the token the server issued to this device's player.
			Assert.Equal(scene.server.GetPlayer(deviceId).Token, ConnectionManager.ClientToken);
			Assert.Equal(ConnectionManager.LoginType.ByDeviceId, GamePreferences.gamePreferences.loginTypeUsed);
		}
	}

	[Fact]
	public void TheBackActionInTheMainMenuAsksAndLeavesTheGame()
	{
		using (GameScene scene = new GameScene())
		{
			scene.LogIn();
			Assert.True(scene.RunUntil(() => BaseLayer.IsDisplayed<NavigationLayer>()));
			NavigationLayer.instance.OnButtonBack();
			Assert.True(scene.RunUntil(() => BaseLayer.IsDisplayed<ExitDialogLayer>()));
			// The dialog alone must not request quitting; only its OK does.
			Assert.False(EngineLoop.QuitRequested);

			UnityEngine.Object.FindObjectOfType<ExitDialogLayer>().OnOkClick();
			// EngineLoop.QuitRequested stands in for the game quitting, and the test waits up to 2
			// for it.
			Assert.True(scene.RunUntil(() => EngineLoop.QuitRequested, 2f));
		}
	}

	[Fact]
	public void FromTheUpdateMessageTheBackActionLeadsToTheExitDialogAndQuitting()
	{
		using (GameScene scene = new GameScene())
		{
			// No login here: the update notice shows on start, and the back action must still
			// reach the exit dialog.
			Assert.True(scene.RunUntil(() => BaseLayer.IsDisplayed<UpdateAwailableLayer>()));
			BaseMenu.BackActionApply();
			Assert.True(scene.RunUntil(() => BaseLayer.IsDisplayed<ExitDialogLayer>()));

			UnityEngine.Object.FindObjectOfType<ExitDialogLayer>().OnOkClick();
			Assert.True(scene.RunUntil(() => EngineLoop.QuitRequested, 2f));
		}
	}
}

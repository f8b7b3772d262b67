/*
 * Plays a tournament and a guardian fight through the menus of a GameScene, loses each battle
 * through the shared LoseBattle helper, and then checks the screens, the client preferences and
 * the test server's player record. Each test logs in under its own device id, which it later
 * passes to GetPlayer to read that player back from the server. RunUntil polls wherever a layer, a
 * menu or a button position has to settle before the test can go on.
 */
using UnityEngine;
using Xunit;

public class TournamentTests
{
	[Fact]
	public void ALostTournamentBattlePlaysTheBracketOutAndCountsInTheProfile()
	{
		string deviceId = "tournament-device";
		using (GameScene scene = new GameScene(deviceId))
		{
			scene.LogIn();
			MapInfo.ProcessInterface("Tournament_1");
			Assert.True(scene.RunUntil(() => BaseLayer.IsDisplayed<CustomDialogLayer>()));
			// Repeat on this dialog opens the tournament flow; the next wait expects both
			// TournamentMenuNew and its grid layer.
			CustomDialogLayer.instance.Repeat();
			Assert.True(scene.RunUntil(() => BaseMenu.current_menu is TournamentMenuNew && BaseLayer.IsDisplayed<TournamentGridLayer>()));
			Assert.Equal("Tournament_0", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
			TournamentGridLayer grid = Object.FindObjectOfType<TournamentGridLayer>();
			// Waits until the fight button reaches y -456 before the test reads names or clicks.
			// Slot 0 shows the player's own name and slot 7 shows Tournament_1_7.
			Assert.True(scene.RunUntil(() => grid.fightButtonTransform.anchoredPosition.y == -456f));
			Assert.Equal(PlayerData.preferences.playerName, grid.playersName[0].text);
			Assert.Equal("Tournament_1_7", grid.playersName[7].text);

			grid.OnStartNextRoundClick();
			LoseBattle(scene);
			Assert.Equal(BattleType.TOURNAMENT_BATTLE, Battle.currentBattle.battleType);
			// The first opponent is Tournament_1_1, not the name in slot 7.
			Assert.Equal("Tournament_1_1", Battle.currentBattle.enemy.alias);
			Assert.Equal(Localizations.GetString(LocalizationEnum.TournamentResults), Object.FindObjectOfType<BattleResultLayer>().statisticTitleText.text);
			Object.FindObjectOfType<BattleResultLayer>().OnGetAwardButtonClick();

			// After the loss the bracket finishes without the player. The opponent fills slot 8
			// and ends as winner, and the icons mark slot 0 lost and slot 1 won.
			Assert.True(scene.RunUntil(() => BaseLayer.IsDisplayed<TournamentGridLayer>() && grid.winnerName.text == "Tournament_1_1"));
			Assert.Equal("Tournament_1_1", grid.playersName[8].text);
			Assert.True(grid.loseIcons[0].gameObject.activeSelf);
			Assert.True(grid.winIcons[1].gameObject.activeSelf);
			// Both the local loseCount and the server's MapProgress pair for Tournament_1 must
			// reflect the single loss.
			Assert.True(scene.RunUntil(() => BaseMenu.current_menu is BattleMapMenu && PlayerData.preferences.MapPointProgress("Tournament_1").loseCount == 1));
			Assert.Equal(new[] { 0, 1 }, scene.server.GetPlayer(deviceId).MapProgress["Tournament_1"]);

			NavigationLayer.instance.OnButtonProfile();
			Assert.True(scene.RunUntil(() => BaseLayer.IsDisplayed<ProfileButtonsLayer>()));
			((ProfileButtonsLayer)BaseLayer.registered_layers[typeof(ProfileButtonsLayer)]).OnButtonTournaments();
			Assert.True(scene.RunUntil(() => BaseLayer.IsDisplayed<TournamentBattleDetailLayer>()));
			TournamentBattleDetailLayer details = (TournamentBattleDetailLayer)BaseLayer.registered_layers[typeof(TournamentBattleDetailLayer)];
			// One stats row, one battle and zero wins, so the lost tournament is counted once in
			// the profile.
			Assert.Single(details.statsRows);
			Assert.Equal("1", details.allBattlesCount.text);
			Assert.Equal("0", details.allWinsCount.text);
		}
	}

	[Fact]
	public void ALostGuardianFightEndsTheGuardianModeOnItsGrid()
	{
		string deviceId = "guardian-device";
		using (GameScene scene = new GameScene(deviceId))
		{
			scene.LogIn();
			MapInfo.ProcessInterface("Guardian_1");
			Assert.True(scene.RunUntil(() => BaseLayer.IsDisplayed<MapGuardianDialogLayer>()));
			MapGuardianDialogLayer.instance.OnFightButtonClick();
			Assert.True(scene.RunUntil(() => BaseLayer.IsDisplayed<GuardianGridLayer>()));
			Assert.IsType<GuardianMenu>(BaseMenu.current_menu);
			GuardianGridLayer grid = GuardianGridLayer.instance;
			Assert.True(grid.guardianFlags[2].gameObject.activeSelf);
			Assert.False(grid.guardianFlags[3].gameObject.activeSelf);

			// The fight button counts as shown once it has moved above y -600.
			Assert.True(scene.RunUntil(() => grid.fightButtonTransform.anchoredPosition.y > -600f));
			grid.OnFightBattleClick();
			LoseBattle(scene);
			Assert.Equal(BattleType.GUARDIAN_BATTLE, Battle.currentBattle.battleType);
			Assert.Equal("Guardian_1_0", Battle.currentBattle.enemy.alias);
			Object.FindObjectOfType<BattleResultLayer>().OnGetAwardButtonClick();

			// After the loss the finish button rises, while the fight button stays at -600.
			Assert.True(scene.RunUntil(() => BaseLayer.IsDisplayed<GuardianGridLayer>() && grid.finishGuardianModeButtonTransform.anchoredPosition.y > -600f));
			Assert.Equal(-600f, grid.fightButtonTransform.anchoredPosition.y);
			Assert.True(grid.annotationLabels[3].gameObject.activeSelf);
			// The server keeps GuardianRound at 1 until the player finishes the mode, and then
			// resets it to 0.
			Assert.Equal(1, scene.server.GetPlayer(deviceId).GuardianRound);

			grid.OnFinishGuardianModeClick();
			Assert.True(scene.RunUntil(() => BaseMenu.current_menu is BattleMapMenu));
			Assert.Equal(0, scene.server.GetPlayer(deviceId).GuardianRound);
		}
	}

	// Leaves the battle on screen, which the server counts as a loss.
	static void LoseBattle(GameScene scene)
	{
		Assert.True(scene.RunUntil(() => BaseLayer.IsDisplayed<BattleLayer>()));
		BattleLayer.instance.OnLeaveButtonClick();
		// The leave click alone does not end the battle; the result screen is awaited only after
		// the confirmation.
		BattleLayer.instance.OnConfirmLeave();
		Assert.True(scene.RunUntil(() => BaseMenu.current_menu is BattleResultMenu && BaseLayer.IsDisplayed<BattleResultLayer>()));
		// The loss shows as zero player health in the battle kept after it ends.
		Assert.Equal(0, Battle.currentBattle.player.health);
	}
}

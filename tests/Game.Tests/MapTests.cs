using System;
using UnityEngine;
using Xunit;

public class MapTests
{
	[Fact]
	public void TheMapShowsTheServersGoldAndCrystalsAndTheNavigationOpensItsScreens()
	{
		string deviceId = Guid.NewGuid().ToString("N");
		using (GameScene scene = new GameScene(deviceId))
		{
			scene.LogIn();
			Assert.True(scene.RunUntil(() => BaseLayer.IsDisplayed<NavigationLayer>()));

			NavigationLayer.instance.OnButtonBattle();
			Assert.True(scene.RunUntil(() => BaseLayer.IsDisplayed<BattleMapLayer>()));
			Assert.IsType<BattleMapMenu>(BaseMenu.current_menu);
			MoneyPanelLayer money = UnityEngine.Object.FindObjectOfType<MoneyPanelLayer>();
			Assert.Equal("1 000", money.text_gold.text);
			Assert.Equal(1000, scene.server.GetGold(deviceId));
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
			int goldBefore = scene.server.GetGold(SystemInfo.deviceUniqueIdentifier);
			NavigationLayer.instance.OnButtonBattle();
			Assert.True(scene.RunUntil(() => GameObject.Find("MapPoint_Gold_1") != null));
			MapInfo.ProcessInterface("Gold_1");
			Assert.True(scene.RunUntil(() => GameObject.Find("AwardCount") != null));
			Assert.Equal((scene.server.GetGold(SystemInfo.deviceUniqueIdentifier) - goldBefore).ToString(), GameObject.Find("AwardCount").GetComponent<TextMesh>().text);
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
			LoginLayer login = UnityEngine.Object.FindObjectOfType<LoginLayer>();

			login.StartFacebookLogin();
			Assert.True(scene.RunUntil(() => BaseLayer.IsDisplayed<DisconnectDialogLayer>()));
			DisconnectDialogLayer notice = UnityEngine.Object.FindObjectOfType<DisconnectDialogLayer>();
			Assert.True(scene.RunUntil(() => notice.disconnectText.text == Localizations.GetString(LocalizationEnum.GUI_403).Split('\n')[1], 5f));
			Assert.True(login.playButton.activeSelf);
			Assert.False(LoginManager.isFacebookLogined);

			login.OnUdidLoginButtonPressed();
			Assert.True(scene.RunUntil(() => BaseMenu.current_menu is StartMenu, 60f));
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
			Assert.False(EngineLoop.QuitRequested);

			UnityEngine.Object.FindObjectOfType<ExitDialogLayer>().OnOkClick();
			Assert.True(scene.RunUntil(() => EngineLoop.QuitRequested, 2f));
		}
	}

	[Fact]
	public void FromTheUpdateMessageTheBackActionLeadsToTheExitDialogAndQuitting()
	{
		using (GameScene scene = new GameScene())
		{
			Assert.True(scene.RunUntil(() => BaseLayer.IsDisplayed<UpdateAwailableLayer>()));
			BaseMenu.BackActionApply();
			Assert.True(scene.RunUntil(() => BaseLayer.IsDisplayed<ExitDialogLayer>()));

			UnityEngine.Object.FindObjectOfType<ExitDialogLayer>().OnOkClick();
			Assert.True(scene.RunUntil(() => EngineLoop.QuitRequested, 2f));
		}
	}
}

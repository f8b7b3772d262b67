using UnityEngine;
using Xunit;

public class SocialTests
{
	[Fact]
	public void TheLeaderboardOpensFromTheDuelsScreenWithThePlayersRow()
	{
		using (GameScene scene = new GameScene())
		{
			scene.LogIn();
			Assert.True(scene.RunUntil(() => NavigationLayer.instance != null));
			NavigationLayer.instance.OnButtonFriends();
			Assert.True(scene.RunUntil(() => BaseLayer.IsDisplayed<MultiplayerLayer>()));
			Object.FindObjectOfType<MultiplayerLayer>().OnButtonLeaderboards();

			Assert.IsType<LeaderboardMenu>(BaseMenu.current_menu);
			Assert.True(scene.RunUntil(() => LeaderBoardLayer.instance.leaderboardTabs.Count == 3
				&& LeaderBoardLayer.instance.leaderboardTabs[0].tabRecords.Count == 1));
			Assert.Equal((double)ConnectionManager.ClientToken, LeaderBoardLayer.instance.leaderboardTabs[0].tabRecords[0]["id"]);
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
			Assert.Equal(10, scene.server.GetCrystals(deviceId));
			Assert.Equal(10, PlayerData.preferences.crystallsCount);

			ClanLayer.instance.LeaveClan();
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

			Assert.True(scene.RunUntil(() => ChatManager.GetPublicMessages().Exists(m => m.text == "hello all")));
			Assert.Equal(ConnectionManager.ClientToken, ChatManager.GetPublicMessages().Find(m => m.text == "hello all").sender.user_id);
		}
	}
}

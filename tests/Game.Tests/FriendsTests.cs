using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class FriendsTests
{
	static int LogInAnotherPlayer(GameScene scene, string deviceId)
	{
		using (HttpClient client = new HttpClient())
		{
			FormUrlEncodedContent form = new FormUrlEncodedContent(new Dictionary<string, string> { ["login_type"] = "3", ["login"] = deviceId });
			client.PostAsync(scene.server.Url + "/login/", form).Result.EnsureSuccessStatusCode();
		}
		scene.server.GetPlayer(deviceId).Name = "Rival";
		return scene.server.GetPlayer(deviceId).Token;
	}

	[Fact]
	public void APlayerFoundOnTheLeaderboardIsAddedAsFriendAndListedOnTheFriendsScreen()
	{
		string deviceId = System.Guid.NewGuid().ToString("N");
		using (GameScene scene = new GameScene(deviceId))
		{
			int rivalId = LogInAnotherPlayer(scene, System.Guid.NewGuid().ToString("N"));
			scene.LogIn();
			Assert.True(scene.RunUntil(() => NavigationLayer.instance != null));
			NavigationLayer.instance.OnButtonFriends();
			Assert.True(scene.RunUntil(() => BaseLayer.IsDisplayed<MultiplayerLayer>()));
			Object.FindObjectOfType<MultiplayerLayer>().OnButtonFriends();
			Assert.True(scene.RunUntil(() => BaseLayer.IsDisplayed<FriendsLayer>()));
			Assert.IsType<FriendsMenu>(BaseMenu.current_menu);
			Assert.Empty(FriendsLayer.scroll_component.elements);

			NavigationLayer.instance.OnButtonFriends();
			Assert.True(scene.RunUntil(() => BaseLayer.IsDisplayed<MultiplayerLayer>()));
			Object.FindObjectOfType<MultiplayerLayer>().OnButtonLeaderboards();
			LeaderBoardRowComponent row = null;
			Assert.True(scene.RunUntil(() => LeaderBoardLayer.instance != null && LeaderBoardLayer.instance.leaderboardTabs.Count == 3
				&& (row = Object.FindObjectsOfType<LeaderBoardRowComponent>().FirstOrDefault(r => r.serverId == rivalId)) != null));
			row.OnProfileButtonClick();
			Assert.True(scene.RunUntil(() => BaseLayer.IsDisplayed<OtherPlayerProfileLayer>() && OtherPlayerProfileLayer.instance.addFriendButton.activeSelf));
			Assert.True(scene.RunUntil(() => OtherPlayerProfileLayer.instance.onlineStatusText.text == "online"));

			OtherPlayerProfileLayer.instance.OnAddToFriendsClick();
			Assert.True(scene.RunUntil(() => BaseLayer.IsDisplayed<AddFriendDialogLayer>()));
			Assert.Equal("Rival", AddFriendDialogLayer.instance.nameText.text);
			AddFriendDialogLayer.instance.OnConfirmClick();
			Assert.True(scene.RunUntil(() => OtherPlayerProfileLayer.instance.deleteFriendButton.activeSelf && !BaseLayer.IsDisplayed<AddFriendDialogLayer>()));
			Assert.False(OtherPlayerProfileLayer.instance.addFriendButton.activeSelf);
			Assert.Equal(new List<int> { rivalId }, scene.server.GetPlayer(deviceId).Friends);

			NavigationLayer.instance.OnButtonFriends();
			Assert.True(scene.RunUntil(() => BaseLayer.IsDisplayed<MultiplayerLayer>()));
			Object.FindObjectOfType<MultiplayerLayer>().OnButtonFriends();
			Assert.True(scene.RunUntil(() => BaseLayer.IsDisplayed<FriendsLayer>()));
			ScrollElement shown = Assert.Single(FriendsLayer.scroll_component.elements);
			Assert.StartsWith("Rival", shown.GetComponentInChildren<Text>().text);
		}
	}
}

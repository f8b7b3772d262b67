/*
 * Checks the friends features through the game's screens against a second account made on the
 * server by HTTP. LogInAnotherPlayer signs a device in with login_type 3 and then renames its
 * server account to "Rival" directly. Post sends a form and returns the body or throws on a
 * failing status, and OpenFriends goes from the navigation bar through the multiplayer screen to
 * the friends list. One test adds the rival from the leaderboard and finds him in the list; the
 * other challenges a friend from his profile and watches him turn offline.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using GameServer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class FriendsTests
{
	/// <summary>
	/// A new HttpClient per call; EnsureSuccessStatusCode throws on a non-success status, so
	/// callers only ever get successful bodies.
	/// </summary>
	static string Post(GameScene scene, string path, Dictionary<string, string> form)
	{
		using (HttpClient client = new HttpClient())
		{
			HttpResponseMessage answer = client.PostAsync(scene.server.Url + path, new FormUrlEncodedContent(form)).Result;
			answer.EnsureSuccessStatusCode();
			return answer.Content.ReadAsStringAsync().Result;
		}
	}

	static PlayerState LogInAnotherPlayer(GameScene scene, string deviceId)
	{
		Post(scene, "/login/", new Dictionary<string, string> { ["login_type"] = "3", ["login"] = deviceId });
		PlayerState player = scene.server.GetPlayer(deviceId);
		// Renamed on the server's object after sign-in, so later screens show "Rival".
		player.Name = "Rival";
		return player;
	}

	static void OpenFriends(GameScene scene)
	{
		NavigationLayer.instance.OnButtonFriends();
		Assert.True(scene.RunUntil(() => BaseLayer.IsDisplayed<MultiplayerLayer>()));
		Object.FindObjectOfType<MultiplayerLayer>().OnButtonFriends();
		Assert.True(scene.RunUntil(() => BaseLayer.IsDisplayed<FriendsLayer>()));
	}

	[Fact]
	public void APlayerFoundOnTheLeaderboardIsAddedAsFriendAndListedOnTheFriendsScreen()
	{
		// A fresh random device id gives an account with no friends yet.
		string deviceId = System.Guid.NewGuid().ToString("N");
		using (GameScene scene = new GameScene(deviceId))
		{
			// The rival signs in before the player, so he is on the leaderboard and shows online.
			int rivalId = LogInAnotherPlayer(scene, System.Guid.NewGuid().ToString("N")).Token;
			scene.LogIn();
			OpenFriends(scene);
			Assert.IsType<FriendsMenu>(BaseMenu.current_menu);
			Assert.Empty(FriendsLayer.scroll_component.elements);

			NavigationLayer.instance.OnButtonFriends();
			Assert.True(scene.RunUntil(() => BaseLayer.IsDisplayed<MultiplayerLayer>()));
			Object.FindObjectOfType<MultiplayerLayer>().OnButtonLeaderboards();
			LeaderBoardRowComponent row = null;
			// The row is captured inside the wait: the leaderboard must have its three tabs and a
			// row whose serverId is the rival's token.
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
			// The server's friend list holds exactly the rival.
			Assert.Equal(new List<int> { rivalId }, scene.server.GetPlayer(deviceId).Friends);

			OpenFriends(scene);
			ScrollElement shown = Assert.Single(FriendsLayer.scroll_component.elements);
			// The row text only has to begin with the name.
			Assert.StartsWith("Rival", shown.GetComponentInChildren<Text>().text);
		}
	}

	[Fact]
	public void AFriendIsChallengedFromHisProfileOnTheFriendsListAndShownOfflineWhenHeLeaves()
	{
		string deviceId = System.Guid.NewGuid().ToString("N");
		using (GameScene scene = new GameScene(deviceId))
		{
			PlayerState rival = LogInAnotherPlayer(scene, System.Guid.NewGuid().ToString("N"));
			// Signing the player in first creates the account, so the rival can be put on its
			// friend list before the game logs in.
			Post(scene, "/login/", new Dictionary<string, string> { ["login_type"] = "3", ["login"] = deviceId });
			scene.server.GetPlayer(deviceId).Friends.Add(rival.Token);
			scene.LogIn();
			OpenFriends(scene);
			// The only row is selected, which opens the friend's profile.
			FriendsLayer.scroll_component.SelectElement(Assert.Single(FriendsLayer.scroll_component.elements));
			Assert.True(scene.RunUntil(() => BaseLayer.IsDisplayed<OtherPlayerProfileLayer>() && OtherPlayerProfileLayer.instance.onlineStatusText.text == "online"));
			Assert.True(OtherPlayerProfileLayer.instance.fightButton.activeSelf);

			OtherPlayerProfileLayer.instance.OnFightButtonClick();
			Assert.True(scene.RunUntil(() => OtherPlayerProfileLayer.instance.inviteStatusLabel.gameObject.activeSelf));
			Assert.Equal("request sent", OtherPlayerProfileLayer.instance.inviteStatusLabel.text);
			Assert.False(OtherPlayerProfileLayer.instance.fightButton.activeSelf);
			// The rival's long poll holds the invite, which carries the local client token as its
			// id.
			string invite = Post(scene, "/listen/", new Dictionary<string, string> { ["uid"] = rival.Token.ToString() });
			Assert.Contains("\"invite_command\"", invite);
			Assert.Contains("\"id\":" + ConnectionManager.ClientToken, invite);

			// A login post of type -1 for the rival's token; the next wait expects his profile to
			// read "offline".
			Post(scene, "/login/", new Dictionary<string, string> { ["login_type"] = "-1", ["login"] = rival.Token.ToString() });
			Assert.True(scene.RunUntil(() => OtherPlayerProfileLayer.instance.onlineStatusText.text == "offline"));
		}
	}
}

/*
 * Checks the profile screens against the test server: avatar, flag, weapon colour, and another
 * player's profile reached from the leaderboard. LogInOnServer creates a player through the
 * server's HTTP login alone and returns its server-side state. Tests change that state before the
 * client logs in. The returned PlayerState is also read later and seen to change, as the flag
 * test's wait shows. OpenConfiguration walks from the navigation bar to the configuration layer.
 * Layer<T> fetches the registered instance of a layer type.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using GameServer;
using UnityEngine;
using Xunit;

public class ProfileTests
{
	private static T Layer<T>() where T : BaseLayer
	{
		// Looks the layer up by its exact type and casts it; it works for any layer type
		// registered, whether or not it is currently displayed.
		return (T)BaseLayer.registered_layers[typeof(T)];
	}

	// Logs the device in on the server alone, as another device of the player would, so that the
	// server keeps the player before the client logs in.
	private static PlayerState LogInOnServer(GameScene scene, string deviceId)
	{
		using (HttpClient client = new HttpClient())
		{
			// Posts the same form fields a device-id login sends, with this device id as the
			// login.
			FormUrlEncodedContent form = new FormUrlEncodedContent(new Dictionary<string, string> { ["login_type"] = "3", ["login"] = deviceId });
			// Blocks on the request and throws unless the server answers with a success status.
			client.PostAsync(scene.server.Url + "/login/", form).Result.EnsureSuccessStatusCode();
		}
		return scene.server.GetPlayer(deviceId);
	}

	private static ProfileConfigLayer OpenConfiguration(GameScene scene)
	{
		NavigationLayer.instance.OnButtonProfile();
		Assert.True(scene.RunUntil(() => BaseLayer.IsDisplayed<ProfileButtonsLayer>()));
		Layer<ProfileButtonsLayer>().OnButtonConfiguration();
		Assert.True(scene.RunUntil(() => BaseLayer.IsDisplayed<ProfileConfigLayer>()));
		return Layer<ProfileConfigLayer>();
	}

	[Fact]
	public void AnAvatarChosenInTheProfileIsKeptByTheServer()
	{
		using (GameScene scene = new GameScene("avatar-player"))
		{
			scene.LogIn();
			// Every test here starts its changes from the configuration layer that this helper
			// returns.
			OpenConfiguration(scene).OnAvatarClick();
			Assert.True(scene.RunUntil(() => BaseMenu.current_menu is ProfileConfigAvatarMenu && BaseLayer.IsDisplayed<ProfileConfigAvatarLayer>()));
			ProfileConfigAvatarLayer avatars = Layer<ProfileConfigAvatarLayer>();
			Assert.True(avatars.avatarRows[0].equippedObject.activeSelf);
			// Row 0 starts equipped and row 3 does not, so equipping row 3 is a visible change.
			Assert.False(avatars.avatarRows[3].equippedObject.activeSelf);
			avatars.avatarRows[3].OnApplyButtonClick();
			// The equipped mark switches at once on the client, before the server has answered.
			Assert.True(avatars.avatarRows[3].equippedObject.activeSelf);
			// Row 3 is expected to store AvatarId 2 on the server, together with the avatar's type
			// read from that row's data.
			Assert.True(scene.RunUntil(() => scene.server.GetPlayer("avatar-player").AvatarId == 2));
			Assert.Equal((int)avatars.avatarRows[3].avatarComponent.avatarData.type, scene.server.GetPlayer("avatar-player").AvatarType);
		}
	}

	[Fact]
	public void TheFlagScreenShowsTheKeptFlagAndKeepsANewOne()
	{
		using (GameScene scene = new GameScene("flag-player"))
		{
			PlayerState player = LogInOnServer(scene, "flag-player");
			// Changed on the server state before the client logs in, so the flag screen must show
			// these kept values.
			player.FlagId = 1;
			player.FlagColor = 4;
			scene.LogIn();
			OpenConfiguration(scene).OnChangeFlagClick();
			Assert.True(scene.RunUntil(() => BaseMenu.current_menu is ProfileConfigFlagsMenu && BaseLayer.IsDisplayed<ProfileConfigFlagsLayer>()));
			ProfileConfigFlagsLayer flags = Layer<ProfileConfigFlagsLayer>();
			Assert.Equal(1, PlayerModelLayer.instance.miniflag.flagFormId);
			flags.OnFlagFormSelect(2);
			flags.OnFlagColorSelect(3);
			Assert.Equal(2, PlayerModelLayer.instance.miniflag.flagFormId);
			Assert.Equal(3, PlayerModelLayer.instance.miniflag.colorId);
			// The new flag reaches the server only after leaving the screen, so the test navigates
			// away before waiting.
			NavigationLayer.instance.OnButtonProfile();
			// player is the object returned before login, and this wait sees it change, so it
			// reflects the server's live state.
			Assert.True(scene.RunUntil(() => player.FlagColor == 3));
			Assert.Equal(2, player.FlagId);
		}
	}

	[Fact]
	public void AWeaponColourIsKeptByTheServer()
	{
		using (GameScene scene = new GameScene("colour-player"))
		{
			scene.LogIn();
			OpenConfiguration(scene).OnPaintEquipClick();
			Assert.True(scene.RunUntil(() => BaseMenu.current_menu is ProfileConfigColorsMenu && BaseLayer.IsDisplayed<ProfileConfigColorsLayer>()));
			Layer<ProfileConfigColorsLayer>().OnWeaponColorChanged(2);
			NavigationLayer.instance.OnButtonProfile();
			// ExtendedSkin is null until a skin is stored, so it is checked first. The "WC" entry
			// is compared as the string "2".
			Assert.True(scene.RunUntil(() => scene.server.GetPlayer("colour-player").ExtendedSkin != null && (string)scene.server.GetPlayer("colour-player").ExtendedSkin["WC"] == "2"));
		}
	}

	[Fact]
	public void AnotherPlayersProfileFromTheLeaderboardShowsTheirScoreAndAchievements()
	{
		using (GameScene scene = new GameScene())
		{
			// The rival exists only on the server, with its name, glory and achievement set before
			// this client logs in.
			PlayerState rival = LogInOnServer(scene, System.Guid.NewGuid().ToString("N"));
			rival.Name = "Rival";
			rival.Glory = 250;
			scene.server.PushAchievementProgress(rival.DeviceId, 1, 10, 2);
			scene.LogIn();
			NavigationLayer.instance.OnButtonFriends();
			Assert.True(scene.RunUntil(() => BaseLayer.IsDisplayed<MultiplayerLayer>()));
			Object.FindObjectOfType<MultiplayerLayer>().OnButtonLeaderboards();
			LeaderBoardRowComponent row = null;
			// row is assigned inside the predicate. The wait ends only when all three tabs exist
			// and a row carries the rival's token as its serverId.
			Assert.True(scene.RunUntil(() => LeaderBoardLayer.instance != null && LeaderBoardLayer.instance.leaderboardTabs.Count == 3
				&& (row = Object.FindObjectsOfType<LeaderBoardRowComponent>().FirstOrDefault(r => r.serverId == rival.Token)) != null));
			row.OnProfileButtonClick();
			OtherPlayerProfileLayer profile = null;
			// The profile counts as loaded once its score label is active, since the layer can
			// exist before its data arrives.
			Assert.True(scene.RunUntil(() => (profile = OtherPlayerProfileLayer.instance) != null && profile.leaderboardScoreCount.gameObject.activeSelf));
			Assert.IsType<OtherPlayerProfileMenu>(BaseMenu.current_menu);
			Assert.Equal("Rival", profile.flagComponent.playerNameLabel.text);
			Assert.Equal("250", profile.leaderboardScoreCount.text);
			Assert.Equal(1, profile.achievements[0].achievement.shape.anum);
			Assert.True(profile.achievements[0].stars[1].gameObject.activeSelf);
			// Only one achievement was pushed, so the second slot holds none.
			Assert.Null(profile.achievements[1].achievement);
		}
	}
}

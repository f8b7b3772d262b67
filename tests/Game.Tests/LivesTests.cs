/*
 * Drives the client and its in-process game server through running out of lives and waiting for
 * one to return. The test zeroes the server's lives and pushes that to the client. It then checks
 * that a fight is refused with a countdown dialog and banner. Finally it waits for the restored
 * life to clear the dialog on both sides.
 */
using UnityEngine;
using Xunit;

public class LivesTests
{
	[Fact]
	public void WithNoLivesTheFightOffersAVideoLifeAndTheLifeComesBackWithTime()
	{
		string deviceId = "no-lives-device";
		using (GameScene scene = new GameScene(deviceId))
		{
			scene.LogIn();
			GameServer.PlayerState player = scene.server.GetPlayer(deviceId);
			player.Lives = 0;
			player.SecondsToRestore = 3;
			// Sends the server's current live data as an update_lives command, so the client
			// learns of zero lives while logged in, without logging in again.
			scene.server.Push(deviceId, "{\"com\":\"GameActivity\",\"command_parameters\":{\"command_type\":\"update_lives\",\"live_data\":" + player.LiveData().ToJsonString() + "}}");
			Assert.True(scene.RunUntil(() => PlayerData.preferences.LivesCount == 0));

			MapInfo.ProcessInterface("Random_1");
			Assert.True(scene.RunUntil(() => BaseLayer.IsDisplayed<MapRandomDialogLayer>()));
			MapRandomDialogLayer.instance.OnFightButtonClick();
			Assert.True(scene.RunUntil(() => BaseLayer.IsDisplayed<NotEnoughBattlesDialogLayer>() && BaseLayer.IsDisplayed<BannerOnNotEnoughLivesLayer>() && NotEnoughBattlesDialogLayer.instance.timeLabel.text.Contains(":")));
			// SecondsToRestore is 3, so the countdown can only read 00:00 to 00:03 at this point.
			Assert.Matches(@" 00:0[0-3]$", NotEnoughBattlesDialogLayer.instance.timeLabel.text);
			// The banner passes if its component was never created or exists but is inactive.
			Assert.True(BannerOnNotEnoughLivesLayer.banner_component == null || !BannerOnNotEnoughLivesLayer.banner_component.gameObject.activeSelf);
			Assert.IsNotType<RandomBattleMenu>(BaseMenu.current_menu);
			Assert.Equal(0, PlayerData.preferences.LivesCount);

			// Waits up to 10 on the clock for the 3-second restore, with room to spare; the dialog
			// must close and the client must count one life.
			Assert.True(scene.RunUntil(() => !BaseLayer.IsDisplayed<NotEnoughBattlesDialogLayer>() && PlayerData.preferences.LivesCount == 1, 10f));
			Assert.False(BaseLayer.IsDisplayed<BannerOnNotEnoughLivesLayer>());
			Assert.Equal(1, scene.server.GetPlayer(deviceId).Lives);
		}
	}
}

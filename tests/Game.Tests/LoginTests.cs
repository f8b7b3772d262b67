/*
 * Checks that publishing a claimed achievement asks for a Facebook link, which fails here. The
 * client is thrown back to the login screen with a disconnect notice and no Facebook state.
 * Logging in again by device id then returns the same player. The client token taken right after
 * the first login is the value compared at the end.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class LoginTests
{
	[Fact]
	public void LinkingFacebookToPublishAnAchievementFailsAndThePlayerComesBackByDeviceId()
	{
		using (GameScene scene = new GameScene("link-player"))
		{
			scene.LogIn();
			// Taken now so the later device-id login can be shown to resume this same player
			// rather than create a new one.
			int token = ConnectionManager.ClientToken;
			scene.server.PushAchievementProgress("link-player", 1, 1, 1);
			// The server's achievement push reaches the client asynchronously, hence the longer
			// limit of 60.
			Assert.True(scene.RunUntil(() => Achievements.achievement_list.Any(a => a.shape.anum == 1 && a.IsRewardAvailable()), 60f));
			NavigationLayer.instance.OnButtonProfile();
			Assert.True(scene.RunUntil(() => BaseLayer.IsDisplayed<ProfileButtonsLayer>()));
			Object.FindObjectOfType<ProfileButtonsLayer>().OnButtonAchievements();
			Assert.True(scene.RunUntil(() => BaseLayer.IsDisplayed<ProfileStatsAchievementsLayer>()));
			int index = System.Array.FindIndex(ProfileStatsAchievementsLayer.achievements_sources, a => a.shape.anum == 1);
			((AchievementScrollElement)ProfileStatsAchievementsLayer.scroll_component.elements[index + 1]).OnButtonGet();
			Assert.True(scene.RunUntil(() => BaseLayer.IsDisplayed<DialogLayer>() && Object.FindObjectOfType<DialogLayer>().content_achievement_publish.gameObject.activeSelf));

			Object.FindObjectOfType<DialogLayer>().OnButtonPublish();
			// The failed link must both switch to the login menu and show the disconnect dialog;
			// either alone fails the wait.
			Assert.True(scene.RunUntil(() => BaseMenu.current_menu is LoginMenuUI && BaseLayer.IsDisplayed<DisconnectDialogLayer>()));
			Assert.False(LoginManager.isFacebookLogined);
			Assert.False(GamePreferences.gamePreferences.isFBAccountLinked);
			Assert.True(LoginLayer.instance.playButton.activeSelf);

			LoginLayer.instance.OnUdidLoginButtonPressed();
			Assert.True(scene.RunUntil(() => BaseMenu.current_menu is StartMenu && BaseLayer.IsDisplayed<NavigationLayer>(), 60f));
			Assert.Equal(token, ConnectionManager.ClientToken);
			Assert.Equal(ConnectionManager.LoginType.ByDeviceId, GamePreferences.gamePreferences.loginTypeUsed);
			// No wait overlay may be left over from the failed publish once the player is back in
			// the start menu.
			Assert.False(BaseLayer.IsDisplayed<WaitAsyncOperationLayer>());
		}
	}
}

/*
 * Checks that server-side rewards reach the client and come back to the server. The rewards
 * covered are a chest offer, a daily login reward, a completed daily quest and a claimed
 * achievement. Each test logs in, reads the starting balance and then changes or pushes server
 * state. It waits for the client to show and take the reward, then checks the new balance on both
 * sides. Layer<T> reads a registered layer by its exact type. The last test changes the profile
 * name and checks the shown title.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class RewardsTests
{
	private static T Layer<T>() where T : BaseLayer
	{
		return (T)BaseLayer.registered_layers[typeof(T)];
	}

	[Fact]
	public void TheServersChestOfferOpensTheChestScreen()
	{
		using (GameScene scene = new GameScene("chest-player"))
		{
			scene.LogIn();
			scene.server.OfferChest("chest-player", 150);
			Assert.True(scene.RunUntil(() => BaseMenu.current_menu is ChestMenu && BaseLayer.IsDisplayed<ChestLayer>(), 60f));
			// A chest screen opened by a server offer hides its escape button.
			Assert.False(Layer<ChestLayer>().escapeButton.activeSelf);
		}
	}

	[Fact]
	public void AChestsAwardIsTakenToTheMoneyPanelAndTheServer()
	{
		using (GameScene scene = new GameScene("chest-award-player"))
		{
			scene.LogIn();
			int gold = scene.server.GetGold("chest-award-player");
			scene.server.OfferChest("chest-award-player", 150);
			Assert.True(scene.RunUntil(() => BaseMenu.current_menu is ChestMenu && BaseLayer.IsDisplayed<ChestLayer>(), 60f));
			// Opening chest 0 shows a gold icon at once, which the next check looks for among all
			// sprite renderers.
			Layer<ChestLayer>().OnChestClick(0);
			Assert.Contains(Object.FindObjectsOfType<SpriteRenderer>(), r => r.name == "icon" && r.sprite.name == "icon_gold");
			// Builds the panel's space-grouped text. The format leaves leading spaces, which Trim
			// removes, so 1000 + 150 reads "1 150".
			string shown = (gold + 150).ToString("### ### ##0").Trim();
			Assert.True(scene.RunUntil(() => BaseLayer.IsDisplayed<MoneyPanelLayer>() && Layer<MoneyPanelLayer>().text_gold.text == shown, 60f));
			Assert.Equal(gold + 150, scene.server.GetGold("chest-award-player"));
		}
	}

	[Fact]
	public void TheDailyRewardIsShownAtLoginAndTaken()
	{
		using (GameScene scene = new GameScene("reward-player"))
		{
			scene.LogIn();
			int crystals = scene.server.GetCrystals("reward-player");
			// Daily reward state is only read at login, so it is changed on the server and a
			// reconnect is forced.
			scene.server.GetPlayer("reward-player").DailyRewardDay = 2;
			scene.server.GetPlayer("reward-player").Day = 1;
			// Calls the client's disconnect handler directly with NeedReconnect, which sends it
			// back to the login menu.
			LoginManager.OnDisconnectDelegate(DisconnectReason.NeedReconnect);
			Assert.True(scene.RunUntil(() => BaseMenu.current_menu is LoginMenuUI && Object.FindObjectOfType<LoginLayer>() != null));
			Object.FindObjectOfType<LoginLayer>().OnUdidLoginButtonPressed();
			Assert.True(scene.RunUntil(() => BaseLayer.IsDisplayed<DailyRewardDialogLayer>(), 60f));
			// Card index 2 is expected to show a 5-crystal reward, the amount checked on both
			// sides below.
			Assert.Equal("5", Layer<DailyRewardDialogLayer>().cards[2].text_reward_amount.text);
			Layer<DailyRewardDialogLayer>().takeButton.onClick.Invoke();
			Assert.True(scene.RunUntil(() => PlayerData.preferences.crystallsCount == crystals + 5, 60f));
			Assert.Equal(crystals + 5, scene.server.GetCrystals("reward-player"));
		}
	}

	[Fact]
	public void CompletedDailyQuestsGiveTheirAward()
	{
		using (GameScene scene = new GameScene("quest-player"))
		{
			scene.LogIn();
			int gold = scene.server.GetGold("quest-player");
			// Progress is set before the quest is pushed, so the pushed quest arrives completed
			// with its reward button active.
			scene.server.GetPlayer("quest-player").QuestProgress = 3;
			scene.server.PushDailyQuest("quest-player");
			Assert.True(scene.RunUntil(() => BaseLayer.IsDisplayed<DailyQuestLayer>() && Layer<DailyQuestLayer>().getRewardButton.gameObject.activeSelf, 60f));
			Layer<DailyQuestLayer>().getRewardButton.onClick.Invoke();
			// The quest pays 200 gold, seen first on the client and then on the server.
			Assert.True(scene.RunUntil(() => PlayerData.preferences.goldCount == gold + 200, 60f));
			Assert.Equal(gold + 200, scene.server.GetGold("quest-player"));
		}
	}

	[Fact]
	public void TheDailyQuestsOpenedFromTheNavigationShowNoBackButton()
	{
		using (GameScene scene = new GameScene())
		{
			scene.LogIn();
			NavigationLayer.instance.OnButtonDailyQuestClick();
			Assert.True(scene.RunUntil(() => BaseLayer.IsDisplayed<DailyQuestLayer>()));
			// Opened from the navigation bar, the quests layer leaves the back button hidden.
			Assert.False(NavigationLayer.instance.button_Back.gameObject.activeSelf);
		}
	}

	[Fact]
	public void AReachedAchievementIsClaimedFromTheProfile()
	{
		using (GameScene scene = new GameScene("achievement-player"))
		{
			scene.LogIn();
			int crystals = scene.server.GetCrystals("achievement-player");
			scene.server.PushAchievementProgress("achievement-player", 1, 1, 1);
			Assert.True(scene.RunUntil(() => BaseLayer.IsDisplayed<NotificationPopupLayer>(), 60f));
			AchievementComponent notice = Layer<NotificationPopupLayer>().achievement_component;
			Assert.Equal(1, notice.achievement.shape.anum);
			// The popup shows one star lit and the second dark for this first level of progress.
			Assert.True(notice.stars[0].gameObject.activeSelf && !notice.stars[1].gameObject.activeSelf);
			Assert.Contains(Achievements.achievement_list, a => a.shape.anum == 1 && a.IsRewardAvailable());
			NavigationLayer.instance.OnButtonProfile();
			Assert.True(scene.RunUntil(() => BaseLayer.IsDisplayed<ProfileButtonsLayer>()));
			Layer<ProfileButtonsLayer>().OnButtonAchievements();
			Assert.True(scene.RunUntil(() => BaseMenu.current_menu is ProfileStatsAchievementsMenu && BaseLayer.IsDisplayed<ProfileStatsAchievementsLayer>()));
			// The achievements list holds three sources; index + 1 below maps a source to its
			// scroll row.
			Assert.Equal(3, ProfileStatsAchievementsLayer.achievements_sources.Length);
			int index = System.Array.FindIndex(ProfileStatsAchievementsLayer.achievements_sources, a => a.shape.anum == 1);
			AchievementScrollElement element = (AchievementScrollElement)ProfileStatsAchievementsLayer.scroll_component.elements[index + 1];
			Assert.True(element.button_get.gameObject.activeSelf);
			element.OnButtonGet();
			Assert.True(scene.RunUntil(() => PlayerData.preferences.crystallsCount == crystals + 5, 60f));
			Assert.Equal(crystals + 5, scene.server.GetCrystals("achievement-player"));
			// The server records the claimed reward level under the achievement's number as a
			// string key.
			Assert.Equal(1, scene.server.GetPlayer("achievement-player").AchievementRewards["1"]);
		}
	}

	[Fact]
	public void TheProfileShowsTheTitleAndKeepsANewName()
	{
		using (GameScene scene = new GameScene("name-player"))
		{
			scene.LogIn();
			NavigationLayer.instance.OnButtonProfile();
			Assert.True(scene.RunUntil(() => BaseLayer.IsDisplayed<ProfileButtonsLayer>()));
			Layer<ProfileButtonsLayer>().OnButtonTitles();
			Assert.True(scene.RunUntil(() => BaseMenu.current_menu is ProfileStatsTitleMenu && BaseLayer.IsDisplayed<ProfileStatsTitleLayer>()));
			// The title image is named from the server level minus one, so level 1 shows
			// "title_0".
			Assert.Equal("title_" + (scene.server.GetPlayer("name-player").Level - 1), Layer<ProfileStatsTitleLayer>().titleImage.imageName);
			NavigationLayer.instance.OnButtonProfile();
			Assert.True(scene.RunUntil(() => BaseMenu.current_menu is ProfileEntryMenu && BaseLayer.IsDisplayed<ProfileButtonsLayer>()));
			Layer<ProfileButtonsLayer>().OnButtonConfiguration();
			Assert.True(scene.RunUntil(() => BaseLayer.IsDisplayed<ProfileConfigLayer>()));
			ProfileConfigLayer config = Layer<ProfileConfigLayer>();
			config.inputField.text = "Hero";
			// Stores the typed name; like the other profile edits, it reaches the server after
			// navigating away, which the wait below covers.
			config.OnEditNameComplete();
			NavigationLayer.instance.OnButtonProfile();
			Assert.True(scene.RunUntil(() => scene.server.GetPlayer("name-player").Name == "Hero"));
		}
	}
}

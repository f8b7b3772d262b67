/*
 * Covers two start-up and battle flows against the test server. A random battle must take a life
 * on the server and the client. Its wheel's gold prize must be paid, and the client's gold must
 * match the server after returning to the map. A super deal set on the server before login must
 * open, leave crystals and the offer untouched when its buy button is pressed, and close back to
 * the start menu.
 */
using System.Collections;
using UnityEngine;
using Xunit;

public class ModesTests
{
	[Fact]
	public void ARandomBattleSpendsALifeSpinsTheWheelAndReturnsWithItsAward()
	{
		string deviceId = "random-device";
		using (GameScene scene = new GameScene(deviceId))
		{
			scene.LogIn();
			int lives = PlayerData.preferences.LivesCount;
			MapInfo.ProcessInterface("Random_1");
			Assert.True(scene.RunUntil(() => BaseLayer.IsDisplayed<MapRandomDialogLayer>()));
			MapRandomDialogLayer.instance.OnFightButtonClick();
			Assert.True(scene.RunUntil(() => BaseLayer.IsDisplayed<RandomBattleGridLayer>()));
			Assert.IsType<RandomBattleMenu>(BaseMenu.current_menu);
			// The server has already spent the life by the time the grid shows; the client's count
			// catches up in the next wait.
			Assert.Equal(lives - 1, scene.server.GetPlayer(deviceId).Lives);
			Assert.True(scene.RunUntil(() => PlayerData.preferences.LivesCount == lives - 1));

			int gold = scene.server.GetGold(deviceId);
			WheelControl wheel = RandomBattleGridLayer.instance.wheel;
			// The wheel is expected to hold 16 award slots, indexes 0 to 15.
			Assert.NotNull(wheel.awardObjects[15]);
			RandomBattleGridLayer.instance.fightButton.onClick.Invoke();
			Assert.True(scene.RunUntil(() => wheel.isNeedRotate));
			Assert.True(scene.RunUntil(() => BaseLayer.IsDisplayed<BattleLayer>()));
			// The wheel has 16 sectors of 22.5 degrees, with sector 0 at 90 degrees. The angle is
			// offset, rounded to a sector and wrapped into 0 to 15. For example, z = 45 gives -2,
			// then -2 % 16 = -2, then (-2 + 16) % 16 = 14.
			int prize = ((Mathf.RoundToInt((wheel.wheelObject.transform.localEulerAngles.z - 90) / 22.5f) % 16) + 16) % 16;
			IDictionary award = (IDictionary)((IList)RandomBattleGridLayer.gridParameters["awards"])[prize];
			// JSON numbers in gridParameters come back as double, so the count is unboxed as
			// double before the int cast.
			Assert.Equal(gold + (int)(double)award["count"], scene.server.GetGold(deviceId));

			BattleLayer.instance.OnLeaveButtonClick();
			BattleLayer.instance.OnConfirmLeave();
			Assert.True(scene.RunUntil(() => BaseMenu.current_menu is BattleResultMenu));
			Object.FindObjectOfType<BattleResultLayer>().OnGetAwardButtonClick();
			Assert.True(scene.RunUntil(() => BaseMenu.current_menu is BattleMapMenu));
			// After the award screen, the client's gold must equal the server's.
			Assert.Equal(scene.server.GetGold(deviceId), PlayerData.preferences.goldCount);
		}
	}

	[Fact]
	public void TheSuperDealOpensAtTheStartStaysUnpaidAndClosesToTheMap()
	{
		string deviceId = "deal-device";
		using (GameScene scene = new GameScene(deviceId))
		{
			// Set before the bundles load and the client logs in, so the server offers this deal
			// at login.
			scene.server.SuperDealJson = "{\"offer_last\":250,\"offer_duration\":360,\"gold_count\":7500,\"crystals_count\":130,\"subscription_days_count\":5,\"bonus_percent\":79}";
			scene.LoadBundles();
			scene.EndGuides(deviceId);
			Object.FindObjectOfType<LoginLayer>().OnUdidLoginButtonPressed();
			Assert.True(scene.RunUntil(() => BaseLayer.IsDisplayed<SuperDealDialogLayer>(), 60f));
			SuperDealDialogLayer deal = Object.FindObjectOfType<SuperDealDialogLayer>();
			Assert.Equal(7500, deal.gold_count.number);
			Assert.Equal(130, deal.crystals_count.number);
			int crystals = scene.server.GetCrystals(deviceId);
			deal.OnButtonBuy();
			// Lets the purchase attempt play out for the full limit before checking that nothing
			// was charged.
			scene.RunUntil(() => false, 3f);
			Assert.Equal(crystals, scene.server.GetCrystals(deviceId));
			// The deal stays available because the purchase did not go through.
			Assert.True(SuperDealData.IsAvailable());

			Assert.True(scene.RunUntil(() => deal.dialog_content.is_showed && !BaseLayer.IsDisplayed<PurchaseProcessDialogLayer>()));
			deal.OnButtonBack();
			Assert.True(scene.RunUntil(() => BaseMenu.current_menu is StartMenu && BaseLayer.IsDisplayed<NavigationLayer>()));
		}
	}
}

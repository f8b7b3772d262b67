using UnityEngine;
using Xunit;

public class ModesTests
{
	[Fact]
	public void ARandomBattleSpendsALifeAndShowsTheWheel()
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
			Assert.Equal(lives - 1, scene.server.GetPlayer(deviceId).Lives);
			Assert.True(scene.RunUntil(() => PlayerData.preferences.LivesCount == lives - 1));
		}
	}

	[Fact]
	public void TheSuperDealOpensAtTheStartStaysUnpaidAndClosesToTheMap()
	{
		string deviceId = "deal-device";
		using (GameScene scene = new GameScene(deviceId))
		{
			scene.server.SuperDealJson = "{\"offer_last\":250,\"offer_duration\":360,\"gold_count\":7500,\"crystals_count\":130,\"subscription_days_count\":5,\"bonus_percent\":79}";
			scene.LoadBundles();
			Object.FindObjectOfType<LoginLayer>().OnUdidLoginButtonPressed();
			Assert.True(scene.RunUntil(() => BaseLayer.IsDisplayed<SuperDealDialogLayer>(), 60f));
			SuperDealDialogLayer deal = Object.FindObjectOfType<SuperDealDialogLayer>();
			Assert.Equal(7500, deal.gold_count.number);
			Assert.Equal(130, deal.crystals_count.number);
			int crystals = scene.server.GetCrystals(deviceId);
			deal.OnButtonBuy();
			scene.RunUntil(() => false, 3f);
			Assert.Equal(crystals, scene.server.GetCrystals(deviceId));
			Assert.True(SuperDealData.IsAvailable());

			Assert.True(scene.RunUntil(() => deal.dialog_content.is_showed && !BaseLayer.IsDisplayed<PurchaseProcessDialogLayer>()));
			deal.OnButtonBack();
			Assert.True(scene.RunUntil(() => BaseMenu.current_menu is StartMenu && BaseLayer.IsDisplayed<NavigationLayer>()));
		}
	}
}

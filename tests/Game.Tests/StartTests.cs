/*
 * Drives a GameScene through start-up: left alone, it stops on UpdateAwailableLayer inside
 * AssetBundleLoaderMenu with no bundles loaded, while after LogIn the battle button leads to a
 * MapController.
 */
using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void TheStartEndsInTheLicenceRefusal()
	{
		using (GameScene scene = new GameScene())
		{
			Assert.True(scene.RunUntil(() => BaseLayer.IsDisplayed<UpdateAwailableLayer>()));
			Assert.IsType<AssetBundleLoaderMenu>(BaseMenu.current_menu);
			Assert.False(MainInterface.isBundlesLoaded);
		}
	}

	[Fact]
	public void BehindTheLicenceCheckTheGameLogsInByDeviceIdAndLoadsTheMapSceneFromItsBundle()
	{
		using (GameScene scene = new GameScene())
		{
			scene.LogIn();
			Assert.True(LoginManager.isConnectedToServer);
			NavigationLayer.instance.OnButtonBattle();
			Assert.True(scene.RunUntil(() => MapController.instance != null));
		}
	}
}

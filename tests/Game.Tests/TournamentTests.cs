using UnityEngine;
using Xunit;

public class TournamentTests
{
	[Fact]
	public void TheTournamentPointsDialogStartsTheTournamentAndItsMenuOpens()
	{
		using (GameScene scene = new GameScene())
		{
			scene.LogIn();
			MapInfo.ProcessInterface("Tournament_1");
			Assert.True(scene.RunUntil(() => BaseLayer.IsDisplayed<CustomDialogLayer>()));

			CustomDialogLayer.instance.Repeat();
			Assert.True(scene.RunUntil(() => BaseMenu.current_menu is TournamentMenuNew));
			Assert.Equal("Tournament_0", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
		}
	}

	[Fact]
	public void TheGuardianPointsFightOpensTheGuardianGrid()
	{
		using (GameScene scene = new GameScene())
		{
			scene.LogIn();
			MapInfo.ProcessInterface("Guardian_1");
			Assert.True(scene.RunUntil(() => BaseLayer.IsDisplayed<MapGuardianDialogLayer>()));

			MapGuardianDialogLayer.instance.OnFightButtonClick();
			Assert.True(scene.RunUntil(() => BaseLayer.IsDisplayed<GuardianGridLayer>()));
			Assert.IsType<GuardianMenu>(BaseMenu.current_menu);
		}
	}
}

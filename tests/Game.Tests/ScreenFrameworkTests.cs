/*
 * Tests the menu and layer framework after login. Showing a menu brings up its layers, and the
 * back action returns to the menu below. A two-button dialog runs its OK action, while the back
 * action runs only the cancel action and closes the dialog.
 */
using UnityEngine;
using Xunit;

public class ScreenFrameworkTests
{
	[Fact]
	public void MenuOpensWithItsLayersAndBackReturnsToTheMenuBelow()
	{
		using (GameScene scene = new GameScene())
		{
			scene.LogIn();

			Assert.True(scene.RunUntil(() => BaseLayer.IsDisplayed<NavigationLayer>()));
			Assert.True(BaseLayer.IsDisplayed<BackgroundLayer>());
			// The navigation layer is placed directly under the main canvas.
			Assert.Same(BaseLayer.mainCanvas, BaseLayer.registered_layers[typeof(NavigationLayer)].transform.parent);

			BaseMenu.Show<ShopEntryMenu>();
			Assert.True(scene.RunUntil(() => BaseMenu.current_menu is ShopEntryMenu));
			Assert.True(BaseLayer.IsDisplayed<ShopEntryLayer>());
			Assert.True(BaseLayer.IsDisplayed<MoneyPanelLayer>());
			// A menu shown on top of the start menu must offer the back action that the next step
			// uses.
			Assert.True(BaseMenu.IsBackactionAvailable());

			BaseMenu.BackActionApply();
			Assert.True(scene.RunUntil(() => BaseMenu.current_menu is StartMenu));
			Assert.False(BaseLayer.IsDisplayed<ShopEntryLayer>());
		}
	}

	[Fact]
	public void DialogButtonRunsItsActionAndBackCancels()
	{
		using (GameScene scene = new GameScene())
		{
			scene.LogIn();
			bool confirmed = false;
			bool cancelled = false;
			// Showing the dialog is synchronous; the next checks read its text and displayed state
			// without waiting.
			DialogLayer.ShowWithText2Buttons("Leave?", () => confirmed = true, () => cancelled = true, "Leave", "Stay");
			DialogLayer layer = (DialogLayer)BaseLayer.registered_layers[typeof(DialogLayer)];

			Assert.True(BaseLayer.IsDisplayed<DialogLayer>());
			Assert.Equal("Leave?", layer.content_text_2buttons.txt.text);
			// Waits for the dialog to finish opening before pressing OK.
			Assert.True(scene.RunUntil(() => layer.dialog.is_showed, 5f));

			layer.OnButtonOk();
			Assert.True(confirmed);
			Assert.False(cancelled);
			Assert.True(scene.RunUntil(() => !BaseLayer.IsDisplayed<DialogLayer>(), 5f));

			// This OK action would reset confirmed to false. It stays true after the back action,
			// which shows only the cancel action ran.
			DialogLayer.ShowWithText2Buttons("Leave?", () => confirmed = false, () => cancelled = true, "Leave", "Stay");
			Assert.True(scene.RunUntil(() => layer.dialog.is_showed, 5f));
			BaseMenu.BackActionApply();
			Assert.True(cancelled);
			Assert.True(confirmed);
			Assert.True(scene.RunUntil(() => !BaseLayer.IsDisplayed<DialogLayer>(), 5f));
			// Closing the dialog leaves the underlying menu unchanged.
			Assert.IsType<StartMenu>(BaseMenu.current_menu);
		}
	}
}

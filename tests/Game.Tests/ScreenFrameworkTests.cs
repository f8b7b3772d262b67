using UnityEngine;
using Xunit;

public class FrameworkTestNavigationLayer : BaseLayer
{
	protected override void Init()
	{
		depth_level = 20;
	}
}

public class FrameworkTestContentLayer : BaseLayer
{
}

public class FrameworkTestOtherLayer : BaseLayer
{
}

public class FrameworkTestPopupLayer : BaseLayer
{
	protected override void Init()
	{
		depth_level = 30;
	}

	protected override void OnShow()
	{
		HandleBackAction();
	}
}

public class FrameworkTestGroundMenu : BaseMenu
{
	protected override void OnShow()
	{
		BaseLayer.Show<FrameworkTestNavigationLayer>();
		Show<FrameworkTestContentLayer>();
	}
}

public class FrameworkTestUpperMenu : BaseMenu
{
	protected override void OnShow()
	{
		BaseLayer.Show<FrameworkTestNavigationLayer>();
		BaseLayer.Show<FrameworkTestOtherLayer>();
	}
}

public class ScreenFrameworkTests
{
	[Fact]
	public void MenuOpensWithItsLayersAndBackReturnsToTheMenuBelow()
	{
		BaseMenu.ShowGround<FrameworkTestGroundMenu>();

		Assert.IsType<FrameworkTestGroundMenu>(BaseMenu.current_menu);
		Assert.True(BaseLayer.IsDisplayed<FrameworkTestNavigationLayer>());
		Assert.True(BaseLayer.IsDisplayed<FrameworkTestContentLayer>());
		Assert.Same(BaseLayer.mainCanvas, BaseLayer.registered_layers[typeof(FrameworkTestContentLayer)].transform.parent);
		Assert.False(BaseMenu.IsBackactionAvailable());

		BaseMenu.Show<FrameworkTestUpperMenu>();

		Assert.IsType<FrameworkTestUpperMenu>(BaseMenu.current_menu);
		Assert.True(BaseLayer.IsDisplayed<FrameworkTestNavigationLayer>());
		Assert.True(BaseLayer.IsDisplayed<FrameworkTestOtherLayer>());
		Assert.False(BaseLayer.IsDisplayed<FrameworkTestContentLayer>());
		Assert.True(BaseMenu.IsBackactionAvailable());

		BaseMenu.BackActionApply();

		Assert.IsType<FrameworkTestGroundMenu>(BaseMenu.current_menu);
		Assert.True(BaseLayer.IsDisplayed<FrameworkTestContentLayer>());
		Assert.False(BaseLayer.IsDisplayed<FrameworkTestOtherLayer>());
	}

	[Fact]
	public void BackClosesTheLayerThatHandlesItBeforeTheMenu()
	{
		BaseMenu.ShowGround<FrameworkTestGroundMenu>();
		BaseMenu.Show<FrameworkTestUpperMenu>();
		BaseLayer.Show<FrameworkTestPopupLayer>();

		Assert.Same(BaseLayer.registered_layers[typeof(FrameworkTestPopupLayer)], BaseLayer.BackHandleLayer());

		BaseMenu.BackActionApply();

		Assert.False(BaseLayer.IsDisplayed<FrameworkTestPopupLayer>());
		Assert.Null(BaseLayer.BackHandleLayer());
		Assert.IsType<FrameworkTestUpperMenu>(BaseMenu.current_menu);
	}

	[Fact]
	public void DialogButtonRunsItsActionAndBackCancels()
	{
		bool confirmed = false;
		bool cancelled = false;
		DialogLayer.ShowWithText2Buttons("Leave?", () => confirmed = true, () => cancelled = true, "Leave", "Stay");
		DialogLayer layer = (DialogLayer)BaseLayer.registered_layers[typeof(DialogLayer)];

		Assert.True(BaseLayer.IsDisplayed<DialogLayer>());
		Assert.Equal("Leave?", layer.content_text_2buttons.txt.text);
		Assert.Equal("Leave", layer.content_text_2buttons.btn_ok.text);
		Assert.True(EngineLoop.RunUntil(() => layer.dialog.is_showed, 5f));

		layer.OnButtonOk();

		Assert.True(confirmed);
		Assert.False(cancelled);
		Assert.True(EngineLoop.RunUntil(() => !BaseLayer.IsDisplayed<DialogLayer>(), 5f));

		DialogLayer.ShowWithText2Buttons("Leave?", () => confirmed = false, () => cancelled = true, "Leave", "Stay");
		Assert.True(EngineLoop.RunUntil(() => layer.dialog.is_showed, 5f));

		BaseMenu.BackActionApply();

		Assert.True(cancelled);
		Assert.True(confirmed);
		Assert.True(EngineLoop.RunUntil(() => !BaseLayer.IsDisplayed<DialogLayer>(), 5f));
	}
}

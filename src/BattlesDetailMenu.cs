/*
 * Opens the battle details screen. ShowOwn and ShowWithAdvance show the menu, then give the
 * details layer tab 0 with either null or the chosen progress entry. OnShow stacks background,
 * money, navigation and detail layers.
 */
using UnityEngine;


public class BattlesDetailMenu : BaseMenu {
	PlayerAdvance advance;


	public BattlesDetailMenu() : base() {

	}

	public static void ShowOwn() {
		Show<BattlesDetailMenu>();
		(BaseLayer.registered_layers[typeof(BattlesDetailLayer)] as BattlesDetailLayer).SetTabData(0, null);
	}



	public static void ShowWithAdvance(PlayerAdvance advance) {
		Show<BattlesDetailMenu>();
		(BaseLayer.registered_layers[typeof(BattlesDetailLayer)] as BattlesDetailLayer).SetTabData(0, advance);
	}

	protected override void OnShow() {
		var background = BackgroundLayer.ShowWith(BackgroundLayer.BackgroundTypes.Profile, 0.29f);

		NavigationLayer.SetButtonsHighlight(new int[] { 5 });
		BaseLayer.Show<MoneyPanelLayer>();
		var shadow_layer = BaseLayer.Show<MoneyShadowLayer>();
		// The shadow starts hidden and only appears through the fade once the background image is
		// shown.
		shadow_layer.chameleon_fader.Unvisible();
		BaseLayer.Show<NavigationLayer>();
		BaseLayer.Show<NavigationHintsLayer>();

		BaseLayer.Show<BattlesDetailLayer>();
		background.WhenBGImageShowed(delegate () {
			shadow_layer.chameleon_fader.FadeTo(background.image_bg);
		});
	}
}

/*
 * Shows the battle detail screen for the local player or for a given advance. Both entry points
 * show the menu first, then take MonsterBattleDetailLayer from registered_layers and fill it with
 * CreateContent, passing null for the own player. OnShow builds the profile background plus
 * navigation, money and shadow layers, and fades the shadow once the image shows.
 */
using UnityEngine;

public class MonsterBattleDetailMenu : BaseMenu 
{
	PlayerAdvance advance;

	public static void ShowOwn()
    {
	    BaseMenu.Show<MonsterBattleDetailMenu>();
        var layer = BaseLayer.registered_layers[typeof(MonsterBattleDetailLayer)] as MonsterBattleDetailLayer;
        layer.CreateContent(null);
	}

	public static void ShowWithAdvance(PlayerAdvance advance)
    {
		BaseMenu.Show<MonsterBattleDetailMenu>();
        var layer = BaseLayer.registered_layers[typeof(MonsterBattleDetailLayer)] as MonsterBattleDetailLayer;
        layer.CreateContent(advance);
    }
    
	protected override void OnShow()
    {
		var background = BackgroundLayer.ShowWith(BackgroundLayer.BackgroundTypes.Profile, .29f);
		
		BaseLayer.Show<NavigationLayer>();
		NavigationLayer.SetButtonsHighlight(new int[]{5});
		
		BaseLayer.Show<NavigationHintsLayer>();
		
		BaseLayer.Show<MoneyPanelLayer>();
		
		var shadow_layer = BaseLayer.Show<MoneyShadowLayer>();
		shadow_layer.chameleon_fader.Unvisible();

		BaseLayer.Show<MonsterBattleDetailLayer>();

		background.WhenBGImageShowed(() => {
			shadow_layer.chameleon_fader.FadeTo(background.image_bg);
		});
	}
}

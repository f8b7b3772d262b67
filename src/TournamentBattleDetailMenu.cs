/*
 * Shows tournament battle details over the profile background with the Profile navigation button
 * highlighted. Both static entry points show the menu, then fetch TournamentBattleDetailLayer from
 * registered_layers by type and fill it, either with no argument or with a given advance.
 */
using UnityEngine;

public class TournamentBattleDetailMenu : BaseMenu
{
    private PlayerAdvance advance;

    public static void ShowOwn()
    {
        BaseMenu.Show<TournamentBattleDetailMenu>();
        ((TournamentBattleDetailLayer)BaseLayer.registered_layers[typeof(TournamentBattleDetailLayer)]).CreateContent();
    }
    public static void ShowWithAdvance(PlayerAdvance advance)
    {     
        BaseMenu.Show<TournamentBattleDetailMenu>();
        ((TournamentBattleDetailLayer)BaseLayer.registered_layers[typeof(TournamentBattleDetailLayer)]).CreateContent(advance);
    }

    protected override void OnShow()
    {
        BackgroundLayer background = BackgroundLayer.ShowWith(BackgroundLayer.BackgroundTypes.Profile, 0.29f);

        BaseLayer.Show<NavigationLayer>();        
        NavigationLayer.SetButtonsHighlight(new int[]  {(byte)NavigationLayer.NavigationType.Profile});

        BaseLayer.Show<NavigationHintsLayer>();
        BaseLayer.Show<MoneyPanelLayer>();

        MoneyShadowLayer shadow_layer = BaseLayer.Show<MoneyShadowLayer>();
        // The money shadow starts hidden and fades to the background image only after that image
        // has been shown.
        shadow_layer.chameleon_fader.Unvisible();

        BaseLayer.Show<TournamentBattleDetailLayer>();

        background.WhenBGImageShowed( () => shadow_layer.chameleon_fader.FadeTo(background.image_bg) );
    }
}

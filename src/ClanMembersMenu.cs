using UnityEngine;

public class ClanMembersMenu : BaseMenu
{
	protected override void OnShow()
    {
        // Uses the same clans background and cut as the other clan screens, so switching between
        // them keeps one look.
        var background = BackgroundLayer.ShowWith(BackgroundLayer.BackgroundTypes.Clans,.22f);
        background.CutOnlyTop();
        BaseLayer.Show<NavigationLayer>();
        NavigationLayer.SetButtonsHighlight(new int[] { 8 });
        BaseLayer.Show<NavigationHintsLayer>();

        BaseLayer.Show<MoneyPanelLayer>();

        
		var layer = BaseLayer.Show<ClanMembersLayer>();
		// Reads the static clan set by ClanMenu; if no clan has been loaded yet, the layer
		// is not given one.
		if (ClanMenu.currentClan != null)
			layer.SetClan(ClanMenu.currentClan);

        var shadow_layer = BaseLayer.Show<MoneyShadowLayer>();
        shadow_layer.chameleon_fader.FadeTo(background.image_bg);
    }
}

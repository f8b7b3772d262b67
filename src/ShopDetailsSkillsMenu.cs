/*
 * Shows details for one skill in the shop, next to the skill slots layer. ShowWithEquipment shows
 * the menu, stores the skill and applies it to the skill details layer; OnShow repeats that when a
 * skill is already stored. OnShow also routes pointer-down on the details layer to
 * OnElementPointerDown and marks the details layer touched whenever the slots layer reports a
 * controlled element. Progress stays on until both layers load after the background image appears.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class ShopDetailsSkillsMenu : BaseMenu
{
    EquipmentData details_skill;

    public static void ShowWithEquipment(EquipmentData _skill)
    {
        ShopDetailsSkillsMenu menu = BaseMenu.Show<ShopDetailsSkillsMenu>();
        menu.details_skill = _skill;
        ItemSkillDeailsLayer.UpdateSkillState(_skill);
    }

    protected override void OnShow()
    {
        BackgroundLayer background = BackgroundLayer.ShowWith(BackgroundLayer.BackgroundTypes.Shop);
        background.DisplayProgress(true);

        BaseLayer.Show<NavigationLayer>();
        NavigationLayer.SetButtonsHighlight(NavigationLayer.NavigationButton.Shop);

        BaseLayer.Show<NavigationHintsLayer>();
        BaseLayer.Show<MoneyPanelLayer>();

        MoneyShadowLayer shadow_layer = BaseLayer.Show<MoneyShadowLayer>();
        shadow_layer.chameleon_fader.Unvisible();

        ItemSkillDeailsLayer layer_details = BaseLayer.Show<ItemSkillDeailsLayer>();
        ItemSkillDeailsLayer.point_down_action = OnElementPointerDown;
        if (details_skill != null)
        {
            ItemSkillDeailsLayer.UpdateSkillState(details_skill);
        }

        SkillsSlotsLayer layer_skills_slot = BaseLayer.Show<SkillsSlotsLayer>();
        // Only is_controlled is checked, so events for slots and for non-slot elements are handled
        // the same way.
        SkillsSlotsLayer.onElementControl = delegate(Boolean is_controlled, Boolean is_slot)
        {
            if (is_controlled)
            {
                ItemSkillDeailsLayer.SetTouched();
            }
        };

        loading_pool = new LoadingPool(
            this,
            delegate()
            {
                background.DisplayProgress(false);
            }
        );
        // Both layers are watched, so progress hides only when the slots layer and the details
        // layer have both finished.
        loading_pool.SetWatchLayers(layer_skills_slot, layer_details);

        background.WhenBGImageShowed(
            delegate()
            {
                shadow_layer.chameleon_fader.FadeTo(background.image_bg);
                loading_pool.Launch();
            }
        );
    }

    /// <summary>
    /// Starts a touch in the slots layer only for a purchased skill, keyed by its catalog index.
    /// The pointer position is shifted 280 units down, so a press at (100, 600) is passed on as
    /// (100, 320).
    /// </summary>
    public static void OnElementPointerDown(EquipmentData equip_data, Vector2 _pos, PointerEventData eventData)
    {
        if (equip_data != null && equip_data.isAlreadyBurchased)
        {
            SkillsSlotsLayer.MakeTouched(equip_data.catalogIndex, new Vector2(468, 565), _pos + new Vector2(0, -280), eventData);
        }
    }
}

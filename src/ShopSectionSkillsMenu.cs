/*
 * Lists skills in the shop alongside the skill slots layer. Selecting an element opens the skill
 * details menu. Pressing on a purchased, unequipped skill starts a touch in the slots layer at the
 * element's screen position. While the slots layer controls a non-slot element, scrolling of the
 * list is disabled. During the main guide's skill section step, the purchase guide is shown if it
 * is not already displayed. Progress stays on until both layers load after the background appears.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class ShopSectionSkillsMenu : BaseMenu
{
    protected override void OnShow()
    {
        BackgroundLayer background = BackgroundLayer.ShowWith(BackgroundLayer.BackgroundTypes.Shop);
        background.DisplayProgress(true);

        if (PlayerData.Guides.MainGuide == Guides.MainState.GoToSkillSection && !BaseLayer.IsDisplayed<GuidePurchaseSkillLayer>())
        {
            BaseLayer.Show<GuidePurchaseSkillLayer>();
        }

        BaseLayer.Show<NavigationLayer>();
        NavigationLayer.SetButtonsHighlight(NavigationLayer.NavigationButton.Shop);

        BaseLayer.Show<NavigationHintsLayer>();
        BaseLayer.Show<MoneyPanelLayer>();

        MoneyShadowLayer shadow_layer = BaseLayer.Show<MoneyShadowLayer>();
        shadow_layer.chameleon_fader.Unvisible();

        ShopSectionSkillsLayer layer_armor_skills = BaseLayer.Show<ShopSectionSkillsLayer>();
        ShopSectionSkillsLayer.scroll_component.select_action = OnElementSelected;
        ShopSectionSkillsLayer.scroll_component.point_down_action = OnElementPointerDown;

        SkillsSlotsLayer layer_skills_slot = BaseLayer.Show<SkillsSlotsLayer>();
        // is_controlled true turns scrolling off and false turns it back on; events for slots
        // leave scrolling as it is.
        SkillsSlotsLayer.onElementControl = delegate(Boolean is_controlled, Boolean is_slot)
        {
            if (!is_slot)
            {
                ShopSectionSkillsLayer.scroll_component.scroll.enabled = !is_controlled;
            }
        };

        loading_pool = new LoadingPool(
            this,
            delegate()
            {
                background.DisplayProgress(false);
            }
        );
        loading_pool.SetWatchLayers(layer_armor_skills, layer_skills_slot);

        background.WhenBGImageShowed(
            delegate()
            {
                shadow_layer.chameleon_fader.FadeTo(background.image_bg);
                // The list's own fader matches the background as well, in the same callback as the
                // shadow fade.
                ShopSectionSkillsLayer.scroll_component.chameleon.FadeTo(background.image_bg);
                loading_pool.Launch();
            }
        );
    }

    public static void OnElementSelected(ScrollElement element)
    {
        if (element != null)
        {
            ShopDetailsSkillsMenu.ShowWithEquipment((element as ShopSkillScrollElement).edata);
        }
    }
    
    public static void OnElementPointerDown(ScrollElement _element, PointerEventData eventData)
    {
        ShopSkillScrollElement element = _element as ShopSkillScrollElement;
        // Only purchased skills that are not yet equipped start a touch; an element of another
        // type becomes null and is skipped.
        if (element != null && element.edata.isAlreadyBurchased && !element.edata.isEquipped)
        {
            Canvas canvas = MetaMenu.canvasRect.GetComponent<Canvas>();

            // Converts the element's world position to screen space and scales it by
            // SkillsSlotsLayer.shk, then adds an unscaled offset: half the width left plus 133,
            // and half the height down. For a 300x200 element that offset is (-17, -100).
            Vector2 position = (Vector2)canvas.worldCamera.WorldToScreenPoint(_element.rtransform.position) * SkillsSlotsLayer.shk + new Vector2(-_element.rtransform.rect.width * 0.5f + 133, -_element.rtransform.rect.height * 0.5f);

            SkillsSlotsLayer.MakeTouched(element.edata.itemId, new Vector2(206f, 247f), position, eventData, false);
        }
    }
}

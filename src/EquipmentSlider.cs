/*
 * Builds and runs a horizontally scrolling strip of equipment or skill items for one slider
 * category. CreateSlider sizes the slot width from the screen aspect. It then fills a child
 * "SlidePart" object with an empty slot, one item per catalog entry and a closing empty slot, and
 * registers OnSliderClick as the pointer handler. Each frame, Update calls SliderUpdate, which
 * moves the strip by pointer drag, then by decaying inertia, then eases it onto the item in
 * tempSelectedItem. Whenever the nearest slot changes, it swaps selection through
 * OnNeedReselectItem. The slide part is moved to x = ScrollOffset whenever that offset changes.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class EquipmentSlider : MonoBehaviour
{
    /// <summary>
    /// Horizontal distance in world units between neighbouring slots. CreateSlider overwrites it,
    /// and because it is static, the most recently created slider's width is shared by every
    /// slider.
    /// </summary>
    public static float elementWidth = 2.6f;
    /// <summary>
    /// Count follows the last category, so its value equals the number of categories, 5.
    /// </summary>
    public enum SliderTypes {
        Armors,
        Weapons,
        Shields,
        Skins,
        Skills,

        Count
    };

    /// <summary>
    /// Child object holding every slot; setting its local x to ScrollOffset scrolls the whole
    /// strip.
    /// </summary>
    public GameObject slidePart;
    /// <summary>
    /// All slot objects in strip order. Index 0 is the leading empty slot, then one per item, then
    /// the trailing empty slot, so the item at script index k sits at index k+1 here.
    /// </summary>
    public List<GameObject> itemsInSlider;
    /// <summary>
    /// One script per real item in catalog order; every selection index refers to this list.
    /// </summary>
    public List<ArmorSliderItem> itemsInSliderScripts;
    /// <summary>
    /// Current x offset of the slide part. An offset of -elementWidth*(k+1) centers the item at
    /// script index k; with width 2.6, -7.8 centers item 2.
    /// </summary>
    public float ScrollOffset;
    /// <summary>
    /// Offset the snap step eases from; drag and inertia frames reset it to the current
    /// ScrollOffset.
    /// </summary>
    public float lastOffset;
    public int lastSelectedItem;
    /// <summary>
    /// Script index the strip snaps to when it is neither dragged nor coasting. Drag and inertia
    /// frames copy lastSelectedItem into it, and a finished skill drag sets it directly.
    /// </summary>
    public int tempSelectedItem;

	/// <summary>
	/// Maps a slider position to the key used in each item's itemInfo; SliderUpdate indexes it by
	/// position, so it covers at most 25 positions. The two tables undo each other: itemsOfsset[1]
	/// is 13 and itemsInversOfsset[13] is 1.
	/// </summary>
	public static int[] itemsOfsset={0,13,14,15,16,17,18,
			1,2,3,4,5,6,
			10,11,12,
			7,8,9,
			19,20,21,22,23,24};
	public static int[] itemsInversOfsset={0,
		7,8,9,10,11,12,
		16,17,18,
		13,14,15,
		1,2,3,4,5,6,
		19,20,21,22,23,24};

    public static EquipmentSlider CreateSlider(SliderTypes sliderType)
    {
        // Scales the base width by the limited aspect relative to 4:3; at an aspect of 1.7778 the
        // width becomes about 2.6*1.7778/1.3333 ≈ 3.47.
        elementWidth = 2.6f * SpriteCreator.GetLimitedAspect() / 1.3333f;
        GameObject CreatedObject = new GameObject("SliderObject"+sliderType.ToString());
        EquipmentSlider SliderComponent = CreatedObject.AddComponent<EquipmentSlider>();
        SliderComponent.itemsInSliderScripts = new List<ArmorSliderItem>();
        SliderComponent.itemsInSlider = new List<GameObject>();
        SliderComponent.FillItemObjects(sliderType);
		MouseInput.MakeButton(CreatedObject, SpriteCreator.getRealSizeX(0.6666f), 4.5f, SliderComponent.OnSliderClick);
        return SliderComponent;
    }

    public ArmorSliderItem CurrentSelectedItem
    {
        get
        {
            // Rounds the offset to the nearest slot, subtracts one for the leading empty slot,
            // then clamps into the list. Offset -6.0 with width 2.6 rounds 2.31 to 2, giving index
            // 1.
            int SelectedItemIndex = Mathf.RoundToInt(ScrollOffset / -elementWidth) - 1;
            if (SelectedItemIndex < 0)
            {
                SelectedItemIndex = 0;
            }
            else if (SelectedItemIndex >= itemsInSliderScripts.Count)
            {
                SelectedItemIndex = itemsInSliderScripts.Count - 1;
            }
            return itemsInSliderScripts[SelectedItemIndex];
        }
    }

    public void FillItemObjects(SliderTypes sliderType)
    {
        slidePart = new GameObject("SlidePart");
        ZeroLevelMenu.SetParentAndPosition(gameObject, slidePart, Vector3.zero, false);

        // The leading empty slot sits at x 0, one width left of the first item, leaving blank
        // space before item 0.
        GameObject EmtyStartObject = SpriteCreator.CreateSpriteFromAtlas("EmtyStart", "Atlases/Interface3", "empty_slot.png", 1f);
        ZeroLevelMenu.SetParentAndPosition(slidePart, EmtyStartObject, Vector3.zero, false);
        itemsInSlider.Add(EmtyStartObject);

        if (sliderType == SliderTypes.Armors)
        {
            for (int i = 0; i < ArmorCatalog.catalog.Length; i++)
            {
                EquipmentData equipment = new EquipmentData(PlayerData.preferences.isMale == 0 ? ModelType.Woman : ModelType.Man, ArmorCatalog.catalog[i].helmetSkin, ModelPart.Helmet, EquipmentMenu.GetItemColor(EquipmentMenu.ShopItemType.Armor, i));
                itemsInSliderScripts.Add(ArmorSliderItem.CreateItemObject(i, this, equipment));
                GameObject CurrentItem = itemsInSliderScripts[itemsInSliderScripts.Count - 1].mainObject;
                // Item i goes to x = elementWidth*(i+1), one width past the leading empty slot, at
                // z -1.
                ZeroLevelMenu.SetParentAndPosition(slidePart, CurrentItem, new Vector3(elementWidth * (i + 1), 0f, -1f), false);
                itemsInSlider.Add(CurrentItem);
            }
        }
        else if (sliderType == SliderTypes.Weapons)
        {
            for (int i = 0; i < WeaponCatalog.catalog.Length; i++)
            {
                EquipmentData equipment = new EquipmentData(PlayerData.preferences.isMale == 0 ? ModelType.Woman : ModelType.Man, WeaponCatalog.catalog[i].skin, ModelPart.Weapon, EquipmentMenu.GetItemColor(EquipmentMenu.ShopItemType.Weapon, i));
                itemsInSliderScripts.Add(ArmorSliderItem.CreateItemObject(i, this, equipment));
                GameObject CurrentItem = itemsInSliderScripts[itemsInSliderScripts.Count - 1].mainObject;
                ZeroLevelMenu.SetParentAndPosition(slidePart, CurrentItem, new Vector3(elementWidth * (i + 1), 0f, -1f), false);
                itemsInSlider.Add(CurrentItem);
            }
        }
        else if (sliderType == SliderTypes.Shields)
        {
            for (int i = 0; i < ShieldCatalog.catalog.Length; i++)
            {
                EquipmentData equipment = new EquipmentData(PlayerData.preferences.isMale == 0 ? ModelType.Woman : ModelType.Man, ShieldCatalog.catalog[i].skin, ModelPart.Shield, EquipmentMenu.GetItemColor(EquipmentMenu.ShopItemType.Shield, i));
                itemsInSliderScripts.Add(ArmorSliderItem.CreateItemObject(i, this, equipment));
                GameObject CurrentItem = itemsInSliderScripts[itemsInSliderScripts.Count - 1].mainObject;
                ZeroLevelMenu.SetParentAndPosition(slidePart, CurrentItem, new Vector3(elementWidth * (i + 1), 0f, -1f), false);
                itemsInSlider.Add(CurrentItem);
            }
        }
        else if (sliderType == SliderTypes.Skins)
        {
            for (int i = 0; i < SkinCatalog.catalog.Length; i++)
            {
                // Skin entries use their skin value as the model type as well, with color 0.
                EquipmentData equipment = new EquipmentData((ModelType) SkinCatalog.catalog[i].skin, SkinCatalog.catalog[i].skin, ModelPart.Helmet, 0);
                itemsInSliderScripts.Add(ArmorSliderItem.CreateItemObject(i, this, equipment));
                GameObject CurrentItem = itemsInSliderScripts[itemsInSliderScripts.Count - 1].mainObject;
                ZeroLevelMenu.SetParentAndPosition(slidePart, CurrentItem, new Vector3(elementWidth * (i + 1), 0f, -1f), false);
                itemsInSlider.Add(CurrentItem);
            }
        }
        else
        {
            // Skills are numbered from FIRST_SKILL_INDEX, so the position subtracts it to place
            // the first skill in slot 1 like the other categories.
            for (int i = BaseSkill.FIRST_SKILL_INDEX; i < BaseSkill.SKILLS_COUNT; i++)
            {
                itemsInSliderScripts.Add(SkillSliderItem.CreateItemObject(i, this));
                GameObject CurrentItem = itemsInSliderScripts[itemsInSliderScripts.Count - 1].mainObject;
                ZeroLevelMenu.SetParentAndPosition(slidePart, CurrentItem, new Vector3(elementWidth * (i - BaseSkill.FIRST_SKILL_INDEX+ 1), 0f, -1f), false);
                itemsInSlider.Add(CurrentItem);
            }
        }

        // The list now holds the leading slot plus N items, so Count-1 is N. MessageOffset =
        // -elementWidth*N is therefore the offset that centers the last item and the lowest scroll
        // position.
        MessageOffset=-elementWidth*(itemsInSlider.Count-1);
        GameObject EmtyEndObject = SpriteCreator.CreateSpriteFromAtlas("EmtyEnd", "Atlases/Interface3", "empty_slot.png", 1f);
        // The trailing empty slot goes one width past the last item, at x = elementWidth*(N+1).
        ZeroLevelMenu.SetParentAndPosition(slidePart, EmtyEndObject, new Vector3(elementWidth * itemsInSlider.Count, 0f, 0f), false);
        itemsInSlider.Add(EmtyEndObject);

        // Starts with the first item centered and selected; an empty catalog leaves
        // itemsInSliderScripts empty and the [0] access below throws.
        ScrollOffset = -elementWidth;
        lastOffset = ScrollOffset;
        itemsInSliderScripts[0].OnItemSelected();
        lastSelectedItem = 0;
        slidePart.transform.localPosition = new Vector3(ScrollOffset, slidePart.transform.localPosition.y, slidePart.transform.localPosition.z);
    }

    public void UpdateItems()
    {
        for (int i = 0; i < itemsInSliderScripts.Count; i++)
        {
            itemsInSliderScripts[i].UpdateLabels();
        }
        // After every label refresh, marks the item under the current offset as selected again.
        CurrentSelectedItem.OnItemSelected();
    }

    public void CloseInfoMode(){
        for (int i = 0; i < itemsInSliderScripts.Count; i++)
        {
            if (itemsInSliderScripts[i].isInfoMode)
            {
				itemsInSliderScripts[i].StartShowingNormalMode();
            }
        }
    }

    /// <summary>
    /// True from ButtonDown until ButtonUp or Lost; while set, SliderUpdate follows the pointer
    /// instead of coasting or snapping.
    /// </summary>
    protected bool isMouseAquired = false;
    /// <summary>
    /// ScrollOffset at ButtonDown; the drag distance is added to it.
    /// </summary>
    protected float offsetOnClick = 0f;
    /// <summary>
    /// Scroll speed from the last drag frame, in percent of screen width times four. After release
    /// the strip coasts while its magnitude exceeds inertiaLimit.
    /// </summary>
    float inertia = 0f;
    /// <summary>
    /// Offset that centers the last item, set in FillItemObjects; dragging and coasting never go
    /// below it.
    /// </summary>
    float MessageOffset = 0f;
    /// <summary>
    /// Weights for blending lastOffset with the snap target, recomputed on each snap frame.
    /// </summary>
    float value1 = 0.85f, value2 = 0.15f;
    /// <summary>
    /// Speed at or below which coasting ends and snapping begins.
    /// </summary>
    float inertiaLimit = 1f;
    public virtual void OnSliderClick(GameObject clickedObject, MouseInput.MouseState currentMouseState)
    {
        if (currentMouseState == MouseInput.MouseState.ButtonDown)
        {

            isMouseAquired = true;
            // Saving the offset lets the drag apply as a distance from the press point rather than
            // from the pointer's absolute position.
            offsetOnClick = ScrollOffset;
        }
        else if (currentMouseState == MouseInput.MouseState.ButtonUp || currentMouseState == MouseInput.MouseState.Lost)
        {
            // Releasing leaves inertia as the last drag frame set it, so the strip coasts on from
            // there.
            isMouseAquired = false;
        }
    }

    public void SliderUpdate()
    {

        // Check store armor and weapom updating time
        for (int i = 0; i < itemsInSliderScripts.Count; i++)
        {
            if (itemsInSliderScripts[i].itemInfo != null)
            {
                // Looks up the item's info under the key for its slider position and, while an
                // upgrade runs, shows the remaining time.
                if (itemsInSliderScripts[i].itemInfo.ContainsKey(itemsOfsset[(i)]) && itemsInSliderScripts[i].itemInfo[itemsOfsset[(i)]].is_upgrading)
                {
                    itemsInSliderScripts[i].UpdateTime(EquipmentMenu.ConvertSecondsToText(itemsInSliderScripts[i].itemInfo[itemsOfsset[(i)]].secondsToUpgrade));
                }
                
                // Once the pointer has moved during a drag, items showing info go back to normal
                // mode.
                if (isMouseAquired && itemsInSliderScripts[i].isInfoMode && MouseInput.clickInfo[0].isMouseLateMoved)
                {
                    itemsInSliderScripts[i].StartShowingNormalMode();
                }
            }
        }

        if (isMouseAquired)
        {
            // Converts the horizontal drag distance since the press from screen to world units and
            // adds it to the offset saved at ButtonDown.
            ScrollOffset = offsetOnClick + SpriteCreator.orthoCamera.ScreenToWorldPoint(new Vector3(MouseInput.clickInfo[0].deltaClickMousePositionX, 0f, SpriteCreator.orthoCamera.nearClipPlane)).x + SpriteCreator.getRealSizeX(1f) / 2f;
            // Clamps the drag between the first item centered and the last item centered.
            if (ScrollOffset > -elementWidth)
            {
                ScrollOffset = -elementWidth;
            }
            else if (ScrollOffset < MessageOffset)
            {
                ScrollOffset = MessageOffset;
            }
            slidePart.transform.localPosition = new Vector3(ScrollOffset, slidePart.transform.localPosition.y, slidePart.transform.localPosition.z);

            // An averageDeltaX of 10 pixels on an 800-pixel-wide screen gives 10/800*100*4 = 5.
            inertia = MouseInput.clickInfo [0].averageDeltaX / Screen.width * 100f * 4f;
            // Keeps the snap start and target in step with the drag, so a release with no speed
            // snaps from here to the selected item.
            lastOffset = ScrollOffset;
            tempSelectedItem = lastSelectedItem;
        }
        else if (Mathf.Abs(inertia) > inertiaLimit)
        {
            if (inertia > 0f){
                // The per-frame step is the damped speed times 0.05; inertia 14 gives
                // (5+sqrt(9))*0.05 = 0.4 world units.
                ScrollOffset = ScrollOffset + GetSmoothInertia(Mathf.Abs(inertia)) * 0.05f;
            }else{
                ScrollOffset = ScrollOffset + GetSmoothInertia(Mathf.Abs(inertia)) * 0.05f*(-1f);
            }

            // Past the first item the strip stops there; at or past the last item it stops there.
            // In range, speed decays by 10% per frame, so inertia 5 falls to 1 or below after 16
            // frames.
            if (ScrollOffset > MessageOffset)
            {
                if (ScrollOffset > -elementWidth)
                {
                    inertia = 0f;
                    ScrollOffset = -elementWidth;
                }
                else
                {
                    inertia *= 0.90f;
                }
            }
            else
            {
                inertia = 0f;
                ScrollOffset = MessageOffset;
            }
            slidePart.transform.localPosition = new Vector3(ScrollOffset, slidePart.transform.localPosition.y, slidePart.transform.localPosition.z);
            lastOffset = ScrollOffset;
            tempSelectedItem = lastSelectedItem;
        }
        else
        {
            if (inertia > 0f)
            {
                // With inertiaLimit 1, value1 is 1-0.25|inertia| and value2 is 0.25|inertia|, both
                // clipped at |inertia| 0.4, so they sum to 1. Each frame moves value2 of the way
                // from lastOffset to the centre of tempSelectedItem; inertia 0.2 moves 5%, 0.4 or
                // more moves 10%.
                value1 = Mathf.Max(0.75f + 0.25f * (inertiaLimit - Mathf.Abs(inertia)) / inertiaLimit, 0.90f);
                value2 = Mathf.Min(0.25f * Mathf.Abs(inertia) / inertiaLimit, 0.10f);
                int temp = 0;
                ScrollOffset = lastOffset * value1 + (tempSelectedItem + 1 + temp) * -elementWidth * value2;
                lastOffset = lastOffset * value1 + (tempSelectedItem + 1 + temp) * -elementWidth * value2;
                slidePart.transform.localPosition = new Vector3(ScrollOffset, slidePart.transform.localPosition.y, slidePart.transform.localPosition.z);
                
            }
            else if (inertia < 0f)
            {
                // Same blend as for positive inertia; inertia is not decayed while snapping, so
                // the rate stays fixed until the next drag.
                value1 = Mathf.Max(0.75f + 0.25f * (inertiaLimit - Mathf.Abs(inertia)) / inertiaLimit, 0.90f);
                value2 = Mathf.Min(0.25f * Mathf.Abs(inertia) / inertiaLimit, 0.10f);
                int temp = 0;
                ScrollOffset = lastOffset * value1 + (tempSelectedItem + 1+ temp) * -elementWidth * value2;
                lastOffset = lastOffset * value1 + (tempSelectedItem + 1+temp) * -elementWidth * value2;
                slidePart.transform.localPosition = new Vector3(ScrollOffset, slidePart.transform.localPosition.y, slidePart.transform.localPosition.z);
            }
            else
            {
                // With no leftover speed the strip closes 15% of the remaining distance each
                // frame.
                value1 = 0.85f;
                value2 = 0.15f;
                ScrollOffset = lastOffset * value1 + (tempSelectedItem + 1) * -elementWidth * value2;
                lastOffset = lastOffset * value1 + (tempSelectedItem + 1) * -elementWidth * value2;
                slidePart.transform.localPosition = new Vector3(ScrollOffset, slidePart.transform.localPosition.y, slidePart.transform.localPosition.z);
            }
        }
        // Records the snap target for the active slider in EquipmentMenu.
        EquipmentMenu.lastSliderItem [EquipmentMenu.currentSelectedSliderIndex] = tempSelectedItem;

        // Compares the unclamped rounded index, so selection is refreshed as soon as a different
        // slot is nearest the centre.
        if (lastSelectedItem != Mathf.RoundToInt(ScrollOffset / -elementWidth) - 1)
            OnNeedReselectItem();
        // Scales the slot left of the floor slot by that floor slot's distance d from centre, as
        // 0.8*max(1-2d/elementWidth,0). With width 2.6, offset -5.2 gives stopItem 2, d 0 and
        // itemsInSlider[1] at 0.8; offset -6.5 gives d 1.3 and scale 0.
        float stopItem=Mathf.Floor (ScrollOffset / -elementWidth);
        itemsInSlider[(int)(stopItem)-1].transform.localScale = new Vector3(0.8f * Mathf.Max(1f - 2f*Mathf.Abs(ScrollOffset + stopItem*elementWidth) / elementWidth,0f), 
                                                                            0.8f * Mathf.Max(1f - 2f*Mathf.Abs(ScrollOffset + stopItem*elementWidth) / elementWidth,0f), 
                                                                            0.8f * Mathf.Max(1f - 2f*Mathf.Abs(ScrollOffset + stopItem*elementWidth) / elementWidth,0f));
        // Every slot further left is set to zero scale; the check skips those already hidden.
        for (int i=0;i<stopItem-1;i++) {
            if (itemsInSlider[i].transform.localScale.x!=0f)
                itemsInSlider[i].transform.localScale=Vector3.zero;
        }
	}
    void Update()
    {
        SliderUpdate();
    }

    /// <summary>
    /// Uses the same rounding and clamping as CurrentSelectedItem and deselects the previous item
    /// before selecting the new one. It then shrinks every item to the right of the new one.
    /// </summary>
    public void OnNeedReselectItem(){
		int selectedItem = Mathf.RoundToInt (ScrollOffset / -elementWidth)-1;
        if (selectedItem < 0)
        {
            selectedItem = 0;
        }
        else if (selectedItem >= itemsInSliderScripts.Count)
        {
            selectedItem = itemsInSliderScripts.Count - 1;
        }
        itemsInSliderScripts[lastSelectedItem].OnItemDeselected();
        itemsInSliderScripts[selectedItem].OnItemSelected();
        lastSelectedItem = selectedItem;
        for (int i = selectedItem + 1; i < itemsInSliderScripts.Count; i++)
        {
            itemsInSliderScripts[i].DecreaseItemSize();
        }
    }

    /// <summary>
    /// Passes speeds under 5 unchanged and above that grows only with the square root; 9 gives 5+2
    /// = 7.
    /// </summary>
    public float GetSmoothInertia(float originalValue){
        float minValue = 5f;
        if (originalValue < minValue)
        {
            return originalValue;
        }
        else
        {
            float value = minValue + Mathf.Sqrt(originalValue - minValue);
            return value;
        }
    }
    public void OnSliderActive(){
        UpdateItems();
    }
}

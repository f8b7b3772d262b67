/*
 * Shows one skill as a card inside an EquipmentSlider and lets the player drag an owned,
 * unequipped skill onto an active slot. Skill data is looked up under itemIndex+1 in skillsInfo,
 * the card catalog and activeSkills, while slider positions subtract BaseSkill.FIRST_SKILL_INDEX.
 * Horizontal pointer moves go to the parent slider for scrolling. A mainly vertical first move
 * starts drag mode: Update keeps a copy of the card under the pointer, and release either hands
 * the skill to EquipmentMenu.slotComponent or restores the card. Size changes animate over 0.2
 * through Timer.
 */
using System;
using UnityEngine;

public class SkillSliderItem : ArmorSliderItem
{
    /// <summary>
    /// Card shown in the slot; UpdateLabels and drag handling switch its faded, cost and used
    /// states.
    /// </summary>
    public SkillCard skillScript;
    /// <summary>
    /// Level the card currently displays; UpdateLabels redraws the number only when the stored
    /// level differs.
    /// </summary>
    public int skillLevel;
    /// <summary>
    /// Set on the first real move of a press so the drag check runs once per press; cleared on
    /// ButtonDown and on release.
    /// </summary>
    public bool isMovingFinger;
    public int lastSelectedSlot;
    /// <summary>
    /// While true, this item's events stop reaching the slider's scroll handling and the drag card
    /// follows the pointer.
    /// </summary>
    public bool isDragMode;
    public GameObject dragCard;
    /// <summary>
    /// Blocks starting a drag; set while the skill sits in an active slot or is being dragged.
    /// </summary>
    public bool isSkillAlreadyEquipped;
    private Vector3 dragCardPosition = new Vector3();

    public static SkillSliderItem CreateItemObject(int index, EquipmentSlider parent)
    {
        // The shared sequence counter keeps generated object names distinct.
        GameObject CreatedObject = new GameObject("SkillSliderItem"+globalItemSequence.ToString());
        globalItemSequence++;
        SkillSliderItem ItemScript = CreatedObject.AddComponent<SkillSliderItem>();
        ItemScript.mainObject = CreatedObject;
        ItemScript.parentSlider = parent;
        ItemScript.itemIndex = index;
        ItemScript.isNormalItemSize = true;
        ItemScript.isItemSelected = false;
        ItemScript.caption = "SKill caption";
        ItemScript.CreateSkillCard();
        ItemScript.CreateColllider();
        // New items start at the reduced size; only the selected item grows to full size.
        ItemScript.DecreaseItemSize();
        ItemScript.SetShadowVisibility(false);
        ItemScript.SetLightVisibility(false);
        ItemScript.UpdateLabels();
        return ItemScript;
    }

    public void CreateSkillCard()
    {
        skillLevel=1;
        // A skill missing from skillsInfo uses level 1, and its faded card shows the first level's
        // upgrade cost.
        if (PlayerData.preferences.skillsInfo.ContainsKey(itemIndex+1)){
            skillLevel=PlayerData.preferences.skillsInfo[itemIndex+1].level;
        }
        skillScript= SkillCard.Create("SkillInSlider"+itemIndex, itemIndex,skillLevel, 0.66f, true);
        if (!PlayerData.preferences.skillsInfo.ContainsKey(itemIndex+1)){
            skillScript.ShowCost(CardsCatalog.cards[itemIndex+1].levels[0].upgradeCost);
            skillScript.Fade(true);
        }
		ZeroLevelMenu.SetParentAndPosition(mainObject, skillScript.gameObject, Vector3.zero, false);
    }

    public override void UpdateLabels()
    {
        if (!PlayerData.preferences.skillsInfo.ContainsKey(itemIndex+1)){
            skillScript.ShowCost(CardsCatalog.cards[itemIndex+1].levels[0].upgradeCost);
            skillScript.Fade(true);
        }else{
            skillScript.Fade(false);
            skillScript.HideCost();
        }
        int currentSkillLevel=1;
        if (PlayerData.preferences.skillsInfo.ContainsKey(itemIndex+1)){
            currentSkillLevel=PlayerData.preferences.skillsInfo[itemIndex+1].level;
        }
        if (skillLevel!=currentSkillLevel){
            skillScript.SetLevelNumber(currentSkillLevel);
            skillLevel=currentSkillLevel;
        }
        bool isEquip=false;
        // The skill counts as equipped if any of the first three active slots holds its id,
        // itemIndex+1.
        for (int i=0;i<3;i++){
            if (PlayerData.preferences.activeSkills[i]-1==itemIndex) {
                isEquip=true;
            }
        }
        if (isEquip){
            isSkillAlreadyEquipped=true;
            skillScript.MakeUsed(true);
        }else{
            isSkillAlreadyEquipped=false;
            skillScript.MakeUsed(false);
        }
    }

    public override void IncreaseItemSize()
    {
        // Runs only from normal size, so selecting an already grown item does not restart the
        // animation.
        if (isNormalItemSize)
        {
            isNormalItemSize = false;
            lastScale = this.gameObject.transform.localScale;
            // Timer calls back with animationTime, and the scale lerps from the saved starting
            // scale to full size; Vector3.Lerp clamps the time to 0..1.
            Timer.Add(0.2f, (animationTime) =>
            {
                this.gameObject.transform.localScale = Vector3.Lerp(lastScale, new Vector3(1f, 1f, 1f), animationTime);
            });
        }
    }

    public override void DecreaseItemSize(bool isForceMode = false)
    {
        // Unlike growing, shrinking always restarts, lerping from the current scale down to 0.8.
        isNormalItemSize = true;
        lastScale = this.gameObject.transform.localScale;
        Timer.Add(0.2f, (animationTime) =>
        {
            this.gameObject.transform.localScale = Vector3.Lerp(lastScale, new Vector3(0.8f, 0.8f, 0.8f), animationTime);
        });
    }

    public override void OnItemSelected()
    {
        isItemSelected = true;

        IncreaseItemSize();
    }

    public override void OnItemClick(GameObject clickedObject, MouseInput.MouseState currentMouseState)
    {
        if (currentMouseState == MouseInput.MouseState.ButtonDown)
        {
            isMouseMoved = false;
            isMovingFinger = false;
        }
        if (currentMouseState == MouseInput.MouseState.Moved && MouseInput.clickInfo [0].isMouseMoved)
        {
            isMouseMoved = true;
        }
        // Outside drag mode every event is forwarded, so pressing on an item also scrolls the
        // slider.
        if (!isDragMode){
            parentSlider.OnSliderClick(clickedObject, currentMouseState);
        }
        if (currentMouseState == MouseInput.MouseState.Moved)
        {
            // Checked only on the first real move of a press, and only for an owned skill not
            // already equipped.
            if (MouseInput.clickInfo[0].isMouseMoved && !isMovingFinger &&
                isSkillAlreadyEquipped == false && PlayerData.preferences.skillsInfo.ContainsKey(itemIndex+1))
            {
                isMovingFinger = true;
                // A mainly vertical move starts a drag: a delta of 10 across and 30 up qualifies,
                // while 30 across and 10 up keeps scrolling.
                if (isDragMode == false &&
                    Mathf.Abs(MouseInput.clickInfo[0].deltaClickMousePositionX) < Mathf.Abs(MouseInput.clickInfo[0].deltaClickMousePositionY))
                {
                    isDragMode = true;
                    skillScript.MakeUsed(true);
                    isSkillAlreadyEquipped=true;
                    // The floating copy is drawn at 0.65, slightly smaller than the 0.66 slot
                    // card, and lives on the Interface layer.
                    dragCard = SkillCard.Create("SwappedCard", itemIndex,skillLevel, 0.65f, true).gameObject;
                    if (!PlayerData.preferences.skillsInfo.ContainsKey(itemIndex+1)){
                        dragCard.GetComponent<SkillCard>().Fade(true);
                    }
                    dragCard.layer = LayerMask.NameToLayer("Interface");
                }
            }
        }
        else if (currentMouseState == MouseInput.MouseState.ButtonUp || currentMouseState == MouseInput.MouseState.Lost)
        {
            if (isDragMode)
            {
                RaycastHit hit;
                // Casts from the pointer's screen position to find what the card was released on.
                Ray ray = SpriteCreator.orthoCamera.ScreenPointToRay(new Vector3(MouseInput.clickInfo [0].curentMousePositionX, MouseInput.clickInfo [0].curentMousePositionY, 0f));
                Debug.DrawRay(ray.origin, ray.direction * 10, Color.green);
                if (Physics.Raycast(ray, out hit, 1000))
                {
                    if (hit.transform.name.Contains("ActiveCard"))
                    {
                        // Takes the slot number from the last character of the hit object's name,
                        // so slot names must end in a single digit, and passes the skill id
                        // itemIndex+1.
                        EquipmentMenu.slotComponent.OnSkillDraggedToSlot(int.Parse(hit.transform.name.Substring(hit.transform.name.Length-1)), itemIndex+1);
                    }
                    else
                    {
                        // Released elsewhere, the card returns to its unused look and can be
                        // dragged again.
                        isSkillAlreadyEquipped = false;
                        skillScript.MakeUsed(false);
                    }
                }
                else
                {
                    isSkillAlreadyEquipped = false;
                    skillScript.MakeUsed(false);
                }
                Destroy(dragCard);
                isDragMode = false;
				// Points the slider's snap target back at this skill's position so the strip
				// settles on it after the drag.
				parentSlider.tempSelectedItem = itemIndex-BaseSkill.FIRST_SKILL_INDEX;
            }
            isMovingFinger = false;
        }
        if (isDragMode)
        {
            // While dragging, a ButtonUp is sent so the slider releases the pointer and stops
            // following it. This also runs on the very move that started the drag, after the
            // slider already got that Moved event.
            parentSlider.OnSliderClick(clickedObject, MouseInput.MouseState.ButtonUp);
        }
    }

    void Update()
    {
        if (isDragMode && dragCard != null)
        {
            // Keeps the dragged copy under the pointer at a fixed z of -40.
            dragCardPosition = SpriteCreator.orthoCamera.ScreenToWorldPoint(new Vector3(MouseInput.clickInfo [0].curentMousePositionX, MouseInput.clickInfo [0].curentMousePositionY, 0f));
            dragCardPosition.z = -40f;
            dragCard.transform.position = dragCardPosition;
        }
    }
}

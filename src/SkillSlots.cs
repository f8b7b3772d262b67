/*
 * Shows the player's active skill slots as cards under one parent object and lets the player
 * rearrange them by dragging. Each slot object is named NewActiveCard plus its index, and resize
 * handlers, clicks and drop raycasts turn that trailing digit back into an index into
 * PlayerData.preferences.activeSkills, where 0 marks an empty slot. In OnSkillPressed a press
 * selects the skill in EquipmentMenu's slider, a late move starts a drag that Update follows,
 * ButtonUp cancels it and the Off state drops it to swap, move or unequip. Each drop keeps the
 * slider items' equipped flags in step with the array and is pushed through ServerOperations.
 */
using UnityEngine;

public class SkillSlots : MonoBehaviour
{
	public  GameObject mainObject;
	/// <summary>
	/// Width subtracted from the screen width before it is split into three slot columns in the
	/// resize handlers.
	/// </summary>
	public static float buttinOffset = 1.6f;

	/// <summary>
	/// Copy of the dragged card that Update keeps under the pointer while isSwapMode is set.
	/// </summary>
	public  GameObject   swappedCard;
	public  bool         isSwapMode; 
	public  bool		 isSlotsShowed;

	/// <summary>
	/// One object per slot; CreateActiveSkillsPictures indexes it by activeSkills position, so
	/// activeSkills must hold no more than three entries.
	/// </summary>
	public 	GameObject[] skillPicture = new GameObject[3];

	public static SkillSlots CreateComponent()
	{
		GameObject container = new GameObject("SkillSlotComponent");
		SkillSlots newComponent = container.AddComponent<SkillSlots>();
		newComponent.mainObject = container;

		// The cards start at y -2.5, the hidden position that ShowSlots animates from.
		newComponent.CreateActiveSkillsPictures();
		newComponent.skillPicture[0].transform.localPosition = new Vector3(newComponent.skillPicture[0].transform.localPosition.x, - 2.5f, newComponent.skillPicture[0].transform.localPosition.z);
		newComponent.skillPicture[1].transform.localPosition = new Vector3(newComponent.skillPicture[1].transform.localPosition.x, - 2.5f, newComponent.skillPicture[1].transform.localPosition.z);
		newComponent.skillPicture[2].transform.localPosition = new Vector3(newComponent.skillPicture[2].transform.localPosition.x, - 2.5f, newComponent.skillPicture[2].transform.localPosition.z);
		return newComponent;
	}

	public void ShowSlots()
	{
		// Guarded by isSlotsShowed so repeated calls neither rebuild the cards nor restart the
		// slide-in.
		if (!isSlotsShowed)
		{
			isSlotsShowed = true;
			mainObject.SetActive(true);
			CreateActiveSkillsPictures();
			// Slides each card's y from -2.5 to 0.7; Mathf.Lerp clamps its factor to 0..1, so a
			// factor of 0.5 puts the cards at -0.9.
			Timer.Add(0.2f, delegate(float animatioTime) {
				float slotDefaultY = - 2.5f;
				float slotFullY = 0.7f;
				skillPicture[0].transform.localPosition = new Vector3(skillPicture[0].transform.localPosition.x, Mathf.Lerp(slotDefaultY, slotFullY, animatioTime), skillPicture[0].transform.localPosition.z);
				skillPicture[1].transform.localPosition = new Vector3(skillPicture[1].transform.localPosition.x, Mathf.Lerp(slotDefaultY, slotFullY, animatioTime), skillPicture[1].transform.localPosition.z);
				skillPicture[2].transform.localPosition = new Vector3(skillPicture[2].transform.localPosition.x, Mathf.Lerp(slotDefaultY, slotFullY, animatioTime), skillPicture[2].transform.localPosition.z);
			});
		}
	}

	public void HideSlots()
	{
		if (!isSlotsShowed)
		{
			// Already hidden: deactivate at once with no animation.
			mainObject.SetActive(false);
		}
		else
		{
			isSlotsShowed = false;
			// Reverse slide from 0.7 to -2.5; deactivation is passed to Timer.Add as a second
			// delegate instead of running right away.
			Timer.Add(0.2f, delegate(float animatioTime) {
				float slotDefaultY = 0.7f;
				float slotFullY = - 2.5f;
				skillPicture[0].transform.localPosition = new Vector3(skillPicture[0].transform.localPosition.x, Mathf.Lerp(slotDefaultY, slotFullY, animatioTime), skillPicture[0].transform.localPosition.z);
				skillPicture[1].transform.localPosition = new Vector3(skillPicture[1].transform.localPosition.x, Mathf.Lerp(slotDefaultY, slotFullY, animatioTime), skillPicture[1].transform.localPosition.z);
				skillPicture[2].transform.localPosition = new Vector3(skillPicture[2].transform.localPosition.x, Mathf.Lerp(slotDefaultY, slotFullY, animatioTime), skillPicture[2].transform.localPosition.z);
			},
			delegate 
			{
				mainObject.SetActive(false);
			});
		}
	}

	public void CreateActiveSkillsPictures()
	{
		// Each slot is rebuilt from its current activeSkills value after the previous object is
		// destroyed; a value of 0 gives the add-card placeholder.
		for(int i = 0; i < PlayerData.preferences.activeSkills.Length; i ++)
		{
			DestroyImmediate(skillPicture[i]);
			
			if (PlayerData.preferences.activeSkills[i] == 0)//empty slot
			{
				CreateEmptySlot(i);
			}
			else
			{
				CreateSkillCard(i);
			}
		}
	}

	public void CreateEmptySlot(int emtySlotIndex)
	{
		DestroyImmediate(skillPicture[emtySlotIndex]);
		// The NewActiveCard prefix and trailing index are parsed by the resize handler,
		// OnSkillPressed and the drop raycast, so the index must be a single digit.
		skillPicture[emtySlotIndex] = new GameObject("NewActiveCard" + emtySlotIndex.ToString());
		ZeroLevelMenu.SetParentAndPosition(mainObject, skillPicture[emtySlotIndex], Vector3.zero);
		
		GameObject leftSprite = SpriteCreator.CreateSpriteFromAtlas("NoCardLeft", "Atlases/Skills", "card_add.png", new Vector2(0, 0.5f));
		ZeroLevelMenu.SetParentAndPosition(skillPicture[emtySlotIndex], leftSprite, Vector3.zero);
		
		GameObject rightSprite = SpriteCreator.CreateSpriteFromAtlas("NoCardRight", "Atlases/Skills", "card_add.png", new Vector2(1, 0.5f), 1.0f, false, true);
		ZeroLevelMenu.SetParentAndPosition(skillPicture[emtySlotIndex], rightSprite, Vector3.zero);
		
		// The placeholder gets a 2.7 by 3.5 hit area wired to OnSkillPressed, so presses on empty
		// slots reach that handler as well.
		MouseInput.MakeButton(skillPicture[emtySlotIndex], 2.7f, 3.5f, OnSkillPressed);

		Vector2 cardSize = MainMenu.skillCardSize;
		cardSize *= 0.66f;

		// Substring(13, 1) reads the digit after the 13-character NewActiveCard prefix. With third
		// = (getRealSizeX(0.675) - buttinOffset) / 3 and card width c, x is -third + (third - c) /
		// 4 for index 0, 0 for index 1 and third - (third - c) / 4 for index 2; for third 3 and c
		// 1.8 that gives -2.7, 0 and 2.7.
		OnResize.AddTrackedObject(skillPicture[emtySlotIndex].transform, delegate(Transform objectTransform) {
			int index = int.Parse(objectTransform.name.Substring(13, 1));
			objectTransform.localPosition = new Vector3(
				-((SpriteCreator.getRealSizeX(0.675f) - buttinOffset) / 3.0f) +
				index * (SpriteCreator.getRealSizeX(0.675f) - buttinOffset) / 3.0f + 
				((SpriteCreator.getRealSizeX(0.675f) - buttinOffset) / 3.0f - cardSize.x) / 4.0f * (1 - index),
				0.7f, -0.2f);
		});

		SpriteCreator.MakeInterfaceLayer(skillPicture[emtySlotIndex]);
	}

	public void CreateSkillCard(int slotIndex, float size = 0.82f)
	{
		DestroyImmediate(skillPicture[slotIndex]);
		int skillIndex = PlayerData.preferences.activeSkills[slotIndex];

		// Level defaults to 1 when skillsInfo has no entry for this id.
		int skillLevel = 1;
		if (PlayerData.preferences.skillsInfo.ContainsKey(skillIndex))
		{
			skillLevel = PlayerData.preferences.skillsInfo[skillIndex].level;
		}

		// activeSkills stores ids offset by one, so id - 1 is passed; with the default size the
		// card scale is 0.66 * 0.82 = 0.5412.
		skillPicture[slotIndex] = SkillCard.Create("NewActiveCard" + slotIndex.ToString(), (skillIndex - 1), skillLevel, 0.66f * size).gameObject;

		Vector2 cardSize = MainMenu.skillCardSize;
		cardSize *= 0.66f;
		
		MouseInput.MakeButton(skillPicture[slotIndex], 2.7f, 3.5f, OnSkillPressed);	
		skillPicture[slotIndex].transform.parent = mainObject.transform;

		// Same three-column placement as for empty slots, worked through in CreateEmptySlot.
		OnResize.AddTrackedObject(skillPicture[slotIndex].transform, delegate(Transform objectTransform) {
			int index = int.Parse(objectTransform.name.Substring(13, 1));
			objectTransform.localPosition = new Vector3(
				-((SpriteCreator.getRealSizeX(0.675f) - buttinOffset) / 3.0f) +
				index * (SpriteCreator.getRealSizeX(0.675f) - buttinOffset) / 3.0f + 
				((SpriteCreator.getRealSizeX(0.675f) - buttinOffset) / 3.0f - cardSize.x) / 4.0f * (1 - index),
				0.7f, -0.2f);
		});
		SpriteCreator.MakeInterfaceLayer(skillPicture[slotIndex]);
	}

	public void OnSkillPressed (GameObject clickedObject, MouseInput.MouseState currentMouseState)
	{
		// The slot index is the last character of the object's name, matching the NewActiveCard
		// naming.
		int slotIndex = int.Parse (clickedObject.name.Substring (clickedObject.name.Length - 1));
		if (currentMouseState == MouseInput.MouseState.ButtonDown)
		{
			// Only a non-empty slot selects its skill in the slider; slider items are indexed by
			// id - 1 - BaseSkill.FIRST_SKILL_INDEX.
			if (PlayerData.preferences.activeSkills[slotIndex] - 1 >= 0)
			{
				EquipmentMenu.sliderComponent.tempSelectedItem = PlayerData.preferences.activeSkills[slotIndex] - 1 - BaseSkill.FIRST_SKILL_INDEX;
			}
		}
		else if (currentMouseState == MouseInput.MouseState.Moved)
		{
			// A drag starts only once MouseInput flags a late move, only when no drag is running
			// and only from a filled slot; the slot's data stays unchanged and just its picture
			// becomes the empty placeholder.
			if (MouseInput.clickInfo[0].isMouseLateMoved)
			{
				if (!isSwapMode)//selecting card to swap
				{
					if (PlayerData.preferences.activeSkills[slotIndex] > 0)
					{
						isSwapMode = true;

						int skillLevel = 1;
						if (PlayerData.preferences.skillsInfo.ContainsKey(PlayerData.preferences.activeSkills[slotIndex]))
						{
							skillLevel = PlayerData.preferences.skillsInfo[PlayerData.preferences.activeSkills[slotIndex]].level;
						}
						swappedCard = SkillCard.Create("SwappedCard", (PlayerData.preferences.activeSkills[slotIndex] - 1), skillLevel, 0.56f).gameObject;
						swappedCard.layer = LayerMask.NameToLayer("Interface");

						CreateEmptySlot(slotIndex);
					}
				}
			}
		}
		else if (currentMouseState == MouseInput.MouseState.ButtonUp)
		{
			// ButtonUp cancels the drag: the copy is removed and the slot's card is rebuilt from
			// the unchanged activeSkills entry.
			if (isSwapMode)
			{
				isSwapMode = false;
				Destroy(swappedCard);
				CreateSkillCard(slotIndex);
			}
		}
		else if (currentMouseState == MouseInput.MouseState.Off)
		{
			// The Off state drops the dragged card, and a ray from the pointer position, reaching
			// up to 1000 units, decides the target.
			if (isSwapMode)
			{
				isSwapMode = false;

				Destroy(swappedCard);

				Vector3 mouseDefaultPosition = new Vector3(MouseInput.clickInfo[0].curentMousePositionX,
				                                           MouseInput.clickInfo[0].curentMousePositionY,
				                                           0);
				Ray downRay = SpriteCreator.orthoCamera.ScreenPointToRay(mouseDefaultPosition);
				RaycastHit hitInfo;
				
				if (Physics.Raycast(downRay, out hitInfo, 1000))
				{
					// Any hit whose name contains NewActiveCard counts as a slot, and its index is
					// again taken from the last character.
					if (hitInfo.transform.name.Contains("NewActiveCard"))//hit some skill card
					{
						int slotToSwapIndex = int.Parse(hitInfo.transform.name.Substring(hitInfo.transform.name.Length - 1));
						int slotToSwapSkillIndex = PlayerData.preferences.activeSkills[slotToSwapIndex];
						int skillIndex = PlayerData.preferences.activeSkills[slotIndex];

						if (slotToSwapSkillIndex != 0)//if skill card is not empty
						{
							// Dropping a card on its own slot changes nothing, since both calls
							// return early because the slot already holds that id.
							if (PlayerData.preferences.skillsInfo.ContainsKey(slotToSwapSkillIndex) && PlayerData.preferences.skillsInfo.ContainsKey(skillIndex))
							{
								// The first call unmarks the dragged skill's slider item and the
								// second unmarks the target's, though both stay equipped, so the
								// four lines after these calls mark both items as equipped again.
								OnSkillDraggedToSlot(slotIndex, slotToSwapSkillIndex);
								OnSkillDraggedToSlot(slotToSwapIndex, skillIndex);
							}

							((SkillSliderItem)EquipmentMenu.sliderComponent.itemsInSliderScripts[PlayerData.preferences.activeSkills[slotToSwapIndex] - 1 - BaseSkill.FIRST_SKILL_INDEX]).isSkillAlreadyEquipped = true;
							((SkillSliderItem)EquipmentMenu.sliderComponent.itemsInSliderScripts[PlayerData.preferences.activeSkills[slotToSwapIndex] - 1 - BaseSkill.FIRST_SKILL_INDEX]).skillScript.MakeUsed(true);

							((SkillSliderItem)EquipmentMenu.sliderComponent.itemsInSliderScripts[PlayerData.preferences.activeSkills[slotIndex] - 1 - BaseSkill.FIRST_SKILL_INDEX]).isSkillAlreadyEquipped = true;
							((SkillSliderItem)EquipmentMenu.sliderComponent.itemsInSliderScripts[PlayerData.preferences.activeSkills[slotIndex] - 1 - BaseSkill.FIRST_SKILL_INDEX]).skillScript.MakeUsed(true);
						}
						else//its a new skill card
						{
							// The target slot is empty, so the skill moves there and the source
							// slot is cleared. OnSkillDraggedToSlot returns early when the target
							// already holds this skill or its id is missing from skillsInfo, and
							// the source is cleared only when the target now holds the skill.
							OnSkillDraggedToSlot(slotToSwapIndex, skillIndex);
							
							if (PlayerData.preferences.activeSkills[slotToSwapIndex] == skillIndex)
							{
								PlayerData.preferences.activeSkills[slotIndex] = 0;
							}
						}
					}
					else
					{
						// Dropped on something other than a slot: the skill is unequipped, its
						// slider item is cleared and selected, and the slot is emptied.
						EquipmentMenu.sliderComponent.tempSelectedItem = PlayerData.preferences.activeSkills[slotIndex] - 1 - BaseSkill.FIRST_SKILL_INDEX;
						((SkillSliderItem)EquipmentMenu.sliderComponent.itemsInSliderScripts[PlayerData.preferences.activeSkills[slotIndex] - 1 - BaseSkill.FIRST_SKILL_INDEX]).isSkillAlreadyEquipped = false;
						((SkillSliderItem)EquipmentMenu.sliderComponent.itemsInSliderScripts[PlayerData.preferences.activeSkills[slotIndex] - 1 - BaseSkill.FIRST_SKILL_INDEX]).skillScript.MakeUsed(false);
						
						PlayerData.preferences.activeSkills[slotIndex] = 0;
					}
				}
				else
				{
					// A ray that hits nothing within 1000 units is handled the same way as a drop
					// outside the slots.
					EquipmentMenu.sliderComponent.tempSelectedItem = PlayerData.preferences.activeSkills[slotIndex] - 1 - BaseSkill.FIRST_SKILL_INDEX;
					((SkillSliderItem)EquipmentMenu.sliderComponent.itemsInSliderScripts[PlayerData.preferences.activeSkills[slotIndex] - 1 - BaseSkill.FIRST_SKILL_INDEX]).isSkillAlreadyEquipped = false;
					((SkillSliderItem)EquipmentMenu.sliderComponent.itemsInSliderScripts[PlayerData.preferences.activeSkills[slotIndex] - 1 - BaseSkill.FIRST_SKILL_INDEX]).skillScript.MakeUsed(false);
					
					PlayerData.preferences.activeSkills[slotIndex] = 0;
				}
				// Rebuilds every slot from the final array, then sends it to the server and
				// refreshes the skill button.
				CreateActiveSkillsPictures();
				ServerOperations.UpdateActiveSkills();
				EquipmentMenu.modeSliderComponent.SetSkillButtonState();
			}
		}
	}

	public void OnSkillDraggedToSlot (int slotIndex, int skillId)
	{
		// Does nothing when the slot already holds this id or the id has no skillsInfo entry.
		if (PlayerData.preferences.activeSkills[slotIndex] == skillId)
		{
			return;
		}
		if (!PlayerData.preferences.skillsInfo.ContainsKey(skillId))
		{
			return;
		}

		// The skill being replaced loses its equipped mark in the slider before the slot is
		// overwritten.
		if (PlayerData.preferences.activeSkills[slotIndex] != 0)
		{
			((SkillSliderItem)EquipmentMenu.sliderComponent.itemsInSliderScripts[PlayerData.preferences.activeSkills[slotIndex] - 1 - BaseSkill.FIRST_SKILL_INDEX]).isSkillAlreadyEquipped = false;
			((SkillSliderItem)EquipmentMenu.sliderComponent.itemsInSliderScripts[PlayerData.preferences.activeSkills[slotIndex] - 1 - BaseSkill.FIRST_SKILL_INDEX]).skillScript.MakeUsed(false);
		}
		
		PlayerData.preferences.activeSkills[slotIndex] = skillId;
		((SkillSliderItem)EquipmentMenu.sliderComponent.itemsInSliderScripts[PlayerData.preferences.activeSkills[slotIndex] - 1 - BaseSkill.FIRST_SKILL_INDEX]).isSkillAlreadyEquipped = true;
		((SkillSliderItem)EquipmentMenu.sliderComponent.itemsInSliderScripts[PlayerData.preferences.activeSkills[slotIndex] - 1 - BaseSkill.FIRST_SKILL_INDEX]).skillScript.MakeUsed(true);

		DestroyImmediate(skillPicture[slotIndex]);
		CreateSkillCard(slotIndex);
		skillPicture[slotIndex].transform.localScale = new Vector3(1, 1, 1);
		
		EquipmentMenu.modeSliderComponent.SetSkillButtonState();
		ServerOperations.UpdateActiveSkills();
	}

	void Update()
	{
		if (isSwapMode && swappedCard != null)
		{
			// Keeps the dragged copy under the pointer each frame by converting the screen
			// position to world space, with z fixed at -20.
			Vector3 swappedCardPositon = SpriteCreator.orthoCamera.ScreenToWorldPoint(new Vector3(MouseInput.clickInfo[0].curentMousePositionX,
			                                                                                      MouseInput.clickInfo[0].curentMousePositionY,
			                                                                                      0));
			swappedCardPositon.z = -20;
			swappedCard.transform.position = swappedCardPositon;
		}
	}
}

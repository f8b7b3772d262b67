/*
 * Runs the equipment menu's mode strip: four item-mode buttons that each select an EquipmentMenu
 * slider, a skills button, a highlight marker, and a wide collider that turns horizontal drags
 * into mode switches. Clicks and drags both pass through OnColliderClick. SwitchToSkillsMode and
 * SwitchToNormalMode animate the buttons with Timer, and when the animation completes they resize
 * the collider and call EquipmentMenu.SetActiveSlider. isSwitchingInProgress blocks clicks, drags
 * and new switches while an animation runs.
 */
using UnityEngine;

public class EquipmentModeSlider : MonoBehaviour {
	public GameObject mainSliderObject;
	public GameObject[] buttons;
	private GameObject highlightObject;
	public GameObject backArrowObject;
	public NewItemNotification[] notificationCompomemts;
	public GameObject[] skillButtonStates;

	/// <summary>
	/// Set when a switch starts rather than when its animation ends, so handlers that read it
	/// mid-animation already see the target mode.
	/// </summary>
	public bool isSkillsMode;
	public bool isSwitchingInProgress;
	private bool isSliderClicked;
	/// <summary>
	/// Cleared once a drag triggers a switch, and restored only on ButtonUp or the zero mouse
	/// state, so one continuous drag starts at most one switch.
	/// </summary>
	private bool isCanStartNewSwitching = true;
	/// <summary>
	/// Slot of the highlight marker, counted leftward from the strip's right anchor: 4 for Armor, 3
	/// for Weapon, 2 for Shield, 1 for Skin, and 4 again in skills mode.
	/// </summary>
	public int highlightPosition = 4;
	private BoxCollider modesColllider;

	/// <summary>
	/// Builds the strip in normal mode on a new unparented object and adds its drag collider.
	/// EquipmentMenu.CreateMenu positions it.
	/// </summary>
	public static EquipmentModeSlider CreateSlider() {
		GameObject mainObject = new GameObject("ModeSlider");
		EquipmentModeSlider slider = mainObject.AddComponent<EquipmentModeSlider>();
		slider.mainSliderObject = mainObject;
		slider.isSkillsMode = false;
		slider.CreateCollder();
		slider.CreateButtons();
		return slider;
	}

	public void CreateCollder() {
		GameObject tempObject = new GameObject("ModeColliderObject");
		ZeroLevelMenu.SetParentAndPosition(mainSliderObject, tempObject, new Vector3(0f, 0f, 1f));
		// The collider spans the item-mode width, sits one unit back on z and sends events to
		// OnColliderClick. With height 3.3 and its center raised 0.7, it covers local y from -0.95
		// to 2.35.
		MouseInput.MakeButton(tempObject, SpriteCreator.getRealSizeX(0.6666f), 3.3f, OnColliderClick);
		modesColllider = tempObject.GetComponent<BoxCollider>();
		modesColllider.center = new Vector3(0f, 0.7f, 0f);
		modesColllider.size = new Vector3 (SpriteCreator.getRealSizeX(0.6666f), 3.3f, 0.1f);
	}

	public void CreateButtons () {
	}

	/// <summary>
	/// Computes x as getRealXCoordinate(0.8334) minus getRealSizeX(0.6)/4 times highlightPosition,
	/// so each slot lies a quarter of that width further left. Slot 0 is the anchor, where the
	/// skills button rests in normal mode.
	/// </summary>
	public void HighlightPosition(Transform objectTransform) {
		objectTransform.localPosition = new Vector3(SpriteCreator.getRealXCoordinate(0.8334f) - SpriteCreator.getRealSizeX(3f/5f)/4 * highlightPosition, 0f, 0.1f);
	}

	public void SetSkillButtonState() {
		foreach (GameObject currentObject in skillButtonStates)
			currentObject.SetActive(false);
		// Shows only the state object indexed by the player's active skill count, so that count
		// must be a valid index into skillButtonStates.
		skillButtonStates[PlayerData.preferences.ActiveSkillsCount].SetActive(true);
	}

	/// <summary>
	/// Each mode button acts on release and only outside a switch, selecting its slider and moving
	/// the highlight to its slot. Every event, drags included, is then forwarded to
	/// OnColliderClick, so a swipe that starts on a button still switches modes.
	/// </summary>
	public void OnArmorModeButtonClick(GameObject clickedObject, MouseInput.MouseState currentMouseState) {
		if (!isSwitchingInProgress) {
			if (currentMouseState == MouseInput.MouseState.ButtonUp) {
				EquipmentMenu.SetActiveSlider(0);

				highlightPosition = 4;
				highlightObject.transform.localPosition = new Vector3(SpriteCreator.getRealXCoordinate(0.8334f) - SpriteCreator.getRealSizeX(3f/5f)/4 * highlightPosition, 0f, 0.1f);
			}
		}
		OnColliderClick(clickedObject, currentMouseState);
	}

	public void OnWeaponModeButtonClick(GameObject clickedObject, MouseInput.MouseState currentMouseState) {
		if (!isSwitchingInProgress) {
			if (currentMouseState == MouseInput.MouseState.ButtonUp) {
				EquipmentMenu.SetActiveSlider(1);

				highlightPosition = 3;
				highlightObject.transform.localPosition = new Vector3(SpriteCreator.getRealXCoordinate(0.8334f) - SpriteCreator.getRealSizeX(3f/5f)/4 * highlightPosition, 0f, 0.1f);
			}
		}
		OnColliderClick(clickedObject, currentMouseState);
	}

	public void OnShieldModeButtonClick(GameObject clickedObject, MouseInput.MouseState currentMouseState) {
		if (!isSwitchingInProgress) {
			if (currentMouseState == MouseInput.MouseState.ButtonUp) {
				EquipmentMenu.SetActiveSlider(2);
				
				highlightPosition = 2;
				highlightObject.transform.localPosition = new Vector3(SpriteCreator.getRealXCoordinate(0.8334f) - SpriteCreator.getRealSizeX(3f/5f)/4 * highlightPosition, 0f, 0.1f);
			}
		}
		OnColliderClick(clickedObject, currentMouseState);
	}

	public void OnSkinModeButtonClick(GameObject clickedObject, MouseInput.MouseState currentMouseState) {
		if (!isSwitchingInProgress) {
			if (currentMouseState == MouseInput.MouseState.ButtonUp) {
				EquipmentMenu.SetActiveSlider(3);
				
				highlightPosition = 1;
				highlightObject.transform.localPosition = new Vector3(SpriteCreator.getRealXCoordinate(0.8334f) - SpriteCreator.getRealSizeX(3f/5f)/4 * highlightPosition, 0f, 0.1f);
			}
		}
		OnColliderClick(clickedObject, currentMouseState);
	}

	public void OnSkillModeButtonClick(GameObject clickedObject, MouseInput.MouseState currentMouseState) {
		if (!isSwitchingInProgress) {
			if (currentMouseState == MouseInput.MouseState.ButtonUp) {
				// The skills button toggles: from normal mode it opens skills, and from skills
				// mode it returns to the Armor slider.
				if (!isSkillsMode)
					SwitchToSkillsMode();
				else
					SwitchToNormalMode(EquipmentSlider.SliderTypes.Armors);
			}
		}
		OnColliderClick(clickedObject, currentMouseState);
	}

	/// <summary>
	/// Ignored while switching or when already in skills mode. With p as the Timer's progress
	/// value, the four item buttons and the ornament scale by 1 - p. At the same time buttons[1] to
	/// [3] and the skills button slide toward slot 4, so at p = 0.5 Weapon sits halfway between
	/// slots 3 and 4.
	/// </summary>
	public void SwitchToSkillsMode () {
		if (!isSwitchingInProgress && !isSkillsMode) {
			highlightObject.SetActive(false);
			isSwitchingInProgress = true;
			isSkillsMode = true;
			Timer.Add(0.2f, delegate(float animationPercents) {
				buttons[0].transform.localScale = new Vector3(1f - animationPercents, 1f - animationPercents, 1f - animationPercents);
				buttons[1].transform.localScale = new Vector3(1f - animationPercents, 1f - animationPercents, 1f - animationPercents);
				buttons[2].transform.localScale = new Vector3(1f - animationPercents, 1f - animationPercents, 1f - animationPercents);
				buttons[3].transform.localScale = new Vector3(1f - animationPercents, 1f - animationPercents, 1f - animationPercents);
				Vector3 firstPosition = new Vector3(SpriteCreator.getRealXCoordinate(0.8334f), 0f, 0f);
				Vector3 secondPosition = new Vector3(SpriteCreator.getRealXCoordinate(0.8334f) - SpriteCreator.getRealSizeX(3f/5f)/4 * 4, 0f, 0f);
				buttons[4].transform.localPosition = Vector3.Lerp(firstPosition, secondPosition, animationPercents);
				firstPosition = new Vector3(SpriteCreator.getRealXCoordinate(0.8334f) - SpriteCreator.getRealSizeX(3f/5f)/4 * 3, 0f, 0f);
				secondPosition = new Vector3(SpriteCreator.getRealXCoordinate(0.8334f) - SpriteCreator.getRealSizeX(3f/5f)/4 * 4, 0f, 0f);
				buttons[1].transform.localPosition = Vector3.Lerp(firstPosition, secondPosition, animationPercents);
				firstPosition = new Vector3(SpriteCreator.getRealXCoordinate(0.8334f) - SpriteCreator.getRealSizeX(3f/5f)/4 * 2, 0f, 0f);
				secondPosition = new Vector3(SpriteCreator.getRealXCoordinate(0.8334f) - SpriteCreator.getRealSizeX(3f/5f)/4 * 4, 0f, 0f);
				buttons[2].transform.localPosition = Vector3.Lerp(firstPosition, secondPosition, animationPercents);
				firstPosition = new Vector3(SpriteCreator.getRealXCoordinate(0.8334f) - SpriteCreator.getRealSizeX(3f/5f)/4 * 1, 0f, 0f);
				secondPosition = new Vector3(SpriteCreator.getRealXCoordinate(0.8334f) - SpriteCreator.getRealSizeX(3f/5f)/4 * 4, 0f, 0f);
				buttons[3].transform.localPosition = Vector3.Lerp(firstPosition, secondPosition, animationPercents);
				EquipmentMenu.ornamentObject.transform.localScale = new Vector3(1f - animationPercents, 1f - animationPercents, 1f - animationPercents);
			}, delegate() {
				// On completion the collider narrows to width getRealSizeX(0.15), offset left by
				// getRealSizeX(0.2583). Slider 4 is then activated, the item buttons are
				// deactivated, and the highlight reappears at slot 4.
				isSwitchingInProgress = false;
				modesColllider.center = new Vector3(-SpriteCreator.getRealSizeX(0.2583f), 0.7f, 0f);
				modesColllider.size = new Vector3(SpriteCreator.getRealSizeX(0.15f), 3.3f, 0.1f);
				EquipmentMenu.SetActiveSlider(4);
				buttons[0].SetActive(false);
				buttons[1].SetActive(false);
				buttons[2].SetActive(false);
				buttons[3].SetActive(false);
				highlightObject.SetActive(true);
				highlightPosition = 4;
				highlightObject.transform.localPosition = new Vector3(SpriteCreator.getRealXCoordinate(0.8334f) - SpriteCreator.getRealSizeX(3f/5f)/4 * highlightPosition, 0f, 0.1f);
			});
		}
	}

	public void SwitchToNormalMode(EquipmentSlider.SliderTypes defaultSlider) {
		// Runs only when no switch is in progress, skills mode is on and shop items are available.
		// It hides the skill slots and reactivates the item buttons immediately so their grow
		// animation can be seen.
		if (!isSwitchingInProgress && isSkillsMode && PlayerData.preferences.IsShopItemsAvailable) {
			highlightObject.SetActive(false);
			isSwitchingInProgress = true;
			isSkillsMode = false;
			EquipmentMenu.slotComponent.HideSlots();
			buttons[0].SetActive(true);
			buttons[1].SetActive(true);
			buttons[2].SetActive(true);
			buttons[3].SetActive(true);
			// Mirrors the skills animation: the buttons scale with p and lerp from slot 4 back to
			// their own slots, and the skills button returns to slot 0.
			Timer.Add(-0.2f, 0.2f, delegate(float animationPercents) {
				buttons[0].transform.localScale = new Vector3(animationPercents, animationPercents, animationPercents);
				buttons[1].transform.localScale = new Vector3(animationPercents, animationPercents, animationPercents);
				buttons[2].transform.localScale = new Vector3(animationPercents, animationPercents, animationPercents);
				buttons[3].transform.localScale = new Vector3(animationPercents, animationPercents, animationPercents);
				Vector3 firstPosition = new Vector3(SpriteCreator.getRealXCoordinate(0.8334f), 0f, 0f);
				Vector3 secondPosition = new Vector3(SpriteCreator.getRealXCoordinate(0.8334f) - SpriteCreator.getRealSizeX(3f/5f)/4 * 4, 0f, 0f);
				buttons[4].transform.localPosition = Vector3.Lerp(secondPosition, firstPosition, animationPercents);
				firstPosition = new Vector3(SpriteCreator.getRealXCoordinate(0.8334f) - SpriteCreator.getRealSizeX(3f/5f)/4 * 3, 0f, 0f);
				secondPosition = new Vector3(SpriteCreator.getRealXCoordinate(0.8334f) - SpriteCreator.getRealSizeX(3f/5f)/4 * 4, 0f, 0f);
				buttons[1].transform.localPosition = Vector3.Lerp(secondPosition, firstPosition, animationPercents);
				firstPosition = new Vector3(SpriteCreator.getRealXCoordinate(0.8334f) - SpriteCreator.getRealSizeX(3f/5f)/4 * 2, 0f, 0f);
				secondPosition = new Vector3(SpriteCreator.getRealXCoordinate(0.8334f) - SpriteCreator.getRealSizeX(3f/5f)/4 * 4, 0f, 0f);
				buttons[2].transform.localPosition = Vector3.Lerp(secondPosition, firstPosition, animationPercents);
				firstPosition = new Vector3(SpriteCreator.getRealXCoordinate(0.8334f) - SpriteCreator.getRealSizeX(3f/5f)/4 * 1, 0f, 0f);
				secondPosition = new Vector3(SpriteCreator.getRealXCoordinate(0.8334f) - SpriteCreator.getRealSizeX(3f/5f)/4 * 4, 0f, 0f);
				buttons[3].transform.localPosition = Vector3.Lerp(secondPosition, firstPosition, animationPercents);
				EquipmentMenu.ornamentObject.transform.localScale = new Vector3(animationPercents, animationPercents, animationPercents);
			}, delegate() {
				isSwitchingInProgress = false;
				modesColllider.center = new Vector3(0f, 0.7f, 0f);
				modesColllider.size = new Vector3(SpriteCreator.getRealSizeX(0.6666f), 3.3f, 0.1f);
				// Restores the full-width collider, selects the requested slider and puts the
				// highlight at 4 minus the type, so Armors (0) gives slot 4.
				EquipmentMenu.SetActiveSlider((int)defaultSlider);
				highlightObject.SetActive(true);
				highlightPosition = 4 - (int)defaultSlider;
				highlightObject.transform.localPosition = new Vector3(SpriteCreator.getRealXCoordinate(0.8334f) - SpriteCreator.getRealSizeX(3f/5f)/4 * highlightPosition, 0f, 0.1f);
			});
		} else {
			// A refused switch shows the equipment notice only when shop items are unavailable;
			// other refusals do nothing.
			if (!PlayerData.preferences.IsShopItemsAvailable)
				ZeroLevelMenu.ShowEquipmentAttention();
		}
	}

	public void OnColliderClick (GameObject clickedObject, MouseInput.MouseState currentMouseState) {
		// A drag counts once MouseInput reports late movement for the first touch. Leftward
		// movement (negative delta x) in normal mode opens skills, and rightward movement in
		// skills mode returns to Armor.
		if (isCanStartNewSwitching && !isSwitchingInProgress) {
			if (!isSkillsMode) {
				if (currentMouseState == MouseInput.MouseState.Moved) 
					if (MouseInput.clickInfo[0].isMouseLateMoved)
						if (MouseInput.clickInfo[0].deltaClickMousePositionX < 0) {
							isCanStartNewSwitching = false;
							SwitchToSkillsMode();
						}
			} else
				if (currentMouseState == MouseInput.MouseState.Moved) 
					if (MouseInput.clickInfo[0].isMouseLateMoved)
						if (MouseInput.clickInfo[0].deltaClickMousePositionX > 0) {
							isCanStartNewSwitching = false;
							SwitchToNormalMode(EquipmentSlider.SliderTypes.Armors);
						}
		}
		// A release or the enum's zero state re-enables swiping for the next gesture, whatever the
		// mode or switching state.
		if (currentMouseState == MouseInput.MouseState.ButtonUp || currentMouseState == 0)
			isCanStartNewSwitching = true;
	}

	void Update () {
		
	}
}

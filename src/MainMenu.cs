/*
 * Builds and runs the main menu screen. CreateMainMenu constructs it once, with a skill button, a
 * vertical gold line and a click area routed to MapController. It registers the screen with
 * MenuProcessor together with show, hide, back and open callbacks. OnMainMenuShowed refreshes the
 * shared interface pieces and starts a coroutine that waits for an optional promo, and Update
 * plays the theme half a second after isNeedStartAmbient is raised. Other static methods build
 * reusable buttons, cards and gold label backgrounds.
 */
using System;
using System.Collections;
using UnityEngine;

public class MainMenu : MonoBehaviour
{
	public UnityEngine.Camera cameraForModels;

	public static UnityEngine.GameObject menuObject;

	public static MainMenu instance;

	public static UnityEngine.GameObject skillButton;

    public static UnityEngine.GameObject fightButtonPressed;

	public static UnityEngine.GameObject fightButton;

    public static UnityEngine.GameObject settingsButton;

	/// <summary>
	/// One icon for each active skill count from 0 to 3, filled by CreateSkillButton;
	/// SetSkillButtonState leaves exactly one of them visible.
	/// </summary>
	private static GameObject[] skillButtonStates;

	/// <summary>
	/// When raised, Update counts startAmbientTimer down and plays the theme, and isAmbientStarted
	/// stops later requests from restarting it.
	/// </summary>
	public static bool isNeedStartAmbient;

	public static float startAmbientTimer;

	public static bool isAmbientStarted;

	/// <summary>
	/// While this dialog exists, the back action hides it instead of opening the exit menu, and
	/// showing the menu destroys it.
	/// </summary>
	public static DialogWindow infoDialog;

	/// <summary>
	/// NotificationsEnumerator checks this once and resets it to NoneBleat, so each request leads
	/// to at most one promo check.
	/// </summary>
	public static FacebookPromoMenu.CounterType fb_counter_check;

	public static bool isMenuOpened;

	public static bool exitDialogFromSettingsMenu;

	public static Vector2 skillCardSize;

	static MainMenu()
	{
		MainMenu.skillButtonStates = new UnityEngine.GameObject[4];
		MainMenu.isNeedStartAmbient = false;
		MainMenu.startAmbientTimer = 0.5f;
		MainMenu.isAmbientStarted = false;
		MainMenu.fb_counter_check = FacebookPromoMenu.CounterType.NoneBleat;
		MainMenu.isMenuOpened = false;
		MainMenu.skillCardSize = new Vector2(3.611111f, 4.055555f);
	}

	private void Awake()
	{
		MainMenu.instance = this;
	}

	/// <summary>
	/// The countdown only runs while the flag is set. At 60 frames per second the 0.5 s wait lasts
	/// about 30 frames, and the timer is then reset so the next request waits again.
	/// </summary>
	private void Update()
	{
		if (MainMenu.isNeedStartAmbient)
		{
			if (MainMenu.startAmbientTimer <= 0f)
			{
				MainMenu.isNeedStartAmbient = false;
				MainMenu.startAmbientTimer = 0.5f;
				if (!MainMenu.isAmbientStarted)
				{
					PlaySound.PlayAmbient("MainMenuTheme", 1f, true, 1f);
					MainMenu.isAmbientStarted = true;
				}
			}
			else
			{
				MainMenu.startAmbientTimer -= Time.deltaTime;
			}
		}
	}

	/// <summary>
	/// Places card index 0 to 2 in three slots, each W/3 apart, where W = getRealSizeX(0.6666),
	/// with index 1 at getRealXCoordinate(0.6666). The term (W/3 − c)/4·(1 − i) uses c, two thirds
	/// of the card width (about 2.383). It moves index 0 right and index 2 left by the same amount,
	/// and leaves index 1 unchanged. Half the small left stone sprite's width is subtracted from
	/// every result.
	/// </summary>
	public static float GetSameCardPosition(int cardIndex)
	{
		Vector2 cardSize = MainMenu.skillCardSize;
		cardSize *= 0.66f;
		return SpriteCreator.getRealXCoordinate(0.6666f) - SpriteCreator.getRealSizeX(0.6666f) / 3f + (float)cardIndex * SpriteCreator.getRealSizeX(0.6666f) / 3f + (SpriteCreator.getRealSizeX(0.6666f) / 3f - cardSize.x) / 4f * (float)(1 - cardIndex) - SpriteCreator.GetSpriteSize("Atlases/Interface2", "stone_back_small_left.png").x / 2f;
	}

	/// <summary>
	/// Fills interface slots 0 to 2 with the zero-level frame, the player model and this menu;
	/// RegisterInterface also receives this method as the open callback.
	/// </summary>
	public static void OpenMenu()
	{
		MenuProcessor.AttachInterface(0, "ZeroLevelMenu", false);
		MenuProcessor.AttachInterface(1, "PlayerModel", false);
		MenuProcessor.AttachInterface(2, "MainMenu", false);
	}

	public static UnityEngine.GameObject CreateMainMenu(string menuName)
	{
		// If MenuProcessor already holds an interface named menuName, it is returned and nothing
		// is rebuilt.
		MainMenu.menuObject = MenuProcessor.GetInterface(menuName);
		if (MainMenu.menuObject == null)
		{
			MainMenu.menuObject = new UnityEngine.GameObject(menuName);
			MainMenu.skillButton = MainMenu.CreateSkillButton(MainMenu.menuObject.transform, "SelectSkillButton", new MouseInput.ButtonClickDelegate(MainMenu.OpenSkillMenu), 0.9f);
			MainMenu.skillButton.transform.localPosition = new Vector3(ZeroLevelMenu.GetObjectPositionInGroup(0.333f, 0.02f, -2.82f, 5), -4.1f, -0.1f);
            UnityEngine.GameObject goldLine = ZeroLevelMenu.CreateTileObject("GoldLineBottom", "Atlases/Interface2", "gold_line.png", 2, 1f, new Vector2(0f, 0f), true, false);
			goldLine.transform.parent = MainMenu.menuObject.transform;
			goldLine.transform.localEulerAngles = new Vector3(0f, 0f, 90f);
			goldLine.transform.localPosition = new Vector3(SpriteCreator.getRealXCoordinate(0.34f), -5f, -0.1f);
			// On resize the line keeps its initial z of -0.1, so its draw depth does not
			// change.
			OnResize.AddTrackedObject(goldLine.transform, delegate(Transform objectTransform)
			{
				objectTransform.localPosition = new Vector3(SpriteCreator.getRealXCoordinate(0.34f), -5f, -0.1f);
			});
            // Made into a button W wide and 8 high, with its collider centre lowered by 1, so
            // clicks on the map area go to MapController.
            UnityEngine.GameObject mapCollider = new UnityEngine.GameObject("MapCollider");
			mapCollider.transform.parent = MainMenu.menuObject.transform;
			mapCollider.transform.position = new Vector3(SpriteCreator.getRealXCoordinate(0.33f) + 4f, 0f, 0f);
			MouseInput.MakeButton(mapCollider, SpriteCreator.getRealSizeX(0.6666f), 8f, new MouseInput.ButtonClickDelegate(MapController.OnMapControllerClick));
			mapCollider.GetComponent<BoxCollider>().center = new Vector3(0f, -1f, 0f);
			OnResize.AddTrackedObject(mapCollider.transform, delegate(Transform objectTransform)
			{
				objectTransform.position = new Vector3(SpriteCreator.getRealXCoordinate(0.6666f), 0f, 0f);
			});
			// Must come after CreateSkillButton, which fills the skillButtonStates read here.
			MainMenu.SetBottomButtonsState();
			// The third callback is the back action: it hides an open info dialog unless that
			// dialog is already animating, and otherwise opens the exit menu.
			MenuProcessor.RegisterInterface(MainMenu.menuObject, new MenuProcessor.CallBackDelegate(MainMenu.OnMainMenuShowed), new MenuProcessor.CallBackDelegate(MainMenu.OnMainMenuHided), delegate
			{
				if (MainMenu.infoDialog != null)
				{
					if (!MainMenu.infoDialog.IsAnimated)
					{
						MainMenu.infoDialog.StartHiddingDialog(null);
					}
				}
				else
				{
					ExitMenu.OpenMenu();
				}
			}, new MenuProcessor.CallBackDelegate(MainMenu.OpenMenu));
			MainMenu.menuObject.SetActive(false);
		}
		return MainMenu.menuObject;
	}

	private static void OnMainMenuHided()
	{
		MapController.Show(false);
        MainMenu.isMenuOpened = false;
	}

	private static void OnMainMenuShowed()
	{
        MainMenu.isMenuOpened = true;
        // After DestroyImmediate, Unity's null comparison reports the field as null, so the back
        // action moves on to the exit menu.
        if (MainMenu.infoDialog != null)
		{
			UnityEngine.Object.DestroyImmediate(MainMenu.infoDialog.gameObject);
		}
		// While ChordComponent.isSystemStarted is true, only stone visibility changes and the
		// settings button is hidden; otherwise the lives, avatar, model and skill icon are
		// refreshed from PlayerData.preferences.
		if (!ChordComponent.isSystemStarted)
		{
			MainInterface.lastOpenedInterface = "MainMenu";
			ZeroLevelMenu.SetButtonStates(false, true, true, true, true, true);
			ZeroLevelMenu.SetBigStoneVisibleState(false, false, false, false, true);
			MoneyPanelLayer.UpdateLivesCount();
			ZeroLevelMenu.CreatePlayerAvatarFromPreferences();
			PlayerModelMenu.InstantiatePlayerModel(PlayerData.preferences.skins, PlayerData.preferences.weaponDurabilityLevel, PlayerData.preferences.shieldDurabilityLevel, true, false);
			MainMenu.SetBottomButtonsState();
			// The coroutine ends once the promo, if one is shown, has finished.
			MainMenu.instance.StartCoroutine(MainMenu.instance.NotificationsEnumerator());
		}
		else
		{
			ZeroLevelMenu.SetBigStoneVisibleState(false, false, true, true, false);
			MainMenu.settingsButton.SetActive(false);
		}
	}

	/// <summary>
	/// async_process is a wait flag in which 0 means the promo is still open. When a counter type
	/// is pending and the promo is needed, fin_delegate sets the flag to 1, and the coroutine
	/// yields once per frame until then. Otherwise the flag is set at once and no frame is spent
	/// waiting.
	/// </summary>
	private IEnumerator NotificationsEnumerator()
	{
		int async_process = 1;
		async_process = 0;

		if (MainMenu.fb_counter_check != FacebookPromoMenu.CounterType.NoneBleat)
		{
			if (FacebookPromoMenu.IsNeedShowPromo(MainMenu.fb_counter_check))
			{
				FacebookPromoMenu.fin_delegate = delegate
				{
					async_process = 1;
				};
				FacebookPromoMenu.ShowFacebookPromoMenu(false);
			}else
			{
				async_process = 1;
			}
			
			// Reset before waiting, so showing the menu again during the promo does not start a
			// second check.
			MainMenu.fb_counter_check = FacebookPromoMenu.CounterType.NoneBleat;

			while (async_process == 0)
			{
				yield return false;
			}
		}
		
		async_process = 1;			// ничего не происходит

		while (async_process == 0)
		{
			yield return false;
		}
		yield break;
	}

	private static void OpenAchievmentMenu(UnityEngine.GameObject clickedObject, MouseInput.MouseState currentMouseState)
	{
		if (currentMouseState == MouseInput.MouseState.ButtonUp)
		{
			// Slot 2 is the slot that OpenMenu gives to this menu.
			MenuProcessor.AttachInterface(2, "AchievementsMenu", false);
		}
	}

	private static void OpenLeaderboardMenu(UnityEngine.GameObject clickedObject, MouseInput.MouseState currentMouseState)
	{
		if (currentMouseState == MouseInput.MouseState.ButtonUp)
		{
		}
	}

	/// <summary>
	/// Runs behind the loading overlay, and the operation starts only after the overlay's opening
	/// animation ends. The operation sets isSkillsMode to false and then sends a ButtonUp click, so
	/// the mode handler always starts from that state. LoadingMenu.Hide then works because the
	/// overlay's flag is already set by that point.
	/// </summary>
	public static void OpenSkillMenu(UnityEngine.GameObject clickedObject, MouseInput.MouseState currentMouseState)
	{
		if (currentMouseState == MouseInput.MouseState.ButtonUp)
		{
			LoadingMenu.OpenMenu(delegate
			{
				EquipmentMenu.OpenMenu();
				EquipmentMenu.modeSliderComponent.isSkillsMode = false;
				EquipmentMenu.modeSliderComponent.OnSkillModeButtonClick(null, MouseInput.MouseState.ButtonUp);
				LoadingMenu.Hide();
			});
		}
	}

	public static void RepairWeapon(UnityEngine.GameObject clickedObject, MouseInput.MouseState currentMouseState)
	{
	}

	public static void RepairShield(UnityEngine.GameObject clickedObject, MouseInput.MouseState currentMouseState)
	{
	}

	public static void OpenCommunityPage(UnityEngine.GameObject clickedObject, MouseInput.MouseState currentMouseState)
	{
		if (currentMouseState == MouseInput.MouseState.ButtonUp)
		{
			BaseFunctions.OpenPageOverFacebook("YOUR_FACEBOOK_PAGE_ID");
		}
	}

	private static void SetBottomButtonsState()
	{
		MainMenu.SetSkillButtonState();
		MainMenu.SetRepairWeaponButtonState();
		MainMenu.SetRepairShieldButtonState();
	}

	/// <summary>
	/// CreateSkillButton must have run first, and ActiveSkillsCount must be 0 to 3, or the index
	/// falls outside the four-element array. For example, a count of 2 leaves only cards_icon_2
	/// visible.
	/// </summary>
	public static void SetSkillButtonState()
	{
		GameObject[] skillIcons = MainMenu.skillButtonStates;
		for (int i = 0; i < skillIcons.Length; i++)
		{
			GameObject skillIcon = skillIcons[i];
			skillIcon.SetActive(false);
		}
		MainMenu.skillButtonStates[PlayerData.preferences.ActiveSkillsCount].SetActive(true);
	}

	public static void SetRepairWeaponButtonState()
	{
	}

	public static void SetRepairShieldButtonState()
	{
	}

	/// <summary>
	/// Layers in z against the base: the shadow sits 0.1 behind, the black face at -0.05, the icons
	/// at -0.2 and the active sprite at -0.4. The shadow's y offset scales with size, giving -0.396
	/// for size 0.9. The four icons share one spot and are written to the static skillButtonStates.
	/// </summary>
	private static UnityEngine.GameObject CreateSkillButton(Transform parent, string buttonName, MouseInput.ButtonClickDelegate action, float size = 1f)
	{
		UnityEngine.GameObject button = SkinButton.CreateMediumBackground(parent, buttonName, size);
		UnityEngine.GameObject activeSprite = SpriteCreator.CreateSpriteFromAtlas("ButtonActive", "Atlases/Interface2", "button_small_active.png", size * 1.2f);
		ZeroLevelMenu.SetParentAndPosition(button, activeSprite, new Vector3(0f, 0f, -0.4f), false);
		UnityEngine.GameObject bottomShadow = SpriteCreator.CreateSpriteFromAtlas("BottomShadow", "Atlases/Interface2", "big_button_shadow_bottom.png", new Vector2(0.5f, 1f), size, false, false, 1.22f, -1f);
		ZeroLevelMenu.SetParentAndPosition(button, bottomShadow, new Vector3(0f, -0.44f * size, 0.1f), false);
		UnityEngine.GameObject blackButton = SpriteCreator.CreateSpriteFromAtlas("BlackButton", "Atlases/Interface2", "button_black.png", new Vector2(0.5f, 0.5f), 1f, false, false, -1f, -1f);
		ZeroLevelMenu.SetParentAndPosition(button, blackButton, new Vector3(0f, 0f, -0.05f), false);
		ButtonScript.MakeButton(button, new UnityEngine.GameObject[0], new UnityEngine.GameObject[]
		{
			activeSprite
		}, action, 1.2f, 1.2f, true);
		for (int i = 0; i < 4; i++)
		{
			MainMenu.skillButtonStates[i] = SpriteCreator.CreateSpriteFromAtlas("ButtonIcon", "Atlases/Interface2", "cards_icon_" + i.ToString() + ".png", size);
			ZeroLevelMenu.SetParentAndPosition(button, MainMenu.skillButtonStates[i], new Vector3(0f, 0f, -0.2f), false);
		}
		return button;
	}

	/// <summary>
	/// Small round button with an icon from the interface atlas; isNeedShadow adds the shadow under
	/// it.
	/// </summary>
	public static UnityEngine.GameObject CreateSmallButton(string buttonName, string iconName, MouseInput.ButtonClickDelegate action, bool isNeedShadow)
	{
		UnityEngine.GameObject button = SpriteCreator.CreateSpriteFromAtlas(buttonName, "Atlases/Interface2", "button_small.png", 1f);
		UnityEngine.GameObject activeSprite = SpriteCreator.CreateSpriteFromAtlas("ButtonActive", "Atlases/Interface2", "button_small_active.png", 1.2f);
		ZeroLevelMenu.SetParentAndPosition(button, activeSprite, new Vector3(0f, 0f, -0.4f), false);
		UnityEngine.GameObject buttonIcon = SpriteCreator.CreateSpriteFromAtlas("ButtonIcon", "Atlases/Interface2", iconName, 1f);
		ZeroLevelMenu.SetParentAndPosition(button, buttonIcon, new Vector3(0f, 0f, -0.2f), false);
		if (isNeedShadow)
		{
			UnityEngine.GameObject bottomShadow = SpriteCreator.CreateSpriteFromAtlas("BottomShadow", "Atlases/Interface2", "big_button_shadow_bottom.png", new Vector2(0.5f, 1f), 1f, false, false, -1f, -1f);
			ZeroLevelMenu.SetParentAndPosition(button, bottomShadow, new Vector3(0f, -0.44f, 0.1f), false);
		}
		ButtonScript.MakeButton(button, new UnityEngine.GameObject[0], new UnityEngine.GameObject[]
		{
			activeSprite
		}, action, 1.2f, 1.2f, true);
		return button;
	}

	/// <summary>
	/// A skill card: the card face with the skill's picture on it.
	/// </summary>
	public static UnityEngine.GameObject CreateCard(string cardName, int skillIndex, float size)
	{
		UnityEngine.GameObject card = SpriteCreator.CreateSpriteFromAtlas(cardName, "Atlases/Interface2", "card_back.png", size);
		// Picks the icon by index, so skillIndex 3 loads card_3.png, placed 0.1 in front of the
		// card face.
		UnityEngine.GameObject cardIcon = SpriteCreator.CreateSpriteFromAtlas("CardIcon", "Atlases/Interface2", "card_" + skillIndex.ToString() + ".png", size);
		ZeroLevelMenu.SetParentAndPosition(card, cardIcon, new Vector3(0f, 0f, -0.1f), false);
		return card;
	}

	/// <summary>
	/// Builds a bar from a left cap at -width, a middle piece stretched on x by
	/// 216·width/heightMultiplier and a right cap at +width. For width 1.5 and heightMultiplier 1,
	/// the middle scale is 324. The big variant makes its right cap from back_gold_left_big.png
	/// with the seventh argument true.
	/// </summary>
	public static UnityEngine.GameObject CreateYellowBackground(string objectName, float width, string labelText, float textSize = 0.22f, float heightMultiplier = 1f, bool isSmallSprite = true)
	{
		UnityEngine.GameObject background = new UnityEngine.GameObject(objectName);
		UnityEngine.GameObject leftPart = SpriteCreator.CreateSpriteFromAtlas("LeftPart", "Atlases/Interface2", isSmallSprite ? "back_gold_left.png" : "back_gold_left_big.png", new Vector2(1f, 0.5f), heightMultiplier, false, false, -1f, -1f);
		leftPart.transform.parent = background.transform;
		leftPart.transform.localPosition = new Vector3(-width, 0f, 0f);
		UnityEngine.GameObject tilePart = SpriteCreator.CreateSpriteFromAtlas("TilePart", "Atlases/Interface2", isSmallSprite ? "back_gold_tail.png" : "back_gold_tail_big.png", heightMultiplier);
		tilePart.transform.parent = background.transform;
		tilePart.transform.localScale = new Vector3(216f * width * 1f / heightMultiplier, 1f, 1f);
		if (isSmallSprite)
		{
            UnityEngine.GameObject rightPart = SpriteCreator.CreateSpriteFromAtlas("RightPart", "Atlases/Interface2", "back_gold_right.png", new Vector2(0f, 0.5f), heightMultiplier, false, false, -1f, -1f);
			rightPart.transform.parent = background.transform;
			rightPart.transform.localPosition = new Vector3(width, 0f, 0f);
		}
		else
		{
            UnityEngine.GameObject rightPart = SpriteCreator.CreateSpriteFromAtlas("RightPart", "Atlases/Interface2", "back_gold_left_big.png", new Vector2(0f, 0.5f), heightMultiplier, false, true, -1f, -1f);
			rightPart.transform.parent = background.transform;
			rightPart.transform.localPosition = new Vector3(width, 0f, 0f);
		}
        // Two copies of the text: a dark red one at y -0.1, z -0.1, and a white one 0.03 lower and
        // 0.05 further forward, so the dark copy shows as an offset edge.
        UnityEngine.GameObject label = SpriteCreator.createTextLabel("WaitLabel", labelText, textSize, TextAnchor.MiddleCenter, TextAlignment.Center, new Color(0.19607843f, 0f, 0f), null);
		label.transform.parent = background.transform;
		label.transform.localPosition = new Vector3(0f, -0.1f, -0.1f);
		label = SpriteCreator.createTextLabel("WaitLabel", labelText, textSize, TextAnchor.MiddleCenter, TextAlignment.Center, Color.white, null);
		label.transform.parent = background.transform;
		label.transform.localPosition = new Vector3(0f, -0.13f, -0.15f);
		return background;
	}

	/// <summary>
	/// Only alpha varies; the RGB components are fixed.
	/// </summary>
	public static Color GetBrownColor(float alpha = 1f)
	{
		return new Color(0.34509805f, 0.02745098f, 0f, alpha);
	}
}

/*
 * Builds and drives the top-level menu frame: a background, a gold-and-crystals button, an
 * achievements button, a notification horn, stone borders, gold lines and a paper area. All state
 * lives in static fields, so every caller shares one menu, built once by CreateZeroLevelMenu and
 * registered with MenuProcessor, whose show and hide callbacks set isZeroLevelMenuShowed and
 * remove the info dialog. Positions are given as screen fractions converted through SpriteCreator,
 * and most are set inside OnChangeScreenSize delegates handed to OnResize.AddTrackedObject.
 * SetBigStoneVisibleState rearranges the stones, gold lines and paper and rebuilds both small
 * stones. An instance's Update animates the battle notification panel, the horn's pulse and slide,
 * and the life regeneration labels, all driven by flag fields that other code sets.
 */
using System;
using UnityEngine;

/// <summary>
/// Only Start and Update need an instance; every other member is static and can be called without
/// one.
/// </summary>
public class ZeroLevelMenu : MonoBehaviour
{
	/// <summary>
	/// Set true by OnMenuShowing and false by OnZeroMenuHiding; no other code in this class writes
	/// it.
	/// </summary>
	public static bool isZeroLevelMenuShowed = false;

	public static GameObject playerFlagObject;

	public static TextMesh playerNameMesh;

	public static GameObject zeroLevelMenu;

	public static GameObject bottomStone;

	public static GameObject goldLineBottom;

	public static GameObject goldLineTop;

	public static GameObject bottomSmallStone;

	public static GameObject topSmallStone;

	public static GameObject leftPaper;

	public static GameObject paperTile;

	/// <summary>
	/// Horn slide requests: Update reads isNeedShowHorn and isNeedHideHorn, moves the horn over 0.5
	/// seconds using hornShowTimer, then clears the request and updates isHornShowed.
	/// </summary>
	public static bool isNeedShowHorn = false;

	public static bool isNeedHideHorn = false;

	public static bool isHornShowed = false;

	public static float hornShowTimer = 0f;

	public static int lasNotificationCount = 0;

	public static bool isNeedPulseHorn = false;

	/// <summary>
	/// -1 means no sender; OnAcceptNotificationClick sends a confirmation only when this holds
	/// another id.
	/// </summary>
	public static int currentNotificationSenderId = -1;

	/// <summary>
	/// Notification panel flags read by Update: the show flag starts the slide-in, the hide flag
	/// switches to the slide-out once the panel is fully in, and isNotificationAvatarShowed marks
	/// the panel as fully on screen.
	/// </summary>
	public static bool isNeedShowNotificationAvatar = false;

	public static bool isNeedHideNotificationAvatar = false;

	public static bool isNotificationAvatarShowed = false;

	public static bool isRandomInvite = false;

	public static GameObject notificationFaderObject;

	public static GameObject notificationMainObject;

	public static GameObject notificationAvatar;

	public static GameObject notificationNameLabel;

	public static GameObject notificationFightLabel;

	public static GameObject notificationFightIcon;

	public static GameObject notificationDeclineCollider;

	/// <summary>
	/// Each notification timer counts seconds from zero; the show and hide timers stop at 1, and
	/// the swap timer wraps to 0 after passing 1.5.
	/// </summary>
	public static float notificationShowTimer;

	public static float notificationHideTimer;

	public static float notificationSwapIconsTimer;

	public static float notificationDelayTimer;

	public static GameObject notificationsButton;

	public static GameObject liveButton;

	public static GameObject GoldAndCrystalsButton;

	public static GameObject achievementsButton;

	public static GameObject leaderboardsButton;

	public static NewItemNotification achievementsButtonCounter;

	public static GameObject ShopButton;

	public static NewItemNotification notificationComponent;

	public static GameObject CloseButton;

	public static GameObject[] playerHeartsSprites;

	public static GameObject mainHeart;

	public static GameObject timeRegenBackground;

	public static TextMesh regenerateTime;

	public static TextMesh regenerateTimeShadow;

	public static TextMesh playerGold;

	public static TextMesh playerCrystals;

	public static TextMesh playerLives;

	public static GameObject playerLivesObject;

	/// <summary>
	/// These five record the arguments of the last SetBigStoneVisibleState call; isTopStoneShowed
	/// is stored as the inverse of isNeedHideTopStone.
	/// </summary>
	public static bool isBottomStoneSolid;

	public static bool isFullscreen;

	public static bool isBottomStoneShowed;

	public static bool isPaperShowed;

	public static bool isTopStoneShowed;

	/// <summary>
	/// Holds at most one dialog: ShowEquipmentAttention destroys any earlier one before making a
	/// new one, and hiding the menu destroys it too.
	/// </summary>
	public static DialogWindow infoDialog;

	/// <summary>
	/// pulseTimer runs from 0 to 0.5 seconds for each half of a pulse; startScale and endScale swap
	/// at the end of each half, so the horn's scale goes 1 to 1.5 and back once per second.
	/// </summary>
	public static float pulseTimer = 0f;

	public static int lastGold;

	public static bool isNeedAnimateGold;

	public static float goldAnimationTimer;

	public static float startScale = 1f;

	public static float endScale = 1.5f;

	/// <summary>
	/// Widths of the six top-bar slots by index, read by GetButtonPositionWithPresetSizes; slot 0
	/// holds the gold and crystals button and slot 3 the achievements button.
	/// </summary>
	public static float[] buttonSizesPreset = new float[]
	{
		2.2592f,
		1.037f,
		1.037f,
		1.037f,
		1.037f,
		1.037f
	};

	/// <summary>
	/// Reparents child and places it at position, either once or through a resize delegate
	/// registered with OnResize.AddTrackedObject. If parent or child is null nothing changes, and
	/// child is returned either way, so a call can be used directly in an assignment.
	/// </summary>
	public static GameObject SetParentAndPosition(GameObject parent, GameObject child, Vector3 position, bool isNeedTrackPosition = false)
	{
		if (parent != null && child != null)
		{
			child.transform.parent = parent.transform;
			if (!isNeedTrackPosition)
			{
				child.transform.localPosition = position;
			}
			else
			{
				// The lambda captures position, so the same local offset is applied again each
				// time the tracked delegate runs.
				OnResize.AddTrackedObject(child.transform, delegate(Transform objectTransform)
				{
					objectTransform.localPosition = position;
				});
			}
		}
		return child;
	}

	/// <summary>
	/// Like the overload above, but the caller's delegate computes the position, so the position
	/// can depend on values such as screen coordinates that are read when the delegate runs.
	/// </summary>
	public static GameObject SetParentAndPosition(GameObject parent, GameObject child, OnResize.OnChangeScreenSize resizeDelegate)
	{
		if (parent != null && child != null)
		{
			child.transform.parent = parent.transform;
			OnResize.AddTrackedObject(child.transform, resizeDelegate);
		}
		return child;
	}

	/// <summary>
	/// Splits the span from startOffset + sideOffset to 1 - sideOffset into elementsInGroup equal
	/// cells and returns the centre of cell indexInGroup, converted by
	/// SpriteCreator.getRealXCoordinate. Example with GetButtonPosition's values 0.53, 0 and 5: the
	/// span is 0.47 and each cell 0.094 wide, so index 0 maps to 0.53 + 0.047 = 0.577 and index 4
	/// to 0.53 + 0.423 = 0.953.
	/// </summary>
	public static float GetObjectPositionInGroup(float startOffset, float sideOffset, float indexInGroup, int elementsInGroup)
	{
		return SpriteCreator.getRealXCoordinate(startOffset + sideOffset + (1f - startOffset - sideOffset * 2f) * (indexInGroup * 2f + 1f) / ((float)elementsInGroup * 2f));
	}

	/// <summary>
	/// The index is a float, so a fractional value lands between cell centres; 0 to 4 give the five
	/// centres.
	/// </summary>
	public static float GetButtonPosition(float buttonIndex)
	{
		return ZeroLevelMenu.GetObjectPositionInGroup(0.53f, 0f, buttonIndex, 5);
	}

	/// <summary>
	/// Lays the preset widths out left to right in an area 0.6667 of the screen wide that starts at
	/// fraction 0.3333, with equal gaps before, between and after the buttons, and returns the
	/// centre x of button buttonIndex. Indices past the end of the preset table return 0.
	/// </summary>
	public static float GetButtonPositionWithPresetSizes(int buttonIndex)
	{
		if (buttonIndex >= ZeroLevelMenu.buttonSizesPreset.Length)
		{
			return 0f;
		}
		// getRealSizeX converts a width, while getRealXCoordinate in the return converts a
		// position; the two are mixed on purpose, since the offsets are widths added to the area's
		// left edge.
		float areaWidth = SpriteCreator.getRealSizeX(0.6667f);
		float presetWidthSum = 0f;
		for (int i = 0; i < ZeroLevelMenu.buttonSizesPreset.Length; i++)
		{
			// The sum of the presets is 2.2592 + 5 * 1.037 = 7.4442. If the usable width is under
			// that, gap turns negative and the buttons overlap instead of failing.
			presetWidthSum += ZeroLevelMenu.buttonSizesPreset[i];
		}
		// There is one more gap than there are buttons. Example: if areaWidth is 10 units, seven
		// gaps share 10 - 7.4442 = 2.5558, so gap is about 0.3651.
		float gap = (areaWidth - presetWidthSum) / (float)(ZeroLevelMenu.buttonSizesPreset.Length + 1);
		// buttonOffset runs from the left edge of the area to the left edge of button buttonIndex: one
		// leading gap, plus the width and trailing gap of each earlier button.
		float buttonOffset = gap;
		for (int j = 0; j < buttonIndex; j++)
		{
			buttonOffset += ZeroLevelMenu.buttonSizesPreset[j] + gap;
		}
		// Half the button's own width moves from its left edge to its centre. Continuing the
		// example, button 0 is centred about 0.3651 + 1.1296 = 1.4947 units into the area, and
		// button 3 at 4 gaps + 2.2592 + 1.037 + 1.037 + 0.5185, about 6.3121 units in.
		return SpriteCreator.getRealXCoordinate(0.3333f) + buttonOffset + ZeroLevelMenu.buttonSizesPreset[buttonIndex] / 2f;
	}

	/// <summary>
	/// Returns the menu MenuProcessor already holds under menuName; otherwise builds the whole
	/// hierarchy, stores its parts in the static fields, registers it and leaves it inactive. The
	/// static fields keep whatever was built last.
	/// </summary>
	public static GameObject CreateZeroLevelMenu(string menuName)
	{
		ZeroLevelMenu.zeroLevelMenu = MenuProcessor.GetInterface(menuName);
		if (ZeroLevelMenu.zeroLevelMenu == null)
		{
			ZeroLevelMenu.zeroLevelMenu = new GameObject(menuName);
			// The background is anchored at its right edge, and its tracked x is 0.03 left of the
			// 0.34 screen fraction.
			GameObject background = SpriteCreator.CreateSpriteFromAtlas("Knight_back", "Atlases/Interface2", "back_new.png", new Vector2(1f, 0.5f), 1.1f, false, false, -1f, -1f);
			ZeroLevelMenu.SetParentAndPosition(ZeroLevelMenu.zeroLevelMenu, background, delegate(Transform objectTransform)
			{
				objectTransform.localPosition = new Vector3(SpriteCreator.getRealXCoordinate(0.34f) - 0.03f, 0f, 5f);
			});
			GameObject buttonContent = new GameObject("ButtonConent");
			GameObject goldIcon = SpriteCreator.CreateSpriteFromAtlas("GoldIcon", "Atlases/Interface2", "gold_small.png", 0.55f);
			ZeroLevelMenu.SetParentAndPosition(buttonContent, goldIcon, new Vector3(-0.65f, 0.15f, -0.1f), false);
			// The labels start from the stored gold and crystal counts; playerGold and
			// playerCrystals keep the TextMesh components so the counts can be rewritten later
			// without rebuilding.
			GameObject goldLabel = SpriteCreator.createTextLabel("GoldCount", PlayerData.preferences.goldCount.ToString(), 0.1105f, TextAnchor.MiddleRight, TextAlignment.Right, Color.yellow, null);
			ZeroLevelMenu.SetParentAndPosition(buttonContent, goldLabel, new Vector3(0.9f, 0.12f, -0.1f), false);
			ZeroLevelMenu.playerGold = goldLabel.GetComponent<TextMesh>();
			GameObject crystalsIcon = SpriteCreator.CreateSpriteFromAtlas("CrystalsIcon", "Atlases/Interface3", "crystals_icon.png", 0.55f);
			ZeroLevelMenu.SetParentAndPosition(buttonContent, crystalsIcon, new Vector3(-0.69f, -0.24f, -0.1f), false);
			GameObject crystalsLabel = SpriteCreator.createTextLabel("CrystalsCount", PlayerData.preferences.crystallsCount.ToString(), 0.1105f, TextAnchor.MiddleRight, TextAlignment.Right, Color.green, null);
			ZeroLevelMenu.SetParentAndPosition(buttonContent, crystalsLabel, new Vector3(0.9f, -0.2f, -0.1f), false);
			ZeroLevelMenu.playerCrystals = crystalsLabel.GetComponent<TextMesh>();
			// The icons and labels are all children of buttonContent, which MakeLongButton
			// receives as the button's content.
			ZeroLevelMenu.GoldAndCrystalsButton = ButtonScript.MakeLongButton("GoldAndCrystalsButton", buttonContent, new MouseInput.ButtonClickDelegate(ZeroLevelMenu.OnCrystalsButtonClicked), 6, "brown", 1f);
			ZeroLevelMenu.SetParentAndPosition(ZeroLevelMenu.zeroLevelMenu, ZeroLevelMenu.GoldAndCrystalsButton, delegate(Transform objectTransform)
			{
				objectTransform.localPosition = new Vector3(ZeroLevelMenu.GetButtonPositionWithPresetSizes(0), 4.25f, -5f);
			});
			ZeroLevelMenu.achievementsButton = SkinButton.CreateSmall("AchievementsButton", "achievements.png", new MouseInput.ButtonClickDelegate(ZeroLevelMenu.OnAchievementsButtonClicked), false, "Atlases/Interface2", 1f, 0.76f, 1f);
			ZeroLevelMenu.achievementsButton.transform.parent = ZeroLevelMenu.zeroLevelMenu.transform;
			// Achievements takes preset slot 3; no button is placed in slots 1, 2, 4 or 5 in this
			// method.
			OnResize.AddTrackedObject(ZeroLevelMenu.achievementsButton.transform, delegate(Transform objectTransform)
			{
				float positionZ = -5f;
				objectTransform.localPosition = new Vector3(ZeroLevelMenu.GetButtonPositionWithPresetSizes(3), 4.25f, positionZ);
			});
			// The counter is a child of the achievements button, so it moves with the button
			// whenever the resize delegate repositions it.
			ZeroLevelMenu.achievementsButtonCounter = NewItemNotification.CreateComponent();
			ZeroLevelMenu.SetParentAndPosition(ZeroLevelMenu.achievementsButton, ZeroLevelMenu.achievementsButtonCounter.gameObject, new Vector3(0.456f, 0.376f, -0.5f), false);
			Color flagColor = (Color)AvatarComponent.flagColors[PlayerData.preferences.flagColor];
			ZeroLevelMenu.CreatePlayerAvatarFromPreferences();
			// The horn is anchored at its left edge. While isHornShowed is false, its tracked x is
			// one unit left of getRealXCoordinate(0), the start point of the slide-in in Update.
			ZeroLevelMenu.notificationsButton = SpriteCreator.CreateSpriteFromAtlas("NotificationListButton", "Atlases/Interface3", "horn.png", new Vector2(0f, 0.5f), 1f, false, false, -1f, -1f);
			ZeroLevelMenu.notificationsButton.transform.parent = ZeroLevelMenu.zeroLevelMenu.transform;
			OnResize.AddTrackedObject(ZeroLevelMenu.notificationsButton.transform, delegate(Transform objectTransform)
			{
				objectTransform.localPosition = new Vector3(SpriteCreator.getRealXCoordinate(0f) + ((!ZeroLevelMenu.isHornShowed) ? -1f : 0f), -2.2f, -40f);
			});
			// Releasing the horn stops the pulse and resets the scale, because Update's
			// non-pulsing branch resets only the timers and would otherwise leave the horn at
			// whatever scale the last frame set.
			MouseInput.MakeButton(ZeroLevelMenu.notificationsButton, 1.2f, 1.2f, delegate(GameObject clickedObject, MouseInput.MouseState currentMouseState)
			{
				if (currentMouseState == MouseInput.MouseState.ButtonUp)
				{
					ZeroLevelMenu.isNeedPulseHorn = false;
					ZeroLevelMenu.notificationsButton.transform.localScale = Vector3.one;
				}
			});
			// The big bottom stone is made of a tiled middle, left and right caps, and tiled top
			// and bottom edges, all under bottomStone so SetBigStoneVisibleState can switch it on
			// and off as one unit.
			ZeroLevelMenu.bottomStone = new GameObject("BottomStoneObject");
			ZeroLevelMenu.bottomStone.transform.parent = ZeroLevelMenu.zeroLevelMenu.transform;
			GameObject stoneTile = ZeroLevelMenu.CreateTileObject("StonTile", "Atlases/Interface2", "stone_back_big_texture.png", 10, 1f, new Vector2(0f, 0.5f), false, false);
			stoneTile.transform.parent = ZeroLevelMenu.bottomStone.transform;
			stoneTile.transform.localScale = new Vector3(1f, 1.01f, 1f);
			OnResize.AddTrackedObject(stoneTile.transform, delegate(Transform objectTransform)
			{
				// Heights here are taken from the big left cap's sprite: the middle tile sits
				// about half that height up, and the top edge sits the full height above
				// getRealYCoordinate(0).
				objectTransform.localPosition = new Vector3(SpriteCreator.getRealXCoordinate(0.3333f), SpriteCreator.getRealYCoordinate(0f) + ((float)SpriteCreator.GetSpriteSize("Atlases/Interface2", "stone_back_big_left.png").y / 2.012f), 0f);
			});
			GameObject leftBorder = SpriteCreator.CreateSpriteFromAtlas("LeftStoneBorder", "Atlases/Interface2", "stone_back_big_left.png", new Vector2(1f, 0.5f), 1f, false, false, -1f, -1f);
			leftBorder.transform.parent = ZeroLevelMenu.bottomStone.transform;
			OnResize.AddTrackedObject(leftBorder.transform, delegate(Transform objectTransform)
			{
				objectTransform.localPosition = new Vector3(SpriteCreator.getRealXCoordinate(0.3333f), SpriteCreator.getRealYCoordinate(0f) + (float)SpriteCreator.GetSpriteSize("Atlases/Interface2", "stone_back_big_left.png").y / 2f, -0.1f);
			});
			GameObject rightBorder = SpriteCreator.CreateSpriteFromAtlas("RightStoneBorder", "Atlases/Interface2", "stone_back_big_right.png", new Vector2(1f, 0.5f), 1f, false, false, -1f, -1f);
			rightBorder.transform.parent = ZeroLevelMenu.bottomStone.transform;
			OnResize.AddTrackedObject(rightBorder.transform, delegate(Transform objectTransform)
			{
				objectTransform.localPosition = new Vector3(SpriteCreator.getRealXCoordinate(1f), SpriteCreator.getRealYCoordinate(0f) + (float)SpriteCreator.GetSpriteSize("Atlases/Interface2", "stone_back_big_left.png").y / 2f, -0.2f);
			});
			GameObject topBorder = ZeroLevelMenu.CreateTileObject("TopStoneBorder", "Atlases/Interface2", "stone_back_top.png", 2, 1f, new Vector2(0f, 1f), true, false);
			topBorder.transform.parent = ZeroLevelMenu.bottomStone.transform;
			OnResize.AddTrackedObject(topBorder.transform, delegate(Transform objectTransform)
			{
				objectTransform.localPosition = new Vector3(SpriteCreator.getRealXCoordinate(0.3333f), SpriteCreator.getRealYCoordinate(0f) + (float)SpriteCreator.GetSpriteSize("Atlases/Interface2", "stone_back_big_left.png").y, -0.1f);
			});
			GameObject bottomBorder = ZeroLevelMenu.CreateTileObject("BottomStoneBorder", "Atlases/Interface2", "stone_back_bottom.png", 2, 1f, new Vector2(0f, 0f), true, false);
			bottomBorder.transform.parent = ZeroLevelMenu.bottomStone.transform;
			OnResize.AddTrackedObject(bottomBorder.transform, delegate(Transform objectTransform)
			{
				objectTransform.localPosition = new Vector3(SpriteCreator.getRealXCoordinate(0.3333f), SpriteCreator.getRealYCoordinate(0f), -0.1f);
			});
			// This gold line is placed once here, without tracking; SetBigStoneVisibleState later
			// registers tracked positions for it.
			ZeroLevelMenu.goldLineBottom = ZeroLevelMenu.CreateTileObject("GoldLineBottom", "Atlases/Interface2", "gold_line.png", 2, 1f, new Vector2(0f, 0f), true, false);
			ZeroLevelMenu.goldLineBottom.transform.parent = ZeroLevelMenu.zeroLevelMenu.transform;
			ZeroLevelMenu.goldLineBottom.transform.localPosition = new Vector3(SpriteCreator.getRealXCoordinate(0.3333f) - (float)SpriteCreator.GetSpriteSize("Atlases/Interface2", "stone_back_big_left.png").x, SpriteCreator.getRealYCoordinate(0f) + (float)SpriteCreator.GetSpriteSize("Atlases/Interface2", "stone_back_big_left.png").y, -0.1f);
			// Both stones pass a raw fraction as startX, which CreateSmallStoneObject converts, as
			// SetBigStoneVisibleState does. Both stones are torn down and rebuilt there.
			ZeroLevelMenu.topSmallStone = ZeroLevelMenu.CreateSmallStoneObject("TopSmallStone", 0.3333f, SpriteCreator.getRealXCoordinate(1f));
			ZeroLevelMenu.topSmallStone.transform.parent = ZeroLevelMenu.zeroLevelMenu.transform;
			ZeroLevelMenu.topSmallStone.transform.localPosition = new Vector3(0f, SpriteCreator.getRealYCoordinate(1f), -0.1f);
			ZeroLevelMenu.bottomSmallStone = ZeroLevelMenu.CreateSmallStoneObject("BottomSmallStone", 0.3333f, SpriteCreator.getRealXCoordinate(1f));
			ZeroLevelMenu.bottomSmallStone.transform.parent = ZeroLevelMenu.zeroLevelMenu.transform;
			ZeroLevelMenu.bottomSmallStone.transform.localPosition = new Vector3(0f, SpriteCreator.getRealYCoordinate(0f) + (float)SpriteCreator.GetSpriteSize("Atlases/Interface2", "stone_back_small_left.png").y, -0.1f);
			ZeroLevelMenu.goldLineTop = ZeroLevelMenu.CreateTileObject("GoldLineTop", "Atlases/Interface2", "gold_line.png", 2, 1f, new Vector2(0f, 1f), true, false);
			ZeroLevelMenu.goldLineTop.transform.parent = ZeroLevelMenu.zeroLevelMenu.transform;
			ZeroLevelMenu.goldLineTop.transform.localPosition = new Vector3(SpriteCreator.getRealXCoordinate(0.3333f) - (float)SpriteCreator.GetSpriteSize("Atlases/Interface2", "stone_back_small_left.png").x, SpriteCreator.getRealYCoordinate(1f) - (float)SpriteCreator.GetSpriteSize("Atlases/Interface2", "stone_back_small_left.png").y, -0.1f);
			// The paper edge and the tiled paper hang from the point below the top small stone and
			// the top gold line. The paper tile is shifted right by the edge sprite's width so the
			// two meet.
			ZeroLevelMenu.leftPaper = SpriteCreator.CreateSpriteFromAtlas("LeftPaper", "Atlases/Interface2", "paper_edge.png", new Vector2(0f, 1f), 1f, false, false, -1f, -1f);
			ZeroLevelMenu.leftPaper.transform.parent = ZeroLevelMenu.zeroLevelMenu.transform;
			ZeroLevelMenu.leftPaper.transform.localPosition = new Vector3(SpriteCreator.getRealXCoordinate(0.3333f), SpriteCreator.getRealYCoordinate(1f) - (float)SpriteCreator.GetSpriteSize("Atlases/Interface2", "stone_back_small_left.png").y - (float)SpriteCreator.GetSpriteSize("Atlases/Interface2", "gold_line.png").y, 0f);
			ZeroLevelMenu.paperTile = ZeroLevelMenu.CreateTileObject("PaperTile", "Atlases/Interface2", "paper_texture.png", 30, 1f, new Vector2(0f, 1f), false, false);
			ZeroLevelMenu.paperTile.transform.parent = ZeroLevelMenu.zeroLevelMenu.transform;
			ZeroLevelMenu.paperTile.transform.localPosition = new Vector3(SpriteCreator.getRealXCoordinate(0.3333f) + (float)SpriteCreator.GetSpriteSize("Atlases/Interface2", "paper_edge.png").x, SpriteCreator.getRealYCoordinate(1f) - (float)SpriteCreator.GetSpriteSize("Atlases/Interface2", "stone_back_small_left.png").y - (float)SpriteCreator.GetSpriteSize("Atlases/Interface2", "gold_line.png").y, 0f);
			// Registering here means MenuProcessor calls OnMenuShowing and OnZeroMenuHiding when
			// the menu is shown and hidden; the menu then starts inactive.
			MenuProcessor.RegisterInterface(ZeroLevelMenu.zeroLevelMenu, new MenuProcessor.CallBackDelegate(ZeroLevelMenu.OnMenuShowing), new MenuProcessor.CallBackDelegate(ZeroLevelMenu.OnZeroMenuHiding), null, null);
			ZeroLevelMenu.zeroLevelMenu.SetActive(false);
		}
		return ZeroLevelMenu.zeroLevelMenu;
	}

	/// <summary>
	/// Runs when MenuProcessor shows the menu. The bottom small stone is hidden each time, and
	/// isZeroLevelMenuShowed is set before UpdateNotificationsButton is called.
	/// </summary>
	public static void OnMenuShowing()
	{
		ZeroLevelMenu.SetButtonStates(false, false, false, false, false, true);
		ZeroLevelMenu.notificationDeclineCollider.SetActive(false);
		ZeroLevelMenu.bottomSmallStone.SetActive(false);
		ZeroLevelMenu.isZeroLevelMenuShowed = true;
		ZeroLevelMenu.UpdateNotificationsButton();
	}

	/// <summary>
	/// Destroying the info dialog here keeps a dialog opened by ShowEquipmentAttention from
	/// outliving the menu; afterwards Unity's overloaded null check treats infoDialog as null.
	/// </summary>
	public static void OnZeroMenuHiding()
	{
		ZeroLevelMenu.isZeroLevelMenuShowed = false;
		if (ZeroLevelMenu.infoDialog != null)
		{
			UnityEngine.Object.DestroyImmediate(ZeroLevelMenu.infoDialog.gameObject);
		}
	}

	/// <summary>
	/// Builds a small stone strip whose origin is its top edge: the top border sits at y 0, the
	/// bottom border one small stone height below, and the caps and middle tile about halfway
	/// between. startX is a screen fraction captured by each resize delegate, so the left parts
	/// follow screen changes, while the right cap is always placed at fraction 1.
	/// </summary>
	public static GameObject CreateSmallStoneObject(string objectName, float startX, float endX)
	{
		GameObject stoneObject = new GameObject(objectName);
		GameObject leftBorder = SpriteCreator.CreateSpriteFromAtlas("LeftStoneBorderTop", "Atlases/Interface2", "stone_back_small_left.png", new Vector2(1f, 0.5f), 1f, false, false, -1f, -1f);
		leftBorder.transform.parent = stoneObject.transform;
		OnResize.AddTrackedObject(leftBorder.transform, delegate(Transform objectTransform)
		{
			objectTransform.localPosition = new Vector3(SpriteCreator.getRealXCoordinate(startX), -((float)SpriteCreator.GetSpriteSize("Atlases/Interface2", "stone_back_small_left.png").y / 2f), -0.1f);
		});
		// Every part goes on the Interface layer, like the tiles made by CreateTileObject.
		leftBorder.layer = LayerMask.NameToLayer("Interface");
		GameObject rightBorder = SpriteCreator.CreateSpriteFromAtlas("RightStoneBorderTop", "Atlases/Interface2", "stone_back_small_right.png", new Vector2(1f, 0.5f), 1f, false, false, -1f, -1f);
		rightBorder.transform.parent = stoneObject.transform;
		OnResize.AddTrackedObject(rightBorder.transform, delegate(Transform objectTransform)
		{
			objectTransform.localPosition = new Vector3(SpriteCreator.getRealXCoordinate(1f), -((float)SpriteCreator.GetSpriteSize("Atlases/Interface2", "stone_back_small_left.png").y / 2f), -0.2f);
		});
		rightBorder.layer = LayerMask.NameToLayer("Interface");
		GameObject topBorder = ZeroLevelMenu.CreateTileObject("TopStoneBorderUp", "Atlases/Interface2", "stone_back_top.png", 3, 1f, new Vector2(0f, 1f), true, false);
		topBorder.transform.parent = stoneObject.transform;
		OnResize.AddTrackedObject(topBorder.transform, delegate(Transform objectTransform)
		{
			objectTransform.localPosition = new Vector3(SpriteCreator.getRealXCoordinate(startX), 0f, -0.1f);
		});
		topBorder.layer = LayerMask.NameToLayer("Interface");
		GameObject bottomBorder = ZeroLevelMenu.CreateTileObject("BottomStoneBorderUp", "Atlases/Interface2", "stone_back_bottom.png", 3, 1f, new Vector2(0f, 0f), true, false);
		bottomBorder.transform.parent = stoneObject.transform;
		OnResize.AddTrackedObject(bottomBorder.transform, delegate(Transform objectTransform)
		{
			objectTransform.localPosition = new Vector3(SpriteCreator.getRealXCoordinate(startX), -((float)SpriteCreator.GetSpriteSize("Atlases/Interface2", "stone_back_small_left.png").y), -0.1f);
		});
		bottomBorder.layer = LayerMask.NameToLayer("Interface");
		GameObject stoneTile = ZeroLevelMenu.CreateTileObject("StoneTileUp", "Atlases/Interface2", "stone_back_small_texture.png", 15, 1f, new Vector2(0f, 0.5f), false, false);
		stoneTile.transform.parent = stoneObject.transform;
		OnResize.AddTrackedObject(stoneTile.transform, delegate(Transform objectTransform)
		{
			objectTransform.localPosition = new Vector3(SpriteCreator.getRealXCoordinate(startX), -((float)SpriteCreator.GetSpriteSize("Atlases/Interface2", "stone_back_small_left.png").y / 1.98f), 0f);
		});
		stoneTile.layer = LayerMask.NameToLayer("Interface");
		return stoneObject;
	}

	/// <summary>
	/// Places tileCount copies of one sprite side by side under a new empty object and returns it;
	/// with tileCount 0 the object is empty. anchor.x chooses which point of the row lies at the
	/// parent's origin, and anchor.y shifts the row down by that fraction of a tile height.
	/// </summary>
	public static GameObject CreateTileObject(string objetctName, string atlasName, string spriteName, int tileCount, float size, Vector2 anchor, bool isNeedFlipEachOdd = false, bool isNeedFlipHorizonal = false)
	{
		GameObject tileObject = new GameObject(objetctName);
		Vector2 spriteSize = SpriteCreator.GetSpriteSize(atlasName, spriteName);
		float tileWidth = spriteSize.x;
		float tileHeight = spriteSize.y;
		for (int i = 0; i < tileCount; i++)
		{
			// Each tile gets horizontal anchor anchor.x and vertical anchor 0. When
			// isNeedFlipEachOdd is set, tiles 1, 3, 5 and so on get the extra flip argument, so
			// neighbouring tiles mirror each other.
			GameObject tile = SpriteCreator.CreateSpriteFromAtlas("Tile" + i, atlasName, spriteName, new Vector2(anchor.x, 0f), size, isNeedFlipHorizonal, isNeedFlipEachOdd && i % 2 == 1, -1f, -1f);
			tile.transform.parent = tileObject.transform;
			tile.layer = LayerMask.NameToLayer("Interface");
			// Example with tile width w and 3 tiles: anchor.x 0 gives x values 0, w, 2w; anchor.x
			// 1 gives -2w, -w, 0; anchor.x 0.5 gives -w, 0, w, which centres the row.
			tile.transform.localPosition = new Vector3(-tileWidth * anchor.x * (float)(tileCount - 1) + (float)i * tileWidth, -tileHeight * anchor.y);
		}
		return tileObject;
	}

	/// <summary>
	/// Rearranges the frame: big or small bottom stone, full width or starting at fraction 0.3333,
	/// paper shown or hidden, top stone shown or hidden. Until CreateZeroLevelMenu has built
	/// bottomStone, only the flags are stored.
	/// </summary>
	public static void SetBigStoneVisibleState(bool isBottomLineWeigth, bool isFullScreen = false, bool isPaperVisible = true, bool isNeedShowBottomStone = true, bool isNeedHideTopStone = false)
	{
		ZeroLevelMenu.isBottomStoneSolid = isBottomLineWeigth;
		ZeroLevelMenu.isFullscreen = isFullScreen;
		ZeroLevelMenu.isBottomStoneShowed = isNeedShowBottomStone;
		ZeroLevelMenu.isPaperShowed = isPaperVisible;
		ZeroLevelMenu.isTopStoneShowed = !isNeedHideTopStone;
		if (ZeroLevelMenu.bottomStone != null)
		{
			// Three cases set the bottom gold line's height and the paper's stretch. With the big
			// stone, the line sits one big stone height up and the paper keeps scale 1. With the
			// small stone, it sits one small stone height up and the paper is stretched to 1.4.
			// With no bottom stone, it drops one small stone height below the origin and the paper
			// stretches to 1.82.
			if (isNeedShowBottomStone)
			{
				if (!isBottomLineWeigth)
				{
					OnResize.AddTrackedObject(ZeroLevelMenu.goldLineBottom.transform, delegate(Transform objectTransform)
					{
						// Full screen moves the line to fraction 0; otherwise it starts one big
						// cap width left of fraction 0.3333.
						objectTransform.localPosition = new Vector3((!isFullScreen) ? (SpriteCreator.getRealXCoordinate(0.3333f) - (float)SpriteCreator.GetSpriteSize("Atlases/Interface2", "stone_back_big_left.png").x) : SpriteCreator.getRealXCoordinate(0f), SpriteCreator.getRealYCoordinate(0f) + (float)SpriteCreator.GetSpriteSize("Atlases/Interface2", "stone_back_small_left.png").y, -2f);
					});
					ZeroLevelMenu.leftPaper.transform.localScale = new Vector3(1f, 1.4f, 1f);
					ZeroLevelMenu.paperTile.transform.localScale = new Vector3(1f, 1.4f, 1f);
				}
				else
				{
					OnResize.AddTrackedObject(ZeroLevelMenu.goldLineBottom.transform, delegate(Transform objectTransform)
					{
						objectTransform.localPosition = new Vector3((!isFullScreen) ? (SpriteCreator.getRealXCoordinate(0.3333f) - (float)SpriteCreator.GetSpriteSize("Atlases/Interface2", "stone_back_big_left.png").x) : SpriteCreator.getRealXCoordinate(0f), SpriteCreator.getRealYCoordinate(0f) + (float)SpriteCreator.GetSpriteSize("Atlases/Interface2", "stone_back_big_left.png").y, -2f);
					});
					ZeroLevelMenu.leftPaper.transform.localScale = new Vector3(1f, 1f, 1f);
					ZeroLevelMenu.paperTile.transform.localScale = new Vector3(1f, 1f, 1f);
				}
			}
			else
			{
				OnResize.AddTrackedObject(ZeroLevelMenu.goldLineBottom.transform, delegate(Transform objectTransform)
				{
					objectTransform.localPosition = new Vector3((!isFullScreen) ? (SpriteCreator.getRealXCoordinate(0.3333f) - (float)SpriteCreator.GetSpriteSize("Atlases/Interface2", "stone_back_big_left.png").x) : SpriteCreator.getRealXCoordinate(0f), SpriteCreator.getRealYCoordinate(0f) - (float)SpriteCreator.GetSpriteSize("Atlases/Interface2", "stone_back_small_left.png").y, -2f);
				});
				ZeroLevelMenu.leftPaper.transform.localScale = new Vector3(1f, 1.82f, 1f);
				ZeroLevelMenu.paperTile.transform.localScale = new Vector3(1f, 1.82f, 1f);
			}
			// Unity's Destroy takes effect after the current update loop, so the old stones
			// briefly exist alongside the replacements built below; the fields point to the new
			// ones straight away.
			if (ZeroLevelMenu.bottomSmallStone != null)
			{
				UnityEngine.Object.Destroy(ZeroLevelMenu.bottomSmallStone);
			}
			if (ZeroLevelMenu.topSmallStone != null)
			{
				UnityEngine.Object.Destroy(ZeroLevelMenu.topSmallStone);
			}
			ZeroLevelMenu.leftPaper.SetActive(isPaperVisible);
			ZeroLevelMenu.paperTile.SetActive(isPaperVisible);
			// The stones are rebuilt because startX is captured inside their resize delegates; a
			// full screen request passes fraction 0 instead of 0.3333.
			ZeroLevelMenu.bottomSmallStone = ZeroLevelMenu.CreateSmallStoneObject("BottomSmallStone", (!isFullScreen) ? 0.3333f : 0f, SpriteCreator.getRealXCoordinate(1f));
			ZeroLevelMenu.bottomSmallStone.transform.parent = ZeroLevelMenu.zeroLevelMenu.transform;
			ZeroLevelMenu.bottomSmallStone.transform.localPosition = new Vector3(0f, SpriteCreator.getRealYCoordinate(0f) + (float)SpriteCreator.GetSpriteSize("Atlases/Interface2", "stone_back_small_left.png").y, -2f);
			ZeroLevelMenu.topSmallStone = ZeroLevelMenu.CreateSmallStoneObject("TopSmallStone", (!isFullScreen) ? 0.3333f : 0f, SpriteCreator.getRealXCoordinate(1f));
			ZeroLevelMenu.topSmallStone.transform.parent = ZeroLevelMenu.zeroLevelMenu.transform;
			ZeroLevelMenu.topSmallStone.transform.localPosition = new Vector3(0f, SpriteCreator.getRealYCoordinate(1f), -2f);
			OnResize.AddTrackedObject(ZeroLevelMenu.leftPaper.transform, delegate(Transform objectTransform)
			{
				// In full screen the paper starts at fraction -0.3, and the paper tile uses the
				// same x as the edge instead of being offset by the edge width.
				objectTransform.localPosition = new Vector3((!isFullScreen) ? SpriteCreator.getRealXCoordinate(0.3333f) : SpriteCreator.getRealXCoordinate(-0.3f), SpriteCreator.getRealYCoordinate(1f) - (float)SpriteCreator.GetSpriteSize("Atlases/Interface2", "stone_back_small_left.png").y - (float)SpriteCreator.GetSpriteSize("Atlases/Interface2", "gold_line.png").y, 0f);
			});
			OnResize.AddTrackedObject(ZeroLevelMenu.paperTile.transform, delegate(Transform objectTransform)
			{
				objectTransform.localPosition = new Vector3((!isFullScreen) ? (SpriteCreator.getRealXCoordinate(0.3333f) + (float)SpriteCreator.GetSpriteSize("Atlases/Interface2", "paper_edge.png").x) : SpriteCreator.getRealXCoordinate(-0.3f), SpriteCreator.getRealYCoordinate(1f) - (float)SpriteCreator.GetSpriteSize("Atlases/Interface2", "stone_back_small_left.png").y - (float)SpriteCreator.GetSpriteSize("Atlases/Interface2", "gold_line.png").y, 0f);
			});
			OnResize.AddTrackedObject(ZeroLevelMenu.goldLineTop.transform, delegate(Transform objectTransform)
			{
				objectTransform.localPosition = new Vector3((!isFullScreen) ? (SpriteCreator.getRealXCoordinate(0.3333f) - (float)SpriteCreator.GetSpriteSize("Atlases/Interface2", "stone_back_small_left.png").x) : SpriteCreator.getRealXCoordinate(0f), SpriteCreator.getRealYCoordinate(1f) - (float)SpriteCreator.GetSpriteSize("Atlases/Interface2", "stone_back_small_left.png").y, -2f);
			});
			// The top stone and its gold line are always shown or hidden together.
			if (isNeedHideTopStone)
			{
				ZeroLevelMenu.topSmallStone.SetActive(false);
				ZeroLevelMenu.goldLineTop.SetActive(false);
			}
			else
			{
				ZeroLevelMenu.topSmallStone.SetActive(true);
				ZeroLevelMenu.goldLineTop.SetActive(true);
			}
			// When the bottom stone is requested, exactly one of the two bottom stones is active:
			// the big one when isBottomLineWeigth is true, the small one otherwise. When it is not
			// requested, neither is active.
			if (isNeedShowBottomStone)
			{
				ZeroLevelMenu.bottomStone.SetActive(isBottomLineWeigth);
				ZeroLevelMenu.bottomSmallStone.SetActive(!isBottomLineWeigth);
			}
			else
			{
				ZeroLevelMenu.bottomStone.SetActive(false);
				ZeroLevelMenu.bottomSmallStone.SetActive(false);
			}
		}
	}

	public static void CreatePlayerAvatarFromPreferences()
	{
		PlayerData preferences = PlayerData.preferences;
	}

	public static void CreatePlayerAvatar(int avatarId, int flagId, int flagColor, string playerName, int gender = 1, int playerLevel = 0, int scoreCount = 0, int winCount = 0, int loseCount = 0, int scoreCountPerTitle = 0, int winCountPerTitle = 0, int loseCountPerTitle = 0, MouseInput.ButtonClickDelegate avatarClickDelegate = null)
	{
	}

	public static void CreatePlayerFlag(int flagIndex, string playerName)
	{
		CreatePlayerAvatar(MainInterface.playerPreferences.avatarId, flagIndex, PlayerData.preferences.flagColor, playerName, PlayerData.preferences.isMale);
	}

	/// <summary>
	/// Does nothing before the button exists; SetVisibleHeartButton below checks liveButton the
	/// same way.
	/// </summary>
	public static void SetVisibleGoldButton(bool isVisible)
	{
		if (ZeroLevelMenu.GoldAndCrystalsButton != null)
		{
			ZeroLevelMenu.GoldAndCrystalsButton.SetActive(isVisible);
		}
	}

	public static void SetVisibleHeartButton(bool isVisible)
	{
		if (ZeroLevelMenu.liveButton != null)
		{
			ZeroLevelMenu.liveButton.SetActive(isVisible);
		}
	}

	/// <summary>
	/// Writes the stored life count into playerLives, but only once that label exists.
	/// </summary>
	public static void UdpateLivesCount()
	{
		if (ZeroLevelMenu.playerLives != null)
		{
			ZeroLevelMenu.playerLives.text = PlayerData.preferences.availableLives.ToString();
		}
	}

	/// <summary>
	/// Accepts the battle invitation that the notification shows and hides the notification.
	/// </summary>
	public static void OnAcceptNotificationClick(GameObject clickedObject, MouseInput.MouseState currentMouseState)
	{
		// Only the release acts. The hide flag makes Update slide the panel out, and the end of
		// that slide queues the horn to slide back in.
		if (currentMouseState == MouseInput.MouseState.ButtonUp)
		{
			ZeroLevelMenu.isNeedHideNotificationAvatar = true;
			if (ZeroLevelMenu.currentNotificationSenderId != -1)
			{
				ServerOperations.SendBattleNotificationConfirm(ZeroLevelMenu.currentNotificationSenderId, false, null);
			}
		}
	}

	public static void SetButtonStates(bool closeButtonState = true, bool liveButtonState = true, bool goldAndCrystalButtonState = true, bool leaderboardsButtonState = true, bool shopButtonState = true, bool achievementsButtonState = true)
	{
	}

	public static void UpdateNotificationsButton()
	{
	}

	private void Start()
	{
	}

	/// <summary>
	/// Only ids 1 to 17 are stored; any other id leaves the level unchanged. From level 17, F4 asks
	/// for 18 and nothing happens; from level 1, F5 asks for 0 and nothing happens.
	/// </summary>
	public static void ChangeTitle(int newId)
	{
		if (newId <= 0 || newId >= 18)
		{
			return;
		}
		PlayerData.preferences.level = newId;
	}

	/// <summary>
	/// Runs three independent parts each frame: the debug keys, the notification panel or horn
	/// animation, and the life regeneration labels. The horn animates only while no notification
	/// panel is being shown, because its branch is the else of the notification branch.
	/// </summary>
	private void Update()
	{
		// In debug builds only, F4 and F5 step the level up or down through ChangeTitle.
		if (PluginParameters.pluginParameters.isDebugBuild)
		{
			if (Input.GetKeyUp(KeyCode.F4))
			{
				ZeroLevelMenu.ChangeTitle(PlayerData.preferences.level + 1);
			}
			if (Input.GetKeyUp(KeyCode.F5))
			{
				ZeroLevelMenu.ChangeTitle(PlayerData.preferences.level - 1);
			}
		}
		// The panel branch needs notificationMainObject; without it, the horn branch runs instead.
		if (ZeroLevelMenu.isNeedShowNotificationAvatar && ZeroLevelMenu.notificationMainObject != null)
		{
			// Slide-in: the timer runs from 0 to 1 over one second, stops at 1 and marks the panel
			// as shown.
			if (ZeroLevelMenu.notificationShowTimer < 1f)
			{
				ZeroLevelMenu.notificationShowTimer += Time.deltaTime;
				if (ZeroLevelMenu.notificationShowTimer > 1f)
				{
					ZeroLevelMenu.notificationShowTimer = 1f;
					ZeroLevelMenu.isNotificationAvatarShowed = true;
				}
				// x moves from 4 units left of fraction 0 to 1.1 units right of it; at timer 0.5
				// it is 1.45 units left of that point.
				float panelX = Mathf.Lerp(SpriteCreator.getRealXCoordinate(0f) - 4f, SpriteCreator.getRealXCoordinate(0f) + 1.1f, ZeroLevelMenu.notificationShowTimer / 1f);
				// The panel's z is 10 below the z of the most recently attached interface, so this
				// read needs at least one attached interface.
				ZeroLevelMenu.notificationMainObject.transform.localPosition = new Vector3(panelX, 1.7f, MenuProcessor.attachedInterfaces[MenuProcessor.attachedInterfaces.Count - 1].menuObject.transform.localPosition.z - 10f);
			}
			else if (ZeroLevelMenu.notificationFightLabel != null && ZeroLevelMenu.notificationNameLabel != null && ZeroLevelMenu.notificationFightIcon != null)
			{
				// While the panel is fully shown, the fight and name labels each flip their active
				// state every 1.5 seconds, so if one starts active and the other inactive, they
				// alternate.
				if (!ZeroLevelMenu.isNeedHideNotificationAvatar)
				{
					ZeroLevelMenu.notificationSwapIconsTimer += Time.deltaTime;
					if (ZeroLevelMenu.notificationSwapIconsTimer > 1.5f)
					{
						ZeroLevelMenu.notificationSwapIconsTimer = 0f;
						ZeroLevelMenu.notificationFightLabel.SetActive(!ZeroLevelMenu.notificationFightLabel.activeSelf);
						ZeroLevelMenu.notificationNameLabel.SetActive(!ZeroLevelMenu.notificationNameLabel.activeSelf);
					}
				}
				else if (ZeroLevelMenu.notificationHideTimer < 1f)
				{
					// The slide-out mirrors the slide-in over one second. Reaching the end clears
					// all panel flags and queues the horn to slide in again, starting from
					// hornShowTimer 0.
					ZeroLevelMenu.notificationHideTimer += Time.deltaTime;
					if (ZeroLevelMenu.notificationHideTimer > 1f)
					{
						ZeroLevelMenu.notificationHideTimer = 1f;
						ZeroLevelMenu.isNotificationAvatarShowed = false;
						ZeroLevelMenu.isNeedShowNotificationAvatar = false;
						ZeroLevelMenu.isNeedHideNotificationAvatar = false;
						ZeroLevelMenu.isNeedShowHorn = true;
						ZeroLevelMenu.isHornShowed = false;
						ZeroLevelMenu.hornShowTimer = 0f;
					}
					float panelX = Mathf.Lerp(SpriteCreator.getRealXCoordinate(0f) + 1.1f, SpriteCreator.getRealXCoordinate(0f) - 4f, ZeroLevelMenu.notificationHideTimer / 1f);
					ZeroLevelMenu.notificationMainObject.transform.localPosition = new Vector3(panelX, 1.7f, MenuProcessor.attachedInterfaces[MenuProcessor.attachedInterfaces.Count - 1].menuObject.transform.localPosition.z - 10f);
				}
			}
		}
		else if (ZeroLevelMenu.notificationsButton != null)
		{
			// Each half of the pulse takes 0.5 seconds; at its end the timer resets and startScale
			// and endScale swap, so the scale goes 1 to 1.5, then 1.5 to 1. At pulseTimer 0.25 in
			// the first half the scale is 1.25.
			if (ZeroLevelMenu.isNeedPulseHorn)
			{
				if (ZeroLevelMenu.pulseTimer < 0.5f)
				{
					ZeroLevelMenu.pulseTimer += Time.deltaTime;
					if (ZeroLevelMenu.pulseTimer > 0.5f)
					{
						ZeroLevelMenu.pulseTimer = 0.5f;
					}
					ZeroLevelMenu.notificationsButton.transform.localScale = new Vector3(Mathf.Lerp(ZeroLevelMenu.startScale, ZeroLevelMenu.endScale, ZeroLevelMenu.pulseTimer / 0.5f), Mathf.Lerp(ZeroLevelMenu.startScale, ZeroLevelMenu.endScale, ZeroLevelMenu.pulseTimer / 0.5f), 1f);
				}
				else
				{
					ZeroLevelMenu.pulseTimer = 0f;
					float oldStartScale = ZeroLevelMenu.startScale;
					ZeroLevelMenu.startScale = ZeroLevelMenu.endScale;
					ZeroLevelMenu.endScale = oldStartScale;
				}
			}
			else
			{
				// With no pulse requested, the timer and scales go back to their defaults, so the
				// next pulse starts by growing from 1.
				ZeroLevelMenu.pulseTimer = 0f;
				ZeroLevelMenu.startScale = 1f;
				ZeroLevelMenu.endScale = 1.5f;
			}
			// The horn slides in from one unit left of fraction 0 to fraction 0 over 0.5 seconds;
			// a request while the horn is already shown is just cleared.
			if (ZeroLevelMenu.isNeedShowHorn)
			{
				if (!ZeroLevelMenu.isHornShowed)
				{
					if (ZeroLevelMenu.hornShowTimer < 0.5f)
					{
						ZeroLevelMenu.hornShowTimer += Time.deltaTime;
					}
					if (ZeroLevelMenu.hornShowTimer >= 0.5f)
					{
						ZeroLevelMenu.hornShowTimer = 0.5f;
						ZeroLevelMenu.isNeedShowHorn = false;
						ZeroLevelMenu.isHornShowed = true;
					}
					ZeroLevelMenu.notificationsButton.transform.localPosition = Vector3.Lerp(new Vector3(SpriteCreator.getRealXCoordinate(0f) - 1f, -2.4f, -40f), new Vector3(SpriteCreator.getRealXCoordinate(0f), -2.4f, -40f), ZeroLevelMenu.hornShowTimer / 0.5f);
				}
				else
				{
					ZeroLevelMenu.isNeedShowHorn = false;
				}
			}
			// The slide-out uses the same timer and the same 0.5 limit; a request while the horn
			// is hidden clears the flag and deactivates the horn.
			if (ZeroLevelMenu.isNeedHideHorn)
			{
				if (ZeroLevelMenu.isHornShowed)
				{
					if (ZeroLevelMenu.hornShowTimer < 0.5f)
					{
						ZeroLevelMenu.hornShowTimer += Time.deltaTime;
					}
					if (ZeroLevelMenu.hornShowTimer >= 0.5f)
					{
						ZeroLevelMenu.hornShowTimer = 0.5f;
						ZeroLevelMenu.isNeedHideHorn = false;
						ZeroLevelMenu.isHornShowed = false;
					}
					ZeroLevelMenu.notificationsButton.transform.localPosition = Vector3.Lerp(new Vector3(SpriteCreator.getRealXCoordinate(0f), -1.2f, -40f), new Vector3(SpriteCreator.getRealXCoordinate(0f) - 1f, -1.2f, -40f), ZeroLevelMenu.hornShowTimer / 0.5f);
				}
				else
				{
					ZeroLevelMenu.isNeedHideHorn = false;
					ZeroLevelMenu.notificationsButton.SetActive(false);
				}
			}
		}
		// Regeneration labels: without a health subscription they are shown only while lives are
		// below MainCatalog.maxLives; with one they are always shown and display daysToEndHealth.
		// The activeSelf checks keep SetActive from being called every frame.
		if (PlayerData.preferences != null && ZeroLevelMenu.regenerateTime != null)
		{
			if (PlayerData.preferences.healthSubscription == 0)
			{
				if (PlayerData.preferences.availableLives < MainCatalog.maxLives)
				{
					if (!ZeroLevelMenu.regenerateTime.gameObject.activeSelf)
					{
						ZeroLevelMenu.regenerateTime.gameObject.SetActive(true);
						ZeroLevelMenu.regenerateTimeShadow.gameObject.SetActive(true);
					}
				}
				else if (ZeroLevelMenu.regenerateTime.gameObject.activeSelf)
				{
					ZeroLevelMenu.regenerateTime.gameObject.SetActive(false);
					ZeroLevelMenu.regenerateTimeShadow.gameObject.SetActive(false);
				}
			}
			else
			{
				if (!ZeroLevelMenu.regenerateTime.gameObject.activeSelf)
				{
					ZeroLevelMenu.regenerateTime.gameObject.SetActive(true);
					ZeroLevelMenu.regenerateTimeShadow.gameObject.SetActive(true);
				}
				ZeroLevelMenu.regenerateTime.text = PlayerData.preferences.daysToEndHealth.ToString();
				ZeroLevelMenu.regenerateTimeShadow.text = PlayerData.preferences.daysToEndHealth.ToString();
			}
		}
	}

	public static void OnAchievementsButtonClicked(GameObject clickedObject, MouseInput.MouseState currentMouseState)
	{
	}

	public static void OnCrystalsButtonClicked(GameObject clickedObject, MouseInput.MouseState currentMouseState)
	{
	}

	/// <summary>
	/// Acts on release only. When the equipment menu is closed, it opens it behind LoadingMenu if
	/// shop items are available and shows the attention dialog otherwise; when the menu is open on
	/// slider index 4, it switches to armor in normal mode.
	/// </summary>
	public static void OnShopButtonClicked(GameObject clickedObject, MouseInput.MouseState currentMouseState)
	{
		if (currentMouseState == MouseInput.MouseState.ButtonUp)
		{
			if (!EquipmentMenu.isMenuShowed)
			{
				if (PlayerData.preferences.IsShopItemsAvailable)
				{
					// The delegate runs through LoadingMenu, picks the tab to open, and ends by
					// hiding LoadingMenu.
					LoadingMenu.OpenMenu(delegate()
					{
						EquipmentMenu.OpenMenu();
						// In skills mode, the first notification index with new items is cast to
						// SliderTypes, so the order of notificationCompomemts must match the enum;
						// with no new items it falls back to Armors.
						if (EquipmentMenu.modeSliderComponent.isSkillsMode)
						{
							bool isSwitched = false;
							for (int i = 0; i < EquipmentMenu.modeSliderComponent.notificationCompomemts.Length; i++)
							{
								if (EquipmentMenu.modeSliderComponent.notificationCompomemts[i].NewItemCount > 0)
								{
									EquipmentMenu.modeSliderComponent.SwitchToNormalMode((EquipmentSlider.SliderTypes)i);
									isSwitched = true;
									break;
								}
							}
							if (!isSwitched)
							{
								EquipmentMenu.modeSliderComponent.SwitchToNormalMode(EquipmentSlider.SliderTypes.Armors);
							}
						}
						else if (EquipmentMenu.modeSliderComponent.notificationCompomemts[0].NewItemCount > 0)
						{
							// Outside skills mode, the tabs are checked in order armor, weapon,
							// shield and skin for indices 0 to 3, with armor as the default.
							// Example: no new armor but two new weapons opens the weapon tab.
							EquipmentMenu.modeSliderComponent.OnArmorModeButtonClick(null, MouseInput.MouseState.ButtonUp);
						}
						else if (EquipmentMenu.modeSliderComponent.notificationCompomemts[1].NewItemCount > 0)
						{
							EquipmentMenu.modeSliderComponent.OnWeaponModeButtonClick(null, MouseInput.MouseState.ButtonUp);
						}
						else if (EquipmentMenu.modeSliderComponent.notificationCompomemts[2].NewItemCount > 0)
						{
							EquipmentMenu.modeSliderComponent.OnShieldModeButtonClick(null, MouseInput.MouseState.ButtonUp);
						}
						else if (EquipmentMenu.modeSliderComponent.notificationCompomemts[3].NewItemCount > 0)
						{
							EquipmentMenu.modeSliderComponent.OnSkinModeButtonClick(null, MouseInput.MouseState.ButtonUp);
						}
						else
						{
							EquipmentMenu.modeSliderComponent.OnArmorModeButtonClick(null, MouseInput.MouseState.ButtonUp);
						}
						LoadingMenu.Hide();
					});
				}
				else
				{
					ZeroLevelMenu.ShowEquipmentAttention();
				}
			}
			else if (EquipmentMenu.isMenuShowed && EquipmentMenu.currentSelectedSliderIndex == 4)
			{
				EquipmentMenu.modeSliderComponent.SwitchToNormalMode(EquipmentSlider.SliderTypes.Armors);
			}
		}
	}

	/// <summary>
	/// Builds a small dialog with the shop icon and the localized level-required text, replacing
	/// any earlier info dialog. Clicking the fader starts hiding, and the end of hiding destroys
	/// the dialog.
	/// </summary>
	public static void ShowEquipmentAttention()
	{
		GameObject contentObject = new GameObject("ContentObject");
		GameObject shopIcon = SpriteCreator.CreateSpriteFromAtlas("ShopIcon", "Atlases/Interface3", "shop_all.png", 1.1f);
		ZeroLevelMenu.SetParentAndPosition(contentObject, shopIcon, new Vector3(-1.9f, 0f, -0.1f), false);
		GameObject levelLabel = SpriteCreator.createTextLabel("Label", Localizations.GetString("LocalizationEnum.LevelRequired", 0, true), 0.12f, TextAnchor.MiddleCenter, TextAlignment.Center, MainMenu.GetBrownColor(1f), null);
		ZeroLevelMenu.SetParentAndPosition(contentObject, levelLabel, new Vector3(1f, 0f, -0.1f), false);
		SpriteCreator.MakeInterfaceLayer(contentObject, "Interface");
		if (ZeroLevelMenu.infoDialog != null)
		{
			UnityEngine.Object.DestroyImmediate(ZeroLevelMenu.infoDialog.gameObject);
		}
		ZeroLevelMenu.infoDialog = DialogWindow.NewDialogWindow("InfoDialog");
		ZeroLevelMenu.infoDialog.CreateBackground(6f, 2.1f);
		ZeroLevelMenu.infoDialog.isNeedScaleFader = false;
		ZeroLevelMenu.infoDialog.CreateFader(true, delegate(GameObject clickedObject, MouseInput.MouseState currentMouseState)
		{
			ZeroLevelMenu.infoDialog.StartHiddingDialog(null);
		}, 0f, 0f);
		ZeroLevelMenu.infoDialog.onFinishHidingDelegate = delegate()
		{
			UnityEngine.Object.DestroyImmediate(ZeroLevelMenu.infoDialog.gameObject);
		};
		ZeroLevelMenu.infoDialog.ContentObject = contentObject;
		// The dialog is parented to zeroLevelMenu, so the menu must already be built. Its z is -10
		// times one more than the attached interface count, so with 2 attached interfaces it sits
		// at -30.
		ZeroLevelMenu.SetParentAndPosition(ZeroLevelMenu.zeroLevelMenu, ZeroLevelMenu.infoDialog.gameObject, new Vector3(0f, 0f, -10f * (float)(MenuProcessor.attachedInterfaces.Count + 1)), false);
	}

	public static void OnPlayerAvatarClick(GameObject obj, MouseInput.MouseState state)
	{
	}

	/// <summary>
	/// On release it returns through MenuProcessor as if the back button had been pressed.
	/// </summary>
	public static void OnCloseButtonClicked(GameObject clickedObject, MouseInput.MouseState currentMouseState)
	{
		if (currentMouseState == MouseInput.MouseState.ButtonUp)
		{
			MenuProcessor.SimulateBackButtonPressing();
		}
	}
}

/*
 * Draws a three-tab header strip and gives it three click areas. InitComponent builds the root
 * object and three equal-width click areas that all report to one delegate. SetActiveTab stores
 * the chosen index and calls CreateTabs, which rebuilds every cap, tiled part, divider and label,
 * picking each sprite and its mirroring from that index. InitComponent must run first, because
 * CreateTabs parents its graphics under the object it creates.
 */
using UnityEngine;

public class LeaderboardsTabVisualizer
{
	GameObject mainGameObject;

	GameObject tabGraphicsObject;

	int tabCount;
	/// <summary>
	/// -1 selects no tab. CreateTabs compares only against 0, 1 and 2, so any other value draws all
	/// three tabs with their inactive sprites.
	/// </summary>
	int activeTab = -1;

	float allTabsWidth;
	float tabHeight;
	float smallBorderWidth;
	float bigBorderWidth;
	float widthWithoutBorders;
	float tiledPartWidth;

	enum TabPart
	{
		Left,
		Middle,		
		Right
	}


	/// <summary>
	/// This one delegate is shared by all three click areas, and the handler receives the clicked
	/// GameObject to tell them apart.
	/// </summary>
	MouseInput.ButtonClickDelegate onTabClickDelegate;

	public LeaderboardsTabVisualizer(int newTabCount, float width, MouseInput.ButtonClickDelegate onClickDelegate)
	{
		allTabsWidth = width;
		tabCount = newTabCount;
		onTabClickDelegate = onClickDelegate;

		tabHeight = SpriteCreator.GetSpriteSize("Atlases/Interface2", "tab_2.png").y;
		smallBorderWidth = SpriteCreator.GetSpriteSize("Atlases/Interface2", "tab_2.png").x;
		bigBorderWidth = SpriteCreator.GetSpriteSize("Atlases/Interface2", "tab_4.png").x;

		// The width of tab_2 is used for the two end caps and the width of tab_4 for the two
		// dividers; whatever remains goes to the tiled parts.
		widthWithoutBorders = allTabsWidth - smallBorderWidth * 2 - bigBorderWidth *2;

		// Example: width 6, caps 0.2 and dividers 0.4 leave 6 - 0.4 - 0.8 = 4.8, which is 1.6 per
		// part for three tabs. CreateTabs always lays out three tiled parts, so the strip spans
		// exactly allTabsWidth only when tabCount is 3.
		tiledPartWidth = widthWithoutBorders / tabCount;
	}

	#region Init

	public GameObject InitComponent()
	{	
		mainGameObject = new GameObject("TabVisualizerObject");

		// Click areas are plain thirds of the full width, centred at -W/2 + tabWidth/2 +
		// k*tabWidth and raised by half the tab height. With W = 6 the centres are -2, 0 and 2.
		// They ignore the drawn border widths.
		float tabWidth = allTabsWidth / 3;
		GameObject mouseInputButt = new GameObject("ActivateFirstTab");
		ZeroLevelMenu.SetParentAndPosition(mainGameObject, mouseInputButt, new Vector3(-allTabsWidth/2 + tabWidth/2, tabHeight/2, 0), false);
		MouseInput.MakeButton(mouseInputButt, tabWidth, tabHeight, onTabClickDelegate);


		GameObject mouseInputButt1 = new GameObject("ActivateSecondTab");
		ZeroLevelMenu.SetParentAndPosition(mainGameObject, mouseInputButt1, new Vector3(-allTabsWidth / 2 + tabWidth / 2 + tabWidth, tabHeight / 2, 0), false);
		MouseInput.MakeButton(mouseInputButt1, tabWidth, tabHeight, onTabClickDelegate);

		GameObject mouseInputButt2 = new GameObject("ActivateThirdTab");
		ZeroLevelMenu.SetParentAndPosition(mainGameObject, mouseInputButt2, new Vector3(-allTabsWidth / 2 + tabWidth / 2 + tabWidth * 2, tabHeight / 2, 0), false);
		MouseInput.MakeButton(mouseInputButt2, tabWidth, tabHeight, onTabClickDelegate);

		return mainGameObject;
	}
	#endregion

	public void SetActiveTab (int newActiveTabIndex)
	{
		activeTab = newActiveTabIndex;

		CreateTabs();
	}

	public void CreateTabs ()
	{
		// The previous strip is discarded on every call, so repeated SetActiveTab calls never
		// stack graphics.
		if (tabGraphicsObject != null)
			GameObject.Destroy(tabGraphicsObject);

		tabGraphicsObject = new GameObject("TabGraphics");
		ZeroLevelMenu.SetParentAndPosition(mainGameObject, tabGraphicsObject, Vector3.zero, false);

		// Each label is centred over its tiled part at x = -W/2 + smallBorder + k*(bigBorder +
		// tiled) + tiled/2. With the example sizes this gives -2, 0 and 2, matching the click
		// areas. Labels sit at z -0.4, against -0.3 for the sprites.
		GameObject tabText1 = SpriteCreator.createTextLabel("TabName_0",
			Localizations.GetString("LocalizationEnum.LeaderBoardTabLabel1", 0, true), 
			0.1f, TextAnchor.MiddleCenter,
			TextAlignment.Center, MainMenu.GetBrownColor(1f));
		ZeroLevelMenu.SetParentAndPosition(tabGraphicsObject, tabText1, new Vector3(-allTabsWidth / 2 + smallBorderWidth + tiledPartWidth / 2, 0.2f, -0.4f), false);

		GameObject tabText2 = SpriteCreator.createTextLabel("TabName_1",
			Localizations.GetString("LocalizationEnum.LeaderBoardTabLabel2", 0, true), 
			0.1f, TextAnchor.MiddleCenter,
			TextAlignment.Center, MainMenu.GetBrownColor(1f));
		ZeroLevelMenu.SetParentAndPosition(tabGraphicsObject, tabText2, new Vector3(-allTabsWidth / 2 + smallBorderWidth + bigBorderWidth + tiledPartWidth + tiledPartWidth / 2, 0.2f, -0.4f), false);

		GameObject tabText3 = SpriteCreator.createTextLabel("TabName_2",
			Localizations.GetString("LocalizationEnum.LeaderBoardTabLabel3", 0, true), 
			0.1f, TextAnchor.MiddleCenter,
			TextAlignment.Center, MainMenu.GetBrownColor(1f));
		ZeroLevelMenu.SetParentAndPosition(tabGraphicsObject, tabText3, new Vector3(-allTabsWidth / 2 + smallBorderWidth + bigBorderWidth *2 + tiledPartWidth * 2 + tiledPartWidth / 2, 0.2f, -0.4f), false);


		// Pieces are placed left to right from -W/2: cap, tiled part, divider, tiled part,
		// divider, tiled part, cap. Each x is the sum of the widths before it.
		string mapName = "tab_2.png";
		if (activeTab == 0)
			mapName = "tab_1.png";

		GameObject leftNotActive = SpriteCreator.CreateSpriteFromAtlas("LeftNotActive", "Atlases/Interface2", mapName, new Vector2(0, 0), 1.0f, false, false, -1, -1);
		ZeroLevelMenu.SetParentAndPosition(tabGraphicsObject, leftNotActive, new Vector3(-allTabsWidth / 2, 0, -0.3f), false);

		bool mirrorX = true;
		mapName = "tab_tail_2.png";
		// Tiled part 1 depends on the active tab. If tab 0 is active, it draws tab_tail_1
		// unmirrored. If tab 1 is active, it draws tab_tail_2 mirrored, because mirrorX keeps its
		// true default. Otherwise it draws tab_tail_2 as a mirrored half followed by an unmirrored
		// half.
		if (activeTab == 0 || activeTab == 1)
		{
			if (activeTab == 0)
			{
				mapName = "tab_tail_1.png";
				mirrorX = false;
			}
			GameObject tiledNotActive = SpriteCreator.CreateSpriteFromAtlas("TiledNotActive", "Atlases/Interface2", mapName, new Vector2(0, 0), 1.0f, false, mirrorX, tiledPartWidth, -1);
			ZeroLevelMenu.SetParentAndPosition(tabGraphicsObject, tiledNotActive, new Vector3(-allTabsWidth / 2 + smallBorderWidth, 0, -0.3f), false);
		}
		else
		{
			GameObject tiledNotActive = SpriteCreator.CreateSpriteFromAtlas("TiledNotActive", "Atlases/Interface2", mapName, new Vector2(0, 0), 1.0f, false, true, tiledPartWidth / 2, -1);
			ZeroLevelMenu.SetParentAndPosition(tabGraphicsObject, tiledNotActive, new Vector3(-allTabsWidth / 2 + smallBorderWidth, 0, -0.3f), false);

			tiledNotActive = SpriteCreator.CreateSpriteFromAtlas("TiledNotActive_part2", "Atlases/Interface2", mapName, new Vector2(0, 0), 1.0f, false, false, tiledPartWidth / 2, -1);
			ZeroLevelMenu.SetParentAndPosition(tabGraphicsObject, tiledNotActive, new Vector3(-allTabsWidth / 2 + smallBorderWidth + tiledPartWidth / 2, 0, -0.3f), false);
		}

		mapName = "tab_4.png";
		mirrorX = false;
		// A divider uses tab_3 when a neighbouring tab is active: unmirrored if that tab is on its
		// left, mirrored if it is on its right. Otherwise it uses tab_4 unmirrored.
		if (activeTab == 0 || activeTab == 1)
		{
			mapName = "tab_3.png";
			if (activeTab == 1)
				mirrorX = true;
		}
		
		GameObject rightNotActive = SpriteCreator.CreateSpriteFromAtlas("RightNotActive", "Atlases/Interface2", mapName, new Vector2(0, 0), 1.0f, false, mirrorX, -1, -1);
		ZeroLevelMenu.SetParentAndPosition(tabGraphicsObject, rightNotActive, new Vector3(-allTabsWidth / 2 + smallBorderWidth + tiledPartWidth, 0, -0.3f), false);

		mapName = "tab_tail_2.png";
		// Only an active tab 1 splits tiled part 2 into mirrored and unmirrored halves of
		// tab_tail_1.
		if (activeTab == 1)
		{
			mapName = "tab_tail_1.png";


			GameObject tiledNotActive1 = SpriteCreator.CreateSpriteFromAtlas("TiledNotActive2", "Atlases/Interface2", mapName, new Vector2(0, 0), 1.0f, false, true, tiledPartWidth / 2, -1);
			ZeroLevelMenu.SetParentAndPosition(tabGraphicsObject, tiledNotActive1, new Vector3(-allTabsWidth / 2 + smallBorderWidth + tiledPartWidth + bigBorderWidth, 0, -0.3f), false);

			tiledNotActive1 = SpriteCreator.CreateSpriteFromAtlas("TiledNotActive2_part2", "Atlases/Interface2", mapName, new Vector2(0, 0), 1.0f, false, false, tiledPartWidth / 2, -1);
			ZeroLevelMenu.SetParentAndPosition(tabGraphicsObject, tiledNotActive1, new Vector3(-allTabsWidth / 2 + smallBorderWidth + tiledPartWidth + bigBorderWidth + tiledPartWidth / 2, 0, -0.3f), false);
		}
		else
		{
			GameObject tiledNotActive2 = SpriteCreator.CreateSpriteFromAtlas("TiledNotActive2", "Atlases/Interface2", mapName, new Vector2(0, 0), 1.0f, false, false, tiledPartWidth, -1);
			ZeroLevelMenu.SetParentAndPosition(tabGraphicsObject, tiledNotActive2, new Vector3(-allTabsWidth / 2 + smallBorderWidth + tiledPartWidth + bigBorderWidth, 0, -0.3f), false);
		}

		mapName = "tab_4.png";
		mirrorX = false;
		if (activeTab == 1 || activeTab == 2)
		{
			mapName = "tab_3.png";
			if (activeTab == 2)
				mirrorX = true;
		}
		GameObject rightNotActive2 = SpriteCreator.CreateSpriteFromAtlas("RightNotActive", "Atlases/Interface2", mapName, new Vector2(0, 0), 1.0f, false, mirrorX, -1, -1);
		ZeroLevelMenu.SetParentAndPosition(tabGraphicsObject, rightNotActive2, new Vector3(-allTabsWidth / 2 + smallBorderWidth + tiledPartWidth *2 + bigBorderWidth, 0, -0.3f), false);

		mapName = "tab_tail_2.png";
		mirrorX = false;
		if (activeTab == 2)
		{
			mapName = "tab_tail_1.png";
			mirrorX = true;
		}
		GameObject tiledNotActive3 = SpriteCreator.CreateSpriteFromAtlas("TiledNotActive3", "Atlases/Interface2", mapName, new Vector2(0, 0), 1.0f, false, mirrorX, tiledPartWidth, -1);
		ZeroLevelMenu.SetParentAndPosition(tabGraphicsObject, tiledNotActive3, new Vector3(-allTabsWidth / 2 + smallBorderWidth + tiledPartWidth * 2 + bigBorderWidth * 2, 0, -0.3f), false);

		mapName = "tab_2.png";
		if (activeTab == 2)
			mapName = "tab_1.png";

		// The right cap is always mirrored, reusing the left cap's images. Its x works out to W/2
		// - smallBorderWidth.
		GameObject rightNotActive3 = SpriteCreator.CreateSpriteFromAtlas("RightNotActive3", "Atlases/Interface2", mapName, new Vector2(0, 0), 1.0f, false, true, -1, -1);
		ZeroLevelMenu.SetParentAndPosition(tabGraphicsObject, rightNotActive3, new Vector3(-allTabsWidth / 2 + smallBorderWidth + tiledPartWidth *3 + bigBorderWidth *2, 0, -0.3f), false);
		
		SpriteCreator.MakeInterfaceLayer(tabGraphicsObject, "Interface");
	}
}

/*
 * Builds a horizontally scrolling map screen from three sprite pieces and two stage markers, each
 * marker showing three progress stars, and starts an offline battle when an unlocked stage is
 * tapped. CreateMapMenu builds the hierarchy once and registers it with MenuProcessor, whose show
 * callback rebuilds the stars from the player's stored stage progress. Drags on the map or on a
 * marker go through OnMapPressed, which moves and clamps the map and raises isMapMoving, so
 * releasing a drag over a marker does not launch its stage. All state is static.
 */
using System.Collections.Generic;
using UnityEngine;

public class MapMenu : MonoBehaviour
{
    /// <summary>
    /// Parallel tables indexed by stage number in OnStageClick, so each needs an entry for every
    /// stage marker created.
    /// </summary>
    public static string[] stageNames = { "WoodScene", "BoneScene" };
    public static int[] botSkins = { 10, 11 };
    public static string[] botNames = { "Wooden", "Skeleton" };

    public static GameObject menuObject;

	public static GameObject mainMapObject;
    public static float mapWidth;

    public static Vector3 currentMapPosition;

    public static bool isMenuOpened = false;
	/// <summary>
	/// One list per stage: element 0 is the stage marker itself and the rest are its star sprites,
	/// which RecreateStageStars replaces.
	/// </summary>
	public static List<List<GameObject>> stagesStars = new List<List<GameObject>>();
    /// <summary>
    /// Set during a drag and read by OnStageClick, so a release over a stage after scrolling does
    /// not count as a click.
    /// </summary>
    public static bool isMapMoving = false;
	
	/// <summary>
	/// Creates the map menu.
	/// </summary>
	/// <returns>The map menu.</returns>
	public static GameObject CreateMapMenu(string menuName)
    {
        // Reuses the already registered menu, so the build below runs only the first time.
        menuObject = MenuProcessor.GetInterface(menuName);

        if (menuObject == null)
        {
            menuObject = new GameObject(menuName);

            GameObject help = MainMenu.CreateSmallButton("BackFromMap", "close.png", delegate(GameObject clickedObject, MouseInput.MouseState currentMouseState)
            {
                if (currentMouseState == MouseInput.MouseState.ButtonUp)
                {
                    MenuProcessor.AttachInterface(2, "FriendsMenu", false);
                }
            }, true);
			help.transform.parent = menuObject.transform;

			OnResize.AddTrackedObject(help.transform, delegate(Transform objectTransform)
	        {
				objectTransform.localPosition = new Vector3(SpriteCreator.getRealXCoordinate(1) - SpriteCreator.getTrueRealSizeX(0.045f), 4.1f, -0.1f);
	        });
			
			SpriteCreator.LoadAtlasInfo("Atlases/Map0");
			// The first piece's width is the step for placing every piece, so pieces 0 and 1 need
			// the same width; only the last piece's own width is added into mapWidth.
			Vector2 mapSizes = SpriteCreator.GetSpriteSize("Atlases/Map0", "map_0.png");
			
			mainMapObject = new GameObject("MainMapObject");
			mainMapObject.transform.parent = menuObject.transform;
			mainMapObject.transform.localPosition = new Vector3(SpriteCreator.getRealXCoordinate(0), SpriteCreator.getRealYCoordinate(0), 0);
			
			GameObject tempMap = SpriteCreator.CreateSpriteFromAtlas("Map0", "Atlases/Map0", "map_0.png", new Vector2(0, 0), 1, false, false);
			tempMap.transform.parent = mainMapObject.transform;
			tempMap.transform.localPosition = new Vector3(0, 0, 0);
			
			tempMap = SpriteCreator.CreateSpriteFromAtlas("Map1", "Atlases/Map1", "map_1.png", new Vector2(0, 0), 1, false, false);
			tempMap.transform.parent = mainMapObject.transform;
			tempMap.transform.localPosition = new Vector3(0 + mapSizes.x, 0, 0);
			
			tempMap = SpriteCreator.CreateSpriteFromAtlas("Map2", "Atlases/Map2", "map_2.png", new Vector2(0, 0), 1, false, false);
			tempMap.transform.parent = mainMapObject.transform;
			tempMap.transform.localPosition = new Vector3(0 + mapSizes.x * 2, 0, 0);
			
			mapWidth = mapSizes.x * 2 + SpriteCreator.GetSpriteSize("Atlases/Map2", "map_2.png").x;
			
			MouseInput.MakeButton(mainMapObject, mapWidth, mapSizes.y, OnMapPressed);
			BoxCollider mapCollider = mainMapObject.GetComponent<BoxCollider>();
			// Centring the collider at half its size makes the box cover the map from its local
			// origin rightwards and upwards, where the pieces are laid out.
			mapCollider.center = new Vector3(mapWidth / 2, mapSizes.y / 2, 0);
			
			// Stages must be created in index order, because CreateStageSurroundings appends only
			// one list when the count is short.
			GameObject stage0 = CreateStageSurroundings(0);
			stage0.transform.parent = mainMapObject.transform;
			stage0.transform.localPosition = new Vector3(6.5f, 2.0f, -1);
			
			GameObject stage1 = CreateStageSurroundings(1);
			stage1.transform.parent = mainMapObject.transform;
			stage1.transform.localPosition = new Vector3(10.4f, 5.8f, -1);
			
			MenuProcessor.RegisterInterface(menuObject, OnMenuShowing, OnMenuHiding, OnBackPressed);
			
			menuObject.SetActive(false);
        }
        return menuObject;
    }
	
	public static void OnMenuShowing()
	{
		isMenuOpened = true;
		ZeroLevelMenu.SetVisibleGoldButton(true);
		ZeroLevelMenu.SetVisibleHeartButton(true);
		ZeroLevelMenu.SetBigStoneVisibleState(true, true, true);
		ZeroLevelMenu.CreatePlayerAvatar(MainInterface.playerPreferences.avatarId, MainInterface.playerPreferences.flagId, PlayerData.preferences.flagColor, MainInterface.playerPreferences.playerName, MainInterface.playerPreferences.isMale);
		
		// The stage count is fixed at two here, matching the two markers created above.
		for (int i = 0; i < 2; i++)
		{
			RecreateStageStars(i);
		}
	}
	
	public static void OnMenuHiding()
	{
		isMenuOpened = false;
	}
	
    public static void OnBackPressed()
    {

    }
	
	public static void OnMapPressed(GameObject clickedObject, MouseInput.MouseState currentMouseState)
	{
		if (currentMouseState == MouseInput.MouseState.ButtonDown)
		{
			currentMapPosition = mainMapObject.transform.localPosition;
		}
		else if (currentMouseState == MouseInput.MouseState.Moved)
		{
			if (MouseInput.clickInfo[0].isMouseLateMoved)
			{
				isMapMoving = true;
			}
			// Converts this frame's horizontal mouse delta from pixels to world units by
			// projecting screen x 0 and x delta and taking the difference; both points share y 0,
			// so only x changes.
			Vector3 oldMousePosition = SpriteCreator.orthoCamera.ScreenToWorldPoint(new Vector3(0, 0, SpriteCreator.orthoCamera.nearClipPlane));
			Vector3 newMousePosition = SpriteCreator.orthoCamera.ScreenToWorldPoint(new Vector3(MouseInput.clickInfo[0].deltaFrameMousePositionX, 0, SpriteCreator.orthoCamera.nearClipPlane));
			mainMapObject.transform.localPosition += -(oldMousePosition - newMousePosition);
			
			// Keeps x between getRealXCoordinate(0) - mapWidth + getRealSizeX(1) and
			// getRealXCoordinate(0): with -5, 30 and 10 the map stays in [-25, -5]. Clamping also
			// resets y and z.
			if (mainMapObject.transform.localPosition.x < SpriteCreator.getRealXCoordinate(0) - mapWidth + SpriteCreator.getRealSizeX(1))
			{
				mainMapObject.transform.localPosition = new Vector3(SpriteCreator.getRealXCoordinate(0) - mapWidth + SpriteCreator.getRealSizeX(1), SpriteCreator.getRealYCoordinate(0), 0);
			}
			
			if (mainMapObject.transform.localPosition.x > SpriteCreator.getRealXCoordinate(0))
			{
				mainMapObject.transform.localPosition = new Vector3(SpriteCreator.getRealXCoordinate(0), SpriteCreator.getRealYCoordinate(0), 0);
			}
		}
		else if (currentMouseState == MouseInput.MouseState.Idle || currentMouseState == MouseInput.MouseState.ButtonUp)
		{
			isMapMoving = false;
		}
		
	}
	
	public static GameObject CreateStageSurroundings(int stageIndex)
	{
		GameObject stage = new GameObject("Stage" + stageIndex);
		MouseInput.MakeButton(stage, 3, 3, OnStageClick);
		// Adds at most one list, so an index more than one past the current count throws.
		if (stagesStars.Count < stageIndex + 1)
		{
			stagesStars.Add(new List<GameObject>());
		}
		// The marker goes first so RecreateStageStars finds it at element 0 and keeps it.
		stagesStars[stageIndex].Add(stage);
		
		RecreateStageStars(stageIndex);
		return stage;
	}
	
	public static void RecreateStageStars(int stageIndex)
	{
		// Starting at 1 keeps the marker; i-- re-checks the slot that RemoveAt just shifted down.
		// Null entries are skipped and stay in the list.
		for(int i = 1; i < stagesStars[stageIndex].Count; i++)
		{
			if (stagesStars[stageIndex][i] != null)
			{
				DestroyImmediate(stagesStars[stageIndex][i]);
				stagesStars[stageIndex].RemoveAt(i);
				i--;
			}
		}
		
		for (int i = 0; i < 3; i++)
		{
			GameObject star;
			// Stars below the stage's progress use the win sprite and the rest the close sprite:
			// progress 2 gives two win stars and one close star.
			if (MainInterface.playerPreferences.stageProgress[stageIndex] <= i)
			{
				star = SpriteCreator.CreateSpriteFromAtlas("Star" + i, "Atlases/Interface2", "close.png", 1);
			}
			else
			{
				star = SpriteCreator.CreateSpriteFromAtlas("Star" + i, "Atlases/Interface2", "statistics_win.png", 1);
			}
			
			star.transform.parent = stagesStars[stageIndex][0].transform;
			// Places the three stars at x -0.6, 0 and 0.6 under the marker.
			star.transform.localPosition = new Vector3(-0.6f + 0.6f * i, 0, -0.1f);
			star.layer = LayerMask.NameToLayer("Interface");
			
			stagesStars[stageIndex].Add(star);
		}
	}
	
	public static void OnStageClick(GameObject clickedObject, MouseInput.MouseState currentMouseState)
	{
		if (clickedObject != null)
		{
			// Strips the five-character "Stage" prefix set in CreateStageSurroundings, so "Stage1"
			// gives 1.
			int stageNumber = int.Parse(clickedObject.name.Remove(0, 5));
			if (currentMouseState == MouseInput.MouseState.ButtonUp && !isMapMoving)
			{
				// Stage 0 is always open; later stages need progress above zero on the previous
				// stage.
				if (stageNumber == 0 || MainInterface.playerPreferences.stageProgress[stageNumber - 1] > 0)
				{
					// The last argument gives each stage a band of three values, capped at the
					// band's top: stage 1 with progress 1 gives min(5, 6) = 5, with progress 3
					// gives min(7, 6) = 6.
					Battle.StartOfflineBattle(true, stageNames[stageNumber], botSkins[stageNumber], botNames[stageNumber], stageNumber, Mathf.Min(MainInterface.playerPreferences.stageProgress[stageNumber] + 1 + 3*stageNumber, 3 + 3*stageNumber));
				}
			}
			else
			{
				// Every other event, including a release after dragging, is forwarded so drags
				// starting on a marker scroll the map and clear isMapMoving.
				OnMapPressed(null, currentMouseState);
			}
		}
	}
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}

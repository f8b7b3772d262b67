/*
 * Runs a map wheel whose drag and scroll input, turned into angular velocity, move a shared static
 * angle that is then clamped and springs back at both ends. Every time the angle changes,
 * SetMapAngle rotates the axis object, toggles the sectors and markers near that angle, and starts
 * a sky and fog colour blend whenever the land index changes. Start loads three sprite atlases one
 * after another and then builds one marker per MapCatalog point. isMarkerLocked keeps a snapshot
 * of lock states across rebuilds. FindNearestChangedPoint and AnimatePoints compare that snapshot
 * with the player's current progress to find markers that have newly unlocked, turn the wheel
 * toward them and animate them. The static entry points all act on the single instance registered
 * in Awake.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

public class MapController : MonoBehaviour
{
	/// <summary>
	/// Set by SetAngleByTitle so that the title-based starting angle is applied only once; the
	/// shown code never clears it.
	/// </summary>
	public static bool isMapAngleSettedToTitle;
	/// <summary>
	/// The angle limits: start/end are hard clamps, and startSpring/endSpring mark where the spring
	/// zones begin. RotateObject, CheckBorders and Update repeat these values as literals.
	/// </summary>
	private const float rotateFactor = -0.006666667f;
	private const float startAngle = -0.84f;
	private const float startSpringAngle = 0f;
	private const float endAngle = 46.4f;
	private const float endSpringAngle = 45.4f;
	public GameObject[] sectors = new GameObject[12];
	private const float radius = 3.792f;
	public const float heightToAngleFactor = -15f;
	public GameObject mapAxeObject;
	public Camera mapCamera;
	public Renderer[] waysMap = new Renderer[20];
	public GameObject mapWheelObject;
	private Color backgroundLandColor;
	private Color backgroundFogColor;
	/// <summary>
	/// One colour per land index, the index computed in SetMapAngle as (int)(angle / 4.8 + 0.8). It
	/// runs from 0 at angle -0.84 to 10 at angle 46.4, so only the first eleven entries can be
	/// reached.
	/// </summary>
	public Color[] backgroundLandColors = new Color[]
	{
		new Color(0.5019608f, 0.8392157f, 1f),
		new Color(0.5372549f, 0.9058824f, 1f),
		new Color(0.4980392f, 0.6352941f, 0.6705883f),
		new Color(0.1019608f, 0.1960784f, 0.3254902f),
		new Color(0.5843137f, 0.5764706f, 0.4980392f),
		new Color(0.7647059f, 0.7490196f, 0.5568628f),
		new Color(0.7490196f, 0.7921569f, 0.8078431f),
		new Color(0.05098039f, 0.06666667f, 0.07450981f),
		new Color(0.8352941f, 0.9686275f, 1f),
		new Color(0.1607843f, 0.02745098f, 0f),
		new Color(0.1137255f, 0.01960784f, 0f),
		new Color(0.5019608f, 0.8392157f, 1f),
		new Color(0.5019608f, 0.8392157f, 1f),
		new Color(0.5019608f, 0.8392157f, 1f),
		new Color(0.5019608f, 0.8392157f, 1f),
		new Color(0.5019608f, 0.8392157f, 1f),
		new Color(0.5019608f, 0.8392157f, 1f),
		new Color(0.5019608f, 0.8392157f, 1f),
		new Color(0.5019608f, 0.8392157f, 1f),
		new Color(0.5019608f, 0.8392157f, 1f),
		new Color(0.5019608f, 0.8392157f, 1f),
		new Color(0.5019608f, 0.8392157f, 1f),
		new Color(0.5019608f, 0.8392157f, 1f),
		new Color(0.5019608f, 0.8392157f, 1f),
		new Color(0.5019608f, 0.8392157f, 1f),
		new Color(0.5019608f, 0.8392157f, 1f),
		new Color(0.5019608f, 0.8392157f, 1f),
		new Color(0.5019608f, 0.8392157f, 1f),
		new Color(0.5019608f, 0.8392157f, 1f),
		new Color(0.5019608f, 0.8392157f, 1f),
		new Color(0.5019608f, 0.8392157f, 1f)
	};
	/// <summary>
	/// Fog colours indexed in parallel with backgroundLandColors.
	/// </summary>
	public Color[] backgroundFogColors = new Color[]
	{
		new Color(0.4862745f, 0.6156863f, 1f),
		new Color(0.6f, 0.7843137f, 0.8901961f),
		new Color(0.2862745f, 0.4784314f, 0.5294118f),
		new Color(0f, 0.1294118f, 0.3019608f),
		new Color(0.3411765f, 0.2f, 0.09019608f),
		new Color(0.3686275f, 0.3372549f, 0f),
		new Color(0.5372549f, 0.6196079f, 0.654902f),
		new Color(0.1529412f, 0.1725490f, 0.1843137f),
		new Color(0.5411765f, 0.5803922f, 0.5490196f),
		new Color(0.1058824f, 0.01960784f, 0f),
		new Color(0.07843137f, 0.01568628f, 0f),
		new Color(0.4862745f, 0.6156863f, 1f),
		new Color(0.4862745f, 0.6156863f, 1f),
		new Color(0.4862745f, 0.6156863f, 1f),
		new Color(0.4862745f, 0.6156863f, 1f),
		new Color(0.4862745f, 0.6156863f, 1f),
		new Color(0.4862745f, 0.6156863f, 1f),
		new Color(0.4862745f, 0.6156863f, 1f),
		new Color(0.4862745f, 0.6156863f, 1f),
		new Color(0.4862745f, 0.6156863f, 1f),
		new Color(0.4862745f, 0.6156863f, 1f),
		new Color(0.4862745f, 0.6156863f, 1f),
		new Color(0.4862745f, 0.6156863f, 1f),
		new Color(0.4862745f, 0.6156863f, 1f),
		new Color(0.4862745f, 0.6156863f, 1f),
		new Color(0.4862745f, 0.6156863f, 1f),
		new Color(0.4862745f, 0.6156863f, 1f),
		new Color(0.4862745f, 0.6156863f, 1f),
		new Color(0.4862745f, 0.6156863f, 1f),
		new Color(0.4862745f, 0.6156863f, 1f),
		new Color(0.4862745f, 0.6156863f, 1f)
	};
	/// <summary>
	/// Counts down in AnimateSkyAndFogColor; any value above zero means a colour blend is still
	/// running.
	/// </summary>
	private float colorTimer = 1f;
	/// <summary>
	/// One list per sector, filled by RecreateMapIcons with each marker's index (int)(position.y /
	/// 2.6).
	/// </summary>
	private List<MapMarker>[] segments;
	/// <summary>
	/// Index-aligned with MapCatalog.points and isMarkerLocked; several methods act only when the
	/// lengths match.
	/// </summary>
	private MapMarker[] markers;
	/// <summary>
	/// Starts outside the valid land range, so the first SetMapAngle always counts as a land
	/// change.
	/// </summary>
	private int currentLand = -10;
	/// <summary>
	/// Wheel position in map units: Update subtracts deltaSpeed * deltaTime from it every frame, so
	/// a negative deltaSpeed moves the wheel toward larger angles.
	/// </summary>
	public static float angle;
	/// <summary>
	/// Temporary display offset added to angle when the axis is rotated and when visibility is
	/// decided; AnimatePoints eases it back to 0.
	/// </summary>
	private static float startAnimationAngle;
	private static float deltaSpeed;
	private static float mouseRotation;
	public static bool isWheelControlLocked;
	/// <summary>
	/// Lock snapshot that outlives marker rebuilds, so newly met conditions can be found by
	/// comparing it with live checks.
	/// </summary>
	public static bool[] isMarkerLocked;
	public static bool isMapLoadedFull;
	public static bool onMapColliderClicked;
	private bool isMouseMoved;
	private GameObject currentClickedObject;
	/// <summary>
	/// Null when no controller is registered or it has no axis object.
	/// </summary>
	public static GameObject MapWheel
	{
		get
		{
			bool hasAxisObject = MapController.instance != null && MapController.instance.mapAxeObject != null;
			GameObject result;
			if (hasAxisObject)
			{
				result = MapController.instance.mapAxeObject;
			}
			else
			{
				result = null;
			}
			return result;
		}
	}

	/// <summary>
	/// startAnimationAngle is folded into the start value and then zeroed, so the wheel does not
	/// jump when the offset vanishes. The update callback eases the angle with Mathf.SmoothStep,
	/// and the completion callback pins the angle exactly to 'to' before calling resultDelegate.
	/// </summary>
	public static void RotateMap(float from, float to, MapController.ResultAction resultDelegate = null)
	{
		from += MapController.startAnimationAngle;
		MapController.angle = from;
		MapController.deltaSpeed = 0f;
		MapController.startAnimationAngle = 0f;
		MapController.instance.SetMapAngle();
		Timer.Add(1.4f, delegate(float animationTime)
		{
			MapController.angle = Mathf.SmoothStep(from, to, animationTime);
			MapController.instance.SetMapAngle();
		}, delegate()
		{
			MapController.angle = to;
			MapController.instance.SetMapAngle();
			MapController.ResultAction resultAction = resultDelegate;
			if (resultAction != null)
			{
				resultAction();
			}
		});
	}

	/// <summary>
	/// Returns the first marker whose point id matches. When nothing matches it logs an error and
	/// returns a newly created GameObject, so callers never receive null.
	/// </summary>
	public static GameObject GetMarkerObject(string pointId)
	{
		bool hasMarkers = MapController.instance.markers != null;
		if (hasMarkers)
		{
			for (int i = 0; i < MapController.instance.markers.Length; i++)
			{
				bool isMatch = MapController.instance.markers[i].linkToMapPoint.id == pointId;
				if (isMatch)
				{
					return MapController.instance.markers[i].gameObject;
				}
			}
		}
		Debug.LogError("FAILED GET MARKER");
		return new GameObject("FAILED GET MARKER");
	}

	/// <summary>
	/// Clears both the stored lock flag and the visible lock of the first matching marker straight
	/// away. Because the flag is cleared, later AnimatePoints and FindNearestChangedPoint calls no
	/// longer see this point as a change.
	/// </summary>
	public static void SetMarkerUnlockedAnimation(string pointId)
	{
		bool hasMarkerData = MapController.instance.markers != null && MapController.isMarkerLocked != null;
		if (hasMarkerData)
		{
			for (int i = 0; i < MapController.instance.markers.Length; i++)
			{
				bool isMatch = MapController.instance.markers[i].linkToMapPoint.id == pointId;
				if (isMatch)
				{
					MapController.isMarkerLocked[i] = false;
					MapController.instance.markers[i].IsLocked = false;
					break;
				}
			}
		}
	}

	/// <summary>
	/// Rolls a flat point onto the wheel: y becomes a rotation of y * -15 degrees about
	/// Vector3.left, and z is added to the radius. Example: (1, 2, 0.5) is (1, 0, 4.292) rotated
	/// -30 degrees.
	/// </summary>
	public static Vector3 PlanarPointToWheelPoint(Vector3 planarPoint)
	{
		return Quaternion.AngleAxis(planarPoint.y * -15f, Vector3.left) * new Vector3(planarPoint.x, 0f, MapController.radius + planarPoint.z);
	}

	public static void Show(bool isShowing = true)
	{
		bool hasInstance = MapController.instance != null;
		if (hasInstance)
		{
			// Enabling the component lets Update run the wheel physics and click handling;
			// disabling it stops them.
			MapController.instance.enabled = isShowing;
			MapController.instance.SetMapAngle();
			bool isAngleNonZero = MapController.angle != 0f;
			if (isAngleNonZero)
			{
				// Runs only for a non-zero angle, passing a value slightly below it.
				VisualEffectsController.CameraAngleUpdate(MapController.angle - 0.01f);
			}
			MapController.instance.mapWheelObject.SetActive(isShowing);
			bool hasClickInfo = MouseInput.clickInfo.Count > 0;
			if (hasClickInfo)
			{
				// Takes the current pointer height, so a drag already in progress does not jump.
				MapController.mouseRotation = MouseInput.clickInfo[0].curentMousePositionY;
			}
			MapController.instance.SetMarkersState();
		}
	}

	public static void Hide()
	{
		MapController.Show(false);
	}

	public static void SetAngleByTitle(int titleId)
	{
		// Title 1 starts at -0.2 with no drift, and title 2 at 1.2. Higher titles start at
		// max(-0.2, (titleId - 2) * 4.8 - 0.8); title 4, for example, gives 8.8. A deltaSpeed of
		// -1.4 then makes the wheel keep turning toward larger angles.
		bool shouldSetAngle = !MapController.isMapAngleSettedToTitle && MapController.instance != null;
		if (shouldSetAngle)
		{
			MapController.isMapAngleSettedToTitle = true;
			MapController.angle = Mathf.Max(-0.2f, (float)(titleId - 2) * 2.4f * 2f - 0.5f - 0.3f);
			MapController.deltaSpeed = -1.4f;
			bool isFirstTitle = titleId == 1;
			if (isFirstTitle)
			{
				MapController.angle = -0.2f;
				MapController.deltaSpeed = 0f;
			}
			bool isSecondTitle = titleId == 2;
			if (isSecondTitle)
			{
				MapController.angle = 1.2f;
			}
			MapController.instance.SetMapAngle();
			// Uses the currentLand that SetMapAngle has just computed, and applies the colours at
			// once instead of blending them.
			MapController.instance.SetSkyAndFogColor(MapController.instance.backgroundLandColors[MapController.instance.currentLand], MapController.instance.backgroundFogColors[MapController.instance.currentLand], false);
		}
	}

	/// <summary>
	/// Runs Start again, which clears the segments, reloads the atlases and rebuilds every marker.
	/// </summary>
	public static void Init()
	{
		bool hasInstance = MapController.instance != null;
		if (hasInstance)
		{
			MapController.instance.Start();
			MapController.instance.SetMapAngle();
		}
	}

	private void Awake()
	{
		// Registered before Hide, which needs instance; markers is still null here, so
		// SetMarkersState has nothing to do.
		MapController.instance = this;
		MapController.Hide();
	}

	private void Start()
	{
		// On the first run this creates one list per sector. Later runs through Init clear the
		// existing lists and unload unused assets before markers are rebuilt.
		bool segmentsMissing = this.segments == null;
		if (segmentsMissing)
		{
			this.segments = new List<MapMarker>[this.sectors.Length];
			for (int i = 0; i < this.segments.Length; i++)
			{
				this.segments[i] = new List<MapMarker>();
			}
		}
		else
		{
			List<MapMarker>[] segmentLists = this.segments;
			for (int j = 0; j < segmentLists.Length; j++)
			{
				List<MapMarker> segment = segmentLists[j];
				bool segmentExists = segment != null;
				if (segmentExists)
				{
					segment.Clear();
				}
			}
			Resources.UnloadUnusedAssets();
		}
		bool hasWaysMap = this.waysMap != null;
		if (hasWaysMap)
		{
			for (int k = 0; k < this.waysMap.Length; k++)
			{
				// A render queue of 2999 places these materials at the end of the geometry range,
				// before the transparent queue.
				this.waysMap[k].material.renderQueue = 2999;
			}
		}
		MapController.isMapLoadedFull = false;
		// The atlases load in a chain: titles, then the navigation panel, then the map atlas.
		// RecreateMapIcons runs only when the last one is done.
		BundleSprite.LoadAtlas("newui_titles", MapController.GetMapIconsArray(), delegate
		{
			BundleSprite.LoadAtlas("newui_navigation_panel_atlas", new string[]
			{
				"battle_icon",
				"battle_icon_alpha8",
				"battle_icon_color_50",
				"battle_icon_color_50_alpha8",
				"tournament",
				"tournament_alpha8",
				"tournament_back_50",
				"tournament_back_50_alpha8"
			}, delegate
			{
				BundleSprite.LoadAtlas("newui_mapatlas", null, new Action(this.RecreateMapIcons));
			});
		});
	}

	/// <summary>
	/// Builds the sprite names for the titles atlas: 6 names for each of 11 titles, 12 for each of
	/// 10 monster sets (6 plus 3 colour variants × 2), and 3 shapes, 189 names in all.
	/// </summary>
	public static string[] GetMapIconsArray()
	{
		List<string> spriteNames = new List<string>();
		for (int i = 0; i < 11; i++)
		{
			spriteNames.Add("hat_" + i);
			spriteNames.Add("hat_" + i + "_alpha8");
			spriteNames.Add("title_shield_" + i);
			spriteNames.Add("title_shield_" + i + "_alpha8");
			spriteNames.Add("title_shield_" + i + "_background");
			spriteNames.Add("title_shield_" + i + "_background_alpha8");
		}
		for (int j = 0; j < 10; j++)
		{
			spriteNames.Add("avatar_lord_" + j);
			spriteNames.Add("avatar_lord_" + j + "_alpha8");
			spriteNames.Add("title_monster_shield_" + j);
			spriteNames.Add("title_monster_shield_" + j + "_alpha8");
			spriteNames.Add("title_monster_shield_" + j + "_background");
			spriteNames.Add("title_monster_shield_" + j + "_background_alpha8");
			for (int k = 1; k < 4; k++)
			{
				spriteNames.Add("avatar_monster_" + j + "_c" + k);
				spriteNames.Add("avatar_monster_" + j + "_c" + k + "_alpha8");
			}
		}
		spriteNames.Add("gold_shape_alpha8");
		spriteNames.Add("flare_shape_alpha8");
		spriteNames.Add("crystal_shape_alpha8");
		return spriteNames.ToArray();
	}

	private void RecreateMapIcons()
	{
		// Does nothing without an axis object, because markers are created as its children.
		bool noAxisObject = this.mapAxeObject == null;
		if (!noAxisObject)
		{
			bool hasOldMarkers = this.markers != null;
			if (hasOldMarkers)
			{
				MapMarker[] oldMarkers = this.markers;
				for (int i = 0; i < oldMarkers.Length; i++)
				{
					MapMarker mapMarker = oldMarkers[i];
					bool markerExists = mapMarker != null && mapMarker.gameObject != null;
					if (markerExists)
					{
						UnityEngine.Object.Destroy(mapMarker.gameObject);
					}
				}
				this.markers = null;
			}
			// Templates are preloaded before the creation loop and released after it.
			MapMarker.PreloadTemplates();
			bool shouldCreateMarkers = MapCatalog.points != null && this.markers == null;
			if (shouldCreateMarkers)
			{
				this.markers = new MapMarker[MapCatalog.points.Length];
				for (int j = 0; j < MapCatalog.points.Length; j++)
				{
					// Sorts each marker into a segment by height; y = 7.0 gives 7.0 / 2.6 = 2.69,
					// so segment 2, and negative heights go to segment 0.
					int segmentIndex = Mathf.Max(0, (int)(MapCatalog.points[j].position.y / 2.6f));
					this.markers[j] = MapMarker.Create(this.mapAxeObject, MapCatalog.points[j], new MouseInput.ButtonClickDelegate(MapController.OnMarkerClick));
					this.segments[segmentIndex].Add(this.markers[j]);
				}
				// The snapshot is rebuilt only when it is missing or its size differs from the
				// catalog. Otherwise it is kept, so markers that unlocked since the snapshot was
				// taken are still found and animated afterwards.
				bool needsNewSnapshot = MapController.isMarkerLocked == null || MapController.isMarkerLocked.Length != MapCatalog.points.Length;
				if (needsNewSnapshot)
				{
					MapController.isMarkerLocked = new bool[MapCatalog.points.Length];
					for (int k = 0; k < MapCatalog.points.Length; k++)
					{
						// A point counts as locked when its titleNeeded is above the player level
						// or its extra conditions fail.
						MapController.isMarkerLocked[k] = (this.markers[k].linkToMapPoint.titleNeeded > PlayerData.preferences.level || !this.markers[k].linkToMapPoint.PlayerSatisfiesTheConditions());
					}
				}
				for (int l = 0; l < MapCatalog.points.Length; l++)
				{
					// Lord markers look unlocked as soon as the title is reached, even when their
					// other conditions still fail.
					this.markers[l].IsLocked = (MapController.isMarkerLocked[l] && (this.markers[l].linkToMapPoint.icon != MapCatalog.IconType.Lord || this.markers[l].linkToMapPoint.titleNeeded > PlayerData.preferences.level));
					bool isTitleReached = this.markers[l].linkToMapPoint.titleNeeded <= PlayerData.preferences.level;
					if (isTitleReached)
					{
						this.markers[l].ShowMarkerButtonEffect();
					}
				}
			}
			MapMarker.ReleaseTemplates();
			this.SetMapAngle();
			this.SetMarkersState();
			// Called last, once the markers, their states and the wheel position are all set.
			BattleMapLayer.OnFinishLoadMarkers();
		}
	}

	public static void OnBeginDrag()
	{
		MapController.onMapColliderClicked = true;
		// Stores the pointer height at the start of a drag; Update then calls OnDraging every
		// frame while onMapColliderClicked is set.
		MapController.mouseRotation = MouseInput.clickInfo[0].curentMousePositionY;
	}

	public static void OnDraging()
	{
		bool hasInstance = MapController.instance != null;
		if (hasInstance)
		{
			// The vertical pointer movement, as a fraction of screen height, is fed into the
			// velocity with its sign flipped.
			MapController.instance.RotateObject(-MouseInput.clickInfo[0].averageDeltaY / (float)Screen.height);
		}
		MapController.mouseRotation = MouseInput.clickInfo[0].curentMousePositionY;
	}

	public static void OnEndDrag()
	{
		MapController.onMapColliderClicked = false;
	}

	/// <summary>
	/// One handler for the whole press-move-release cycle. ButtonDown starts a drag, Moved turns
	/// the wheel, and ButtonUp or Idle ends the drag.
	/// </summary>
	public static void OnMapControllerClick(GameObject clickedObject, MouseInput.MouseState currentMouseState)
	{
		bool isButtonDown = currentMouseState == MouseInput.MouseState.ButtonDown;
		if (isButtonDown)
		{
			MapController.onMapColliderClicked = true;
			MapController.mouseRotation = MouseInput.clickInfo[0].curentMousePositionY;
		}
		bool isMoved = currentMouseState == MouseInput.MouseState.Moved;
		if (isMoved)
		{
			bool hasInstance = MapController.instance != null;
			if (hasInstance)
			{
				MapController.instance.RotateObject(-MouseInput.clickInfo[0].averageDeltaY / (float)Screen.height);
			}
			MapController.mouseRotation = MouseInput.clickInfo[0].curentMousePositionY;
		}
		bool isReleased = currentMouseState == MouseInput.MouseState.ButtonUp || currentMouseState == MouseInput.MouseState.Idle;
		if (isReleased)
		{
			MapController.onMapColliderClicked = false;
		}
	}

	private void SetMarkersState()
	{
		// When some marker has newly unlocked, the wheel jumps to 0.3 below it with a display
		// offset of -1. AnimatePoints later eases that offset back to 0 so the wheel glides onto
		// the point.
		float changedPointHeight = this.FindNearestChangedPoint();
		bool hasChangedPoint = changedPointHeight != 0f;
		if (hasChangedPoint)
		{
			MapController.angle = changedPointHeight - 0.3f;
			MapController.deltaSpeed = 0.01f;
			MapController.startAnimationAngle = -1f;
			this.SetMapAngle();
			this.SetSkyAndFogColor(MapController.instance.backgroundLandColors[MapController.instance.currentLand], MapController.instance.backgroundFogColors[MapController.instance.currentLand], false);
		}
	}

	public static void AnimatePointChanges()
	{
		bool isInstanceEnabled = MapController.instance != null && MapController.instance.enabled;
		if (isInstanceEnabled)
		{
			MapController.instance.AnimatePoints();
		}
	}

	private void AnimatePoints()
	{
		// Must run before the loop below, which overwrites the stored flags that this search
		// compares against.
		float changedPointHeight = this.FindNearestChangedPoint();
		bool markersMatchCatalog = this.markers != null && this.markers.Length == MapCatalog.points.Length;
		if (markersMatchCatalog)
		{
			for (int i = 0; i < MapCatalog.points.Length; i++)
			{
				bool markerExists = this.markers[i] != null;
				if (markerExists)
				{
					bool isLockedNow = this.markers[i].linkToMapPoint.titleNeeded > PlayerData.preferences.level || !this.markers[i].linkToMapPoint.PlayerSatisfiesTheConditions();
					bool lockChanged = MapController.isMarkerLocked[i] != isLockedNow;
					if (lockChanged)
					{
						MapController.isMarkerLocked[i] = isLockedNow;
						bool shouldAnimate = MapController.instance.enabled && !MapController.isMarkerLocked[i];
						if (shouldAnimate)
						{
							// The animation start is derived from how far this marker sits above
							// the nearest changed point, so markers at different heights start at
							// different times.
							MapController.AnimateMarker(this.markers[i], this.markers[i].linkToMapPoint.position.y - changedPointHeight);
						}
						else
						{
							// Markers that became locked, or any marker while the map is hidden,
							// switch state straight away without animation.
							this.markers[i].IsLocked = (MapController.isMarkerLocked[i] && (this.markers[i].linkToMapPoint.icon != MapCatalog.IconType.Lord || this.markers[i].linkToMapPoint.titleNeeded > PlayerData.preferences.level));
							bool hasButtonEffect = this.markers[i].buttonEffect != null;
							if (hasButtonEffect)
							{
								this.markers[i].ShowMarkerButtonEffect();
							}
						}
					}
				}
			}
		}
		bool hasChangedPoint = changedPointHeight != 0f;
		if (hasChangedPoint)
		{
			MapController.deltaSpeed = 0.01f;
			float startValue = MapController.startAnimationAngle;
			// Eases the offset from its start value to 0 along (1 - anim)^2; the completion
			// callback sets it to exactly 0.
			Timer.Add(-0.3f, 1f, delegate(float anim)
			{
				MapController.startAnimationAngle = (1f - anim) * (1f - anim) * startValue;
				this.SetMapAngle();
			}, delegate()
			{
				MapController.startAnimationAngle = 0f;
				this.SetMapAngle();
			});
		}
	}

	private static void AnimateMarker(MapMarker marker, float startTimeShift)
	{
		// The scale curve shrinks the icon to 0 at 0.4 and overshoots to 1.25 at 0.8 before
		// settling at 1. The lock image is swapped at 0.4, while the icon is invisible.
		AnimationCurve curve = new AnimationCurve(new Keyframe[]
		{
			new Keyframe(0f, 1f),
			new Keyframe(0.4f, 0f),
			new Keyframe(0.8f, 1.25f),
			new Keyframe(1f, 1f)
		});
		bool shouldDestroyEffect = marker.linkToMapPoint.icon != MapCatalog.IconType.Lord && marker.buttonEffect != null;
		if (shouldDestroyEffect)
		{
			UnityEngine.Object.Destroy(marker.buttonEffect.gameObject);
		}
		// Read before the timer starts. For a Lord marker that already looks unlocked, the curve
		// dips only to 0.9 and its lock state is left alone.
		bool needUnlockLord = marker.linkToMapPoint.icon == MapCatalog.IconType.Lord && !marker.IsLocked;
		if (needUnlockLord)
		{
			curve = new AnimationCurve(new Keyframe[]
			{
				new Keyframe(0f, 1f),
				new Keyframe(0.4f, 0.9f),
				new Keyframe(0.8f, 1.25f),
				new Keyframe(1f, 1f)
			});
		}
		Timer.Add(-startTimeShift * 0.4f - 0.6f, 1.2f, delegate(float animationTime)
		{
			bool switchesLock = !needUnlockLord;
			if (switchesLock)
			{
				// Shows the locked look before 0.4 and the unlocked look afterwards.
				marker.IsLocked = (animationTime < 0.4f && (marker.linkToMapPoint.icon != MapCatalog.IconType.Lord || marker.linkToMapPoint.titleNeeded > PlayerData.preferences.level));
			}
			bool markerExists = marker != null;
			if (markerExists)
			{
				marker.transform.localScale = Vector3.one * curve.Evaluate(animationTime);
			}
		}, delegate()
		{
			bool markerExists = marker != null;
			if (markerExists)
			{
				marker.ShowMarkerButtonEffect();
				marker.transform.localScale = Vector3.one;
			}
		});
	}

	/// <summary>
	/// Returns the first battle-type point that is unlocked and has fewer recorded wins than
	/// wins_to_complete. When there is none, it builds "Master_" plus level - 1, so level 5 gives
	/// "Master_4".
	/// </summary>
	public string GetFirstGreenPointId()
	{
		bool markersMatchCatalog = this.markers != null && this.markers.Length == MapCatalog.points.Length;
		if (markersMatchCatalog)
		{
			for (int i = 0; i < this.markers.Length; i++)
			{
				bool isBattlePoint = this.markers[i] != null && (this.markers[i].linkToMapPoint.type == MapInfo.MapPointsType.MonsterBattle || this.markers[i].linkToMapPoint.type == MapInfo.MapPointsType.LordBattle || this.markers[i].linkToMapPoint.type == MapInfo.MapPointsType.TournamentBattle || this.markers[i].linkToMapPoint.type == MapInfo.MapPointsType.CustomBattle || this.markers[i].linkToMapPoint.type == MapInfo.MapPointsType.RandomDuel);
				if (isBattlePoint)
				{
					int winCount = 0;
					bool hasProgress = PlayerData.preferences.mapProgress.ContainsKey(this.markers[i].linkToMapPoint.id);
					if (hasProgress)
					{
						winCount = PlayerData.preferences.mapProgress[this.markers[i].linkToMapPoint.id].winCount;
					}
					bool isLocked = this.markers[i].linkToMapPoint.titleNeeded > PlayerData.preferences.level || !this.markers[i].linkToMapPoint.PlayerSatisfiesTheConditions();
					bool isGreen = !isLocked && winCount < this.markers[i].linkToMapPoint.wins_to_complete;
					if (isGreen)
					{
						return this.markers[i].linkToMapPoint.id;
					}
				}
			}
		}
		return "Master_" + (PlayerData.preferences.level - 1);
	}

	/// <summary>
	/// Returns the lowest height among markers stored as locked whose live check now passes; 0
	/// means none was found. Each non-Lord marker that becomes the running minimum loses its button
	/// effect on the way.
	/// </summary>
	private float FindNearestChangedPoint()
	{
		float nearestHeight = 0f;
		bool markersMatchCatalog = this.markers != null && this.markers.Length == MapCatalog.points.Length;
		if (markersMatchCatalog)
		{
			for (int i = 0; i < MapCatalog.points.Length; i++)
			{
				bool markerExists = this.markers[i] != null;
				if (markerExists)
				{
					bool isLockedNow = this.markers[i].linkToMapPoint.titleNeeded > PlayerData.preferences.level || !this.markers[i].linkToMapPoint.PlayerSatisfiesTheConditions();
					bool isNewlyUnlocked = MapController.isMarkerLocked[i] && !isLockedNow;
					if (isNewlyUnlocked)
					{
						bool isLower = nearestHeight == 0f || nearestHeight > this.markers[i].linkToMapPoint.position.y;
						if (isLower)
						{
							nearestHeight = this.markers[i].linkToMapPoint.position.y;
							bool shouldDestroyEffect = this.markers[i].linkToMapPoint.icon != MapCatalog.IconType.Lord && this.markers[i].buttonEffect != null;
							if (shouldDestroyEffect)
							{
								UnityEngine.Object.Destroy(this.markers[i].buttonEffect.gameObject);
							}
						}
					}
				}
			}
		}
		return nearestHeight;
	}

	public static void OnMarkerClick(GameObject clickedObject, MouseInput.MouseState currentMouseState)
	{
		bool isButtonUp = currentMouseState == MouseInput.MouseState.ButtonUp;
		if (isButtonUp)
		{
			// The point id is whatever follows the first 9 characters of the clicked object's
			// name.
			string pointID = clickedObject.name.Substring(9);
			MapInfo.ProcessInterface(pointID);
		}
	}

	public void RotateObject(float angle)
	{
		// Works out to deltaSpeed = 0.3 * old - 116.67 * input, since 1 / 0.012 × -0.00667 × 0.7 ×
		// 300 ≈ -116.67. An input of 0.01 therefore adds -1.17, and with angle -= deltaSpeed * dt
		// that moves the wheel toward larger angles.
		MapController.deltaSpeed = MapController.deltaSpeed * 0.3f + angle / 0.012f * -0.006666667f * 0.7f * 300f;
	}

	public void UpdateVisibleObjects()
	{
		bool noSectors = this.sectors == null;
		if (!noSectors)
		{
			// Includes the display offset, so what is shown matches the rotated axis.
			float visibleAngle = MapController.angle + MapController.startAnimationAngle;
			bool hasSectors = this.sectors != null;
			if (hasSectors)
			{
				for (int i = 0; i < this.sectors.Length; i++)
				{
					bool sectorExists = this.sectors[i] != null;
					if (sectorExists)
					{
						// Sector i sits at i * 2.4 and is shown within the window (visibleAngle - 4, visibleAngle +
						// 5). At visibleAngle = 10 that is sectors 3 to 6, at heights 7.2, 9.6, 12 and
						// 14.4.
						bool isSectorInWindow = visibleAngle + 5f > (float)i * 2.4f && visibleAngle - 4f < (float)i * 2.4f;
						this.sectors[i].SetActive(isSectorInWindow);
					}
				}
			}
			bool hasMarkers = this.markers != null;
			if (hasMarkers)
			{
				for (int j = 0; j < this.markers.Length; j++)
				{
					bool markerExists = this.markers[j] != null;
					if (markerExists)
					{
						bool isInWindow = visibleAngle + 5f > this.markers[j].linkToMapPoint.position.y && visibleAngle - 4f < this.markers[j].linkToMapPoint.position.y;
						// Only calls SetActive when the window result changes; the checks below
						// can still hide a marker that is inside the window.
						bool windowStateChanged = this.markers[j].gameObject.activeSelf != isInWindow;
						if (windowStateChanged)
						{
							this.markers[j].gameObject.SetActive(isInWindow);
						}
						bool isVisibleCustomBattle = this.markers[j].linkToMapPoint.type == MapInfo.MapPointsType.CustomBattle && isInWindow;
						if (isVisibleCustomBattle)
						{
							// Tournament points stay hidden until the tournament guide state is
							// above 1.
							bool tournamentGuideNotDone = this.markers[j].linkToMapPoint.icon == MapCatalog.IconType.Tournament && PlayerData.preferences.guides.GetGuideState("TournamentModePresentation") <= 1;
							if (tournamentGuideNotDone)
							{
								this.markers[j].gameObject.SetActive(false);
							}
							// A custom battle with a win limit is hidden once it reaches the
							// limit, unless the current daily quest uses it.
							bool reachedWinLimit = this.markers[j].linkToMapPoint.count > 0 && PlayerData.preferences.MapPointProgress(this.markers[j].linkToMapPoint.id).winCount >= this.markers[j].linkToMapPoint.count && !DailyQuestMenu.IsMapPointInCurrentQuest(this.markers[j].linkToMapPoint);
							if (reachedWinLimit)
							{
								this.markers[j].gameObject.SetActive(false);
							}
							bool stepNotReached = this.markers[j].linkToMapPoint.requiredStep > PlayerData.preferences.step;
							if (stepNotReached)
							{
								this.markers[j].gameObject.SetActive(false);
							}
						}
						// Guardian and random duel points need the required step first, and then
						// their own guide state above 1.
						bool isVisibleGuardianOrDuel = (this.markers[j].linkToMapPoint.type == MapInfo.MapPointsType.GuardianBattle || this.markers[j].linkToMapPoint.type == MapInfo.MapPointsType.RandomDuel) && isInWindow;
						if (isVisibleGuardianOrDuel)
						{
							bool stepNotReached = this.markers[j].linkToMapPoint.requiredStep > PlayerData.preferences.step;
							if (stepNotReached)
							{
								this.markers[j].gameObject.SetActive(false);
							}
							else
							{
								bool duelGuideNotDone = this.markers[j].linkToMapPoint.type == MapInfo.MapPointsType.RandomDuel && PlayerData.preferences.guides.GetGuideState("RandomModePresentation") <= 1;
								if (duelGuideNotDone)
								{
									this.markers[j].gameObject.SetActive(false);
								}
								else
								{
									bool guardianGuideNotDone = this.markers[j].linkToMapPoint.type == MapInfo.MapPointsType.GuardianBattle && PlayerData.preferences.guides.GetGuideState("GuardianPresentation") <= 1;
									if (guardianGuideNotDone)
									{
										this.markers[j].gameObject.SetActive(false);
									}
								}
							}
						}
						// A negative maxTitle means no upper limit; otherwise the point hides once
						// the player level goes past it.
						bool isAboveMaxTitle = this.markers[j].linkToMapPoint.maxTitle >= 0 && this.markers[j].linkToMapPoint.maxTitle < PlayerData.preferences.level;
						if (isAboveMaxTitle)
						{
							this.markers[j].gameObject.SetActive(false);
						}
					}
				}
			}
		}
	}

	private void CheckBorders()
	{
		// Hard clamps at -0.84 and 46.4 also stop all motion.
		bool isBelowStart = MapController.angle < -0.84f;
		if (isBelowStart)
		{
			MapController.deltaSpeed = 0f;
			MapController.angle = -0.84f;
		}
		bool isAboveEnd = MapController.angle > 46.4f;
		if (isAboveEnd)
		{
			MapController.deltaSpeed = 0f;
			MapController.angle = 46.4f;
		}
		// Lower spring zone: while the pointer is held and deltaSpeed is negative, the speed's
		// size is capped at 0.14 times the overshoot fraction, so at -0.42 the cap is -0.07. Once
		// released, the angle is pulled toward 0, and at -0.42 with dt 0.02 it rises by 0.5 × 0.06
		// = 0.03.
		bool inLowerSpring = MapController.angle < 0f;
		if (inLowerSpring)
		{
			bool isPointerHeld = MouseInput.clickInfo.Count > 0 && MouseInput.clickInfo[0].isMouseButtonDown;
			if (isPointerHeld)
			{
				bool isSpeedNegative = MapController.deltaSpeed < 0f;
				if (isSpeedNegative)
				{
					MapController.deltaSpeed = Mathf.Max(-0.14f * (0f - MapController.angle) / 0.84f, -0.14f);
				}
			}
			else
			{
				MapController.angle += (0f - MapController.angle) / 0.84f * Time.deltaTime * 3f;
				bool isStopped = MapController.deltaSpeed == 0f;
				if (isStopped)
				{
					MapController.deltaSpeed = -0.1f;
				}
			}
			MapController.deltaSpeed *= 0.9f;
		}
		// Upper spring zone, the mirror image above 45.4: at 45.9 the overshoot is 0.5, the held
		// cap is 0.07, and once released the angle falls by 0.5 × dt × 3 per frame.
		bool inUpperSpring = MapController.angle > 45.4f;
		if (inUpperSpring)
		{
			bool isPointerHeld = MouseInput.clickInfo.Count > 0 && MouseInput.clickInfo[0].isMouseButtonDown;
			if (isPointerHeld)
			{
				bool isSpeedPositive = MapController.deltaSpeed > 0f;
				if (isSpeedPositive)
				{
					MapController.deltaSpeed = Mathf.Min(0.14f * (45.4f - MapController.angle) / -1f, 0.14f);
				}
			}
			else
			{
				MapController.angle -= (45.4f - MapController.angle) / -1f * Time.deltaTime * 3f;
				bool isStopped = MapController.deltaSpeed == 0f;
				if (isStopped)
				{
					MapController.deltaSpeed = 0.1f;
				}
			}
			MapController.deltaSpeed *= 0.9f;
		}
	}

	private void SetMapAngle()
	{
		bool hasAxisObject = this.mapAxeObject != null;
		if (hasAxisObject)
		{
			// The axis X rotation is (angle + offset - 15) × 15 degrees; angle 15 gives 0, and
			// angle 0 gives -225.
			this.mapAxeObject.transform.localEulerAngles = new Vector3(-(MapController.angle + MapController.startAnimationAngle - 15f) * -15f, 0f);
		}
		this.UpdateVisibleObjects();
		// The cast truncates: angle 4.0 gives 4.0 / 4.8 + 0.8 = 1.63, which is land 1.
		int landIndex = (int)(MapController.angle / 4.8f + 0.8f);
		bool landChanged = landIndex != this.currentLand;
		if (landChanged)
		{
			this.currentLand = landIndex;
			bool hasLandColor = this.currentLand >= 0 && this.currentLand < this.backgroundLandColors.Length;
			if (hasLandColor)
			{
				this.SetSkyAndFogColor(this.backgroundLandColors[this.currentLand], this.backgroundFogColors[this.currentLand], true);
			}
		}
	}

	/// <summary>
	/// When animated, the current camera and fog colours become the blend start values and a 0.8
	/// timer begins; otherwise both colours are set at once.
	/// </summary>
	private void SetSkyAndFogColor(Color skyColor, Color fogColor, bool withAnimation = true)
	{
		this.newBackgroundLandColor = skyColor;
		this.newBackgroundFogColor = fogColor;
		bool isAnimated = withAnimation;
		if (isAnimated)
		{
			this.colorTimer = 0.8f;
			this.backgroundLandColor = this.mapCamera.backgroundColor;
			this.backgroundFogColor = RenderSettings.fogColor;
		}
		else
		{
			this.mapCamera.backgroundColor = skyColor;
			RenderSettings.fogColor = fogColor;
			this.backgroundLandColor = skyColor;
			this.backgroundFogColor = fogColor;
		}
	}

	private Color newBackgroundLandColor;

	private Color newBackgroundFogColor;

	private void AnimateSkyAndFogColor()
	{
		bool isBlending = this.colorTimer > 0f;
		if (isBlending)
		{
			this.colorTimer -= Time.deltaTime;
			bool isTimerBelowZero = this.colorTimer < 0f;
			if (isTimerBelowZero)
			{
				this.colorTimer = 0f;
			}
			// Color.Lerp clamps t, so during the first 0.2 s (timer 0.8 to 0.6) the old colours
			// stay. After that they blend over 0.6 s; at a timer of 0.3, t = 0.5 gives the halfway
			// colour.
			this.mapCamera.backgroundColor = Color.Lerp(this.newBackgroundLandColor, this.backgroundLandColor, this.colorTimer / 0.6f);
			RenderSettings.fogColor = Color.Lerp(this.newBackgroundFogColor, this.backgroundFogColor, this.colorTimer / 0.6f);
		}
	}

	private void Update()
	{
		bool isControlUnlocked = !MapController.isWheelControlLocked;
		if (isControlUnlocked)
		{
			bool isDragging = MapController.onMapColliderClicked;
			if (isDragging)
			{
				// While a drag is held, the speed is damped in proportion to how deep the wheel is
				// in a spring zone: at -0.42 the factor is (−0.42 + 0.84) / 0.84 = 0.5, and at the
				// hard limit it is 0.
				MapController.OnDraging();
				bool inLowerSpring = MapController.angle < 0f;
				if (inLowerSpring)
				{
					MapController.deltaSpeed *= (MapController.angle - -0.84f) / 0.84f;
				}
				bool inUpperSpring = MapController.angle > 45.4f;
				if (inUpperSpring)
				{
					MapController.deltaSpeed *= (MapController.angle - 46.4f) / -1f;
				}
			}
			else
			{
				bool hasClickInfo = MouseInput.clickInfo.Count > 0;
				if (hasClickInfo)
				{
					float pointerX = MouseInput.clickInfo[0].curentMousePositionX / (float)Screen.width;
					float pointerY = MouseInput.clickInfo[0].curentMousePositionY / (float)Screen.height;
					// The scroll wheel acts only when the pointer is inside the screen and more
					// than 5% from its left edge.
					bool isPointerInside = pointerX > 0.05f && pointerX < 1f && pointerY > 0f && pointerY < 1f;
					if (isPointerInside)
					{
						float axis = Input.GetAxis("Mouse ScrollWheel");
						bool hasScroll = axis != 0f;
						if (hasScroll)
						{
							this.RotateObject(ScrollComponent.CalculateMouseWheelRotation(axis) / 1000f);
						}
					}
				}
			}
		}
		// Integration order: move, clamp and spring, colour blend, then friction of 0.97 per
		// frame, with an extra 0.92 above a speed of 15 and a snap to zero below 0.02.
		MapController.angle -= MapController.deltaSpeed * Time.deltaTime;
		this.CheckBorders();
		this.AnimateSkyAndFogColor();
		MapController.deltaSpeed *= 0.97f;
		bool isTooFast = Mathf.Abs(MapController.deltaSpeed) > 15f;
		if (isTooFast)
		{
			MapController.deltaSpeed *= 0.92f;
		}
		bool isNearlyStopped = Mathf.Abs(MapController.deltaSpeed) < 0.02f;
		if (isNearlyStopped)
		{
			MapController.deltaSpeed = 0f;
		}
		// Skips the transform and visibility update when the wheel is not moving.
		bool isMoving = MapController.deltaSpeed != 0f;
		if (isMoving)
		{
			this.SetMapAngle();
		}
		bool canHandleClicks = !MapController.isWheelControlLocked;
		if (canHandleClicks)
		{
			// Click tracking runs only while a drag flag is set or an object is already pressed,
			// and only when no info dialog is open.
			bool noClickTracking = !(MapController.onMapColliderClicked || this.currentClickedObject != null);
			if (!noClickTracking)
			{
				bool canTrackClick = MouseInput.clickInfo.Count > 0 && MainMenu.infoDialog == null;
				if (canTrackClick)
				{
					bool isMouseButtonDown = MouseInput.clickInfo[0].isMouseButtonDown;
					if (isMouseButtonDown)
					{
						this.isMouseMoved = false;
						bool noPressedObject = this.currentClickedObject == null;
						if (noPressedObject)
						{
							Ray ray = this.mapCamera.ScreenPointToRay(Input.mousePosition);
							RaycastHit raycastHit;
							bool hasHit = Physics.Raycast(ray, out raycastHit);
							if (hasHit)
							{
								// A hit counts only when it lies within 11.1 units of the camera
								// and its collider name is a registered button; the press also
								// shrinks the marker icon toward 0.9.
								bool isButtonHit = (this.mapCamera.transform.position - raycastHit.transform.position).magnitude < 11.1f && MouseInput.registeredButtons.ContainsKey(raycastHit.collider.name);
								if (isButtonHit)
								{
									this.currentClickedObject = raycastHit.transform.gameObject;
									MouseInput.registeredButtons[raycastHit.collider.name](raycastHit.transform.gameObject, MouseInput.MouseState.ButtonDown);
									MapMarker clickedMarker = this.currentClickedObject.GetComponent<MapMarker>();
									bool hasMarker = clickedMarker != null;
									if (hasMarker)
									{
										GameObject iconObject = clickedMarker.scaleObject;
										Timer.Add(0.05f, delegate(float animationTime)
										{
											bool iconExists = iconObject != null;
											if (iconExists)
											{
												iconObject.transform.localScale = new Vector3(1f - 0.1f * animationTime, 1f - 0.1f * animationTime, 1f - 0.1f * animationTime);
											}
										}, null);
									}
								}
							}
						}
					}
					// Moving more than 8% of screen width or height since the press turns the
					// gesture into a drag, so the release will not count as a click.
					bool isDragGesture = Mathf.Abs(MouseInput.clickInfo[0].deltaClickMousePositionX) / (float)Screen.width > 0.08f || Mathf.Abs(MouseInput.clickInfo[0].deltaClickMousePositionY) / (float)Screen.height > 0.08f;
					if (isDragGesture)
					{
						this.isMouseMoved = true;
					}
					bool isMouseButtonUp = MouseInput.clickInfo[0].isMouseButtonUp;
					if (isMouseButtonUp)
					{
						bool isClick = !this.isMouseMoved;
						if (isClick)
						{
							bool hasCamera = this.mapCamera != null;
							if (hasCamera)
							{
								Ray releaseRay = this.mapCamera.ScreenPointToRay(Input.mousePosition);
								RaycastHit releaseHit;
								bool hasReleaseHit = Physics.Raycast(releaseRay, out releaseHit);
								if (hasReleaseHit)
								{
									bool isReleaseButtonHit = (this.mapCamera.transform.position - releaseHit.transform.position).magnitude < 11.1f && MouseInput.registeredButtons.ContainsKey(releaseHit.collider.name);
									if (isReleaseButtonHit)
									{
										// The release is sent to whatever the second raycast hits.
										// currentClickedObject is cleared only after the icon
										// scale has returned to 1.
										MouseInput.registeredButtons[releaseHit.collider.name](releaseHit.transform.gameObject, MouseInput.MouseState.ButtonUp);
										MapMarker clickedMarker = this.currentClickedObject.GetComponent<MapMarker>();
										bool hasMarker = clickedMarker != null;
										if (hasMarker)
										{
											GameObject iconObject = clickedMarker.scaleObject;
											Timer.Add(0.05f, delegate(float animationTime)
											{
												bool iconExists = iconObject != null;
												if (iconExists)
												{
													iconObject.transform.localScale = new Vector3(0.9f + 0.1f * animationTime, 0.9f + 0.1f * animationTime, 0.9f + 0.1f * animationTime);
												}
											}, delegate()
											{
												this.currentClickedObject = null;
											});
										}
									}
								}
							}
						}
						else
						{
							bool hasClickedObject = this.currentClickedObject != null;
							if (hasClickedObject)
							{
								// After a drag the pressed button receives Idle instead of
								// ButtonUp, so it does not fire, and its icon scale is restored.
								MouseInput.registeredButtons[this.currentClickedObject.name](this.currentClickedObject, MouseInput.MouseState.Idle);
								MapMarker clickedMarker = this.currentClickedObject.GetComponent<MapMarker>();
								bool hasMarker = clickedMarker != null;
								if (hasMarker)
								{
									GameObject iconObject = clickedMarker.scaleObject;
									Timer.Add(0.05f, delegate(float animationTime)
									{
										bool iconExists = iconObject != null;
										if (iconExists)
										{
											iconObject.transform.localScale = new Vector3(0.9f + 0.1f * animationTime, 0.9f + 0.1f * animationTime, 0.9f + 0.1f * animationTime);
										}
									}, delegate()
									{
										this.currentClickedObject = null;
									});
								}
							}
						}
					}
				}
			}
		}
	}

	private void OnDestroy()
	{
		MapController.isMapLoadedFull = false;
	}

	/// <summary>
	/// Set in Awake; the static members either check it for null or require it to be set.
	/// </summary>
	public static MapController instance = null;

	public delegate void ResultAction();
}

/*
 * Turns one catalogue map point into a clickable marker on the map, with its icon, a cooldown fill
 * and an optional button effect. The static PreloadTemplates loads one prefab template per marker
 * kind, plus colour and alpha sprite pairs, into shared fields. Create then clones the matching
 * template, places it, builds its icon through CreateIconObject and registers the click action
 * under the object's name. Each frame, Update reads the point's entry in
 * PlayerData.preferences.mapTimers to drive the fill and the used or unused icon, and removes the
 * entry once it has run out. IsLocked switches a sepia flag on the icon's materials, and
 * ShowMarkerButtonEffect shows an existing ButtonEffects component or loads one from the
 * "buttons_effects" bundle first. Create relies on PreloadTemplates having run after
 * MapController.instance exists, and ReleaseTemplates clears everything it loaded.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MapMarker : MonoBehaviour
{
    /// <summary>
    /// Shared prefab templates, one per marker kind. PreloadTemplates fills them and
    /// ReleaseTemplates clears them. Create clones them, so they must be loaded before any marker
    /// is built.
    /// </summary>
    public static GameObject templateFilled = null;
    public static GameObject templateMonster;
    public static GameObject templateKnight;
    public static GameObject templateTournament;
    public static GameObject templateLord;
    public static GameObject templateGuardian;

    /// <summary>
    /// Every sprite array below holds a pair: index 0 is the colour sprite and index 1 its
    /// "_alpha8" partner. Both go together into SetSeparateMaterial.
    /// </summary>
    public static Sprite[] resBackground;
    public static Sprite[] resGreen;
    public static Sprite[] resOrange;
    public static Sprite[] resViolet;
    public static Sprite[] resBlack;

    public static Sprite[] resIconGold;
    public static Sprite[] resIconCrystals;
    public static Sprite[] resIconChest;
    public static Sprite[] resIconWheel;

    /// <summary>
    /// CreateFilledIcon puts these "NotActive" sets in renderer slot 2 and the plain sets above in
    /// slot 3.
    /// </summary>
    public static Sprite[] resIconGoldNotActive;
    public static Sprite[] resIconCrystalsNotActive;
    public static Sprite[] resIconChestNotActive;
    public static Sprite[] resIconWheelNotActive;

    public static Sprite[] knightIcon;
    public static Sprite[] knightIconBack;
    public static Sprite[] tournamentIcon;
    public static Sprite[] tournamentIconBack;
    public static Sprite[] guardianIcon;
    public static Sprite[] randomIcon;
    /// <summary>
    /// PreloadTemplates sets this to an empty array.
    /// </summary>
    public static Sprite[] highlightsIcon;
    
    /// <summary>
    /// Catalogue entry shown by this marker. Create assigns it before CreateIcon and
    /// RegisterDelegate, which both read it. Update also reads its id, type and delay every frame.
    /// </summary>
    public MapCatalog.MapPoint linkToMapPoint;
    public GameObject scaleObject;
    /// <summary>
    /// Root returned by CreateIconObject. IsLocked collects its SpriteRenderers to switch sepia.
    /// </summary>
    private GameObject icon;
	/// <summary>
	/// Backing field of IsLocked. It changes only while an icon exists.
	/// </summary>
	private bool isLocked = false;
    /// <summary>
    /// Filled on the first lock change with an icon present, so GetComponentsInChildren runs only
    /// once.
    /// </summary>
    private SpriteRenderer[] renderers;
    /// <summary>
    /// Comes from the prefab or from ButtonEffectConstructor. While it is null,
    /// ShowMarkerButtonEffect loads an effect instead of showing one.
    /// </summary>
    public ButtonEffects buttonEffect;
    /// <summary>
    /// Fill indicator. SetUVSlice receives a fraction, where 1 means full. While it is null, Update
    /// does nothing.
    /// </summary>
    public UVSlice linkToUVScript;
    /// <summary>
    /// Update switches this pair so that exactly one of the two is active. It only does so when
    /// both are assigned.
    /// </summary>
    public GameObject notUsedMarkerIcon;
    public GameObject usedMarkerIcon;

    /// <summary>
    /// Templates get their controlCamera set in PreloadTemplates, so clones made by Create inherit
    /// the map camera.
    /// </summary>
    public LookOnCamera lookOnCamerScript;
    /// <summary>
    /// Cached in Awake.
    /// </summary>
    [HideInInspector]
    public Transform     markerTransform;

    /// <summary>
    /// If assigned, it is shown while unlocked and hidden while locked, switched by the IsLocked
    /// setter.
    /// </summary>
    private GameObject blinkObject;
    private SpriteRenderer blink_render;
    private float blink_scale = 0;
    private float blink_timer = 0;

    /// <summary>
    /// The Create*Icon methods rename and return this object. ButtonEffectConstructor parents the
    /// effect to it, and Create rotates it.
    /// </summary>
    public GameObject mainIconObject;
    /// <summary>
    /// Slots that SetSeparateMaterial fills by index. Filled icons use 0 to 3, lord and monster
    /// icons use 0 to 2, knight and tournament icons use 0 and 1, and random and guardian icons use
    /// 0.
    /// </summary>
    public SpriteRenderer[] additionalRenderers;

    // Update is called once per frame
    void Update()
    {
        // Only active markers that have a fill indicator follow the timer. Markers without one
        // skip this whole method.
        if (gameObject.activeSelf && linkToUVScript != null)
        {
            // An entry in mapTimers means the point is cooling down. Its value is the moment it
            // becomes available again, since the code subtracts DateTime.Now from it and removes
            // the entry once that difference drops to zero.
            if (PlayerData.preferences.mapTimers != null && PlayerData.preferences.mapTimers.ContainsKey (linkToMapPoint.id))
            {
                // While a resource point cools down, its resource effect is hidden if it is
                // visible. The effect comes back in the final else branch once the entry is gone.
                if (!IsLocked && buttonEffect != null)
                {
                    if ((linkToMapPoint.type == MapInfo.MapPointsType.Gold ||
                        linkToMapPoint.type == MapInfo.MapPointsType.Crystals))
                    {
                        if (buttonEffect.IsVisibe)
                        {
                            buttonEffect.ShowButtonEffect(ButtonEffects.EffectType.Resources, false);
                        }
                    }
                }

                // Seconds left until the stored moment. This is zero or negative once it has
                // passed.
                float deltaTime = (float)PlayerData.preferences.mapTimers[linkToMapPoint.id].Subtract
                        (DateTime.Now).TotalMilliseconds / 1000.0f;

                if (deltaTime > 0)
                {
                    // Worked example: delay 100 s with 25 s left gives curDelayUp 0.75. With
                    // awardCount 10, bonusPerCurDelayUp is 7.5, the share of the award built up so
                    // far.
                    float fullDelay = linkToMapPoint.delay;
                    float curDelayUp = (fullDelay - deltaTime) / fullDelay;
                    float bonusPerCurDelayUp = curDelayUp * linkToMapPoint.awardCount;

                    // The fill grows from 0 toward 1 as the cooldown runs. With 25 s of 100 left,
                    // it is 0.75.
                    linkToUVScript.SetUVSlice((fullDelay-deltaTime)/fullDelay);

                    if (linkToMapPoint.type == MapInfo.MapPointsType.Gold ||
                        linkToMapPoint.type == MapInfo.MapPointsType.Crystals)
                    {
                        // Gold and crystal markers show the used icon once the built-up award
                        // passes 1. With awardCount 4 and delay 100, that happens after 25 s have
                        // elapsed.
                        if (bonusPerCurDelayUp > 1)
                        {
                            // The activeSelf test makes this switch happen only on a change, not
                            // on every frame.
                            if (usedMarkerIcon != null && notUsedMarkerIcon != null && !usedMarkerIcon.activeSelf)
                            {
                                usedMarkerIcon.SetActive(true);
                                notUsedMarkerIcon.SetActive(false);
                            }
                        }
                        else
                        {
                            if (usedMarkerIcon != null && notUsedMarkerIcon != null &&  !notUsedMarkerIcon.activeSelf)
                            {
                                usedMarkerIcon.SetActive(false);
                                notUsedMarkerIcon.SetActive(true);
                            }
                        }
                    }
                }
                else
                {
                    // The cooldown has ended, so the fill is set full and the entry is removed.
                    // From the next frame on, the else branch below runs and the resource effect
                    // can show again.
                    linkToUVScript.SetUVSlice(1f);
                    PlayerData.preferences.mapTimers.Remove(linkToMapPoint.id);

                    // The pop runs only when the used icon was not already active, so a point that
                    // reached its award threshold earlier gets no second pop.
                    if (usedMarkerIcon != null && notUsedMarkerIcon != null && !usedMarkerIcon.activeSelf)
                    {
                        usedMarkerIcon.SetActive(true);
                        notUsedMarkerIcon.SetActive(false);
                        // For 0.3 s the scale follows 1 + 0.35·sin(π·t). At animationTime 0.5 it
                        // peaks at 1.35, and at 0 and 1 it is 1. The completion callback then sets
                        // it to exactly one.
                        Timer.Add(0.3f, (float animationTime) =>
                        {
                            // Unity's null test is also true for a destroyed object. This keeps
                            // the callbacks from touching an icon removed during the animation.
                            if (usedMarkerIcon != null)
                            {
                                float curvePoint = 1.0f + 0.35f * Mathf.Sin(Mathf.PI * animationTime);
                                usedMarkerIcon.transform.localScale = new Vector3(curvePoint, curvePoint, curvePoint);
                            }
                        },() =>
                        {
                            if (usedMarkerIcon != null)
                            {
                                usedMarkerIcon.transform.localScale = Vector3.one;
                            }
                        });
                    }
                }
            }
            else
            {
                // No timer is running, so an unlocked gold or crystal point shows its resource
                // effect once, if it is not already visible.
                if (!IsLocked && buttonEffect != null)
                {
                    if (!buttonEffect.IsVisibe)
                    {
                        if ((linkToMapPoint.type == MapInfo.MapPointsType.Gold ||
                            linkToMapPoint.type == MapInfo.MapPointsType.Crystals))
                        {
                            buttonEffect.ShowButtonEffect(ButtonEffects.EffectType.Resources, true);
                        }
                    }
                }
            }
        }
    }

	/// <summary>
	/// Assigning the current value does nothing. On a change, the stored flag and the sepia switch
	/// only update when an icon exists, while blinkObject is switched in either case.
	/// </summary>
	public bool IsLocked
	{
		set {
			if (isLocked != value)
			{
				if (icon != null)
				{
					// Collected once. Renderers added to the icon later are not included.
					if (renderers == null)
					{
						renderers = icon.GetComponentsInChildren<SpriteRenderer>();
					}
					if (renderers != null)
					{
						isLocked = value;
						// Reading renderer.material gives each renderer its own material instance,
						// so sepia affects only this marker. Materials without an _IsNeedSepia
						// property are skipped. 1 turns sepia on and 0 turns it off.
						if (isLocked)
						{
							for (int i = 0; i < renderers.Length; ++i)
							{
								var res = renderers[i];
								if (res.material.HasProperty("_IsNeedSepia"))
									res.material.SetFloat("_IsNeedSepia", 1.0f);
							}
						}
						else
						{
							for (int i = 0; i < renderers.Length; ++i)
							{
								var res = renderers[i];
								if (res.material.HasProperty("_IsNeedSepia"))
									res.material.SetFloat("_IsNeedSepia", 0.0f);
							}
						}
					}
				}

                // The blink shows only on unlocked markers.
                if (blinkObject != null)
                {
                    blinkObject.SetActive(!value);
                }
			}
		}
		get {
			return isLocked;
		}
	}

    /// <summary>
    /// Plays a reward burst at the marker: a particle emitter prefab plus a floating number label.
    /// Crystals use CrystalEmitter with green text, and every other type uses GoldEmitter with
    /// yellow. The emitter is destroyed after 2 s and the label after its two animation phases.
    /// </summary>
    public void MakeFirework (int delta)
    {
        string resourses = "GoldEmitter";
        if (linkToMapPoint.type == MapInfo.MapPointsType.Crystals) resourses = "CrystalEmitter";
        GameObject firework = Instantiate(Resources.Load("Prefabs/" + resourses)) as GameObject;
        Destroy(firework, 2f);

        // The marker sits in the map camera's world, and the burst is drawn through
        // SpriteCreator's orthographic camera. The position goes through screen space to move
        // between them, then up by half a unit.
        Vector3 screenPoint = MapController.instance.mapCamera.WorldToScreenPoint(transform.position);
        Vector3 worldStart = SpriteCreator.orthoCamera.ScreenToWorldPoint(screenPoint);
        worldStart.y += 0.5f;
        firework.transform.position = worldStart;

        Color col = Color.yellow;
        if (linkToMapPoint.type == MapInfo.MapPointsType.Crystals) col = Color.green;
        GameObject label = SpriteCreator.createTextLabel
                ("AwardCount", delta.ToString(), 0.15f, TextAnchor.MiddleCenter, TextAlignment.Center, col);
        label.transform.position = worldStart;
        // The start point is captured once so both phases offset from the same place instead of
        // adding up.
        Vector3 tempPosition = label.transform.position;

        // Phase one lasts 1 s: the label scales smoothly from 0 to 1 and rises by one unit. Its
        // completion starts phase two.
        Timer.Add(1f, (float animationTime) =>
        {
            float curvePoint = Mathf.SmoothStep(0, 1, animationTime);
            label.transform.localScale = new Vector3(curvePoint, curvePoint, curvePoint);
            label.transform.localPosition = new Vector3(tempPosition.x, tempPosition.y+1f* animationTime, tempPosition.z);
        }, () =>
        {
            // Phase two lasts 1 s: the label shrinks to 0.75 and rises by one more unit. Over its
            // last two thirds the alpha falls from 1 to 0. At animationTime2 0.6667, alpha is 1 −
            // 0.3334/0.6667, about 0.5.
            Timer.Add(1f, (float animationTime2) =>
            {
                float curvePoint = Mathf.SmoothStep(1, 0.75f, animationTime2);
                label.transform.localScale = new Vector3(curvePoint, curvePoint, curvePoint);
                if (animationTime2 >= 0.3333f)
                {
                    Renderer lab_rend = label.GetComponent<Renderer>();
                    Color col_mat = lab_rend.material.color;
                    col_mat.a = 1 - ((animationTime2 - 0.3333f) / 0.6667f);
                    lab_rend.material.color = col_mat;
                }
                label.transform.localPosition = new Vector3(tempPosition.x, tempPosition.y + 1f + 1f*animationTime2, tempPosition.z);
            }, () =>
            {
                // The label is destroyed only after phase two completes.
                Destroy(label);
            });
        });
    }

    /// <summary>
    /// Maps straight onto the GameObject's active state. Assigning true activates the marker, and
    /// the getter reports activeSelf.
    /// </summary>
    public bool IsHided
    {
        set {
            gameObject.SetActive(value);
        }
        get {
            return gameObject.activeSelf;
        }
    }

    void Awake()
    {
        // Caches the transform for other code to read without a component lookup.
        markerTransform = transform;
    }

    /// <summary>
    /// Loads the six marker templates from Resources and sets each template's LookOnCamera to the
    /// map camera, so every clone starts with it. It then fetches all shared sprite pairs from the
    /// "MapAtlas" and "NavigationPanel" bundle assets. MapController.instance must already exist.
    /// </summary>
    public static void PreloadTemplates()
    {
        templateFilled = Resources.Load<GameObject>("Prefabs/MapTemplates/FilledIconTemplate");
        MapMarker tempMarker = templateFilled.GetComponent<MapMarker>();
        tempMarker.lookOnCamerScript.controlCamera = MapController.instance.mapCamera;

        templateMonster = Resources.Load<GameObject>("Prefabs/MapTemplates/MonsterIconTemplate");
        templateMonster.GetComponent<MapMarker>().lookOnCamerScript.controlCamera = MapController.instance.mapCamera;

        templateKnight = Resources.Load<GameObject>("Prefabs/MapTemplates/KnightTemplate");
        templateKnight.GetComponent<MapMarker>().lookOnCamerScript.controlCamera = MapController.instance.mapCamera;

        templateTournament = Resources.Load<GameObject>("Prefabs/MapTemplates/TournamentIconTemplate");
        templateTournament.GetComponent<MapMarker>().lookOnCamerScript.controlCamera = MapController.instance.mapCamera;
            
        templateLord = Resources.Load<GameObject>("Prefabs/MapTemplates/MasterIconTemplate");
        templateLord.GetComponent<MapMarker>().lookOnCamerScript.controlCamera = MapController.instance.mapCamera;

        templateGuardian = Resources.Load<GameObject>("Prefabs/MapTemplates/GuardianTemplate");
        templateGuardian.GetComponent<MapMarker>().lookOnCamerScript.controlCamera = MapController.instance.mapCamera;

        // Each array is filled as {colour, "_alpha8"} in that order, matching the index rule
        // SetSeparateMaterial callers use.
        resBackground = new Sprite[] {
            BundleSprite.GetSpriteFromAsset("MapAtlas", "resources", "newui_mapatlas"),
            BundleSprite.GetSpriteFromAsset("MapAtlas", "resources_alpha8", "newui_mapatlas") };
        resGreen = new Sprite[] {
            BundleSprite.GetSpriteFromAsset("MapAtlas", "resources_green", "newui_mapatlas"),
            BundleSprite.GetSpriteFromAsset("MapAtlas", "resources_green_alpha8", "newui_mapatlas") };
        resOrange = new Sprite[] {
            BundleSprite.GetSpriteFromAsset("MapAtlas", "resources_orange", "newui_mapatlas"),
            BundleSprite.GetSpriteFromAsset("MapAtlas", "resources_orange_alpha8", "newui_mapatlas") };
        resViolet = new Sprite[] {
            BundleSprite.GetSpriteFromAsset("MapAtlas", "resources_violet", "newui_mapatlas"),
            BundleSprite.GetSpriteFromAsset("MapAtlas", "resources_violet_alpha8", "newui_mapatlas") };
        resBlack = new Sprite[] {
            BundleSprite.GetSpriteFromAsset("MapAtlas", "resources_black", "newui_mapatlas"),
            BundleSprite.GetSpriteFromAsset("MapAtlas", "resources_black_alpha8", "newui_mapatlas") };

        resIconGold = new Sprite[] {
            BundleSprite.GetSpriteFromAsset("MapAtlas", "gold", "newui_mapatlas"),
            BundleSprite.GetSpriteFromAsset("MapAtlas", "gold_alpha8", "newui_mapatlas") };
        resIconCrystals = new Sprite[] {
            BundleSprite.GetSpriteFromAsset("MapAtlas", "crystals", "newui_mapatlas"),
            BundleSprite.GetSpriteFromAsset("MapAtlas", "crystals_alpha8", "newui_mapatlas") };
        resIconChest = new Sprite[] {
            BundleSprite.GetSpriteFromAsset("MapAtlas", "chest", "newui_mapatlas"),
            BundleSprite.GetSpriteFromAsset("MapAtlas", "chest_alpha8", "newui_mapatlas") };
        resIconWheel = new Sprite[] {
            BundleSprite.GetSpriteFromAsset("MapAtlas", "wheel", "newui_mapatlas"),
            BundleSprite.GetSpriteFromAsset("MapAtlas", "wheel_alpha8", "newui_mapatlas") };

        resIconGoldNotActive = new Sprite[] {
            BundleSprite.GetSpriteFromAsset("MapAtlas", "gold_2", "newui_mapatlas"),
            BundleSprite.GetSpriteFromAsset("MapAtlas", "gold_2_alpha8", "newui_mapatlas") };
        resIconCrystalsNotActive = new Sprite[] {
            BundleSprite.GetSpriteFromAsset("MapAtlas", "crystals_2", "newui_mapatlas"),
            BundleSprite.GetSpriteFromAsset("MapAtlas", "crystals_2_alpha8", "newui_mapatlas") };
        resIconChestNotActive = new Sprite[] {
            BundleSprite.GetSpriteFromAsset("MapAtlas", "chest_2", "newui_mapatlas"),
            BundleSprite.GetSpriteFromAsset("MapAtlas", "chest_2_alpha8", "newui_mapatlas") };
        resIconWheelNotActive = new Sprite[] {
            BundleSprite.GetSpriteFromAsset("MapAtlas", "wheel_2", "newui_mapatlas"),
            BundleSprite.GetSpriteFromAsset("MapAtlas", "wheel_2_alpha8", "newui_mapatlas") };

        knightIcon = new Sprite[] {
            BundleSprite.GetSpriteFromAsset("NavigationPanel", "battle_icon", "newui_navigation_panel_atlas"),
            BundleSprite.GetSpriteFromAsset("NavigationPanel", "battle_icon_alpha8", "newui_navigation_panel_atlas") };
        knightIconBack = new Sprite[] {
            BundleSprite.GetSpriteFromAsset("NavigationPanel", "battle_icon_color_50", "newui_navigation_panel_atlas"),
            BundleSprite.GetSpriteFromAsset("NavigationPanel", "battle_icon_color_50_alpha8", "newui_navigation_panel_atlas") };
        guardianIcon = new Sprite[] {
            BundleSprite.GetSpriteFromAsset("NavigationPanel", "battle_icon_guardian", "newui_navigation_panel_atlas"),
            BundleSprite.GetSpriteFromAsset("NavigationPanel", "battle_icon_guardian_alpha8", "newui_navigation_panel_atlas") };

        randomIcon = new Sprite[] {
        BundleSprite.GetSpriteFromAsset("MapAtlas", "multiplayer_battle", "newui_mapatlas"),
         BundleSprite.GetSpriteFromAsset("MapAtlas", "multiplayer_battle_alpha8", "newui_mapatlas") };

        tournamentIcon = new Sprite[] {
            BundleSprite.GetSpriteFromAsset("NavigationPanel", "tournament", "newui_navigation_panel_atlas"),
            BundleSprite.GetSpriteFromAsset("NavigationPanel", "tournament_alpha8", "newui_navigation_panel_atlas") };
        tournamentIconBack = new Sprite[] {
            BundleSprite.GetSpriteFromAsset("NavigationPanel", "tournament_back_50", "newui_navigation_panel_atlas"),
            BundleSprite.GetSpriteFromAsset("NavigationPanel", "tournament_back_50_alpha8", "newui_navigation_panel_atlas") };

        // Set to an empty array.
        highlightsIcon = new Sprite[]{};
    }

    /// <summary>
    /// Drops every static reference set by PreloadTemplates and then calls
    /// Resources.UnloadUnusedAssets, so assets that nothing else references can be freed.
    /// PreloadTemplates has to run again before the next Create.
    /// </summary>
    public static void ReleaseTemplates()
    {
        templateFilled = null;
        templateMonster = null;
        templateKnight = null;
        templateTournament = null;
        templateLord = null;
        templateGuardian = null;

        resBackground = null;
        resGreen = null;
        resOrange = null;
        resViolet = null;
        resBlack = null;

        resIconGold = null;
        resIconCrystals = null;
        resIconChest = null;
        resIconWheel = null;

        resIconGoldNotActive = null;
        resIconCrystalsNotActive = null;
        resIconChestNotActive = null;
        resIconWheelNotActive = null;

        knightIcon = null;
        knightIconBack = null;
        guardianIcon = null;
        randomIcon = null;
        tournamentIcon = null;
        tournamentIconBack = null;

        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Builds a marker for one point. It clones the template for the point's icon type, places it
    /// on the wheel surface, rotates it, builds its icon and registers the click action. The
    /// templates must be loaded.
    /// </summary>
    public static MapMarker Create (GameObject parent, MapCatalog.MapPoint point, MouseInput.ButtonClickDelegate action)
	{
		// A small depth offset is added to the planar position before the wheel mapping: 0.05 for
		// gold and crystals, 0.03 for battle kinds, and −0.01 for every other icon.
		float delta = -0.01f;
		if (point.icon == MapCatalog.IconType.Crystals ||
			point.icon == MapCatalog.IconType.Gold)
		{
			delta = 0.05f;
		}
		else if (point.icon == MapCatalog.IconType.Lord ||
			point.icon == MapCatalog.IconType.Monster ||
			point.icon == MapCatalog.IconType.Tournament ||
			point.icon == MapCatalog.IconType.Knight ||
            point.icon == MapCatalog.IconType.RandomBattle ||
            point.icon == MapCatalog.IconType.GuardianBattle)
		{
			delta = 0.03f;
		}

		Vector3 newPosition = MapController.PlanarPointToWheelPoint (point.position + new Vector3(0,0, delta));

		GameObject myPointObject = null;
		// Gold, crystals, wheel and chest share the filled template. Guardian and random battles
		// share the guardian template, and every other kind has its own.
		if (point.icon == MapCatalog.IconType.Crystals ||
            point.icon == MapCatalog.IconType.Gold ||
            point.icon == MapCatalog.IconType.Wheel ||
            point.icon == MapCatalog.IconType.Chest)
        {
            myPointObject = GameObject.Instantiate<GameObject>(templateFilled);
        }
        else if (point.icon == MapCatalog.IconType.Monster)
        {
			myPointObject = GameObject.Instantiate<GameObject>(templateMonster);
        }
        else if (point.icon == MapCatalog.IconType.Knight)
        {
            myPointObject = GameObject.Instantiate<GameObject>(templateKnight);
        }
		else if (point.icon == MapCatalog.IconType.Tournament)
		{
			myPointObject = GameObject.Instantiate<GameObject>(templateTournament);
		}
		else if (point.icon == MapCatalog.IconType.Lord)
		{
			myPointObject = GameObject.Instantiate<GameObject>(templateLord);
		}
        else if (point.icon == MapCatalog.IconType.GuardianBattle||
            point.icon == MapCatalog.IconType.RandomBattle)
        {
            myPointObject = GameObject.Instantiate<GameObject>(templateGuardian);
        }

        // RegisterDelegate uses this name as the click key, so changing the naming changes which
        // entry MouseInput finds.
        myPointObject.name = "MapPoint_" + point.id;
		// The marker becomes a sibling of the given parent, not its child.
		myPointObject.transform.parent = parent.transform.parent;
		myPointObject.transform.localPosition = newPosition;
		// Tilt depends on the point's planar y. With y 0.5, the angle is −15·0.6 + 15 = 6° about
		// Vector3.left. With y 0.9, it is 0°.
		myPointObject.transform.localRotation = Quaternion.AngleAxis((-15.0f * (point.position.y + 0.1f)) + 15.0f, Vector3.left);

        MapMarker mapMarker = myPointObject.GetComponent<MapMarker>();
        // The icon gets its own tilt. With y 0.5, it is −15·0.5 − 90 = −97.5° about Vector3.left.
        mapMarker.mainIconObject.transform.localRotation = Quaternion.AngleAxis((-15.0f * point.position.y) - 90.0f, Vector3.left);

        // linkToMapPoint must be set first, because CreateIcon and RegisterDelegate both read it.
        mapMarker.linkToMapPoint = point;
        mapMarker.CreateIcon(point);
		mapMarker.RegisterDelegate (action);

		return mapMarker;
	}

    /// <summary>
    /// Builds the icon into this marker's slots, then sets the starting fill. With a timer entry
    /// the fill is remaining seconds divided by delay, so 30 s left of 100 gives 0.3. Without an
    /// entry it is full.
    /// </summary>
    private void CreateIcon (MapCatalog.MapPoint point)
	{
        icon = MapMarker.CreateIconObject(point, this);

        if (linkToUVScript != null)
        {
            if (PlayerData.preferences.mapTimers.ContainsKey(point.id))
            {
                linkToUVScript.SetUVSlice((float)PlayerData.preferences.mapTimers[point.id].Subtract(DateTime.Now).TotalSeconds / point.delay);
            }
            else
            {
                linkToUVScript.SetUVSlice(1f);
            }
        }
    }

    /// <summary>
    /// Returns true for lord icons. Otherwise it scans all catalogue points for a condition keyed
    /// by pointId. The first match returns whether that condition's needed wins are more than the
    /// player's wins on this point; for example, 3 needed against 1 won gives true. It returns
    /// false when no point lists pointId.
    /// </summary>
    private bool SearchConditionInPoints (string pointId, MapCatalog.IconType iconType)
    {
        if (iconType == MapCatalog.IconType.Lord)
        {
            return true;
        }

        for (int i = 0; i < MapCatalog.points.Length; ++i)
        {
            if (MapCatalog.points[i].conditions != null)
            {
                foreach (string key in MapCatalog.points[i].conditions.Keys)
                {
                    if (key == pointId)
                    {
                        MapCatalog.Condition cond = MapCatalog.points[i].conditions[pointId];
                        int winCountNeeded = cond.needWinCount;
                        MapInfo.Progress prog = PlayerData.preferences.MapPointProgress(pointId);
                        return (winCountNeeded > prog.winCount);
                    }
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Does nothing while locked. If no ButtonEffects exists yet, it starts loading one, and for
    /// battle kinds it passes itself as the callback, so after loading it runs again and takes the
    /// first branch. Gold and crystals pass no callback, and Update shows their effect later.
    /// Guardian, wheel and chest icons get no effect in either branch.
    /// </summary>
    public void ShowMarkerButtonEffect()
    {
        if (!IsLocked)
        {
            bool conditionsIsSatisfied = linkToMapPoint.PlayerSatisfiesTheConditions();
            bool searchConditionInOtherPoints = SearchConditionInPoints(linkToMapPoint.id, linkToMapPoint.icon);
            if (buttonEffect != null)
            {
                switch (linkToMapPoint.icon)
                {
                    // A lord always shows a shield: green when the player meets the point's
                    // conditions, red otherwise.
                    case MapCatalog.IconType.Lord:
                        buttonEffect.ShowButtonEffect((conditionsIsSatisfied) ?
                                ButtonEffects.EffectType.GreenShield : ButtonEffects.EffectType.RedShield, true);
                        break;

                    case MapCatalog.IconType.Knight:
                    case MapCatalog.IconType.Monster:
                    case MapCatalog.IconType.Tournament:
                    case MapCatalog.IconType.RandomBattle:
                        // For these battle kinds the green shield is visible only when the player
                        // meets the conditions and SearchConditionInPoints also returns true.
                        buttonEffect.ShowButtonEffect(ButtonEffects.EffectType.GreenShield,
                                searchConditionInOtherPoints && conditionsIsSatisfied);
                        break;

                    case MapCatalog.IconType.Gold:
                    case MapCatalog.IconType.Crystals:
                        buttonEffect.ShowButtonEffect(ButtonEffects.EffectType.Resources, true);
                        break;
                }
            }
            else
            {
            switch (linkToMapPoint.icon)
            {
                    case MapCatalog.IconType.Lord:
                        // With titleNeeded 3, this loads effect prefab "lord_2" and background
                        // sprite "title_shield_3_background_alpha8".
                        CreateButtonEffect(MapCatalog.IconType.Lord, ("lord_" + (linkToMapPoint.titleNeeded - 1)),
                                "Titles", new string[] { "title_shield_" + linkToMapPoint.titleNeeded + "_background_alpha8" },
                                "newui_titles",
                                ShowMarkerButtonEffect);
                        break;

                    case MapCatalog.IconType.Monster:
                        // The prefab and sprite names use the point's level, so level 5 gives
                        // "monster_5".
                        CreateButtonEffect(MapCatalog.IconType.Monster, ("monster_" + linkToMapPoint.level),
                                "Titles", new string[] { "title_monster_shield_" + linkToMapPoint.level + "_background_alpha8"},
                                "newui_titles",
                                ShowMarkerButtonEffect);
                        break;

                    case MapCatalog.IconType.Tournament:
                        CreateButtonEffect(MapCatalog.IconType.Tournament, ("tournament"),
                                "NavigationPanel", new string[] { "tournament_alpha8" },
                                "newui_navigation_panel_atlas",
                                ShowMarkerButtonEffect);
                        break;

                    case MapCatalog.IconType.Knight:
                        CreateButtonEffect(MapCatalog.IconType.Knight, ("battle_icon"),
                                "NavigationPanel", new string[] { "battle_icon_color_50_alpha8" },
                                "newui_navigation_panel_atlas",
                                ShowMarkerButtonEffect);
                        break;

                    case MapCatalog.IconType.RandomBattle:
                        CreateButtonEffect(MapCatalog.IconType.RandomBattle, ("battle_icon"),
                                "MapAtlas", new string[] { "multiplayer_battle_alpha8" },
                                "newui_mapatlas",
                                ShowMarkerButtonEffect);
                        break;

                    case MapCatalog.IconType.Gold:
                        // Resource effects use two sprites: index 0 for the circle and index 1 for
                        // the flare, matching ButtonEffectConstructor.
                        CreateButtonEffect(MapCatalog.IconType.Gold, "resources_gold", "Titles",
                                new string[] { "gold_shape_alpha8", "flare_shape_alpha8" },
                                "newui_titles");
                        break;

                    case MapCatalog.IconType.Crystals:
                        CreateButtonEffect(MapCatalog.IconType.Crystals, "resources_crystals", "Titles",
                                new string[] { "crystal_shape_alpha8", "flare_shape_alpha8" },
                                "newui_titles");
                        break;
            }
            }
        }
    }

    /// <summary>
    /// Instantiates the effect prefab named bundle_name from the loaded bundle and stores its
    /// ButtonEffects. It textures the effect's materials with the named sprites and parents it
    /// under mainIconObject. onEndLoading runs last, and only when the instance is not null.
    /// </summary>
    public void ButtonEffectConstructor (AssetBundle bundle_buttons_effects,
                MapCatalog.IconType icon_type, string bundle_name, string asset_sprite_name,
                string[] texture_sprite_name, string bundle_sprite_name, Action onEndLoading = null)
    {
        GameObject obj_effect = GameObject.Instantiate(bundle_buttons_effects.LoadAsset<GameObject>(bundle_name)) as GameObject;
        
        if (obj_effect != null)
        {
            buttonEffect = obj_effect.GetComponent<ButtonEffects>();
            
            Shader shad_add = Shader.Find("MiraRen/Alpha Blended");
            Sprite[] sprite = new Sprite[texture_sprite_name.Length];
            Vector2[] wh_start = new Vector2[texture_sprite_name.Length];
            Vector2[] wh_size = new Vector2[texture_sprite_name.Length];

            // Each sprite's atlas rectangle becomes a normalised offset and scale, so the material
            // samples only that sprite. A rect at x 256, width 128 in a 1024-wide texture gives
            // offset 0.25 and scale 0.125.
            for (int i = 0; i < texture_sprite_name.Length; i++)
            {
                sprite[i] = BundleSprite.GetSpriteFromAsset(asset_sprite_name, texture_sprite_name[i], bundle_sprite_name);
                wh_start[i] = new Vector2(sprite[i].textureRect.x / sprite[i].texture.width, sprite[i].textureRect.y / sprite[i].texture.height);
                wh_size[i] = new Vector2(sprite[i].textureRect.width / sprite[i].texture.width, sprite[i].textureRect.height / sprite[i].texture.height);
            }

            // Battle kinds give both the green and the red shield material sprite 0, with the same
            // shader and UV window.
            if (icon_type == MapCatalog.IconType.Lord ||
                    icon_type == MapCatalog.IconType.Monster ||
                    icon_type == MapCatalog.IconType.Tournament ||
                    icon_type == MapCatalog.IconType.Knight ||
                    icon_type == MapCatalog.IconType.RandomBattle)
            {
                Material green = buttonEffect.green_effect_object.material;
                Material red = buttonEffect.red_effect_object.material;

                green.shader = shad_add;
                red.shader = shad_add;

                green.SetTexture("_MainTex", sprite[0].texture);
                red.SetTexture("_MainTex", sprite[0].texture);

                green.mainTextureOffset = wh_start[0];
                green.mainTextureScale = wh_size[0];

                red.mainTextureOffset = wh_start[0];
                red.mainTextureScale = wh_size[0];
            }
            else if (icon_type == MapCatalog.IconType.Gold ||
                        icon_type == MapCatalog.IconType.Crystals)
            {
                // Resource kinds need two sprites: sprite 0 goes on the circle and sprite 1 on the
                // flare.
                Material circle = buttonEffect.resources_circle.material;
                Material flair = buttonEffect.resources_flire.material;

                circle.shader = shad_add;
                flair.shader = shad_add;

                circle.SetTexture("_MainTex", sprite[0].texture);
                flair.SetTexture("_MainTex", sprite[1].texture);

                circle.mainTextureOffset = wh_start[0];
                circle.mainTextureScale = wh_size[0];

                flair.mainTextureOffset = wh_start[1];
                flair.mainTextureScale = wh_size[1];
            }

            // The effect sits just above the icon and slightly in front of it, turned 180° about
            // Y, at unit scale.
            obj_effect.transform.SetParent(mainIconObject.transform);
            obj_effect.transform.localPosition = new Vector3(0 , 0.107f, 0.01f);
            obj_effect.transform.localEulerAngles = new Vector3(0, 180, 0);
            obj_effect.transform.localScale = new Vector3(1, 1, 1);

            if (onEndLoading != null) onEndLoading();
        }
    }

    /// <summary>
    /// If the "buttons_effects" bundle is not loaded yet, it loads it asynchronously and builds the
    /// effect in the load callback, so the effect can appear frames later. Otherwise it builds the
    /// effect at once.
    /// </summary>
    public void CreateButtonEffect (MapCatalog.IconType icon_type, string bundle_name, string asset_sprite_name,
                string[] texture_sprite_name, string bundle_sprite_name, Action onEndLoading = null)
    {
        if (!BundleManager.IsBundleAlreadyLoaded("buttons_effects"))
        {
            BundleManager.GetAssetBundleAsync("buttons_effects", delegate ()
            {
                ButtonEffectConstructor(BundleManager.GetAssetBundle("buttons_effects"),
                        icon_type, bundle_name, asset_sprite_name, texture_sprite_name, bundle_sprite_name, onEndLoading);
            });
        }
        else
        {
            ButtonEffectConstructor(BundleManager.GetAssetBundle("buttons_effects"),
                    icon_type, bundle_name, asset_sprite_name, texture_sprite_name, bundle_sprite_name, onEndLoading);
        }
    }

    /// <summary>
    /// Picks the icon builder for the point's icon type. Each builder fills the marker's renderer
    /// slots and returns its mainIconObject. Any other type gets a new empty GameObject named after
    /// the point type.
    /// </summary>
    static public GameObject CreateIconObject (MapCatalog.MapPoint point, MapMarker marker = null)
	{
		switch (point.icon) {
		case MapCatalog.IconType.Knight:
            return marker.CreateKnightBattleIcon ("knight_battle_marker", point.iconColor);
        case MapCatalog.IconType.GuardianBattle:
            return marker.CreateGuardianBattleIcon("guardian_battle_marker");
		case MapCatalog.IconType.Monster:
			return marker.CreateMonsterIcon ("Marker_"+point.type, point.level, point.sublevel);
		case MapCatalog.IconType.Lord:
			// The lord builder gets titleNeeded + 1. With titleNeeded 3, that is titleId 4, giving
			// avatar index 2, shield 4 and hat "hat_3" in CreateLordIcon.
			return marker.CreateLordIcon ("Marker_"+point.type, point.titleNeeded+1);
		case MapCatalog.IconType.Tournament:
				return marker.CreateTournamentBattleIcon ("tournament_marker", point.iconColor);
		case MapCatalog.IconType.Gold:
                // Filled icons differ only in the slot-1 colour and the icon pair: green for gold,
                // orange for crystals, violet for chest, black for wheel.
                return marker.CreateFilledIcon("gold_marker", resGreen, resIconGoldNotActive, resIconGold);
        case MapCatalog.IconType.Crystals:
                return marker.CreateFilledIcon("crystal_marker", resOrange, resIconCrystalsNotActive, resIconCrystals);
        case MapCatalog.IconType.Chest:
                return marker.CreateFilledIcon("chest_marker", resViolet, resIconChestNotActive, resIconChest);
        case MapCatalog.IconType.Wheel:
                return marker.CreateFilledIcon("wheel_marker", resBlack, resIconWheelNotActive, resIconWheel);
        case MapCatalog.IconType.RandomBattle:
                return marker.CreateRandomBattleIcon("random_battle_marker");
            default:
				return new GameObject ("Marker_"+point.type);
		}
    }

    /// <summary>
    /// Fills three slots: 0 with the lord avatar, 1 with the shield and 2 with the hat. Each is
    /// loaded from "Titles" as a colour and "_alpha8" pair.
    /// </summary>
    public GameObject CreateLordIcon (string objName, int titleId)
    {
        mainIconObject.name = objName;
        string snd = new AvatarData(AvatarData.Type.Lord, titleId - 2, 0).GetAvatarSpriteName();
        SetSeparateMaterial(0, BundleSprite.GetSpriteFromAsset("Titles", snd, "newui_titles"), BundleSprite.GetSpriteFromAsset("Titles", snd + "_alpha8", "newui_titles"));

        snd = AvatarComponent.GetShieldSpriteName(titleId, false);
        SetSeparateMaterial(1, BundleSprite.GetSpriteFromAsset("Titles", snd, "newui_titles"), BundleSprite.GetSpriteFromAsset("Titles", snd + "_alpha8", "newui_titles"));

        // Places the hat above the shield using the sprite heights. A 200-pixel shield gives 0.12
        // and a 100-pixel hat gives 0.04, so the hat's y is 0.12 + 0.04 + 0.1 = 0.26.
        float shield_y = BundleSprite.GetSpriteSize("Titles", AvatarComponent.GetShieldSpriteName(titleId, false), "newui_titles").y * 0.0006f;
        float hat_y = BundleSprite.GetSpriteSize("Titles", "hat_" + (titleId - 1).ToString(), "newui_titles").y * 0.0004f;
        snd = "hat_" + (titleId - 1).ToString();
        SetSeparateMaterial(2, BundleSprite.GetSpriteFromAsset("Titles", snd, "newui_titles"), BundleSprite.GetSpriteFromAsset("Titles", snd + "_alpha8", "newui_titles"));

        additionalRenderers[2].transform.localPosition = new Vector3(0, hat_y + shield_y + 0.1f, 0);
        
        return mainIconObject;
    }

    /// <summary>
    /// Fills slot 0 with the monster avatar for monsterId and colorId, slot 1 with the monster
    /// shield and slot 2 with its background. The background is tinted by
    /// AvatarComponent.GetShieldBackgroundColor.
    /// </summary>
    private GameObject CreateMonsterIcon (string objName, int monsterId, int colorId)
    {
        mainIconObject.name = objName;
        AvatarData data = new AvatarData(AvatarData.Type.Monster, monsterId, colorId);
        string snd = data.GetAvatarSpriteName();
        SetSeparateMaterial(0, BundleSprite.GetSpriteFromAsset("Titles", snd, "newui_titles"), BundleSprite.GetSpriteFromAsset("Titles", snd + "_alpha8", "newui_titles"));

        snd = AvatarComponent.GetShieldSpriteName(monsterId, true);
        SetSeparateMaterial(1, BundleSprite.GetSpriteFromAsset("Titles", snd, "newui_titles"), BundleSprite.GetSpriteFromAsset("Titles", snd + "_alpha8", "newui_titles"));

        snd = AvatarComponent.GetShieldBackgroundSpriteName(monsterId, true);
        SetSeparateMaterial(2, BundleSprite.GetSpriteFromAsset("Titles", snd, "newui_titles"), BundleSprite.GetSpriteFromAsset("Titles", snd + "_alpha8", "newui_titles"));

        additionalRenderers[2].color = AvatarComponent.GetShieldBackgroundColor (data, false);

        return mainIconObject;
    }
    
    /// <summary>
    /// Slot 0 holds the shared knight icon, and slot 1 holds its backing, tinted with the point's
    /// iconColor.
    /// </summary>
    private GameObject CreateKnightBattleIcon(string objName, Color color)
    {
        mainIconObject.name = objName;
        SetSeparateMaterial(0, knightIcon[0], knightIcon[1]);
        SetSeparateMaterial(1, knightIconBack[0], knightIconBack[1]);

        additionalRenderers[1].color = color;

        return mainIconObject;
    }

    private GameObject CreateRandomBattleIcon(string objName)
    {
        mainIconObject.name = objName;
        SetSeparateMaterial(0, randomIcon[0], randomIcon[1]);

        return mainIconObject;
    }

    private GameObject CreateGuardianBattleIcon(string objName)
    {
        mainIconObject.name = objName;
        SetSeparateMaterial(0, guardianIcon[0], guardianIcon[1]);

        return mainIconObject;
    }

    /// <summary>
    /// Same layout as the knight icon: shared tournament icon in slot 0, and its backing in slot 1
    /// tinted with the point's colour.
    /// </summary>
    private GameObject CreateTournamentBattleIcon (string objName, Color color)
    {
        mainIconObject.name = objName;
        SetSeparateMaterial(0, tournamentIcon[0], tournamentIcon[1]);
        SetSeparateMaterial(1, tournamentIconBack[0], tournamentIconBack[1]);

        additionalRenderers[1].color = color;

        return mainIconObject;
    }

    /// <summary>
    /// Fills four slots: 0 the shared background, 1 the coloured slice, 2 the icon set passed as
    /// iconTexture and 3 the one passed as iconTextureUsed. CreateIconObject passes the "NotActive"
    /// set to slot 2.
    /// </summary>
    private GameObject CreateFilledIcon (string objName, Sprite[] slicePartTexture, Sprite[] iconTexture, Sprite[] iconTextureUsed)
    {
        mainIconObject.name = objName;
        SetSeparateMaterial(0, resBackground[0], resBackground[1]);
        SetSeparateMaterial(1, slicePartTexture[0], slicePartTexture[1]);
        SetSeparateMaterial(2, iconTexture[0], iconTexture[1]);
        SetSeparateMaterial(3, iconTextureUsed[0], iconTextureUsed[1]);

        return mainIconObject;
    }

	/// <summary>
	/// Registers the click action under this object's name, which Create sets to "MapPoint_" plus
	/// the point id. GuideBattle points are not registered, so clicking them triggers nothing
	/// through this entry.
	/// </summary>
	void RegisterDelegate(MouseInput.ButtonClickDelegate action)
	{
        if (linkToMapPoint.type != MapInfo.MapPointsType.GuideBattle)
        {
            MouseInput.registeredButtons[name] = action;
        }
    }


    /// <summary>
    /// Looks up the slot by index in additionalRenderers and forwards the call.
    /// </summary>
    public void SetSeparateMaterial(int rendererIndex, Sprite rgbSprite, Sprite alphaSprite)
    {
        SetSeparateMaterial(additionalRenderers[rendererIndex], rgbSprite, alphaSprite);
    }

    /// <summary>
    /// Shows rgbSprite and gives the material its alpha texture separately. _SpriteData holds an
    /// offset and a scale that relate colour UVs to alpha UVs. koef is the ratio of texture sizes,
    /// so a 2048-wide colour texture with a 1024-wide alpha texture gives koefx 2. With equal
    /// sizes, koef is 1 and the offset is the difference of the two rectangles' normalised origins.
    /// </summary>
    public void SetSeparateMaterial(SpriteRenderer renderer, Sprite rgbSprite, Sprite alphaSprite)
    {
        renderer.sprite = rgbSprite;
        float koefx = (float)rgbSprite.texture.width / (float)alphaSprite.texture.width;
        float koefy = (float)rgbSprite.texture.height / (float)alphaSprite.texture.height;
        renderer.material.SetTexture("_AlphaTex", alphaSprite.texture);
        renderer.material.SetVector("_SpriteData", new Vector4(alphaSprite.textureRect.x / alphaSprite.texture.width - rgbSprite.textureRect.x / rgbSprite.texture.width * koefx,
            alphaSprite.textureRect.y / alphaSprite.texture.height - rgbSprite.textureRect.y / rgbSprite.texture.height * koefy, koefx, koefy));

        // On low-RAM devices the renderer's scale is multiplied by 2 on every call. Calling this
        // twice on the same renderer therefore scales it by 4.
        if (BundleManager.isLowRamDevice)
            renderer.transform.localScale *= 2f;
    }
}

/*
 * Runs the map screen layer. On show it turns fog on and the main light off, fills four border
 * images and a splash image from one splash sprite, and fits the borders' UV rectangles to the
 * canvas. If no map controller exists yet, it shows the splash and progress bar and loads two
 * asset bundles in turn before loading the scene prefab; otherwise it shows the map at once.
 * OnFinishLoadMarkers is the static callback that fades the splash out and then fades the scroll
 * buttons in. The isCanClick flag is shared by the scroll and centering handlers, and hiding the
 * layer undoes the fog, light and splash changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class BattleMapLayer : BaseLayer
{
    /// <summary>
    /// Set in Init; the static callbacks check it for null before touching the layer.
    /// </summary>
    public static BattleMapLayer instance;

    public RawImage leftImage;
    public RawImage topImage;
    public RawImage rightImage;
    public RawImage bottomImage;
    public Image slpahImage;
    public QuadProcessBar processBar;
    public ImageLoader[] mapScrollImages;

    /// <summary>
    /// Gates the scroll and center buttons. It becomes true only once the scroll buttons have
    /// finished appearing or a centering pulse has ended.
    /// </summary>
    bool isCanClick;

    /// <summary>
    /// Target alpha per scroll image, indexed in step with mapScrollImages, so that array may hold
    /// at most three images.
    /// </summary>
    float[] maxAlpha = { 0.7f, 0.7f, 0.5f };
    /// <summary>
    /// Handle of the running marker pulse. It is non-null only while a pulse runs.
    /// </summary>
    TimerUnit timerInstance;

	protected override void Init ()
	{
        depth_level = -15;
		instance = this;
	}

	protected override void OnShow ()
	{
        // Fog is switched back off in OnFinishHiding.
        RenderSettings.fog = true;
        
        LoadSplash();
        CalculateBordersUV();
        
        Color color = new Color(0.22f, 0.22f, 0.22f, 1);
        leftImage.color = color;
        topImage.color = color;
        rightImage.color = color;
        bottomImage.color = color;

        // The main scene light stays off while the map is shown and is re-enabled in
        // OnFinishHiding.
        if (SceneLoader.instance.mainLight != null && SceneLoader.instance.mainLight.gameObject.activeSelf)
            SceneLoader.instance.mainLight.gameObject.SetActive(false);

        // With no map controller the map scene isn't loaded yet, so the scroll buttons are hidden
        // at once and the splash and progress bar cover the load.
        if (MapController.instance == null)
        {
            SetScrollElementsVisibleState(false, true);

            GoogleAnalytics.StartTimingEvent("interface", "map");
            slpahImage.gameObject.SetActive(true);
            processBar.gameObject.SetActive(true);
            processBar.StartAnimation();

            // The lightmap bundle name ends with the lightmap quality in lower case. It is
            // requested only after the first bundle is ready, and the scene prefab is loaded only
            // after both bundles are ready.
            BundleManager.GetAssetBundleAsync("Stages_MainMap", delegate
            {
                string bundleName = "stages_mainmap_lightmaps_" + MapWheelLightmapLoader.GetLighmapQuality().ToString().ToLower();
    
                BundleManager.GetAssetBundleAsync(bundleName,  delegate
                {
                   SceneLoader.instance.LoadScenePrefab(null);
                });
            });
        }
        else
        {
            // The map already exists, so the splash is skipped and the controller and guides are
            // shown directly.
            slpahImage.gameObject.SetActive(false);
            processBar.gameObject.SetActive(false);
            MapController.Show();

            ParsePushNotifications.TryAskAboutIosPush();
            ShowGuides();
        }

        GoogleAnalytics.SetScreen("map_menu");
	}

    void LoadSplash()
    {
        // Low-RAM devices get a separate sprite. All four borders share that sprite's texture and
        // differ only in uvRect.
        Sprite splash = Resources.Load<Sprite>("Splash/" + (BaseFunctions.IsLowRAMDevice() ? "SvS_andr_splash_vert_fit_low" : "SvS_andr_splash_vert_fit"));
        leftImage.texture   = splash.texture;
        topImage.texture    = splash.texture;
        rightImage.texture  = splash.texture;
        bottomImage.texture = splash.texture;
        slpahImage.sprite   = splash;
    }

    void DestroySplash()
    {
        slpahImage.sprite = null;

        leftImage.texture   = null;
        topImage.texture    = null;
        rightImage.texture  = null;
        bottomImage.texture = null;

        // The references are cleared first so that the unload can release the splash texture.
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Static because it is called from outside the layer. The analytics timing event ends even
    /// when no layer instance exists.
    /// </summary>
    public static void OnFinishLoadMarkers()
    {
        ParsePushNotifications.TryAskAboutIosPush();

        Timer.Add(0.5f, delegate(float animationTime)
        {
            if (instance != null)
            {
                // The alpha goes from 1 down to 0 over 0.5 s. At animationTime 0.5 it is 0.5,
                // which gives byte 127 after truncation.
                float alpha = Mathf.Lerp(1, 0, animationTime);
                instance.slpahImage.color = new Color32(56, 56, 56, (byte)(alpha * 255));
            }
        }, delegate
        {
            if (instance != null)
            {
                // After the fade, the overlay is removed, the map is marked fully loaded, and the
                // scroll buttons fade in, which re-enables clicks.
                instance.processBar.gameObject.SetActive(false);
                instance.slpahImage.gameObject.SetActive(false);
                ShowGuides();
                MapController.isMapLoadedFull = true;

                InGameNotifications.ShowNextNotificationLoop();

                instance.SetScrollElementsVisibleState(true);
            }
        });

        GoogleAnalytics.EndTimingEvent("interface", "map", string.Empty);
    }

    /// <summary>
    /// While the main guide is unfinished, a guide layer is shown only for the EndGuideBattle or
    /// SkillEquipped state; any other state shows nothing.
    /// </summary>
    private static void ShowGuides()
    {
        if (!GuideManager.IsMainGuideEnded())
        {
            StartGuideLayer.HideIfExist();

            if (PlayerData.Guides.MainGuide == Guides.MainState.EndGuideBattle)
                Show<GuideGoToPurchaseSkillLayer>();

            if (PlayerData.Guides.MainGuide == Guides.MainState.SkillEquipped)
                Show<GuideShowBossAndStartBattleLayer>();
        }
        else
            GuideManager.ShowGuidesAndDailyQuestAfterNotifications();
    }

	protected override void OnFinishHiding ()
	{
        RenderSettings.fog = false;
        // Reverses OnShow: fog off, splash released, map hidden, main light back on.
        DestroySplash();

		MapController.Hide();

        if (SceneLoader.instance.mainLight != null && SceneLoader.instance.mainLight.gameObject.activeSelf == false)
            SceneLoader.instance.mainLight.gameObject.SetActive(true);
	}

    /// <summary>
    /// Computes UV rectangles on a 2048×2048 texture for strips outside HUD margins of 140, 20 and
    /// 20 canvas units. Example: on a 1920×1080 canvas, ratio is 0.5625 and left is 140/1920 ≈
    /// 0.0729, so the left strip covers u 0–0.0729 and v 0.21875–0.78125.
    /// </summary>
    public void CalculateBordersUV()
    {
        float hudTopRect = 140;
        float hudBottomRect = 20;
        float hudRightRect = 20;

        Vector2 canvasSize = ((RectTransform)mainCanvas.transform).sizeDelta;
        Vector2 textureSize = new Vector2(2048, 2048);

        float ratio = canvasSize.y / canvasSize.x;

        // The top and bottom strips are 20/canvas width thick, which is about 0.0104 at a width of
        // 1920.
        float bottom = hudRightRect / canvasSize.x;
        float width = 1 - (hudTopRect + hudBottomRect) / canvasSize.x;

        float left = hudTopRect / canvasSize.x;
        float right = 1 - hudBottomRect / canvasSize.x;

        // Centers the visible band vertically in the square texture. With a ratio of 0.5625 the
        // band starts at (1 − 0.5625)/2 = 0.21875.
        float centerTextureY = (1 - ratio) / 2;
        float correctY = 0;

        leftImage.uvRect =   SnapRectPixelToSize(new Rect(0,         centerTextureY, left,          ratio), textureSize);
        rightImage.uvRect =  SnapRectPixelToSize(new Rect(right,     centerTextureY, 1 - right,     ratio), textureSize);
        // The top strip sits at the upper edge of the centered band, offset down by its own
        // thickness.
        topImage.uvRect =    SnapRectPixelToSize(new Rect(left,      centerTextureY + ratio - bottom, width, bottom), textureSize);
        bottomImage.uvRect = SnapRectPixelToSize(new Rect(left,      centerTextureY, width,         bottom), textureSize);
    }

    /// <summary>
    /// Rounds each component up to a whole texel. x and y are scaled by size.x, and width and
    /// height by size.y. Example: 0.0729 × 2048 = 149.3, which rounds to 150 and gives 150/2048 ≈
    /// 0.0732.
    /// </summary>
    public static Rect SnapRectPixelToSize(Rect rect, Vector2 size)
    {
        Rect result = new Rect(
            Mathf.Ceil(rect.x * size.x) / size.x,
            Mathf.Ceil(rect.y * size.x) / size.x,
            Mathf.Ceil(rect.width * size.y) / size.y,
            Mathf.Ceil(rect.height * size.y) / size.y);

        return result;
    }

    public void OnWheelDragBegin()
    {
        MapController.OnBeginDrag();
    }

    public void OnWheelDragEnd()
    {
        MapController.OnEndDrag();
    }

    /// <summary>
    /// Each click rotates the map by a fixed step of 0.025, down or up, while clicks are allowed.
    /// </summary>
    public void OnScrollDownClick()
    {
        if (isCanClick)
            MapController.instance.RotateObject(-0.025f);
    }

    public void OnScrollUpClick()
    {
        if (isCanClick)
            MapController.instance.RotateObject(0.025f);
    }

    /// <summary>
    /// Clicks are blocked from the start of the rotation until the marker pulse ends. The rotation
    /// keeps the current angle and targets the first green point's y minus 0.6.
    /// </summary>
    public void OnCenterMapClick()
    {
        if (!isCanClick)
            return;

        isCanClick = false;

        string pointId = MapController.instance.GetFirstGreenPointId();
        MapController.RotateMap(MapController.angle, MapCatalog.GetPoint(pointId).position.y - 0.6f, delegate
        {
            GameObject markerObject = MapController.GetMarkerObject(pointId);

            if (timerInstance != null)
            {
                // Stopping a pulse mid-run and resetting the scale to one keeps the next pulse
                // from capturing an already enlarged scale as its base.
                Timer.Stop(ref timerInstance);

                markerObject.transform.localScale = Vector3.one;
            }

            Vector3 originalScale = markerObject.transform.localScale;

            timerInstance = Timer.Add(0.4f, delegate(float animationTime)
            {
                if (markerObject != null)
                    markerObject.transform.localScale = originalScale * (1.0f  + 0.2f * Mathf.Sin(animationTime * Mathf.PI));
            }, 
            delegate
            {
                timerInstance = null;
                isCanClick = true;
            });
        });
    }

    /// <summary>
    /// Hiding disables clicks at once and fades from 0.7 to 0. Showing fades from 0 to each
    /// maxAlpha value and re-enables clicks only at the end, or immediately when
    /// isInstanceAnimation is set.
    /// </summary>
    public void SetScrollElementsVisibleState(bool isVisible, bool isInstanceAnimation = false)
    {
        float startAlpha = 0;
        float stopAlpha = 0.7f;

        // maxAlpha is rebuilt on each call, so a hide that zeroes it does not carry over to a
        // later show.
        maxAlpha = new float[] { 0.7f, 0.7f, 0.5f };

        if (!isVisible)
        {
            startAlpha = 0.7f;
            maxAlpha = new float[] { 0, 0, 0 };

            stopAlpha = 0;
            isCanClick = false;
        }

        if (isInstanceAnimation)
        {
            for (int i = 0; i < mapScrollImages.Length; i ++)
                mapScrollImages[i].SetSpriteAlpha(maxAlpha[i]);

            if (isVisible)
                isCanClick = true;
        }
        else
        {
            // The fade lasts 0.25 s.
            Timer.Add(0.25f, delegate(float animationTime)
            {
                for (int i = 0; i < mapScrollImages.Length; i ++)
                    mapScrollImages[i].SetSpriteAlpha(Mathf.Lerp(startAlpha, maxAlpha[i], animationTime));
            }, 
            delegate
            {
                if (isVisible)
                    isCanClick = true;
            });
        }
    }
}

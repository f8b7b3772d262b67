/*
 * Shows a full-screen background picture for each screen kind and scales it to the canvas width.
 * The splash image comes from Resources and every other image from an asset bundle through
 * BundleSprite. ShowWith shows the layer and calls ShowBGType, which either reuses the sprite
 * already on screen, loads the splash at once, or starts a bundle load whose callback sets the
 * sprite and may fade it in from black. The current type, the pending load, the fade timer, the
 * loaded flag and one waiting callback are static, so every call sees the latest request.
 * WhenBGImageShowed uses that state to run its action at once or when the load or fade ends.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using System.IO;

public class BackgroundLayer : BaseLayer
{
    public enum BackgroundTypes
    {
        None = 0,
        Splash,
        Start,
        Chat,
        Multiplayer,
        Profile,
        Shop,
        Clans,
        /// <summary>
        /// Not a screen kind: its value sizes the grounds table.
        /// </summary>
        cnt
    }

    private class BGData
    {
        public BackgroundTypes type;
        /// <summary>
        /// Left empty for the splash, which is loaded from Resources rather than from a bundle.
        /// </summary>
        public string bundle_name = "";
        public string image_name = "";

        public BGData(BackgroundTypes _type, string _bundle, string _image)
        {
            type = _type;
            bundle_name = _bundle;
            image_name = _image;
        }
    }

    /// <summary>
    /// Indexed by enum value and built once in Init; the None slot is never filled, so data is null
    /// for None.
    /// </summary>
    private static BGData[] grounds;
    public static BackgroundTypes currentLoadedBackground = BackgroundTypes.None;

    /// <summary>
    /// Set while a bundle load is pending and reset to null in its callback, so a non-null value
    /// means the image is not in place yet.
    /// </summary>
    public static BundleSprite current_bsprite = null;
    private static TimerUnit alphaTimer = null;

    public Image image_bg;
    public Image image_left_shadow;
    public QuadProcessBar process_bar;

    private static bool is_back_loaded = false;
    private static Action on_back_loaded = null;

    /// <summary>
    /// Static so that a load callback finishing later applies the brightness of the latest request.
    /// </summary>
    private static float back_brightness = 1;
    
    protected override void Init()
    {
        depth_level = -20;

        if (grounds == null)
        {
            grounds = new BGData[(int)BackgroundTypes.cnt];
            // Low-RAM devices get a different splash image name.
            grounds[(int)BackgroundTypes.Splash] = new BGData(BackgroundTypes.Splash, "", BundleManager.isLowRamDevice ? "SvS_andr_splash_vert_fit_low" : "SvS_andr_splash_vert_fit");
            grounds[(int)BackgroundTypes.Start] = new BGData(BackgroundTypes.Start, "newui_background_start", "bg_start");
            grounds[(int)BackgroundTypes.Chat] = new BGData(BackgroundTypes.Chat, "newui_background_chat", "bg_chat");
            grounds[(int)BackgroundTypes.Multiplayer] = new BGData(BackgroundTypes.Multiplayer, "newui_background_multiplayer", "bg_multiplayer");
            grounds[(int)BackgroundTypes.Profile] = new BGData(BackgroundTypes.Profile, "newui_background_profile", "bg_profile");
            grounds[(int)BackgroundTypes.Shop] = new BGData(BackgroundTypes.Shop, "newui_background_shop", "bg_shop");
            grounds[(int)BackgroundTypes.Clans] = new BGData(BackgroundTypes.Clans, "newui_background_clans", "bg_clans");
        }
    }


    


    public static BackgroundLayer ShowWith(BackgroundTypes backgroundType, float img_brightness = 1f)
    {
        var back = Show<BackgroundLayer>();

        back.ShowBGType(backgroundType, img_brightness);

        return back;
    }

    public void ShowBGType(BackgroundTypes backgroundType, float img_brightness, bool is_throught_black = true)
    {
        image_left_shadow.gameObject.SetActive(false);
        process_bar.gameObject.SetActive(false);


        back_brightness = img_brightness;
        is_back_loaded = false;
        on_back_loaded = null;


        // Reuse path: same type, a sprite already present and no pending load, so only the
        // brightness and size are applied again.
        if (currentLoadedBackground == backgroundType && image_bg.sprite != null && current_bsprite == null)
        {
            is_back_loaded = true;
            image_bg.color = new Color(img_brightness, img_brightness, img_brightness);
            
            image_bg.SetNativeSize();
            OnResize();

            if (on_back_loaded != null)
                on_back_loaded();
            return;
        }

        currentLoadedBackground = backgroundType;


        var data = grounds[(int)backgroundType];



        // A pending load from an earlier request is called off and dropped before a new one
        // starts.
        if (current_bsprite != null)
        {
            current_bsprite.CallOff();
            current_bsprite = null;
        }


        if (backgroundType == BackgroundTypes.Splash)
        {
            var res = Resources.Load<Sprite>("Splash/" + data.image_name);

            image_bg.sprite = res;                       
            
            image_bg.SetNativeSize();
            image_bg.color = new Color(img_brightness, img_brightness, img_brightness);
            OnResize();

            is_back_loaded = true;

        }
        else
        {
            // Stops any running fade so it stops writing colour over the new image.
            if (alphaTimer != null)
            {
                alphaTimer.Stop();
                alphaTimer = null;
            }

            current_bsprite = BundleSprite.Create(data.bundle_name, data.image_name);



            // When the atlas holding this sprite is already loaded, the image is set at full
            // brightness with no fade.
            if (BundleSprite.IsAtlasLoaded(data.bundle_name) && BundleSprite.spriteNamesInAtlases[data.bundle_name].ContainsKey(data.image_name))
            {


                current_bsprite.LoadOn((resultSprite) =>
                {
                    current_bsprite = null;
                    image_bg.sprite = resultSprite;
                    image_bg.color = new Color(back_brightness, back_brightness, back_brightness);
                    image_bg.SetNativeSize();
                    OnResize();
                    is_back_loaded = true;
                    if (on_back_loaded != null)
                        on_back_loaded();
                });
            }
            else
            {




                // Otherwise the old image can be covered with a black rectangle until the new one
                // arrives.
                if (is_throught_black)
                {
                    var res = Resources.Load<Sprite>("Images/bg/wrect");
                    image_bg.sprite = res;
                    image_bg.color = new Color(0, 0, 0);
                }

                current_bsprite.LoadOn((resultSprite) =>
                {
                    current_bsprite = null;
                    image_bg.sprite = resultSprite;

                    image_bg.SetNativeSize();

                    OnResize();

                    is_back_loaded = true;



                    // The fade takes 0.3 s from black, or 0 s otherwise. is_back_loaded is already
                    // true here, but alphaTimer stays set, so WhenBGImageShowed keeps waiting
                    // until the fade ends.
                    alphaTimer = Timer.Add(is_throught_black ? 0.3f : 0, (animationTime) =>
                    {
                        // With brightness 0.8 and animationTime 0.5, each channel is 0.4.
                        var color_value = Mathf.Lerp(0, 1, animationTime) * back_brightness;
                        image_bg.color = new Color(color_value, color_value, color_value);
                    }, () =>
                    {
                        image_bg.color = new Color(back_brightness, back_brightness, back_brightness);
                        alphaTimer = null;
                        if (on_back_loaded != null)
                            on_back_loaded();
                    });
                });
            }
        }
    }

    protected override void OnResize()
    {
        if (image_bg.sprite != null)
        {
            var image_size = new Vector2(image_bg.rectTransform.sizeDelta.x, image_bg.rectTransform.sizeDelta.y);
            var back_canvas_size = mainCanvas.GetComponent<RectTransform>();
            var back_size = new Vector2(back_canvas_size.rect.width, back_canvas_size.rect.height);

            // Fits the width only. For example, a 2160-wide image on a 1080-wide canvas gets scale
            // 0.5. Height scales by the same factor, so extra height runs past the canvas.
            var image_scale_factor = back_size.x / image_size.x;


            image_bg.rectTransform.localScale = Vector2.one * image_scale_factor;
        }
    }

    protected override void OnShow()
    {
        // Centres the pivot and anchors, undoing any earlier CutOnlyTop.
        image_bg.rectTransform.pivot = new Vector2(0.5f, 0.5f);
        image_bg.rectTransform.anchorMin = new Vector2(0.5f, 0.5f);
        image_bg.rectTransform.anchorMax = new Vector2(0.5f, 0.5f);
    }

    protected override void OnFinishHiding()
    {
        // Frees the sprite on low-RAM devices. With image_bg.sprite null, the next ShowBGType
        // cannot take the reuse path and loads again.
        if(BundleManager.isLowRamDevice)
        {
            image_bg.sprite = null;
            is_back_loaded = false;
        }
    }


    public void DisplayLeftShadowAnimated(bool is_use_shadow, float tm_duration = 0, Action on_show = null)
    {
        image_left_shadow.gameObject.SetActive(is_use_shadow);

        // Fades the shadow alpha from 0 to 1 over tm_duration. The colour is only updated while
        // the layer is displayed, and on_show runs at the end.
        if (tm_duration > 0)
        {
            image_left_shadow.color = new Color(1, 1, 1, 0);

            Timer.Add(tm_duration, (animate_k) =>
            {
                if (BaseLayer.IsDisplayed<BackgroundLayer>())
                {
                    image_left_shadow.color = new Color(1, 1, 1, animate_k);
                }

            }, () =>
            {
                if (on_show != null)
                    on_show();
            });
        }
        else
        {
            // With no duration the shadow switches at once and on_show runs right away.
            if (on_show != null)
                on_show();
        }
    }

    public void DisplayProgress(bool is_progress_visible)
    {
        process_bar.gameObject.SetActive(is_progress_visible);
        if (is_progress_visible)
        {
            // The animation starts only when the bar is made visible.
            process_bar.StartAnimation();
        }
    }

    /// <summary>
    /// Вызывает действие on_showed, когда фоновая картинка будет отображена на экране и анимация ее проявления показана
    /// </summary>
    public void WhenBGImageShowed(Action on_showed)
    {
        // The image counts as shown only when it is loaded and no fade is running. Otherwise the
        // action is stored, replacing any earlier one, and ShowBGType clears it on the next
        // request.
        if (is_back_loaded && alphaTimer == null)
            on_showed();
        else
            on_back_loaded = on_showed;
    }

    public void CutOnlyTop()
    {
        // Bottom-centre pivot and anchors keep the image's bottom edge fixed, so extra height is
        // cut only at the top.
        image_bg.rectTransform.pivot = new Vector2(0.5f, 0f);
        image_bg.rectTransform.anchorMin = new Vector2(0.5f, 0);
        image_bg.rectTransform.anchorMax = new Vector2(0.5f, 0);
    }
}

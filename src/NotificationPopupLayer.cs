/*
 * Shows a popup that slides down from above the screen for a newly earned achievement, skill or
 * item, holds it, then slides it back up. ShowWithAchievement or ShowWithEquipment fills in the
 * content, stores a finish callback and sets the static tm_anim to 0, which starts the timeline in
 * Update. After the hide phase, MakeFinish hides the layer, sets tm_anim to -1 so Update stops,
 * and runs the callback. The callback is static, so a new show call replaces the previous one.
 */
using UnityEngine;
using UnityEngine.UI;

public class NotificationPopupLayer : BaseLayer
{
    public RectTransform panel_rect;

    public Text text_info;

    public Text text_caption;
    public Text text_description;

    public AchievementComponent achievement_component;

    public GameObject skill_obj;
    public ImageLoader skill_img_top;
    public ImageLoader skill_img_bottom;

    public ImageLoader item_img;

    /// <summary>
    /// Only one finish callback is kept; each show call overwrites it, even with null.
    /// </summary>
    public static System.Action _finish_act;


    /// <summary>
    /// Vertical offset of the panel when fully hidden; Update scales it by k, from 1 (off) to 0 (in
    /// place).
    /// </summary>
    float platform_top = 300f;

    //time phases
    float tm0_anim_appear = 0.5f;
    float tm0_anim_show = 3.6f;
    float tm0_anim_hide = 0.5f;

    /// <summary>
    /// A negative value means idle, and Update does nothing then. Otherwise it holds seconds
    /// elapsed since the popup was shown.
    /// </summary>
    public static float tm_anim = -1f;

    public static void ShowWithAchievement(AchievementEntity entity, int fulfillment, System.Action finish_act = null)
    {
        _finish_act = finish_act;

        Show<NotificationPopupLayer>();

        var layer = registered_layers[typeof(NotificationPopupLayer)] as NotificationPopupLayer;


        layer.achievement_component.gameObject.SetActive(true);

        layer.skill_obj.SetActive(false);
        layer.item_img.gameObject.SetActive(false);


        layer.achievement_component.SetContent(entity, true);
        layer.text_info.text = Localizations.GetString(LocalizationEnum.NewAchievement);

        layer.text_caption.text = entity.shape.name;
        // Literal backslash-n sequences in the title are replaced with spaces so the description
        // reads as one line.
        layer.text_description.text = entity.CurrentCompleteTitle(entity.fulfillment - 1).Replace("\\n", " ");


        NotificationPopupLayer.tm_anim = 0f;
    }

    public static void ShowWithEquipment(EquipmentData edata, int level, System.Action finish_act = null)
    {
        _finish_act = finish_act;

        Show<NotificationPopupLayer>();

        var layer = registered_layers[typeof(NotificationPopupLayer)] as NotificationPopupLayer;

        bool is_skill = edata.itemType == ItemType.Skill;

        layer.achievement_component.gameObject.SetActive(false);

        layer.skill_obj.SetActive(is_skill);
        layer.item_img.gameObject.SetActive(!is_skill);


        if (is_skill)
        {
            layer.text_info.text = Localizations.GetString(LocalizationEnum.NewSkill);

            layer.text_description.text = string.Empty + level + " " + Localizations.GetString(LocalizationEnum.Level).ToLower();

            string skill_kind_id = CardsCatalog.SkillNameById(edata.itemId);

            layer.skill_img_top.imageName = skill_kind_id + "_1";
            layer.skill_img_top.ShowImage();
            layer.skill_img_bottom.imageName = skill_kind_id + "_2";
            layer.skill_img_bottom.ShowImage();

        }
        else
        {
            if (edata.itemLevel == 1)
                layer.text_info.text = Localizations.GetString(LocalizationEnum.NewItem);
            else
                layer.text_info.text = Localizations.GetString(LocalizationEnum.ItemUpgraded);

            layer.text_description.text = edata.GetLocalizedDescriptionCombined(string.Empty).Replace("\n", " ");

            var bitem_ficon = edata.BSpriteForIcon();
            var bitem_image = edata.BSpriteForFullImage();

            // The full image is preferred over the icon. It is drawn at scale 0.44, and the icon
            // fallback at 0.54.
            layer.item_img.ShowFromBSprite(bitem_image != null ? bitem_image : bitem_ficon);
            layer.item_img.transform.localScale = Vector3.one * (bitem_image != null ? 0.44f : 0.54f);
        }



        layer.text_caption.text = edata.GetLocalizedName();

        NotificationPopupLayer.tm_anim = 0f;

    }

    protected override void Init()
    {
        depth_level = 60;

        // The layer is marked as not hidable.
        is_hidable = false;
    }
    protected override void OnShow()
    {

        panel_rect.anchoredPosition = new Vector2(0f, platform_top);

        OnResize();
    }

    protected override void OnResize()
    {
        text_info.fontSize = DynamicFont.GetFontSizeByAspect(28f, 33f);

        text_caption.fontSize = DynamicFont.GetFontSizeByAspect(38, 43f);
        text_description.fontSize = DynamicFont.GetFontSizeByAspect(28f, 33f);
    }

    //---

    void Update()
    {
        // Timeline: k goes from 1 to 0 over the 0.5 s appear phase, stays at 0 for 3.6 s, then
        // rises back to 1 over 0.5 s. After 4.6 s, MakeFinish is called and k stays 1, so the
        // panel ends at the hidden offset.
        if (tm_anim < 0f)
            return;

        tm_anim += Time.deltaTime;


        float tm = tm_anim;

        float k = 1f;

        if (tm < tm0_anim_appear)
        {
            k = 1f - tm / tm0_anim_appear;
        }
        else
        {
            tm -= tm0_anim_appear;

            if (tm < tm0_anim_show)
            {
                k = 0f;
            }
            else
            {
                tm -= tm0_anim_show;

                if (tm < tm0_anim_hide)
                {
                    k = tm / tm0_anim_hide;
                }
                else
                {
                    MakeFinish();
                }
            }
        }

        if (k > 0f && k < 1f)
        {
            float t = 0.7f;

            // Blends 30% linear with 70% ease-out. For example, k = 0.5 gives 0.15 + 0.75 × 0.7 =
            // 0.675, so the panel sits at 202.5.
            k = k * (1f - t) + (1f - (1f - k) * (1f - k)) * t;
        }

        panel_rect.anchoredPosition = new Vector2(0f, platform_top * k);
    }

    void MakeFinish()
    {
        if (IsDisplayed<NotificationPopupLayer>())
            (registered_layers[typeof(NotificationPopupLayer)] as NotificationPopupLayer).Hide();

        // The timeline is reset before the callback runs, so a callback that shows a new popup
        // sets tm_anim to 0 and that value holds.
        tm_anim = -1f;

        if (_finish_act != null)
            _finish_act();
    }
}

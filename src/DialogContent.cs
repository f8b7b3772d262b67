/*
 * Dialog body components. DialogContent holds the element arrays, and each subclass sets its own
 * font sizes in Resize from two-value pairs passed to DynamicFont.GetFontSizeByAspect.
 */
using UnityEngine;
using UnityEngine.UI;

public class DialogContent : BaseComponent
{
    public Button[] buttons;
    public Text[] texts;
    public Image[] images;
    public ImageLoader[] image_loaders;

    public GraphicAligner[] aligners;

    public AnimatedTimer[] anim_timers;

    /// <summary>
    /// Shared size pair for button labels, reused by other dialog components.
    /// </summary>
    public static readonly float[] FONTSIZE_BUTTONS = { 35.0f, 40.0f };
    /// <summary>
    /// Shared size pair for body text. It is not readonly, so a change to it affects every dialog
    /// that reads it.
    /// </summary>
    public static float[] FONTSIZE_TEXTS = { 40.0f, 45.0f };

    public override void Resize()
    {
    }
}


//---------------------------- content ContentDoublePurchase -----------------------------
public class ContentDoublePurchase : DialogContent
{
    public Text desc;

    public Text amount_1;
    public Text amount_2;

    public override void Resize()
    {
        desc.fontSize = DynamicFont.GetFontSizeByAspect(FONTSIZE_TEXTS[0], FONTSIZE_TEXTS[1]);
        amount_1.fontSize = DynamicFont.GetFontSizeByAspect(50, 55);
        amount_2.fontSize = DynamicFont.GetFontSizeByAspect(50, 55);
    }
}

//--------- other contents ------
public class ContentImage2Texts2Buttons : DialogContent
{
    public Text desc_1;
    public Text desc_2;

    public Text btn_ok;
    public Text btn_cancel;

    public override void Resize()
    {
        desc_1.fontSize = DynamicFont.GetFontSizeByAspect(FONTSIZE_TEXTS[0], FONTSIZE_TEXTS[1]);
        desc_2.fontSize = DynamicFont.GetFontSizeByAspect(FONTSIZE_TEXTS[0], FONTSIZE_TEXTS[1]);

        btn_ok.fontSize = DynamicFont.GetFontSizeByAspect(FONTSIZE_BUTTONS[0], FONTSIZE_BUTTONS[1]);
        btn_cancel.fontSize = DynamicFont.GetFontSizeByAspect(FONTSIZE_BUTTONS[0], FONTSIZE_BUTTONS[1]);
    }
}
public class ContentLivesZero : DialogContent
{
    public Text battles_ended;
    public Text restore_after;
    public Text want_buy;

    public Text btn_cancel;
    public Text btn_restore;

    /// <summary>
    /// Prefix for the regeneration countdown, built once in Awake.
    /// </summary>
    string timer_text = string.Empty;
	
	void Awake()
	{
        timer_text = Localizations.GetString(LocalizationEnum.Life_left_until_revive) + " ";
	}

    public override void Resize()
    {
        battles_ended.fontSize = DynamicFont.GetFontSizeByAspect(45, 50);
        restore_after.fontSize = DynamicFont.GetFontSizeByAspect(FONTSIZE_TEXTS[0], FONTSIZE_TEXTS[1]);
        want_buy.fontSize = DynamicFont.GetFontSizeByAspect(FONTSIZE_TEXTS[0], FONTSIZE_TEXTS[1]);

        btn_cancel.fontSize = DynamicFont.GetFontSizeByAspect(FONTSIZE_BUTTONS[0], FONTSIZE_BUTTONS[1]);
        btn_restore.fontSize = DynamicFont.GetFontSizeByAspect(FONTSIZE_BUTTONS[0], FONTSIZE_BUTTONS[1]);
    }

    /// <summary>
    /// Refreshes the countdown every frame.
    /// </summary>
    void Update()
    {
        string time = PlayerData.preferences.GetTimeToRegenerateLive();
        restore_after.text = timer_text + time;

        // When the countdown string reads 00:00, the banner is hidden, the lives-zero dialog is
        // repeated if it is active, and the back action runs. This repeats on every frame that the
        // string still reads 00:00.
        if (time == "00:00")
        {
            BannerOnNotEnoughLivesLayer.HideIfExist();
            if (CustomDialogLayer.instance != null && CustomDialogLayer.instance.LivesZero.activeSelf)
            {
                CustomDialogLayer.instance.Repeat();
            }

            if (DialogLayer.action_back != null)
            {
                DialogLayer.action_back();
            }
        }
    }
}
public class ContentText : DialogContent
{
    public Text text;

    public override void Resize()
    {
        text.fontSize = DynamicFont.GetFontSizeByAspect(FONTSIZE_TEXTS[0], FONTSIZE_TEXTS[1]);
    }
}
public class ContentText2Buttons : DialogContent
{
    public Text txt;

    public Text btn_ok;
    public Text btn_cancel;

    public override void Resize()
    {
        txt.fontSize = DynamicFont.GetFontSizeByAspect(FONTSIZE_TEXTS[0], FONTSIZE_TEXTS[1]);

        btn_ok.fontSize = DynamicFont.GetFontSizeByAspect(FONTSIZE_BUTTONS[0], FONTSIZE_BUTTONS[1]);
        btn_cancel.fontSize = DynamicFont.GetFontSizeByAspect(FONTSIZE_BUTTONS[0], FONTSIZE_BUTTONS[1]);
    }
}

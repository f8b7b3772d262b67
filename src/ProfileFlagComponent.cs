/*
 * Draws a player's profile flag: avatar, crown, title ribbon, name, an optional clan block, and
 * the flag's shape and color. Both public SetData overloads reduce their player type to one
 * private SetData. It stores flagFormId and color_rgb, then calls UpdateFlagForm and
 * UpdateFlagColor, so either can be rerun alone after its field changes. OnResize separately
 * stretches the main part horizontally on wide screens.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProfileFlagComponent : MonoBehaviour {
    public int flagFormId;
    public Color32 color_rgb;

    public AvatarComponent avatarComponent;
    public CrownComponent crownComponent;
    public TitleRibbon ribbonComponent;
    public RectTransform mainPartTransform;
    public ClanFlagComponent clanFlagComponent;
    public Text playerNameLabel, clanNameLabel;

    public ImageLoader leftBand, rightBand, leftBottomPart, rightBottomPart, leftColoredBottomPart, rightColoredBottomPart;
    public Image mainColoredPart;

    public void SetData(PlayerAdvance player)
    {
        SetData(player.avatarData, player.level, player.name, player.flagId, player.flagColor, player.clanId, player.clanName, player.clanFlagData, player.is_male);
    }

    public void SetData(PlayerData player)
    {
        // clan may be null, which gives a null clan flag; isMale is an int in which 1 means male.
        SetData(player.avatarData, player.level, player.playerName, player.flagId, player.flagColor, player.clanId, player.clanName, player.clan != null ? player.clan.flag : null, player.isMale == 1);
    }

    void SetData(AvatarData avatarData, int titleId, string playerName, int flagId, int flagColorId, int clanId, string clanName, ClanFlagData clanFlag, bool is_male)
    {
        avatarComponent.avatarData = avatarData;
        avatarComponent.titleId = titleId;
        avatarComponent.UpdateImages();
        crownComponent.titleId = titleId;
        crownComponent.UpdateImages();
        ribbonComponent.titleId = titleId;
        ribbonComponent.is_male = is_male;
        ribbonComponent.UpdateImages();

        playerNameLabel.text = playerName;
        flagFormId = flagId;
        // flagColorId indexes AvatarComponent.flagColors directly.
        color_rgb = AvatarComponent.flagColors[flagColorId];

        // A clanId of -1 means no clan: the main part grows from 550 to 650 high, and the clan
        // flag, clan name and side bands are hidden.
        if (clanId != -1)
        {
            mainPartTransform.sizeDelta = new Vector2(300, 550);
            clanFlagComponent.gameObject.SetActive(true);
            clanNameLabel.gameObject.SetActive(true);
            rightBand.gameObject.SetActive(true);
            leftBand.gameObject.SetActive(true);

            clanNameLabel.text = clanName;

            clanFlagComponent.flagData = clanFlag;
            clanFlagComponent.UpdateImages();
        }
        else
        {
            mainPartTransform.sizeDelta = new Vector2(300, 650);
            clanFlagComponent.gameObject.SetActive(false);
            clanNameLabel.gameObject.SetActive(false);
            rightBand.gameObject.SetActive(false);
            leftBand.gameObject.SetActive(false);
        }

        UpdateFlagForm();
        UpdateFlagColor();
    }

    /// <summary>
    /// Both bottom halves share one form sprite and one colored back sprite; form 3 loads
    /// flag_new_3 and flag_new_back_3, and each is sized once it is shown.
    /// </summary>
    public void UpdateFlagForm()
    {
        leftBottomPart.imageName = "flag_new_" + flagFormId.ToString();
        leftBottomPart.isShowImmediate = true;
        leftBottomPart.ShowImage(() => leftBottomPart.SetImageSize(1));

        rightBottomPart.imageName = "flag_new_" + flagFormId.ToString();
        rightBottomPart.isShowImmediate = true;
        rightBottomPart.ShowImage(() => rightBottomPart.SetImageSize(1));


        leftColoredBottomPart.imageName = "flag_new_back_" + flagFormId.ToString();
        leftColoredBottomPart.isShowImmediate = true;
        leftColoredBottomPart.ShowImage(() => leftColoredBottomPart.SetImageSize(1));

        rightColoredBottomPart.imageName = "flag_new_back_" + flagFormId.ToString();
        rightColoredBottomPart.isShowImmediate = true;
        rightColoredBottomPart.ShowImage(() => rightColoredBottomPart.SetImageSize(1));
    }

    public void UpdateFlagColor()
    {
        Color mainPartColor = color_rgb;
        // Keeps the main part's own alpha, so only its hue follows the flag color.
        mainPartColor.a = mainColoredPart.color.a;
        mainColoredPart.color = mainPartColor;

        leftColoredBottomPart.SetImageColor(color_rgb);
        rightColoredBottomPart.SetImageColor(color_rgb);

        Color fontsColor = Color.white;
        // Weighted brightness of r, g and b, each scaled to 0 to 1; above 2 the labels and bands
        // turn black, and white scores 1.2 + 1.4 + 1 = 3.6. The color 255,110,155 would score
        // about 2.41 but keeps white text.
        bool isGlobWorldColor = (((float)color_rgb.r / (float)255) * 1.2f + ((float)color_rgb.g / (float)255) * 1.4f + ((float)color_rgb.b / (float)255)) > 2;
        if (color_rgb.r == 255 && color_rgb.g == 110 && color_rgb.b == 155)
            isGlobWorldColor = false;

        if (isGlobWorldColor)
            fontsColor = Color.black;
        playerNameLabel.color = fontsColor;
        clanNameLabel.color = fontsColor;
        leftBand.SetImageColor(fontsColor);
        rightBand.SetImageColor(fontsColor);
    }

    public void OnResize()
    {
        float aspectRatio = (float)Screen.width / (float)Screen.height;
        float clampedAspect = (aspectRatio - 1.3333f) / (1.7777f - 1.3333f);  // 16/9 == 1.7777, 4/3 - best aspect
        // Mathf.Lerp clamps its factor, so an aspect of 4:3 or narrower gives scale 1.0 and 16:9
        // or wider gives 1.32; only x is scaled.
        float scaleForAspect = Mathf.Lerp(1.0f, 1.32f, clampedAspect);

        mainPartTransform.localScale = new Vector3(scaleForAspect, 1, 1);
    }
}

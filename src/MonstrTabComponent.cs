/*
 * Fills a card that describes either a monster or a lord title. It sets up the avatar, caption and
 * description, then tints the avatar's images and every child Text black and sizes the fonts.
 * SetMonstr and SetLord differ in avatar type, title id, text source and the isMonstr flag, which
 * Resize reads to pick caption sizes.
 */
using UnityEngine;
using UnityEngine.UI;

public class MonstrTabComponent : MonoBehaviour
{
    public AvatarComponent avatar;

    public Text Description;
    public Text Caption;
    public ImageLoader[] imageBack;
    public ImageLoader[] imageArray;

    public Color originalColor;
    public RectTransform AvatarImage;

    bool isMonstr;

    public void SetMonstr(int _monstrId)
    {
        isMonstr = true;
        avatar.avatarData = new AvatarData(AvatarData.Type.Monster, _monstrId, 0);
        avatar.titleId = _monstrId;
        avatar.isNeedUseMonsterShields = true;
        avatar.UpdateImages();

        // Captures the workColor of the first back image before the black tinting below runs.
        originalColor = imageBack[0].workColor;
        Caption.text = SkinCatalog.GetNameByIndex(_monstrId);
        Description.text = SkinCatalog.GetDescriptionByIndex(_monstrId);
        ImageLoader[] images = avatar.GetComponentsInChildren<ImageLoader>();
        for (int i = 0; i < images.Length; i++)
        {
            images[i].SetImageColor(Color.black);
        }

        Text[] texts = GetComponentsInChildren<Text>();
        for (int i = 0; i < texts.Length; i++)
        {
            texts[i].color = Color.black;
        }
        Resize();
    }
    public void SetLord(int _id)
    {
        isMonstr = false;
        // Lord title ids are offset by two from the lord index, so lord 0 uses title 2.
        var titleId = _id + 2;
        avatar.avatarData = new AvatarData(AvatarData.Type.Lord, _id, 0);
        avatar.titleId = titleId;
        avatar.isNeedUseMonsterShields = false;
        avatar.UpdateImages();

        originalColor = imageBack[0].workColor;
        Caption.text = Localizations.GetString(LocalizationEnum.Lord_titul, _id);
        Description.text = GetLordDescByIndex(_id);
        ImageLoader[] images = avatar.GetComponentsInChildren<ImageLoader>();
        for (int i = 0; i < images.Length; i++)
        {
            images[i].SetImageColor(Color.black);
        }
        Text[] texts = GetComponentsInChildren<Text>();
        for (int i = 0; i < texts.Length; i++)
        {
            texts[i].color = Color.black;
        }
        Resize();
    }

    /// <summary>
    /// Maps lord indices 0 to 10 to localized descriptions; any other index returns the literal
    /// text Overlord.
    /// </summary>
    string GetLordDescByIndex(int index)
    {
        switch (index)
        {
            case 0: return Localizations.GetString(LocalizationEnum.gift_desc, 0);
            case 1: return Localizations.GetString(LocalizationEnum.mission_desc, 0);
            case 2: return Localizations.GetString(LocalizationEnum.noob_desk, 0);
            case 3: return Localizations.GetString(LocalizationEnum.child_desc, 0);
            case 4: return Localizations.GetString(LocalizationEnum.junior_desc, 0);
            case 5: return Localizations.GetString(LocalizationEnum.student_desc, 0);
            case 6: return Localizations.GetString(LocalizationEnum.teacher_desc, 0);
            case 7: return Localizations.GetString(LocalizationEnum.master_desc, 0);
            case 8: return Localizations.GetString(LocalizationEnum.professionnal_desc, 0);
            case 9: return Localizations.GetString(LocalizationEnum.war_hero_desc, 0);
            case 10: return Localizations.GetString(LocalizationEnum.warlord_desc, 0);
            default: return "Overlord";
        }
    }

    /// <summary>
    /// Descriptions share the two sizes in AssetBundleLoaderLayer.DESC_SIZE. Captions pass 80 and
    /// 90 to GetFontSizeByAspect for monsters and 69 and 88 for lords.
    /// </summary>
    public void Resize()
    {
        Description.fontSize = DynamicFont.GetFontSizeByAspect(AssetBundleLoaderLayer.DESC_SIZE[0], AssetBundleLoaderLayer.DESC_SIZE[1]);
        Caption.fontSize = DynamicFont.GetFontSizeByAspect(isMonstr ? 80 : 69, isMonstr ?  90 : 88);
    }
}

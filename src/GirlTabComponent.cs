/*
 * Prepares the character tab: it starts the portrait load tinted black, sets the localized
 * description, then colors every active child Text black.
 */
using UnityEngine;
using UnityEngine.UI;

public class GirlTabComponent : MonoBehaviour {
    public ImageLoader girlImage;
    public Text Description;

    public void SetTab()
    {
        girlImage.SetImageColor(Color.black);
        girlImage.ShowImage(() => { });

        Description.text = Localizations.GetString (LocalizationEnum.id_0527_girl_description);

        girlImage.SetImageColor(Color.black);
        Text[] text_comps = this.gameObject.GetComponentsInChildren<Text>();

        for (int i = 0; i < text_comps.Length; ++i)
        {
            text_comps[i].color = Color.black;
        }
    }
}

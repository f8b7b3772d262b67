/*
 * Prepares the character tab: it starts the portrait load tinted black, picks one of two localized
 * descriptions by index, then colors every active child Text black.
 */
using UnityEngine;
using UnityEngine.UI;

public class KarlTabComponent : MonoBehaviour {
    public ImageLoader karlImage;
    public Text Description;

    public void SetTab(int desc_index = 0)
    {
        //order of description text:
        //0 - 720 desc
        //1 - 847 desc
        karlImage.SetImageColor(Color.black);
        karlImage.ShowImage(() => { });

        Description.text = Localizations.GetString (LocalizationEnum.id_0720_karl_description);
        // Any index other than 1 keeps the first description.
        if (desc_index == 1)
            Description.text = Localizations.GetString(LocalizationEnum.id_0847_karl_description);

        karlImage.SetImageColor(Color.black);
        Text[] allText = this.gameObject.GetComponentsInChildren<Text>();
        for (int i = 0; i < allText.Length; ++i)
        {
            allText[i].color = Color.black;
        }
    }
}

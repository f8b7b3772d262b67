/*
 * On each enable, shows the VK publish button with localized text when the saved login type is VK,
 * and the Facebook button for every other login type, hiding the other one.
 */
using UnityEngine.UI;
using UnityEngine;

public class PublishButtonComponent : BaseComponent {

    public GameObject vk, fb;
    public Text vk_text, fb_text;

    void OnEnable()
    {
        switch (GamePreferences.gamePreferences.loginTypeUsed)
        {
            case ConnectionManager.LoginType.ByVK:
                {
                    vk_text.text = Localizations.GetString(LocalizationEnum.publish, 0);
                    fb.SetActive(false);
                    vk.SetActive(true);
                    break;
                }
            default:
                {
                    fb_text.text = Localizations.GetString(LocalizationEnum.publish, 0);
                    fb.SetActive(true);
                    vk.SetActive(false);
                    break;
                }
        }
    }
}

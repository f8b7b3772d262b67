/*
 * Fills a banner with a language-specific prefab chosen by banner type, wires the banner button to
 * that type's action, and fades its texts along with the banner image. SetContentByType must run
 * before Start, because Start reads the content it creates. Update then copies the first child
 * Image's alpha onto every child Text while that alpha is below 1. Video banners hide the whole
 * object when no video is ready, and several types send show and click statistics.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
 
 

public class BannerComponent : BaseComponent
{
    public Button button;
    public BannerManager.BannerTypes type;

    /// <summary>
    /// Set by one of the Create methods; stays null for a video banner with no video ready.
    /// </summary>
    private GameObject content;

    public GameObject DoublePurchasePrefab_en_x2;
    public GameObject DoublePurchasePrefab_ru_x2;
    public GameObject DoublePurchasePrefab_en_100;
    public GameObject DoublePurchasePrefab_ru_100;
    public GameObject FbConnectPrefab_en;
    public GameObject FbConnectPrefab_ru;
    public GameObject CommunityPrefab_en;
    public GameObject CommunityPrefab_ru;
    public GameObject CrystalsVideoPrefab_en;
    public GameObject CrystalsVideoPrefab_ru;
    public GameObject LifeVideoPrefab_en;
    public GameObject LifeVideoPrefab_ru;
    public GameObject DoubleWinPrefab_en;
    public GameObject DoubleWinPrefab_ru;

    /// <summary>
    /// First Image under content; its alpha drives the text fade.
    /// </summary>
    private Image sampleImageForTransparent;
    private Text[] textComponents;
    /// <summary>
    /// Cached text colours, so only alpha changes and each text keeps its authored RGB.
    /// </summary>
    private Color[] textColors;

    void Start()
    {
        sampleImageForTransparent = content.GetComponentInChildren<Image>();
        textComponents = content.GetComponentsInChildren<Text>();
        textColors = new Color[textComponents.Length];

        for (int i = 0; i < textComponents.Length; i++)
        {
            textColors[i] = textComponents[i].color;
            // Texts start fully transparent and appear only as Update follows the image alpha.
            textColors[i].a = 0;
            textComponents[i].color = textColors[i];
        }
    }

    void Update()
    {
        if (sampleImageForTransparent != null)
        {
            // Copies only while the image is partly transparent: at image alpha 0.4, every text
            // gets alpha 0.4 in its own colour.
            if (sampleImageForTransparent.color.a < 1f)
            {
                for (int i = 0; i < textComponents.Length; i++)
                {
                    textColors[i].a = sampleImageForTransparent.color.a;
                    textComponents[i].color = textColors[i];
                }
            }
        }
    }

    /// <summary>
    /// Creates the content for the given type, then parents it here without keeping its world
    /// position. It becomes the first child, so it draws behind the banner's other children. source
    /// reaches analytics only for the two video types.
    /// </summary>
    public void SetContentByType(BannerManager.BannerTypes bannerType, Action onClick = null, string source = "")
    {
        type = bannerType;

        if (type == BannerManager.BannerTypes.DoublePurchaseBanner)
        {
            CreateDoublePurchaseBanner(onClick);
        }
        else if (type == BannerManager.BannerTypes.ConnectToFacebookBanner)
        {
            CreateFacebookConnectBanner();
        }
        else if (type == BannerManager.BannerTypes.ConnectToCommunityBanner)
        {
            CreateFacebookLikeBanner();
        }
        else if (type == BannerManager.BannerTypes.CrystalsVideoBanner)
        {
            if (BannerManager.IsVideoReady())
            {
                CustomAnalytics.BannerShow("crystals", source);
                CreateCrystalVideoBanner();
            }
            else
                gameObject.SetActive(false);
        }
        else if (type == BannerManager.BannerTypes.BattleVideoBanner)
        {
            if (BannerManager.IsVideoReady())
            {
                CustomAnalytics.BannerShow("life", source);
                CreateBattleVideoBanner();
            }
            else
                gameObject.SetActive(false);
        }
        else if (type == BannerManager.BannerTypes.DoubleWinBanner)
        {
            CreateDoubleWinBanner();
        }

        if (content != null)
        {
            content.transform.SetParent(transform, false);
            content.transform.SetAsFirstSibling();
        }
    }

        /// <summary>
        /// The prefab depends on language and on whether the percent variant is on. A click acts
        /// only when onClick was given: it closes the not-enough-money banner and any dialog. It
        /// sends the apply statistic and runs onClick only when the money shop menu is not current.
        /// </summary>
        public void CreateDoublePurchaseBanner(Action onClick)
    {
        if (BaseFunctions.GetSystemLanguage() == BaseFunctions.SystemLanguages.ru)
        {
            content = Instantiate(BannersLayer.is_double_purchase_with_percents_banner ? DoublePurchasePrefab_ru_100 : DoublePurchasePrefab_ru_x2);
        }
        else
        {
            content = Instantiate(BannersLayer.is_double_purchase_with_percents_banner ? DoublePurchasePrefab_en_100 : DoublePurchasePrefab_en_x2);
        }
        
        button.onClick.AddListener(() =>
        {
            if (onClick != null)
            {
                BannerOnNotEnoughMoneyLayer.HideIfExist();

                if (BaseLayer.IsDisplayed<DialogLayer>())
                    DialogLayer.Disappear();

                if(!(BaseMenu.current_menu is ShopSectionMoneyMenu))
                {
                    ServerOperations.SendStatisticsEvent(ServerOperations.ServerStatEvents.Apply2XBanner);
                    onClick();
                }
            }
        });

        // The show statistic is sent on creation, whether or not the banner is clicked.
        ServerOperations.SendStatisticsEvent(ServerOperations.ServerStatEvents.Show2XBanner);
    }

    public void CreateFacebookConnectBanner()
    {
        if (BaseFunctions.GetSystemLanguage() == BaseFunctions.SystemLanguages.ru)
        {
            content = Instantiate(FbConnectPrefab_ru);
        }
        else
        {
            content = Instantiate(FbConnectPrefab_en);
        }
        button.onClick.AddListener(() =>
        {  
                // The callback is set before login starts, so the banners refresh and the wait and
                // dialog layers close once connection completes.
                LoginManager.onConnectCallBack = () =>
                {
                    BannersLayer.UpdateContent();

                    BannerOnNotEnoughMoneyLayer.HideIfExist();
                    WaitAsyncOperationLayer.HideIfExist();

                    if (BaseLayer.IsDisplayed<DialogLayer>())
                        DialogLayer.Disappear();
                };

                // The wait layer stays up until the connect callback hides it.
                BaseLayer.Show<WaitAsyncOperationLayer>();
                FacebookLogic.FacebookLogin(null);

                ServerOperations.SendStatisticsEvent(ServerOperations.ServerStatEvents.ApplyLinkFBBanner);
        });

        ServerOperations.SendStatisticsEvent(ServerOperations.ServerStatEvents.ShowLinkFBBanner);
    }

    public void CreateFacebookLikeBanner()
    {
        if (BaseFunctions.GetSystemLanguage() == BaseFunctions.SystemLanguages.ru)
        {
            content = Instantiate(CommunityPrefab_ru);
        }
        else
        {
            content = Instantiate(CommunityPrefab_en);
        }

        button.onClick.AddListener(() =>
        {
            BaseFunctions.OpenPageOverFacebook("FACEBOOK_PAGE_ID");
        });
    }

    public void CreateCrystalVideoBanner()
    {
        if (BaseFunctions.GetSystemLanguage() == BaseFunctions.SystemLanguages.ru)
        {
            content = Instantiate(CrystalsVideoPrefab_ru);
        }
        else
        {
            content = Instantiate(CrystalsVideoPrefab_en);
        }

        button.onClick.AddListener(() =>
        {
            BannerManager.ShowVideo("crystals", this);
        });
    }

    public void CreateBattleVideoBanner(float scale = 1f)
    {
        if (BaseFunctions.GetSystemLanguage() == BaseFunctions.SystemLanguages.ru)
        {
            content = Instantiate(LifeVideoPrefab_ru);
        }
        else
        {
            content = Instantiate(LifeVideoPrefab_en);
        }

        button.onClick.AddListener(() =>
        {
            ServerOperations.SendStatisticsEvent(ServerOperations.ServerStatEvents.LifeVideoStarted);
            BannerManager.ShowVideo("life", this);
        });
    }

    public void CreateDoubleWinBanner()
    {
        // Unlike the other creators, this one reads the language from
        // Localizations.currentLanguage instead of the system language.
        if (Localizations.currentLanguage == BaseFunctions.SystemLanguages.ru)
        {
            content = Instantiate(DoubleWinPrefab_ru);
        }
        else
        {
            content = Instantiate(DoubleWinPrefab_en);
        }

        button.onClick.AddListener(() =>
        {
            ServerOperations.SendStatisticsEvent(ServerOperations.ServerStatEvents.ChestVideoStarted);
            BannerManager.ShowVideo("double_prize", this);
        });
    }
}

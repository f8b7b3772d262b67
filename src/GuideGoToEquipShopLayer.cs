using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Serialization;

/// <summary>
/// Dialog that sends the player to the equipment menu when some armor, weapon or shield entry
/// qualifies, and toward resources otherwise. OnShow scans the three catalogs and sets
/// isCanBuyItem, which then picks the text, the statistics event, whether the go button shows and
/// what GoToShop opens. On the resource path the layer takes two steps: the first back, close or
/// dialog click reveals the go button with final text, and the second goes to the gold section. An
/// action passed to ShowWithAction runs when the guide leaves through GoToShop or a skip click.
/// </summary>
public class GuideGoToEquipShopLayer : BaseLayer
{
    public DialogComponent dialog;
    public Image girl;
    public Text annotationText;
    public GameObject buttonObject;
    public GameObject nextButtonObject;
            
    /// <summary>
    /// OnShow sets this to true on a match; nothing in this class sets it back to false.
    /// </summary>
    private bool isCanBuyItem = false;

    private Action actionAfterGuideComplete;

    /// <summary>
    /// Static. ShowWithAction sets it, and OnShow and the click handlers read it to allow closing
    /// through the dialog background without opening a menu.
    /// </summary>
    public static bool isCanSkipButtons = false;
    /// <summary>
    /// The flag is stored before Show runs. The action is attached to the returned instance and is
    /// only read later, by GoToShop and OnDialogClick.
    /// </summary>
    public static void ShowWithAction(Action newAction, bool isCanSkipButton = false)
    {
        isCanSkipButtons = isCanSkipButton;
        GuideGoToEquipShopLayer tempLayer = BaseLayer.Show<GuideGoToEquipShopLayer>();        
        tempLayer.actionAfterGuideComplete = newAction;
    }

    protected override void Init()
    {
        base.depth_level = 30;
    }

    protected override void OnShow()
    {
        this.OnResize();
        this.nextButtonObject.SetActive(false);
        for (int i = 0; i < ArmorCatalog.catalog.Length; i++)
		{
            // Reads as (affordable and not owned) or (owned and either upgrading or at an index
            // above the equipped one). For example, with 500 gold an unowned entry costing 400
            // matches, and an owned entry at index 3 matches when equippedArmor is 1. The first
            // match ends the scan.
            if (ArmorCatalog.catalog[i].upgradeCost <= (int)PlayerData.preferences.goldCount && !PlayerData.preferences.armorsInfo.ContainsKey(ArmorCatalog.catalog[i].itemLevel) || (PlayerData.preferences.armorsInfo.ContainsKey(ArmorCatalog.catalog[i].itemLevel) && (PlayerData.preferences.armorsInfo[ArmorCatalog.catalog[i].itemLevel].is_upgrading || PlayerData.preferences.equippedArmor < i)))
            {
                this.isCanBuyItem = true;
                break;
            }
		}
        if (!this.isCanBuyItem)
        {
            // Weapons are scanned only when no armor matched, and shields below only when neither
            // matched; the shield check uses the same three-part test.
            for (int j = 0; j < WeaponCatalog.catalog.Length; j++)
            {
                if (WeaponCatalog.catalog[j].upgradeCost <= (int)PlayerData.preferences.goldCount && !PlayerData.preferences.weaponsInfo.ContainsKey(WeaponCatalog.catalog[j].itemLevel) || (PlayerData.preferences.weaponsInfo.ContainsKey(WeaponCatalog.catalog[j].itemLevel) && (PlayerData.preferences.weaponsInfo[WeaponCatalog.catalog[j].itemLevel].is_upgrading || PlayerData.preferences.equippedWeapon < j)))
                {
                    this.isCanBuyItem = true;
                    break;
                }
            }
        }
        if (!this.isCanBuyItem)
        {
            for (int k = 0; k < ShieldCatalog.catalog.Length; k++)
            {
                if (ShieldCatalog.catalog[k].upgradeCost <= (int)PlayerData.preferences.goldCount && !PlayerData.preferences.shieldsInfo.ContainsKey(ShieldCatalog.catalog[k].itemLevel) || (PlayerData.preferences.shieldsInfo.ContainsKey(ShieldCatalog.catalog[k].itemLevel) && (PlayerData.preferences.shieldsInfo[ShieldCatalog.catalog[k].itemLevel].is_upgrading || PlayerData.preferences.equippedShield < k)))
                {
                    this.isCanBuyItem = true;
                    break;
                }
            }
        }
        dialog.ShowContent();
        this.girl.color = new Color(1f, 1f, 1f, 1f);
        if (this.isCanBuyItem)
        {
            this.annotationText.text = Localizations.GetString(LocalizationEnum.annotationGuideGoToEquip);
            ServerOperations.SendStatisticsEvent(ServerOperations.ServerStatEvents.GuideNeedBuyEquip);
            if (isCanSkipButtons)
            {
                dialog.is_bg_exit_enabled = true;
            }
        }
        else
        {
            this.buttonObject.SetActive(false);
            this.annotationText.text = Localizations.GetString(LocalizationEnum.annotationGuideGoToSkills);
            ServerOperations.SendStatisticsEvent(ServerOperations.ServerStatEvents.GuideNeedResources);

            // On this path the next button stays hidden for the first 3 seconds.
            Timer.Add(3f, new Action(() =>
                {
                    nextButtonObject.SetActive(true);
                })
            );
        }
        this.HandleBackAction();
    }

    public override bool OnBackActionApply()
    {
        // On the buy path, or once the button has been revealed below, this goes straight to
        // GoToShop.
        if (this.isCanBuyItem || this.buttonObject.activeSelf)
        {
            this.GoToShop();
        }
        else
        {
            // First step of the resource path: shows the go button at the fixed anchored position
            // (-250, -245), hides the next button and swaps in the final annotation.
            this.buttonObject.SetActive(true);
            ((RectTransform)this.buttonObject.transform).anchoredPosition = new Vector2(-250f, -245f);
            this.nextButtonObject.SetActive(false);
            this.annotationText.text = Localizations.GetString(LocalizationEnum.annotationGuideGoToEquipFinal);
            if (isCanSkipButtons)
            {
                dialog.is_bg_exit_enabled = true;
            }
        }        
        return true;
    }

    public void OnCloseButtonClick()
    {
        OnBackActionApply();
    }

    public void OnDialogClick()
    {
        // With skipping allowed, a dialog click closes the guide and runs the completion action
        // without opening any menu.
        if (isCanSkipButtons)
        {
            Timer.Add(0.3f, delegate (float anim)
            {
                this.girl.color = new Color(1f, 1f, 1f, 1f - anim);
            });
            dialog.HideContent(new Action(() =>
            {
                this.Hide();
            }));
            if (actionAfterGuideComplete != null)
            {
                actionAfterGuideComplete();
            }
        }
        else
        if (!isCanBuyItem && ! buttonObject.activeSelf)
        {
            OnBackActionApply();
        }
    }

    /// <summary>
    /// Fades the girl over 0.3 seconds and hides the layer when the dialog hide completes.
    /// Meanwhile it opens EquipMenu on the buy path or the gold shop section otherwise, then runs
    /// the completion action if one was set.
    /// </summary>
    public void GoToShop()
    {
        Timer.Add(0.3f, delegate (float anim)
        {
            this.girl.color = new Color(1f, 1f,1f, 1 - anim);
        });
        this.dialog.HideContent(new Action(() =>
        {
            this.Hide();
        }));
        if (this.isCanBuyItem)
        {
            BaseMenu.ShowGround<EquipMenu>();
        }
        else
        {
            ShopSectionMoneyMenu.ShowGoldSection();
        }
        if (actionAfterGuideComplete != null)
        {
            actionAfterGuideComplete();
        }
    }

    protected override void OnResize()
    {
        annotationText.fontSize = DynamicFont.GetFontSizeByAspect(35, 40);
    }
}

/*
 * Shows one banner in bannerPlace when the player runs short of a currency, choosing it by money
 * type. For moneyType 0 and a player linked to none of Facebook, VK or OK, it alternates between a
 * connect-account banner and a double-purchase banner. Linked players and any other money type get
 * only the double-purchase banner, and only when BannerManager says it is needed. Clicking that
 * banner opens the gold or crystals shop section, and each double-purchase banner built flips a
 * flag shared with BannersLayer.
 */
using System;
using UnityEngine;

public class BannerOnNotEnoughMoneyLayer : BaseLayer
{
	public Transform bannerPlace;
	
	public static BannerOnNotEnoughMoneyLayer instance = null;
	public static BannerComponent banner_component;
	/// <summary>
	/// True when the previous gold-shortage call showed the connect banner, so the next call shows
	/// double purchase instead.
	/// </summary>
	private static bool isNeedShowDoublePurchase;	
	
	protected override void Init()
	{
		instance = this;
	}
	
	protected override void OnShow()
	{
		is_loaded = false;
	}
	
	public static void UpdateContent(int moneyType)
	{
		if (instance != null)
		{
			instance.ClearBanner();
            if (moneyType == 0)
			{
				BannerManager.BannerTypes bannerType = BannerManager.BannerTypes.DoublePurchaseBanner;
				if (!LoginManager.isFacebookLogined && !isNeedShowDoublePurchase && !LoginManager.isVKLogined && !LoginManager.isOKLogined)
				{
					bannerType = BannerManager.BannerTypes.ConnectToFacebookBanner;
				}

				if (bannerType == BannerManager.BannerTypes.DoublePurchaseBanner)
				{
					instance.TryShowDoublePurchaseBanner(moneyType);
				}
				else
				{
					instance.SetBannerContent(bannerType);
				}

				// Example for an unlinked player: false gives the connect banner and sets this to
				// true; the next call gives double purchase and sets it back to false.
				isNeedShowDoublePurchase = bannerType != BannerManager.BannerTypes.DoublePurchaseBanner;
			}
            else
			{
				instance.TryShowDoublePurchaseBanner(moneyType);
			}

			if (!instance.is_loaded)
				instance.MakeLayerLoaded();
		}
	}

    private  void TryShowDoublePurchaseBanner(int money_type)
	{
		BannerManager.IsNeedShowBanner(BannerManager.BannerTypes.DoublePurchaseBanner,
							delegate (bool isNeed, BannerManager.BannerTypes banner)
							{
								if (isNeed)
								{
									// The closure captures money_type, so 0 opens the gold section
									// and any other value opens crystals.
									instance.SetBannerContent(banner, () =>
									{
										if (money_type == 0)
										{
                                            ShopSectionMoneyMenu.ShowGoldSection();
                                        }
										else
										{
                                            ShopSectionMoneyMenu.ShowCrystalsSection();
                                        }
									});
								}
				});
	}

	private void ClearBanner()
	{
		if (banner_component != null)
		{
			Destroy(banner_component.gameObject);
		}
		banner_component = null;
	}
	
	protected override void OnFinishHiding()
	{
		ClearBanner();
	}
	
	public void SetBannerContent(BannerManager.BannerTypes type, Action onClick = null)
	{
		banner_component = LoadComponent<BannerComponent>(bannerPlace);
		banner_component.SetContentByType(type, onClick);
		
		RectTransform rt = banner_component.button.GetComponent<RectTransform>();
		rt.anchorMin = new Vector2(0f, 0f);
		rt.anchorMax = new Vector2(1f, 1f);
		rt.pivot = new Vector2(0.5f, 0f);
        rt.offsetMin = new Vector2(0f, 0f);
		rt.offsetMax = new Vector2(0f, 0f);

		if(type == BannerManager.BannerTypes.DoublePurchaseBanner)
		{
			// Toggled on every build, so two double-purchase banners in a row leave the flag as it
			// was.
			BannersLayer.is_double_purchase_with_percents_banner = (!BannersLayer.is_double_purchase_with_percents_banner);
		}
	}

	public static void HideIfExist()
	{
		if (BaseLayer.IsDisplayed<BannerOnNotEnoughMoneyLayer>())
			BaseLayer.registered_layers[typeof(BannerOnNotEnoughMoneyLayer)].Hide();
	}
}

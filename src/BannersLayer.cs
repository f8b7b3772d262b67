/*
 * Fills the Center area with up to two banners side by side and rebuilds them every time the layer
 * is shown. UpdateContent destroys the old banners, asks BannerManager for the list of banner
 * types, and lays out the first as the left half and the second as the right half. The layer is
 * marked loaded only inside that callback.
 */
using System.Collections.Generic;
using UnityEngine;

public class BannersLayer : BaseLayer
{
	public GameObject Center;
	public static BannersLayer instance = null;
	public static BannerComponent banner1_component;
	public static BannerComponent banner2_component;
	/// <summary>
	/// Flipped every time a double-purchase banner is built, here or in
	/// BannerOnNotEnoughMoneyLayer.
	/// </summary>
	public static bool is_double_purchase_with_percents_banner;

	protected override void Init()
	{
		instance = this;
	}
	
	protected override void OnShow()
	{
		is_loaded = false;
		UpdateContent();
	}
	
	public static void UpdateContent()
	{
		if (instance != null)
		{
			instance.ClearBanners();

			BannerManager.GetBannerData(delegate (List<BannerManager.BannerTypes> banners) 
			{
				for (int i = 0; i < banners.Count; i++)
				{
					instance.SetBannerContent(i, banners [i]);
				}

				if (!instance.is_loaded)
				{
					instance.MakeLayerLoaded();
				}
			});
		}
	}

	private void ClearBanners()
	{
		if (banner1_component != null)
		{
			Destroy(banner1_component.gameObject);
		}

		if (banner2_component != null)
		{
			Destroy(banner2_component.gameObject);
		}
	}
	
	protected override void OnFinishHiding()
	{
		ClearBanners();
	}
	
	public void SetBannerContent(int banner_id, BannerManager.BannerTypes type)
	{
		BannerComponent bnr = LoadComponent<BannerComponent>(Center.transform);
		
		switch (banner_id)
		{
		  	case 0:
				RectTransform rt1 = bnr.button.GetComponent<RectTransform>();
				rt1.anchorMin = new Vector2(0f, 0f);
				rt1.anchorMax = new Vector2(0.5f, 1f);
				// The left banner pivots on its right edge and the right banner on its left edge,
				// so both sit against the centre line.
				rt1.pivot = new Vector2(1f, 0f);
				rt1.offsetMin = new Vector2(0f, 0f);
				// The -7 right offset here and the right banner's +7 left offset leave a 14-unit
				// gap at the centre line.
				rt1.offsetMax = new Vector2(-7f, 0f);
				banner1_component = bnr;
				banner1_component.SetContentByType(type);
		    	break;
			case 1:
				RectTransform rt2 = bnr.button.GetComponent<RectTransform>();
				rt2.anchorMin = new Vector2(0.5f, 0f);
				rt2.anchorMax = new Vector2(1f, 1f);
				rt2.pivot = new Vector2(0f, 0f);
				rt2.offsetMin = new Vector2(7f, 0f);
				rt2.offsetMax = new Vector2(0f, 0f);
				banner2_component = bnr;
				banner2_component.SetContentByType(type);
				break;
		}

		if(type == BannerManager.BannerTypes.DoublePurchaseBanner)
		{
			is_double_purchase_with_percents_banner = (!is_double_purchase_with_percents_banner);
		}
	}
}

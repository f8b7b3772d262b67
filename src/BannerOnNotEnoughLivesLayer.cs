/*
 * Shows a single video-for-a-life banner in bannerPlace when the player is out of lives, and runs
 * the watch flow around it. UpdateContent replaces the banner, asks BannerManager whether a
 * BattleVideoBanner is wanted and, if so, builds it and points three static BannerManager
 * callbacks at this class. OnFinishHiding clears those callbacks and destroys the banner. The
 * callbacks report the click and cover the screen with a wait layer, then close the wait layer,
 * this layer and any dialog once the video fails or a life is granted.
 */
using UnityEngine;

public class BannerOnNotEnoughLivesLayer : BaseLayer
{
	public Transform bannerPlace;

	public static BannerOnNotEnoughLivesLayer instance;
	public static BannerComponent banner_component;

	protected override void Init()
	{
		instance = this;
	}

	protected override void OnShow()
	{
		// Reset on every show so the next UpdateContent calls MakeLayerLoaded again for this
		// showing.
		is_loaded = false;
	}

	public static void UpdateContent()
	{
		if (instance != null)
		{
			instance.ClearBanner();
			BannerManager.IsNeedShowBanner(BannerManager.BannerTypes.BattleVideoBanner,
								delegate(bool isNeed, BannerManager.BannerTypes banner)
								{
									if (isNeed)
									{
										instance.SetBannerContent(banner);
										ServerOperations.SendStatisticsEvent(ServerOperations.ServerStatEvents.ShowLifeBanner);
									}
								});

			if (!instance.is_loaded)
				instance.MakeLayerLoaded();
		}
	}

	private static void OnStartWatchingVideo()
	{
		ServerOperations.SendStatisticsEvent(ServerOperations.ServerStatEvents.ApplyLifeBanner);
		BaseLayer.Show<WaitAsyncOperationLayer>();
	}

	private static void OnVideoViewed(bool isViewed)
	{
		// A viewed video leaves everything open here; the layers are then closed only through
		// OnLiveAdded, which also reports success.
		if (!isViewed)
		{
			AfterVideo();
		}
	}

	private static void OnLiveAdded()
	{
		AfterVideo(true);
	}

	private static void AfterVideo(bool isLiveAdded = false)
	{
		WaitAsyncOperationLayer.HideIfExist();

		HideIfExist();

		if (BaseLayer.IsDisplayed<DialogLayer>())
			DialogLayer.Disappear();

		// A granted life is passed on as a successful purchase result.
		if (isLiveAdded)
			NotEnoughBattlesDialogLayer.OnPurchaseProcessed(PluginConstants.PurchaseTransactionResult.TransactionSuccess);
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
		BannerManager.onStartWatchingVideo = null;
		BannerManager.onVideoViewedAction = null;
		BannerManager.OnLiveAdded = null;

		ClearBanner();
	}

	public void SetBannerContent(BannerManager.BannerTypes type)
	{
		BannerManager.onStartWatchingVideo = OnStartWatchingVideo;
		BannerManager.onVideoViewedAction = OnVideoViewed;
		BannerManager.OnLiveAdded = OnLiveAdded;
		banner_component = LoadComponent<BannerComponent>(bannerPlace);
		banner_component.SetContentByType(type);

		RectTransform rt = banner_component.button.GetComponent<RectTransform>();
		// Anchors stretched to the whole parent, with zero offsets, make the button fill
		// bannerPlace exactly.
		rt.anchorMin = new Vector2(0f, 0f);
		rt.anchorMax = new Vector2(1f, 1f);
		rt.pivot = new Vector2(0.5f, 0f);
		rt.offsetMin = new Vector2(0f, 0f);
		rt.offsetMax = new Vector2(0f, 0f);
	}

	public static void HideIfExist()
	{
		if (BaseLayer.IsDisplayed<BannerOnNotEnoughLivesLayer>())
			BaseLayer.registered_layers[typeof(BannerOnNotEnoughLivesLayer)].Hide();
	}
}

/*
 * Multiplayer menu layer whose buttons open random battle, friends and leaderboard screens. It
 * keeps the friends badge showing the incoming friend-request count. Showing the layer refreshes
 * the badge, resizes its images and reports the screen to analytics; hiding it releases the
 * "MultiplayerEntry" bundle asset.
 */
using UnityEngine;
using UnityEngine.UI;

/*
 * Класс управления для Мультиплеерного окна (MultiplayerLayer)
 */
public class MultiplayerLayer : BaseLayer
{
	public BadgeLabel badge_friends;
	public RawImageUV[] imageForResize;
	protected override void OnResize()
	{
		if (imageForResize != null)
		{
			for (int i = 0; i < imageForResize.Length; i++)
			{
				imageForResize[i].GetImageSize();
			}
		}
	}

	/*
	 * Показ слоя и инициализация контента в слое
	 */
	protected override void OnShow()
	{
		UpdateUIContent();
		OnResize();
		
		GoogleAnalytics.SetScreen("multiplayer_menu");
	}
	
	protected override void OnFinishHiding()
	{
		BundleSprite.RemoveAsset("MultiplayerEntry");
	}

	public void OnButtonRandom()
	{
		MapRandomDialogLayer.OpenWithCurrentPoint();
	}

	public void OnButtonFriends()
	{
		BaseMenu.Show<FriendsMenu>();
	}

	public void OnButtonLeaderboards()
	{
		LeaderboardMenu.ShowForPlayer(-1);
	}

	/*
	 * Обновление кнопки открытия меню друзей
	 */
	public static void UpdateUIContent()
	{
		// This method does nothing unless the layer is displayed; it then finds the layer through
		// the registered-layer table.
		if (IsDisplayed<MultiplayerLayer>())
		{
			MultiplayerLayer instance = registered_layers[typeof(MultiplayerLayer)] as MultiplayerLayer;
			instance.badge_friends.SetNumber(FriendsManager.IncomingFriendsRequestCount());
		}
	}

}

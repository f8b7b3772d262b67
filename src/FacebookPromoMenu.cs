using UnityEngine;

/// <summary>
/// The older screens' offer to connect Facebook, shown over the current screen after some of the
/// player's successes (cards, market, wins, settings). Each kind counts its occasions, and the offer
/// comes on every PROMO_PERIOD-th one while Facebook is not linked. Closing it runs fin_delegate.
/// </summary>
public class FacebookPromoMenu : MonoBehaviour
{
	public enum CounterType
	{
		NoneBleat,
		Cards,
		Market,
		Wins,
		Settings
	}

	public delegate void FinishDelegate();

	public static FinishDelegate fin_delegate = null;

	public static GameObject menuObject = null;
	public static DialogWindow dialog = null;

	public static string interfaceName = "FacebookPromoMenu";

	const int PROMO_PERIOD = 5;
	static int[] counters = new int[System.Enum.GetValues(typeof(CounterType)).Length];

	/// <summary>
	/// Counts one occasion of this kind; true when the offer is due.
	/// </summary>
	public static bool IsNeedShowPromo(CounterType counterType)
	{
		if (counterType == CounterType.NoneBleat || GamePreferences.gamePreferences.isFBAccountLinked)
		{
			return false;
		}
		counters[(int)counterType]++;
		return counters[(int)counterType] % PROMO_PERIOD == 0;
	}

	/// <summary>
	/// isOnlyCreate builds the menu without attaching it, for screens that attach it themselves.
	/// </summary>
	public static void ShowFacebookPromoMenu(bool isFromSettings, bool isOnlyCreate = false)
	{
		if (menuObject == null)
		{
			CreateMenu();
		}
		if (!isOnlyCreate)
		{
			MenuProcessor.AttachInterface(MenuProcessor.attachedInterfaces.Count, interfaceName, false);
		}
	}

	public static void CreateMenu()
	{
		menuObject = MenuProcessor.GetInterface(interfaceName);
		if (menuObject == null)
		{
			menuObject = new GameObject(interfaceName);

			GameObject backgroundCollider = ZeroLevelMenu.SetParentAndPosition(menuObject, new GameObject(interfaceName + "DummyCollider"), Vector3.zero, true);
			MouseInput.MakeButton(backgroundCollider, SpriteCreator.getRealSizeX(2), SpriteCreator.getRealSizeY(2),
			                                  delegate(GameObject clickedObject, MouseInput.MouseState mouseState) { });

			GameObject dialogContent = new GameObject("DialogContent");
			ZeroLevelMenu.SetParentAndPosition(dialogContent, SkinButton.CreateSmall(interfaceName + "Deny", "close.png", OnDenyClick), new Vector3(-1.3f, -0.5f, -0.1f), false);
			ZeroLevelMenu.SetParentAndPosition(dialogContent, SkinButton.CreateSmall(interfaceName + "Connect", "yes.png", OnConnectClick), new Vector3(1.3f, -0.5f, -0.1f), false);
			ZeroLevelMenu.SetParentAndPosition(dialogContent, SpriteCreator.createTextLabel("PromoLabel", Localizations.GetString(LocalizationEnum.banner_facebook), 0.2f, TextAnchor.MiddleCenter, TextAlignment.Center, MainMenu.GetBrownColor()), new Vector3(0.0f, 0.75f, -0.1f), false);

			dialog = DialogWindow.NewDialogWindow(interfaceName + "Dialog");
			dialog.CreateBackground(8.0f, 2.5f);
			dialog.CreateFader();
			dialog.ContentObject = dialogContent;
			dialog.ContentObject.layer = LayerMask.NameToLayer("Interface");

			ZeroLevelMenu.SetParentAndPosition(menuObject, dialog.gameObject, new Vector3(0.0f, 0.0f, -12.0f), true);

			MenuProcessor.RegisterInterface(menuObject, OnMenuShowing, null, OnBackPressed);
			menuObject.SetActive(false);
		}
	}

	public static void OnMenuShowing()
	{
		dialog.StartShowingDialog();
	}

	public static void OnBackPressed()
	{
		OnDenyClick(null, MouseInput.MouseState.ButtonUp);
	}

	public static void OnDenyClick(GameObject clickedObject, MouseInput.MouseState currentMouseState)
	{
		if (currentMouseState == MouseInput.MouseState.ButtonUp)
		{
			CloseMenu();
		}
	}

	public static void OnConnectClick(GameObject clickedObject, MouseInput.MouseState currentMouseState)
	{
		if (currentMouseState == MouseInput.MouseState.ButtonUp)
		{
			FacebookLogic.FacebookLogin();
			CloseMenu();
		}
	}

	static void CloseMenu()
	{
		dialog.StartHiddingDialog(delegate {
			MenuProcessor.DetachInterface(interfaceName);
			FinishDelegate finish = fin_delegate;
			fin_delegate = null;
			if (finish != null)
			{
				finish();
			}
		});
	}
}

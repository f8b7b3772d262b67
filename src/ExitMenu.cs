/*
 * Shows a confirmation dialog asking whether to quit the application. OpenMenu builds the menu
 * once, caching it in the static menuObject and dialog fields, then attaches it through
 * MenuProcessor, whose showing callback starts the dialog animation. The deny button and the back
 * key hide the dialog and detach the interface once hiding finishes; the confirm button quits.
 */
using UnityEngine;

public class ExitMenu : MonoBehaviour 
{
	public static GameObject menuObject = null;
	public static DialogWindow dialog = null;

	public static string interfaceName = "ExitMenuWithDialog";

	public static void OpenMenu()
	{
		if (menuObject == null)
		{
			CreateMenu();
		}
		// Passing the current count as the index places this interface after every interface
		// already attached.
		MenuProcessor.AttachInterface(MenuProcessor.attachedInterfaces.Count, interfaceName, false);
	}

	public static void CreateMenu()
	{
		// An interface already registered under interfaceName is reused; in that case dialog is
		// not assigned by this call, and OnDenyClick checks it for null before use.
		menuObject = MenuProcessor.GetInterface(interfaceName);
		if (menuObject == null)
		{
			menuObject = new GameObject(interfaceName);
			
			GameObject backgroundCollider = ZeroLevelMenu.SetParentAndPosition(menuObject, new GameObject(interfaceName + "DummyCollider"), Vector3.zero, true);
			MouseInput.MakeButton(backgroundCollider, SpriteCreator.getRealSizeX(2), SpriteCreator.getRealSizeY(2), 
			                                  delegate(GameObject clickedObject, MouseInput.MouseState mouseState) { });
			
			GameObject dialogContent = new GameObject("DialogContent");
			ZeroLevelMenu.SetParentAndPosition(dialogContent, SkinButton.CreateSmall(interfaceName + "ExitDeny", "close.png", OnDenyClick), new Vector3(-1.3f, -0.5f, -0.1f), false);
			ZeroLevelMenu.SetParentAndPosition(dialogContent, SkinButton.CreateSmall(interfaceName + "ExitConfirm", "yes.png", OnConfirmClickClick), new Vector3(1.3f, -0.5f, -0.1f), false);
			ZeroLevelMenu.SetParentAndPosition(dialogContent, SpriteCreator.createTextLabel("ExitLabel", Localizations.GetString(LocalizationEnum.ExitQuestion), 0.2f, TextAnchor.MiddleCenter, TextAlignment.Center, MainMenu.GetBrownColor()), new Vector3(0.0f, 0.75f, -0.1f), false);

			dialog = DialogWindow.NewDialogWindow(interfaceName + "ExitDialog");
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
		// Passing ButtonUp makes the back key take the same path as a released deny button.
		OnDenyClick(null, MouseInput.MouseState.ButtonUp);
	}

	//	dialog
	public static void OnDenyClick(GameObject clickedObject, MouseInput.MouseState currentMouseState)
	{
		if (currentMouseState == MouseInput.MouseState.ButtonUp)
		{
			if (dialog != null)
			{
				// Detaching runs in the callback given to StartHiddingDialog rather than right
				// away, so the interface stays attached until that callback fires.
				dialog.StartHiddingDialog(delegate {
					MenuProcessor.DetachInterface(interfaceName);//close dialog
				});
			}
		}
	}
	
	public static void OnConfirmClickClick(GameObject clickedObject, MouseInput.MouseState currentMouseState)
	{
		if (currentMouseState == MouseInput.MouseState.ButtonUp)
		{
			// Acts only on release; Unity ignores Application.Quit in the Editor.
			Application.Quit();
		}
	}
}

/*
 * Login screen that shows the play button, the Facebook button or a progress bar according to a
 * ConnectionManager.LoginType state. OnShow starts auto-login when the stored login type is device
 * id or Facebook, and otherwise applies the stored state to the buttons. The button handlers set
 * LoginManager.onConnectCallBack to open StartMenu before starting a login. The static ChangeState
 * updates the buttons when LoginMenuUI is the current menu, and otherwise switches to that menu.
 */
using UnityEngine;
using UnityEngine.UI;


public class LoginLayer : BaseLayer
{
	public static LoginLayer instance;

	public GameObject      playButton;
	public GameObject      facebookButton;
	public QuadProcessBar  processBar;
	
	private Image backImage;

	protected override void Init()
	{
		backImage = transform.FindChild("Background").GetComponent<Image>();
		instance = this;
	}

	private void LoadSplash()
	{
		// Low-RAM devices get the lighter splash sprite.
		backImage.sprite = Resources.Load<Sprite>("Splash/" + ((BaseFunctions.IsLowRAMDevice()) ? "SvS_andr_splash_vert_fit_low" : "SvS_andr_splash_vert_fit"));
	}

	protected override void OnShow()
	{
		facebookButton.SetActive(false);
		playButton.SetActive(false);
		processBar.gameObject.SetActive(true);
		LoadSplash();
		if((GamePreferences.gamePreferences.loginTypeUsed == ConnectionManager.LoginType.ByDeviceId)
		   || (GamePreferences.gamePreferences.loginTypeUsed == ConnectionManager.LoginType.ByFacebook))
		{
			LoginManager.StartAutoLogin();
		}
		else {
			ProcessLoginState(GamePreferences.gamePreferences.loginTypeUsed);
			GoogleAnalytics.SetScreen("login_screen");
		}
	}

	protected override void OnFinishHiding()
	{
		// The splash is released on hide and loaded again by the next OnShow.
		backImage.sprite = null;
		Resources.UnloadUnusedAssets();
	}

	public void StartFacebookLogin()
	{
		ProcessLoginState(ConnectionManager.LoginType.InProcess);
		// The callback is set before the login starts, so a fast connect still opens the start
		// menu.
		LoginManager.onConnectCallBack = delegate()
		{
			BaseMenu.ShowGround<StartMenu>();
		};
		FacebookLogic.FacebookLogin(null);
	}

	public void OnUdidLoginButtonPressed()
	{
		Debug.Log("OnUdidLoginButtonPressed");
		LoginManager.onConnectCallBack = delegate()
		{
			BaseMenu.ShowGround<StartMenu>();
		};
		
		// When this returns true the handler stops here; the connect callback has already been
		// set.
		if (LansatoLogic.AuthorisationAwailable())
		{
			return;
		}
		if (LoginManager.isGPLogined)
		{
			if (GooglePlayLogic.GPLogin())
			{
				// The in-process state is shown only when the login call reports that it started;
				// otherwise the buttons stay as they are.
				ProcessLoginState(ConnectionManager.LoginType.InProcess);
			}
		}
		else
		{
			if (LoginManager.LoginByUdid())
			{
				ProcessLoginState(ConnectionManager.LoginType.InProcess);
			}
		}
	}

	public static void ChangeState(ConnectionManager.LoginType buttonsState)
	{
		// When another menu is current, the requested state is not applied; LoginMenuUI is shown
		// instead.
		if(BaseMenu.current_menu is LoginMenuUI)
		{
			if(instance != null)
			{
				instance.ProcessLoginState(buttonsState);
			}
		}
		else
		{
			BaseMenu.ShowGround<LoginMenuUI>();
		}
	}

	private void ProcessLoginState(ConnectionManager.LoginType buttonsState)
	{
		if(buttonsState == ConnectionManager.LoginType.Logout)
		{
			if(LansatoLogic.IsLansatoMode() == false)
			{
				playButton.SetActive(true);
				// The Facebook button stays hidden when the last login type was ByOK or ByVK.
				facebookButton.SetActive((GamePreferences.gamePreferences.loginTypeUsed != ConnectionManager.LoginType.ByOK) && (GamePreferences.gamePreferences.loginTypeUsed != ConnectionManager.LoginType.ByVK));
				processBar.gameObject.SetActive(false);
			} else
			{
				playButton.SetActive(true);
				processBar.gameObject.SetActive(false);
			}
		}
		else if(buttonsState == ConnectionManager.LoginType.InProcess)
		{
			processBar.gameObject.SetActive(true);
			playButton.SetActive(false);
			facebookButton.SetActive(false);
		}
		else if(buttonsState == ConnectionManager.LoginType.ByDeviceId)
		{
			playButton.SetActive(true);
			processBar.gameObject.SetActive(false);
			facebookButton.SetActive(false);
		}
		else if(buttonsState == ConnectionManager.LoginType.ByFacebook)
		{
			facebookButton.SetActive(true);
			processBar.gameObject.SetActive(false);
			playButton.SetActive(false);
		}
		else if(LoginManager.isGPLogined || LoginManager.isXboxLogined || LoginManager.isGameCenterLogined)
		{
			// For any state not matched above, a platform login flag starts auto-login; without
			// one, only the play button is shown.
			LoginManager.StartAutoLogin();
		}
		else
		{
			playButton.SetActive(true);
			processBar.gameObject.SetActive(false);
			facebookButton.SetActive(false);
		}
	}
}

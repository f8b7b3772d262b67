/*
 * Builds and runs the login screen: the menu is built once and registered with MenuProcessor,
 * whose show and hide callbacks spawn and destroy two randomly equipped fighters and pick which
 * sign-in button is visible. Device-ID sign-in stores the login type and info and calls
 * MainInterface.Connect directly. Facebook sign-in chains three asynchronous calls, then either
 * connects or, on a live unlinked session, asks the server to link the account and handles its
 * four replies. All state is static and shared: the callbacks write isNeedRelogin and
 * isMenuShowing, and the per-frame Update reads them together with the character arrays to
 * reconnect and vary idle animations.
 */
using System;
using System.Collections.Generic;
using System.Text;

using UnityEngine;

public class LoginMenu : MonoBehaviour
{
	public static GameObject facebookLoginButton;
	public static GameObject facebookLinkButton;
	public static GameObject udidLoginButton;
	
	public static GameObject leftMan;
	public static GameObject rightMan;
	
	/// <summary>
	/// Root object both fighters are parented to; it is not a child of the menu object, so hiding
	/// the menu does not hide the fighters, and they are toggled individually instead.
	/// </summary>
	private static GameObject charactersOnLoginMenu;
	
	/// <summary>
	/// Slot 0 is filled by CreateRightMan (the leftMan object) and slot 1 by CreateLeftMan (the
	/// rightMan object); Update skips a slot while it is still null.
	/// </summary>
	public static AnimatorScript[] charactersScripts = new AnimatorScript[2];
	public static Animator[] charactersAnimator = new Animator[2];
	/// <summary>
	/// Seconds left until each fighter gets a new idle variation; starting at 0 means the first
	/// variation fires on the first idle frame.
	/// </summary>
	public static float[] timeToChangeIdleAnimation = new float[2];
	
	/// <summary>
	/// Set by the Facebook link callback when the account belongs to another profile; Update
	/// consumes it once isMenuShowing is also true.
	/// </summary>
	public static bool isNeedRelogin = false;
	public static bool isMenuShowing = false;
	
	/// <summary>
	/// Returns the interface already registered under menuName if there is one, so the buttons,
	/// logo and character root are built only on the first call.
	/// </summary>
	public static GameObject CreateLoginMenu(string menuName)
	{
		GameObject loginMenuObject = MenuProcessor.GetInterface(menuName);
		if (loginMenuObject == null)
		{
			loginMenuObject = new GameObject(menuName);
			
			facebookLoginButton = SettingsMenu.CreateFacebookButton("FacebookLoginButton",
			                                                        Localizations.GetString(Localizations.StringsEnum.LoginWithFacebook),
			                                                        5f, OnFBLoginButtonPressed);
			facebookLoginButton.transform.parent = loginMenuObject.transform;
			// The Facebook and device-ID buttons share this same position; OnMenuShowing keeps at
			// most one of them active.
			facebookLoginButton.transform.localPosition = new Vector3(0f, -4.1f, -0.2f);
			
			GameObject gameLogo = SpriteCreator.CreateSpriteFromAtlas("GameLogo", "Atlases/Interface2", "logo.png", 1);
			gameLogo.transform.parent = loginMenuObject.transform;
			gameLogo.transform.localPosition = new Vector3(0f, 3.45f, -0.1f);
			
			charactersOnLoginMenu = new GameObject("CharactersOnLoginMenu");
			charactersOnLoginMenu.transform.localEulerAngles = new Vector3(0f, 90f, 0f);
			charactersOnLoginMenu.AddComponent<DontDestroy>();
		
			// These first fighters are hidden and destroyed; OnMenuShowing creates a fresh pair and
			// overwrites the static references.
			CreateRightMan();
			CreateLeftMan();
		
			leftMan.SetActive(false);
			rightMan.SetActive(false);
			Destroy(leftMan);
			Destroy(rightMan);

			udidLoginButton = MainMenu.CreateSmallButton("UdidLogin", "yes.png",
				new MouseInput.ButtonClickDelegate(OnUdidLoginButtonPressed), false);
			udidLoginButton.transform.parent = loginMenuObject.transform;
			udidLoginButton.transform.localPosition = new Vector3(0f, -4.1f, -0.2f);

			MenuProcessor.RegisterInterface(loginMenuObject, new MenuProcessor.CallBackDelegate(OnMenuShowing),
			                                new MenuProcessor.CallBackDelegate(OnMenuHidding), OnEscapePressed);
			
			// Left inactive so it first appears through MenuProcessor, which runs OnMenuShowing.
			loginMenuObject.SetActive(false);
		}
		return loginMenuObject;
	}
	
	/// <summary>
	/// Builds the fighter stored in leftMan and slot 0 with a random skin id 0 to 4 (Range's upper
	/// bound is exclusive) and polType 0 or 1; charactersOnLoginMenu must already exist.
	/// </summary>
	public static void CreateRightMan()
	{
		int characterId = UnityEngine.Random.Range(0, 5);
		int polType = UnityEngine.Random.Range(0, 2);

		leftMan = (GameObject)GameObject.Instantiate(Resources.Load(SkinSwitcher.GetModelFolderPathBySkinId(characterId, polType) + "1_HumanModelPlayer"));
		// Setting transform.parent keeps world position, so the prefab's own local offset and
		// rotation are read first and written back to make them relative to the new parent.
		Vector3 manPosition = leftMan.transform.localPosition;
		Vector3 manRotation = leftMan.transform.localEulerAngles;
		leftMan.transform.parent = charactersOnLoginMenu.transform;
		leftMan.transform.localPosition = manPosition;
		leftMan.transform.localEulerAngles = manRotation;
		leftMan.GetComponent<TrailScript>().trailComponent.Emit = false;		
		
		GameObject shield = leftMan.GetComponentInChildren<ShieldSplash>().shieldModel;
		// The shield prefab path is built from the same characterId and polType as the body, so
		// skin and equipment match.
		GameObject shieldModel = (GameObject)GameObject.Instantiate(Resources.Load("Inventory/Shield/" + CharacterAnimation.GetPrefabPath( characterId, polType) + "/Damage_state_0"));
		Vector3 shieldModelPos = shieldModel.transform.localPosition;
		shieldModel.transform.parent = shield.transform;
		shieldModel.transform.localPosition = shieldModelPos;
		shieldModel.transform.localEulerAngles = new Vector3(270, 0, 0);
		// Renderer slot 0 holds the shield and slot 1 the sword; the same order is used in both
		// builders.
		leftMan.GetComponentInChildren<SkinSwitcher>().weaponPartsRenderer[0] = shieldModel.renderer;
		if (polType == 1)
		{
			// polType 1 takes weaponsMaterials and any other value weaponsMaterialsWoman; both
			// arrays must have an entry at characterId.
			shieldModel.renderer.sharedMaterial = SkinSwitcher.weaponsMaterials[characterId].loadedMaterial;
		}
		else
		{
			shieldModel.renderer.sharedMaterial = SkinSwitcher.weaponsMaterialsWoman[characterId].loadedMaterial;
		}

		GameObject weapon = leftMan.GetComponentInChildren<TrailScript>().weaponModel;
		GameObject weaponModel = (GameObject)GameObject.Instantiate(Resources.Load("Inventory/Sword/" + CharacterAnimation.GetPrefabPath(characterId, polType) + "/Damage_state_0"));
		// Reuses the shield's position variable to hold the sword prefab's own local offset before
		// reparenting.
		shieldModelPos = weaponModel.transform.localPosition;
		weaponModel.transform.parent = weapon.transform;
		weaponModel.transform.localPosition = shieldModelPos;
		weaponModel.transform.localEulerAngles = new Vector3(90f, 0, 0);
		leftMan.GetComponentInChildren<SkinSwitcher>().weaponPartsRenderer[1] = weaponModel.renderer;
		if (polType == 1)
		{
			weaponModel.renderer.sharedMaterial = SkinSwitcher.weaponsMaterials[characterId].loadedMaterial;
		}
		else
		{
			weaponModel.renderer.sharedMaterial = SkinSwitcher.weaponsMaterialsWoman[characterId].loadedMaterial;
		}

		charactersScripts[0] = leftMan.GetComponentInChildren<AnimatorScript>();
		CharacterAnimation.InitAnimationListForPlayer(charactersScripts[0]);
		charactersScripts[0].ResetAllTrackedFlags(false);
		// The animator object is forced active and allowed to go to idle so Update can detect
		// MainIdleState.
		charactersAnimator[0] = leftMan.GetComponentInChildren<Animator>();
		charactersAnimator[0].gameObject.SetActive(true);
		charactersAnimator[0].SetBool("IsCanGoToIdle", true);
		leftMan.GetComponentInChildren<SkinSwitcher>().ApplySkin(characterId, polType);
	}

	/// <summary>
	/// Builds the fighter stored in rightMan and slot 1, with skin id 6 to 9, so both material
	/// arrays need at least ten entries; it mirrors CreateRightMan step for step.
	/// </summary>
	public static void CreateLeftMan()
	{
		int characterId = UnityEngine.Random.Range(6, 10);
		int polType = UnityEngine.Random.Range(0, 2);

		rightMan = (GameObject)GameObject.Instantiate(Resources.Load(SkinSwitcher.GetModelFolderPathBySkinId(characterId, polType) + "2_HumanModelOpponent"));
		Vector3 manPosition = rightMan.transform.localPosition;
		Vector3 manRotation = rightMan.transform.localEulerAngles;
		rightMan.transform.parent = charactersOnLoginMenu.transform;
		rightMan.transform.localPosition = manPosition;
		rightMan.transform.localEulerAngles = manRotation;
		rightMan.GetComponent<TrailScript>().trailComponent.Emit = false;

		GameObject shield = rightMan.GetComponentInChildren<ShieldSplash>().shieldModel;
		GameObject shieldModel = (GameObject)GameObject.Instantiate(Resources.Load("Inventory/Shield/" + CharacterAnimation.GetPrefabPath( characterId, polType) + "/Damage_state_0"));
		Vector3 shieldModelPos = shieldModel.transform.localPosition;
		shieldModel.transform.parent = shield.transform;
		shieldModel.transform.localPosition = shieldModelPos;
		shieldModel.transform.localEulerAngles = new Vector3(270, 0, 0);
		rightMan.GetComponentInChildren<SkinSwitcher>().weaponPartsRenderer[0] = shieldModel.renderer;
		if (polType == 1)
		{
			shieldModel.renderer.sharedMaterial = SkinSwitcher.weaponsMaterials[characterId].loadedMaterial;
		}
		else
		{
			shieldModel.renderer.sharedMaterial = SkinSwitcher.weaponsMaterialsWoman[characterId].loadedMaterial;
		}

		GameObject weapon = rightMan.GetComponentInChildren<TrailScript>().weaponModel;
		GameObject weaponModel = (GameObject)GameObject.Instantiate(Resources.Load("Inventory/Sword/" + CharacterAnimation.GetPrefabPath(characterId, polType) + "/Damage_state_0"));
		shieldModelPos = weaponModel.transform.localPosition;
		weaponModel.transform.parent = weapon.transform;
		weaponModel.transform.localPosition = shieldModelPos;
		weaponModel.transform.localEulerAngles = new Vector3(90f, 0, 0);
		rightMan.GetComponentInChildren<SkinSwitcher>().weaponPartsRenderer[1] = weaponModel.renderer;
		if (polType == 1)
		{
			weaponModel.renderer.sharedMaterial = SkinSwitcher.weaponsMaterials[characterId].loadedMaterial;
		}
		else
		{
			weaponModel.renderer.sharedMaterial = SkinSwitcher.weaponsMaterialsWoman[characterId].loadedMaterial;
		}
		
		charactersScripts[1] = rightMan.GetComponentInChildren<AnimatorScript>();
		CharacterAnimation.InitAnimationListForPlayer(charactersScripts[1]);
		charactersScripts[1].ResetAllTrackedFlags(false);
		charactersAnimator[1] = rightMan.GetComponentInChildren<Animator>();
		charactersAnimator[1].gameObject.SetActive(true);
		charactersAnimator[1].SetBool("IsCanGoToIdle", true);
		rightMan.GetComponentInChildren<SkinSwitcher>().ApplySkin(characterId, polType);
	}
	
	/// <summary>
	/// Called by MenuProcessor when the menu appears; sets isMenuShowing, hides main-menu widgets
	/// and spawns a new pair of fighters.
	/// </summary>
	public static void OnMenuShowing()
	{
		isMenuShowing = true;
		
		ZeroLevelMenu.SetVisibleGoldButton(false);
		ZeroLevelMenu.SetVisibleHeartButton(false);
		ZeroLevelMenu.notificationsButton.SetActive(false);
		ZeroLevelMenu.SetBigStoneVisibleState(false, true, false);
		
		facebookLoginButton.SetActive(true);
		
		CreateRightMan();
		CreateLeftMan();
		leftMan.SetActive(true);
		rightMan.SetActive(true);
		
		// During server technical work both buttons are hidden. Otherwise the Facebook button is
		// shown when startScheme is 0, Facebook login was used before, or the account is linked;
		// for example startScheme 1 with isFBLoginUsed 0 and no link shows only the device-ID
		// button.
		if (!MainInterface.isTechnicalWorkOnServer)
		{
			if (MainInterface.playerPreferences.startScheme == 0 || 
				MainInterface.playerPreferences.isFBLoginUsed == 1 || 
				MainInterface.playerPreferences.isFBAccountLinked)
			{
				udidLoginButton.SetActive(false);
				facebookLoginButton.SetActive(true);
			}
			else
			{
				udidLoginButton.SetActive(true);
				facebookLoginButton.SetActive(false);
			}
		}
		else
		{
			udidLoginButton.SetActive(false);
			facebookLoginButton.SetActive(false);
		}
	}
	
	/// <summary>
	/// Clears isMenuShowing so Update stops a pending relogin, restores the main-menu widgets and
	/// destroys the fighters made by the last OnMenuShowing.
	/// </summary>
	public static void OnMenuHidding()
	{
		isMenuShowing = false;
		ZeroLevelMenu.notificationsButton.SetActive(true);
		ZeroLevelMenu.SetBigStoneVisibleState(true, false, true);
		
		Destroy(leftMan);
		Destroy(rightMan);
	}
	
	/// <summary>
	/// Acts only on ButtonUp, so one tap connects once.
	/// </summary>
	public static void OnUdidLoginButtonPressed(GameObject clickedObject, MouseInput.MouseState currentMouseState)
	{
		if (currentMouseState == MouseInput.MouseState.ButtonUp)
		{
			if (BaseFunctions.IsNetworkAvailable())
			{
				if (!MainInterface.isTechnicalWorkOnServer)
				{
					// The wait overlay is attached on layer 2 only when the server is not under
					// technical work.
					MenuProcessor.AttachInterface(2, "WaitServerOperation");
				}
				udidLoginButton.SetActive(false);
				facebookLoginButton.SetActive(false);
				
				
				// Clearing isFBLoginUsed makes the next OnMenuShowing offer the device-ID button
				// again unless startScheme is 0 or the account is linked; the login type and info
				// are set before Connect is called.
				MainInterface.playerPreferences.isFBLoginUsed = 0;
				MainInterface.usedLoginType = ConnectionManager.LoginTypes.ByDeviceId;
				MainInterface.usedLoginInfo = SystemInfo.deviceUniqueIdentifier;
				MainInterface.Connect();
			}
			else
			{
				FlurryComponent.LogEvent("NoInternetAlert");
				// Without a network the disconnect handler is told NetworkError and an alert with
				// an empty title and a no-op button is shown; the buttons stay visible.
				MainInterface.OnDisconnectDelegate(DisconnectReason.NetworkError);
				BaseFunctions.ShowAlert(string.Empty, Localizations.GetString(Localizations.StringsEnum.NoInternet),
				                        "OK", new BaseFunctions.ButtonListenerInDialog((BaseFunctions.DialogResult result) => { } ));
			}
		}
	}

	/// <summary>
	/// Three states: null means no invitation info has arrived yet, true means the start parameters
	/// held a request id, false means they did not.
	/// </summary>
	private static bool? isUserInvited = null;
	/// <summary>
	/// Marks the player invited when the start parameters contain the "requestid" key, then tries
	/// to report it at once.
	/// </summary>
	public static void FacebookRequestHandler(Dictionary<string, string> intentStartParamters)
	{
		if (intentStartParamters.ContainsKey("requestid"))
		{
			isUserInvited = true;
		}
		else
		{
			isUserInvited = false;
		}
		SendToServerInviteStatus();
	}

	/// <summary>
	/// Reports only when invite info exists, a server connection is up and isPlayerInvited is still
	/// 0; writing 2 (invited) or 1 (native) makes every later call return without effect. When not
	/// connected nothing changes and isUserInvited keeps its value, so a later call can still send
	/// it.
	/// </summary>
	public static void SendToServerInviteStatus()
	{
		if (isUserInvited != null && MainInterface.isConnectedToServer && MainInterface.playerPreferences.isPlayerInvited == 0)
		{
			MainInterface.playerPreferences.isPlayerInvited = isUserInvited == true ? 2 : 1;
			if (isUserInvited == true)
			{
				FlurryComponent.LogEventWithParams("UserInvitedFromFacebook", new Dictionary<string, string>() { { "status", "invited" } });
			}
			else
			{
				FlurryComponent.LogEventWithParams("UserInvitedFromFacebook", new Dictionary<string, string>() { { "status", "native" } });
			}
			ServerOperations.UpdateUseStatisticsOnServer();
		}
	}
	
	/// <summary>
	/// Runs open session, then user data, then friends data, each in the previous one's callback; a
	/// TransactionFailure at any step logs FBSessionOpenFailure and attaches LoginMenu on layer 1,
	/// and other results match neither branch and change nothing.
	/// </summary>
	public static void OnFBLoginButtonPressed(GameObject clickedObject, MouseInput.MouseState currentMouseState)
	{
		if (currentMouseState == MouseInput.MouseState.ButtonUp)
		{
			FlurryComponent.LogEvent("FBLoginPressed");
			if (BaseFunctions.IsNetworkAvailable())
			{
				if (!MainInterface.isTechnicalWorkOnServer)
				{
					MenuProcessor.AttachInterface(2, "WaitServerOperation");
					// Moves the wait indicator onto the spot of the now hidden buttons.
					SettingsMenu.mainWaitPointsObject.transform.localPosition = new Vector3(0f, -4.1f, -0.1f);
				}
				facebookLoginButton.SetActive(false);
				udidLoginButton.SetActive(false);
				
				// Cleared first so it becomes true only after all three Facebook steps succeed.
				MainInterface.isFacebookLogined = false;
				
				FacebookComponent.OpenSessionWithLogin((FacebookComponent.TransactionResult openingResult) => {
					if (openingResult == FacebookComponent.TransactionResult.TransactionSuccess)
					{
						FacebookComponent.GetUserDataAsync((FacebookComponent.TransactionResult getUserDataResult) => {
							if (getUserDataResult == FacebookComponent.TransactionResult.TransactionSuccess)
							{
								FacebookComponent.SortFriendsAlphabetically (true);
								FacebookComponent.GetFriendsDataAsync((FacebookComponent.TransactionResult getFriendsResult) => {
									if (getFriendsResult == FacebookComponent.TransactionResult.TransactionSuccess)
									{
										FlurryComponent.LogEvent("FBConnectSuccess");
										MainInterface.isFacebookLogined = true;
										MainInterface.usedLoginType = ConnectionManager.LoginTypes.ByFacebook;
										// The Facebook id becomes the login info, so any later
										// Connect, including the relogin from Update, signs in by
										// Facebook.
										MainInterface.usedLoginInfo = FacebookData.userFacebookBaseInfo.idInSocialNetwork;
										// A live session not yet linked is offered to the server
										// for linking; otherwise the flags are saved and a fresh
										// Facebook connection is made.
										if (MainInterface.isConnectedToServer && !MainInterface.playerPreferences.isFBAccountLinked)
										{
											ServerOperations.CallUniversallCommand("add_facebook_link", new string[] { "facebook_login" },
											                                       new string[] { FacebookData.userFacebookBaseInfo.idInSocialNetwork },
											                                       (string jsonString2) => {
												// Both replies mean the current profile now owns the
												// Facebook id, so the main menus are attached on
												// layers 0 to 2 and the avatar, model and equipment
												// materials are rebuilt from the stored preferences
												// before saving.
												if (jsonString2 == "AlreadyLinked" || jsonString2 == "LinkCreated")
												{
													if (PluginParameters.pluginParameters.isDebugBuild)
													{
														Debug.Log("LINK CREATED");
													}
													MainInterface.playerPreferences.isFBAccountLinked = true;
													MainInterface.playerPreferences.isFBLoginUsed = 1;
													
													MenuProcessor.AttachInterface(0, "ZeroLevelMenu");
													MenuProcessor.AttachInterface(1, "PlayerModel");
													MenuProcessor.AttachInterface(2, "SettingsMenu");
													
													ZeroLevelMenu.CreatePlayerAvatar(MainInterface.playerPreferences.avatarId,
													                                 MainInterface.playerPreferences.flagId, PlayerData.preferences.flagColor,
													                                 MainInterface.playerPreferences.playerName, MainInterface.playerPreferences.isMale);
													PlayerModelMenu.InstantiatePlayerModel(PlayerData.preferences.skins, PlayerData.preferences.weaponDurabilityLevel, PlayerData.preferences.shieldDurabilityLevel);
													CharacterInMainMenu.UpdatetSwordUpgradeMaterials(MainInterface.playerPreferences.isMale,
													                                                 MainInterface.playerPreferences.skinId,
													                                                 MainInterface.playerPreferences.weaponUpgradeLevel);
													CharacterInMainMenu.UpdatetShieldUpgradeMaterials(MainInterface.playerPreferences.isMale,
													                                                  MainInterface.playerPreferences.skinId,
													                                                  MainInterface.playerPreferences.shieldUpgradeLevel);
													CharacterInMainMenu.instance.skinScript.ApplySkin(MainInterface.playerPreferences.skinId, MainInterface.playerPreferences.isMale);
													MainInterface.SavePreferences();
												}
												else if (jsonString2 == "LinkedToAnotherAccount")
												{
													if (PluginParameters.pluginParameters.isDebugBuild)
													{
														Debug.Log("LinkedToAnotherAccount, relogin");
													}
													// The Facebook id belongs to another profile, so
													// this session is dropped, the connection flags are
													// cleared and isNeedRelogin asks Update to reconnect
													// with the Facebook login info once the login menu
													// is showing.
													ConnectionManager.Logout();
													MainInterface.playerPreferences.isFBAccountLinked = true;
													MainInterface.playerPreferences.isFBLoginUsed = 1;
													MainInterface.isConnectingInProgress = false;
													MainInterface.isConnectedToServer = false;
													
													isNeedRelogin = true;
													
													MenuProcessor.AttachInterface(0, "ZeroLevelMenu");
													MenuProcessor.AttachInterface(1, "LoginMenu");
													
													MainInterface.SavePreferences();
												}
												else if (jsonString2 == "OperationFailed")
												{
													if (PluginParameters.pluginParameters.isDebugBuild)
													{
														Debug.Log("LINKING FAILED");
													}
													// On failure the login menu is attached on layer 2
													// and the link flags stay unchanged; any other reply
													// string does nothing.
													MenuProcessor.AttachInterface(2, "LoginMenu");
												}
											});
										}
										else
										{
											// Reached when not connected or already linked; the
											// flags are saved before Connect so they persist even
											// if connecting fails.
											MainInterface.playerPreferences.isFBLoginUsed = 1;
											MainInterface.playerPreferences.isFBAccountLinked = true;
											MainInterface.SavePreferences();
											MainInterface.Connect();
										}
									}
									else if (getFriendsResult == FacebookComponent.TransactionResult.TransactionFailure)
									{
										FlurryComponent.LogEvent("FBSessionOpenFailure");
										MenuProcessor.AttachInterface(1, "LoginMenu");
									}
								});
							}
							else if (getUserDataResult == FacebookComponent.TransactionResult.TransactionFailure)
							{
								FlurryComponent.LogEvent("FBSessionOpenFailure");
								MenuProcessor.AttachInterface(1, "LoginMenu");
							}
						});
					}
					else if (openingResult == FacebookComponent.TransactionResult.TransactionFailure)
					{
						Debug.Log ("Facebook LOGIN FAILED");
						FlurryComponent.LogEvent("FBSessionOpenFailure");
						MenuProcessor.AttachInterface(1, "LoginMenu");
					}
				});
			}
			else
			{
				FlurryComponent.LogEvent("NoInternetAlert");
				MainInterface.OnDisconnectDelegate(DisconnectReason.NetworkError);
				BaseFunctions.ShowAlert(string.Empty, Localizations.GetString(Localizations.StringsEnum.NoInternet),
				                        "OK", new BaseFunctions.ButtonListenerInDialog((BaseFunctions.DialogResult result) => { } ));
			}
		}
	}
	
	/// <summary>
	/// Escape on the login screen opens the exit menu on layer 1.
	/// </summary>
	public static void OnEscapePressed()
	{
		MenuProcessor.AttachInterface(1, "ExitMenu");
	}
	
	void Start()
	{
	}
	
	void Update()
	{
		if (isNeedRelogin && isMenuShowing)
		{
			// The flag is cleared before Connect so the reconnect runs once, not every frame.
			isNeedRelogin = false;
			
			MenuProcessor.AttachInterface(2, "WaitServerOperation");
			facebookLoginButton.SetActive(false);
			MainInterface.Connect();
		}
		
		// While a fighter is in MainIdleState its timer counts down by frame time; at zero it sets
		// IsNeedChangeIdle with IdleIndex 3 to 13 and restarts at 2 to 12 seconds, for example a
		// timer of 5 at 60 frames per second expires after about 300 frames.
		for (int i = 0; i < 2; i++)
		{
			if (charactersScripts[i] != null && charactersScripts[i].IsAnimationPlaying("MainIdleState"))
			{
				if (timeToChangeIdleAnimation[i] <= 0f)
				{
					charactersAnimator[i].SetBool("IsNeedChangeIdle", true);
					charactersAnimator[i].SetInteger("IdleIndex", UnityEngine.Random.Range(3, 14));
					timeToChangeIdleAnimation[i] = 2f + UnityEngine.Random.value * 10f;
				}
				else
				{
					// The timer only runs while that fighter is idle, so time spent in a variation
					// is not counted.
					timeToChangeIdleAnimation[i] -= Time.deltaTime;
				}
			}
		}
	}
}

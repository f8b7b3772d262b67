/*
 * Builds and runs two store screens, each built once and then reused: a three-card gold market and
 * a single-card life repair offer. CreateMarketMenu and CreateHealthRepairMenu assemble their
 * trees, register them with MenuProcessor together with show, hide and back callbacks, and leave
 * them inactive; later calls return the registered object. Every card is built by CreateMarketItem
 * on top of CreateCardBackground. A ButtonUp on a card checks network and purchase-system
 * readiness before it starts a verified purchase. OnStartPurchase and OnEndPurchase bracket each
 * purchase through shared static state, and the origin flags decide which screens CloseMarketMenu
 * reattaches when the gold market closes.
 */
using UnityEngine;
using System.Collections.Generic;


public class MarketMenu : MonoBehaviour 
{
	/// <summary>
	/// Set to true by OnMarketMenuShowing for both menus; only the gold market's hide callback,
	/// OnMenuHidding, sets it back to false.
	/// </summary>
	public	static	bool			isMenuShowed = false;
	/// <summary>
	/// True between OnStartPurchase and OnEndPurchase, and changed only on the iPhone player; on
	/// other platforms it keeps whatever value it had.
	/// </summary>
	public	static	bool			isPurchasingInProgress = false;	
	
	/// <summary>
	/// Origin flags, one per screen the gold market can be opened from. This class never sets them
	/// to true: CloseMarketMenu reads them in a fixed priority order and OnMenuHidding resets all
	/// five.
	/// </summary>
	public static bool isMenuOpenedFromMainMenu = false;
	public static bool isMenuOpenedFromMap = false;
	public static bool isMenuOpenedFromGameChoise = false;
	public static bool isMenuOpenedFromSkills = false;
	public static bool isMenuOpenedFromFriends = false;	
	
	/// <summary>
	/// Repair card assigned by CreateHealthRepairMenu and toggled by the non-gold branch of
	/// OnStartPurchase and OnEndPurchase.
	/// </summary>
	public static GameObject healthItem;
	/// <summary>
	/// The three gold cards in the order large, medium, small pack; CreateMarketMenu fills them,
	/// and they are hidden and shown together while a gold purchase runs.
	/// </summary>
	public static GameObject[] marketGoldItems = new GameObject[3];
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	/// <summary>
	/// Builds the gold market only when MenuProcessor has no interface registered under menuName,
	/// so the card objects, handlers and resize trackers are created once per name and the static
	/// card array is filled by that first build.
	/// </summary>
	public static GameObject CreateMarketMenu(string menuName)
	{
		GameObject resultObject = MenuProcessor.GetInterface (menuName);
		
		if (resultObject == null)
		{
			resultObject = new GameObject(menuName);
			
			// MainField groups the three cards so they can be offset and scaled together further
			// down.
			GameObject mainField = new GameObject("MainField");
			
			// Large pack card. Its handler acts only on ButtonUp. Without network it shows the
			// localized no-internet alert. If the purchase system is not initialized, it only
			// calls MainInterface.InitPurchaseSystem and starts no purchase, so the player has to
			// tap again. Otherwise it logs a start event, locks the store and starts a verified
			// BigGold purchase.
			marketGoldItems[0] = CreateMarketItem("GoldFirst", "200.000", "$ 19.99", "gold_3.png",
				(GameObject clickedObject, MouseInput.MouseState currentMouseState) =>
			{
				if (currentMouseState == MouseInput.MouseState.ButtonUp)
				{
					if (BaseFunctions.IsNetworkAvailable())
					{
						if (PurchaseManager.isSystemInicialized)
						{
							// The start event is logged before OnStartPurchase, so it is recorded
							// even on platforms where the lock is skipped.
							FlurryComponent.LogEventWithParams("StartPurcahse", new Dictionary<string,string>(){{"item","200000Gold"}});
							OnStartPurchase(true);
							
							PluginConstants.PurchaseTransactionResultDelegate purchaseDelegate = 
								(PluginConstants.PurchaseTransactionResult purchaseResult) =>
							{
								// OnEndPurchase runs first for every result, so the cards and the
								// wait screen come back whether the purchase succeeded, was
								// canceled or failed; only cancel and failure log an event.
								OnEndPurchase(true);
								
								if (purchaseResult == PluginConstants.PurchaseTransactionResult.TransactionSuccess)
								{
								}
								else if (purchaseResult == PluginConstants.PurchaseTransactionResult.TransactionCanceled)
								{
									FlurryComponent.LogEventWithParams("CancelPurcahse", new Dictionary<string,string>(){{"item","200000Gold"}});
								}
								else if (purchaseResult == PluginConstants.PurchaseTransactionResult.TransactionFailed)
								{
									FlurryComponent.LogEventWithParams("ErrorPurchase", new Dictionary<string,string>(){{"item","200000Gold"}});
								}
							};
							
							// The delegate carries the transaction result back and undoes the
							// OnStartPurchase call made just above, with the same isGold value.
							PurchaseManager.StartPurchaseProductWithVerify(PurchaseHelper.GetPurchaseId(PurchaseHelper.GamePurchases.BigGold), purchaseDelegate);
						}
						else
						{
							MainInterface.InitPurchaseSystem();
						}
					}
					else
					{
						BaseFunctions.ShowAlert(string.Empty, Localizations.GetString(Localizations.StringsEnum.NoInternet), "Ok");
					}
				}
			});
			marketGoldItems[0].transform.parent = mainField.transform;
			
			// The position is set through an OnResize tracker rather than once, since it is built
			// from SpriteCreator's coordinate helpers. Example: if getRealXCoordinate(0) gives -5,
			// getRealSizeX(1) gives 10 and the bottom border sprite is 1 wide, x = -5 + 10/4 - 1/2
			// = -3.
			OnResize.AddTrackedObject(marketGoldItems[0].transform, 
				(Transform objectTransform) =>
			{
				objectTransform.localPosition = new Vector3(SpriteCreator.getRealXCoordinate(0.0f) + (SpriteCreator.getRealSizeX(1.0f) / 4.0f) * 1.0f - SpriteCreator.GetSpriteSize("Atlases/Interface2", "tourney_back_yellow_bottom.png").x / 2.0f, 0.0f, 0.0f);
			});
			
			// Medium pack card; the flow is the same as the large card's, but it logs 60000Gold
			// and buys MediumGold.
			marketGoldItems[1] = CreateMarketItem("GoldSecond", "60.000", "$ 9.99", "gold_2.png",
				(GameObject clickedObject, MouseInput.MouseState currentMouseState) =>
			{
				if (currentMouseState == MouseInput.MouseState.ButtonUp)
				{
					if (BaseFunctions.IsNetworkAvailable())
					{
						if (PurchaseManager.isSystemInicialized)
						{
							FlurryComponent.LogEventWithParams("StartPurcahse", new Dictionary<string,string>(){{"item","60000Gold"}});
							OnStartPurchase(true);
							
							PluginConstants.PurchaseTransactionResultDelegate purchaseDelegate = 
								(PluginConstants.PurchaseTransactionResult purchaseResult) =>
							{
								OnEndPurchase(true);
								
								if (purchaseResult == PluginConstants.PurchaseTransactionResult.TransactionSuccess)
								{
								}
								else if (purchaseResult == PluginConstants.PurchaseTransactionResult.TransactionCanceled)
								{
									FlurryComponent.LogEventWithParams("CancelPurcahse", new Dictionary<string,string>(){{"item","60000Gold"}});
								}
								else if (purchaseResult == PluginConstants.PurchaseTransactionResult.TransactionFailed)
								{
									FlurryComponent.LogEventWithParams("ErrorPurchase", new Dictionary<string,string>(){{"item","60000Gold"}});
								}
							};
							
							PurchaseManager.StartPurchaseProductWithVerify(PurchaseHelper.GetPurchaseId(PurchaseHelper.GamePurchases.MediumGold), purchaseDelegate);
						}
						else
						{
							MainInterface.InitPurchaseSystem();
						}
					}
					else
					{
						BaseFunctions.ShowAlert(string.Empty, Localizations.GetString(Localizations.StringsEnum.NoInternet), "Ok");
					}
				}
			});
			marketGoldItems[1].transform.parent = mainField.transform;
			// The middle card stays at the MainField origin, and the outer cards are placed on
			// either side of it.
			OnResize.AddTrackedObject(marketGoldItems[1].transform, 
				(Transform objectTransform) =>
			{
				objectTransform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
			});
			
			// Small pack card; same flow, logging 20000Gold and buying SmallGold.
			marketGoldItems[2] = CreateMarketItem("GoldThird", "20.000", "$ 4.99", "gold_1.png",
				(GameObject clickedObject, MouseInput.MouseState currentMouseState) =>
			{
				if (currentMouseState == MouseInput.MouseState.ButtonUp)
				{
					if (BaseFunctions.IsNetworkAvailable())
					{
						if (PurchaseManager.isSystemInicialized)
						{
							FlurryComponent.LogEventWithParams("StartPurcahse", new Dictionary<string,string>(){{"item","20000Gold"}});
							OnStartPurchase(true);
							
							PluginConstants.PurchaseTransactionResultDelegate purchaseDelegate = 
								(PluginConstants.PurchaseTransactionResult purchaseResult) =>
							{
								OnEndPurchase(true);
								
								if (purchaseResult == PluginConstants.PurchaseTransactionResult.TransactionSuccess)
								{
								}
								else if (purchaseResult == PluginConstants.PurchaseTransactionResult.TransactionCanceled)
								{
									FlurryComponent.LogEventWithParams("CancelPurcahse", new Dictionary<string,string>(){{"item","20000Gold"}});
								}
								else if (purchaseResult == PluginConstants.PurchaseTransactionResult.TransactionFailed)
								{
									FlurryComponent.LogEventWithParams("ErrorPurchase", new Dictionary<string,string>(){{"item","20000Gold"}});
								}
							};
							
							PurchaseManager.StartPurchaseProductWithVerify(PurchaseHelper.GetPurchaseId(PurchaseHelper.GamePurchases.SmallGold), purchaseDelegate);
						}
						else
						{
							MainInterface.InitPurchaseSystem();
						}
					}
					else
					{
						BaseFunctions.ShowAlert(string.Empty, Localizations.GetString(Localizations.StringsEnum.NoInternet), "Ok");
					}
				}
			});
			marketGoldItems[2].transform.parent = mainField.transform;			
			// Mirror of the first card. With the same example values x = -5 + 10/4*3 + 1/2 = 3, so
			// the outer cards sit at -3 and 3 around the middle one at 0.
			OnResize.AddTrackedObject(marketGoldItems[2].transform, 
				(Transform objectTransform) =>
			{
				objectTransform.localPosition = new Vector3(SpriteCreator.getRealXCoordinate(0.0f) + (SpriteCreator.getRealSizeX(1.0f) / 4.0f) * 3.0f + SpriteCreator.GetSpriteSize("Atlases/Interface2", "tourney_back_yellow_bottom.png").x / 2.0f, 0.0f, 0.0f);
			});
			
			mainField.transform.parent = resultObject.transform;
			// The whole card row is shifted down 0.1 and scaled to 85%, so every card offset above
			// shrinks by that factor as well.
			mainField.transform.localPosition = new Vector3(0.0f, -0.1f, 0.0f);
			mainField.transform.localScale = new Vector3(0.85f, 0.85f, 0.85f);
			
			// The close button goes straight to CloseMarketMenu, which picks the return screen
			// from the origin flags.
			GameObject closeButton = MainMenu.CreateSmallButton("BackToMainMenu", "close.png", CloseMarketMenu, false);
			
			OnResize.AddTrackedObject(closeButton.transform, 
				(Transform objectTransform) =>
			{
				// The button sits 0.045 of getTrueRealSizeX in from the x given by
				// getRealXCoordinate(1), at a fixed height of 4.1 and slightly forward at z -0.1.
				objectTransform.localPosition = new Vector3(SpriteCreator.getRealXCoordinate(1.0f) - SpriteCreator.getTrueRealSizeX(0.045f), 4.1f, -0.1f);
			});
			
			
			closeButton.transform.parent = resultObject.transform;
			
			// The back callback passes ButtonUp explicitly so that it gets past the state check in
			// CloseMarketMenu.
			MenuProcessor.RegisterInterface(resultObject, 
				OnMarketMenuShowing,
				OnMenuHidding,
				() =>
				{
					CloseMarketMenu(null, MouseInput.MouseState.ButtonUp);
				});
			// The menu is built inactive; showing it is left to MenuProcessor.
			resultObject.SetActive(false);
		}
		
		return resultObject;
	}
	
	/// <summary>
	/// Hide callback for the gold market. It clears the shown flag, restores the stone state and
	/// resets every origin flag, so the next opening starts with no origin recorded.
	/// </summary>
	public static void OnMenuHidding()
	{
		isMenuShowed = false;
		ZeroLevelMenu.SetBigStoneVisibleState(true, false, true);
		
		isMenuOpenedFromMainMenu = false;
		isMenuOpenedFromMap = false;
		isMenuOpenedFromGameChoise = false;
		isMenuOpenedFromSkills = false;
		isMenuOpenedFromFriends = false;
	}
	
	public static void CloseMarketMenu(GameObject clickedObject, MouseInput.MouseState currentMouseState)
	{
		if (currentMouseState == MouseInput.MouseState.ButtonUp)
		{			
			// Stores the current gold count in ZeroLevelMenu.lastGold before any screen is
			// reattached.
			ZeroLevelMenu.lastGold = MainInterface.playerPreferences.goldCount;
			
			bool needShowPromoMenu = FacebookPromoMenu.IsNeedShowPromo(FacebookPromoMenu.CounterType.Market);
			
			// Destinations are checked in priority order: a due promo or the main menu first, then
			// skills, friends, game choice and map. If several flags are set, only the first match
			// counts. If none is set and no promo is due, nothing is attached.
			if (needShowPromoMenu || isMenuOpenedFromMainMenu)
			{
				MenuProcessor.AttachInterface(1, "PlayerModel", false);
				MenuProcessor.AttachInterface(2, "MainMenu", false);
				
				// The promo is shown over the main menu screens attached just above, even when the
				// market was opened from somewhere else.
				if (needShowPromoMenu)
				{
					FacebookPromoMenu.ShowFacebookPromoMenu(false, false);
				}
			}
			else if (isMenuOpenedFromSkills)
			{
				// Skills is the only destination that attaches a single screen, in slot 1, without
				// PlayerModel.
				MenuProcessor.AttachInterface(1, "SkillsMenu", false);
			}
			else if (isMenuOpenedFromFriends)
			{
				MenuProcessor.AttachInterface(1, "PlayerModel", false);
				MenuProcessor.AttachInterface(2, "FriendsMenu", false);
			}
			else if (isMenuOpenedFromGameChoise)
			{
				MenuProcessor.AttachInterface(1, "PlayerModel", false);
				MenuProcessor.AttachInterface(2, "GameChoiseMenu", false);
			}
			else if (isMenuOpenedFromMap)
			{
				MenuProcessor.AttachInterface(1, "PlayerModel", false);
				MenuProcessor.AttachInterface(2, "MapMenu", false);
			}
		}
	}
	
	/// <summary>
	/// Locks the store while a purchase runs, only on the iPhone player; elsewhere the call does
	/// nothing. isGold chooses which cards are hidden, and the false branch relies on healthItem
	/// having been built by CreateHealthRepairMenu.
	/// </summary>
	public static void OnStartPurchase(bool isGold)
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			isPurchasingInProgress = true;
			
			// The wait screen goes into slot 3; OnEndPurchase later detaches it by name.
			MenuProcessor.AttachInterface(3, "WaitServerOperation", false);
			
			if (isGold)
			{
				// All three gold cards are hidden together, whichever one was tapped.
				marketGoldItems[0].SetActive(false);
				marketGoldItems[1].SetActive(false);
				marketGoldItems[2].SetActive(false);					
			}
			else
			{
				healthItem.SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// Inverse of OnStartPurchase, behind the same iPhone-only check. Calls are expected in
	/// start/end pairs with matching isGold, or the wrong cards are shown again.
	/// </summary>
	public static void OnEndPurchase(bool isGold)
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			isPurchasingInProgress = false;
			
			MenuProcessor.DetachInterface("WaitServerOperation");
			
			if (isGold)
			{
				marketGoldItems[0].SetActive(true);
				marketGoldItems[1].SetActive(true);
				marketGoldItems[2].SetActive(true);					
			}
			else
			{
				healthItem.SetActive(true);
			}
		}		
	}
	
	/// <summary>
	/// Builds one card as children of a new object: a background titled with gainedGold, a spinning
	/// and scaling glow, the item icon and a price label. The object is then made a button that
	/// runs buttonDelegate.
	/// </summary>
	public static GameObject CreateMarketItem(string objectName, string gainedGold, string price, string spriteName, MouseInput.ButtonClickDelegate buttonDelegate)
	{
		GameObject resultObject = new GameObject(objectName);
		
		float cardTitleTextSize = 0.15f;
		// The title shrinks from 0.15 to 0.105 only for the Russian repair card, which is
		// recognized by comparing gainedGold with the localized Repair string.
		// CreateCardBackground later divides by 0.66, which gives about 0.227 or 0.159.
		if ((Localizations.currentLanguage == BaseFunctions.SystemLanguages.Russian) && (gainedGold == Localizations.GetString(Localizations.StringsEnum.Repair)))
		{
			cardTitleTextSize = 0.105f;
		}
		
		GameObject background = CreateCardBackground(gainedGold, 
			cardTitleTextSize, 
			Color.white, 
			"yellow", 
			1.0f);
		background.transform.parent = resultObject.transform;
		background.transform.localPosition = new Vector3(0.0f, -0.15f, 0.0f);
		
		GameObject defaultBackLight = SpriteCreator.CreateSpriteFromAtlas("BackLight",
			"Atlases/Interface2",
			"glow_50%.png",
			2.0f);
		defaultBackLight.transform.parent = resultObject.transform;
		// Children are layered by z: background 0, glow -0.05, icon -0.3 and price -0.4.
		defaultBackLight.transform.localPosition = new Vector3(0.0f, 0.0f, -0.05f);
		RotateScript rotateScript = defaultBackLight.AddComponent<RotateScript>();
		// The glow turns at a speed of 15 about the z axis, and ScaleScript receives 0.5, 1.0 and
		// 0.9.
		rotateScript.rotateSpeedZ = 15.0f;
		defaultBackLight.AddComponent<ScaleScript>().Initialize(0.5f, 1.0f, 0.9f);			
		GameObject healthIcon = SpriteCreator.CreateSpriteFromAtlas("ItemSprite",
			"Atlases/Interface2",
			spriteName,
			1.0f);
		healthIcon.transform.parent = resultObject.transform;
		healthIcon.transform.localPosition = new Vector3(0.0f, 0.0f, -0.3f);	
		
		GameObject priceLabel = SpriteCreator.createTextLabel("Price", price,
		    0.225f,
		    TextAnchor.MiddleCenter,
		    TextAlignment.Center,
		    new Color(50.0f / 255, 0, 0));
		priceLabel.transform.parent = resultObject.transform;
		priceLabel.transform.localPosition = new Vector3(0.0f, -1.7f,
		                                                 
		                                                 -0.4f);		
		
		// The whole resultObject becomes a button with a 4 by 5 size, with buttonDelegate as its
		// click handler.
		MouseInput.MakeButton(resultObject, 4.0f, 5.0f, buttonDelegate);
		
		return resultObject;
	}
	
	/// <summary>
	/// Assembles a framed card from atlas pieces under CardPicture, all on the Interface layer: six
	/// border sprites, a stretched centre, two shadows, a two-half title plate with its text, and
	/// two corner pieces. backgroundColor selects the tourney_back_&lt;color&gt;_side, _bottom and
	/// _tail sprites, so a matching set must exist in the atlas.
	/// </summary>
	public static GameObject CreateCardBackground(string cardTitleText, float titleSize, Color32 textColor, string backgroundColor, float sizeMultiplier = 1.0f)
	{
		GameObject pictureEdge = new GameObject("CardPicture");
		pictureEdge.layer = LayerMask.NameToLayer("Interface");
		
		// Sizes are measured on the yellow sprites whatever backgroundColor is, so the pieces of
		// every colour are laid out with the yellow dimensions.
		Vector2 horizontalPartSize = SpriteCreator.GetSpriteSize("Atlases/Interface2", "tourney_back_yellow_bottom.png");
		horizontalPartSize*=sizeMultiplier;
		
		Vector2 verticalPartSize = SpriteCreator.GetSpriteSize("Atlases/Interface2", "tourney_back_yellow_side.png");
		verticalPartSize*=sizeMultiplier;
		
		// Example: with sizeMultiplier 1, a 1 by 0.5 bottom and a 0.3 by 2 side give a main size
		// of 2 by 4.5. The title plate then sits at y 4.5/2 + 0.1 = 2.35, and the corners sit at x
		// ±(1 + 0.09/0.66) ≈ ±1.14 and y -2.25 - 0.12/0.66 ≈ -2.43.
		Vector2 mainPartSize = new Vector2(horizontalPartSize.x*2 , verticalPartSize.y*2 + horizontalPartSize.y);
		
		// Left and right pieces come in pairs that differ only in their Vector2 argument and last
		// boolean. This yields mirrored halves placed at x -horizontalPartSize.x and
		// +horizontalPartSize.x.
		GameObject leftTopSide = (SpriteCreator.CreateSpriteFromAtlas("LeftTopBorder", 
			"Atlases/Interface2", 
			"tourney_back_" + backgroundColor + "_side.png", new Vector2(0.0f, 0.0f), sizeMultiplier, true, true));
		leftTopSide.transform.parent = pictureEdge.transform;
		leftTopSide.transform.localPosition = new Vector3(-horizontalPartSize.x, 0.0f, 0.0f);
		leftTopSide.layer = LayerMask.NameToLayer("Interface");
		
		GameObject leftBotSide = (SpriteCreator.CreateSpriteFromAtlas("LeftBotBorder", 
			"Atlases/Interface2", 
			"tourney_back_" + backgroundColor + "_side.png", new Vector2(0.0f, 1.0f), sizeMultiplier, false, true));
		leftBotSide.transform.parent = pictureEdge.transform;
		leftBotSide.transform.localPosition = new Vector3(-horizontalPartSize.x, 0.0f,  0.0f);
		leftBotSide.layer = LayerMask.NameToLayer("Interface");
		
		GameObject bottomLeftSide = SpriteCreator.CreateSpriteFromAtlas("BottomLeftBorder",
			"Atlases/Interface2", 
			"tourney_back_" + backgroundColor + "_bottom.png", new Vector2(1.0f, 1.0f), sizeMultiplier, false, true);
		bottomLeftSide.transform.parent = pictureEdge.transform;
		// Both bottom halves sit at x 0 and y -verticalPartSize.y, and only their Vector2 argument
		// and last boolean differ.
		bottomLeftSide.transform.localPosition = new Vector3(0.0f, -verticalPartSize.y,  0.0f);
		bottomLeftSide.layer = LayerMask.NameToLayer("Interface");
		
		GameObject bottomRightSide = SpriteCreator.CreateSpriteFromAtlas("BottomRightBorder",
			"Atlases/Interface2", 
			"tourney_back_" + backgroundColor + "_bottom.png", new Vector2(0.0f, 1.0f), sizeMultiplier, false, false);
		bottomRightSide.transform.parent = pictureEdge.transform;
		bottomRightSide.transform.localPosition = new Vector3(0.0f, -verticalPartSize.y,  0.0f);
		bottomRightSide.layer = LayerMask.NameToLayer("Interface");
		
		GameObject rightTopSide = (SpriteCreator.CreateSpriteFromAtlas("RightTopBorder", 
			"Atlases/Interface2", 
			"tourney_back_" + backgroundColor + "_side.png", new Vector2(1.0f, 0.0f), sizeMultiplier, true, false));
		rightTopSide.transform.parent = pictureEdge.transform;
		rightTopSide.transform.localPosition = new Vector3(horizontalPartSize.x, 0.0f,  0.0f);
		rightTopSide.layer = LayerMask.NameToLayer("Interface");
		
		GameObject rightBotSide = (SpriteCreator.CreateSpriteFromAtlas("RightBotBorder", 
			"Atlases/Interface2", 
			"tourney_back_" + backgroundColor + "_side.png", new Vector2(1.0f, 1.0f), sizeMultiplier, false, false));
		rightBotSide.transform.parent = pictureEdge.transform;
		rightBotSide.transform.localPosition = new Vector3(horizontalPartSize.x, 0.0f,  0.0f);
		rightBotSide.layer = LayerMask.NameToLayer("Interface");
		
		GameObject centralField = SpriteCreator.CreateSpriteFromAtlas("CenterField",
			"Atlases/Interface2", 
			"tourney_back_" + backgroundColor + "_tail.png", new Vector2(0.5f, 0.5f));
		centralField.transform.parent = pictureEdge.transform;
		centralField.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
		// The centre tile is stretched by a scale of 376 by 430 times sizeMultiplier.
		centralField.transform.localScale = new Vector3(376 * sizeMultiplier, 430 * sizeMultiplier, 1.0f);
		centralField.layer = LayerMask.NameToLayer("Interface");
		
		GameObject leftTopShadow = (SpriteCreator.CreateSpriteFromAtlas("LeftCardShadow", 
			"Atlases/Interface2", 
			"card_shadow_small.png", new Vector2(1.0f, 0.5f)));
		leftTopShadow.transform.parent = pictureEdge.transform;
		leftTopShadow.transform.localPosition = new Vector3(0.0f, 0.12f, 0.1f);
		// The shadow scale is divided by 0.66 like the title size and corner offsets; at
		// sizeMultiplier 1 it is about 2.02 by 1.89.
		leftTopShadow.transform.localScale = new Vector3(1.33f * sizeMultiplier/0.66f, 1.25f*sizeMultiplier/0.66f, 1.0f);
		leftTopShadow.layer = LayerMask.NameToLayer("Interface");
		
		GameObject rightTopShadow = (SpriteCreator.CreateSpriteFromAtlas("RightCardShadow", 
			"Atlases/Interface2", 
			"card_shadow_small.png", new Vector2(0.0f, 0.5f), 1.0f, false, true));
		rightTopShadow.transform.parent = pictureEdge.transform;
		rightTopShadow.transform.localPosition = new Vector3(0.0f, 0.12f, 0.1f);
		rightTopShadow.transform.localScale = new Vector3(1.33f * sizeMultiplier/0.66f, 1.25f*sizeMultiplier/0.66f, 1.0f);
		rightTopShadow.layer = LayerMask.NameToLayer("Interface");		
		
		//titlebackground
		GameObject leftTopSign = (SpriteCreator.CreateSpriteFromAtlas("TitleBackround", 
			"Atlases/Interface2", 
			"card_back_name.png", new Vector2(1.0f, 0.5f), sizeMultiplier));
		leftTopSign.transform.parent = pictureEdge.transform;
		leftTopSign.transform.localPosition = new Vector3(0.0f, mainPartSize.y/2.0f + 0.1f, -0.1f);
		leftTopSign.layer = LayerMask.NameToLayer("Interface");
		
		GameObject rightTopSign = (SpriteCreator.CreateSpriteFromAtlas("TitleBackround", 
			"Atlases/Interface2", 
			"card_back_name.png", new Vector2(0.0f, 0.5f), sizeMultiplier, false, true));
		rightTopSign.transform.parent = pictureEdge.transform;
		rightTopSign.transform.localPosition = new Vector3(0.0f, mainPartSize.y/2.0f + 0.1f, -0.1f);
		rightTopSign.layer = LayerMask.NameToLayer("Interface");
		
		GameObject cardTitle = SpriteCreator.createTextLabel("Title",
		                   cardTitleText,
		                   titleSize * sizeMultiplier/0.66f,
		                   TextAnchor.MiddleCenter,
		                   TextAlignment.Center,
		                   textColor);
		// The title is parented to the right plate half, not to the card root, so its small offset
		// is relative to that plate at the top of the card.
		cardTitle.transform.parent = rightTopSign.transform;
		cardTitle.transform.localPosition = new Vector3(0.0f, -0.05f*sizeMultiplier/0.66f, -0.1f);
		cardTitle.layer = LayerMask.NameToLayer("Interface");
		
		GameObject leftTopCorner = (SpriteCreator.CreateSpriteFromAtlas("LeftCorner", 
			"Atlases/Interface2", 
			"card_angle.png", new Vector2(0.0f, 0.0f), sizeMultiplier));
		leftTopCorner.transform.parent = pictureEdge.transform;
		leftTopCorner.transform.localPosition = new Vector3(-mainPartSize.x/2.0f-0.09f*sizeMultiplier/0.66f, -mainPartSize.y/2.0f-0.12f*sizeMultiplier/0.66f, -0.1f);
		leftTopCorner.layer = LayerMask.NameToLayer("Interface");
			
		GameObject rightTopCorner = (SpriteCreator.CreateSpriteFromAtlas("RightCorner", 
			"Atlases/Interface2", 
			"card_angle.png", new Vector2(1.0f, 0.0f), sizeMultiplier, false, true));
		rightTopCorner.transform.parent = pictureEdge.transform;
		rightTopCorner.transform.localPosition = new Vector3(mainPartSize.x/2.0f+0.09f*sizeMultiplier/0.66f, -mainPartSize.y/2.0f-0.12f*sizeMultiplier/0.66f, -0.1f);
		rightTopCorner.layer = LayerMask.NameToLayer("Interface");
		
		return pictureEdge;
	}
	
	/// <summary>
	/// Uses the same build-once pattern as CreateMarketMenu, for a single repair card whose price,
	/// icon and callbacks are fixed when it is first built.
	/// </summary>
	public static GameObject CreateHealthRepairMenu(string menuName)
	{
		GameObject resultObject = MenuProcessor.GetInterface (menuName);
		
		if (resultObject == null)
		{
			resultObject = new GameObject(menuName);
			
			GameObject mainField = new GameObject("MainField");
			// The displayed price depends on the store name; only WindowsStore shows $ 1.49.
			string repairCost = "$ 0.99";
			if (PluginParameters.pluginParameters.usedStoreName == PluginConstants.StoreNames.WindowsStore)
			{
				repairCost = "$ 1.49";
			}			
			// The icon is chosen from MainInterface.liveCount only at first build, so later
			// changes to that count do not swap it.
			healthItem = CreateMarketItem("HealthRepair", Localizations.GetString(Localizations.StringsEnum.Repair), repairCost,
				(MainInterface.liveCount==5)?"heart.png":"heart3.png",
				(GameObject clickedObject, MouseInput.MouseState currentMouseState) =>
			{
				if (currentMouseState == MouseInput.MouseState.ButtonUp)
				{
					if (BaseFunctions.IsNetworkAvailable())
					{
						if (PurchaseManager.isSystemInicialized)
						{
							FlurryComponent.LogEventWithParams("StartPurcahse", new Dictionary<string,string>(){{"item","lives"}});
							OnStartPurchase(false);
							
							PluginConstants.PurchaseTransactionResultDelegate purchaseDelegate = 
								(PluginConstants.PurchaseTransactionResult purchaseResult) =>
							{
								// OnEndPurchase(false) restores healthItem; on success the flow
								// then goes straight to MainMenu in slot 2.
								OnEndPurchase(false);
								
								if (purchaseResult == PluginConstants.PurchaseTransactionResult.TransactionSuccess)
								{
									MenuProcessor.AttachInterface(2, "MainMenu", false);
								}
								else if (purchaseResult == PluginConstants.PurchaseTransactionResult.TransactionCanceled)
								{
									FlurryComponent.LogEventWithParams("CancelPurcahse", new Dictionary<string,string>(){{"item","lives"}});
								}
								else if (purchaseResult == PluginConstants.PurchaseTransactionResult.TransactionFailed)
								{
									FlurryComponent.LogEventWithParams("ErrorPurchase", new Dictionary<string,string>(){{"item","lives"}});
								}
							};
							
							PurchaseManager.StartPurchaseProductWithVerify(PurchaseHelper.GetPurchaseId(PurchaseHelper.GamePurchases.LiveRestore), purchaseDelegate);
						}
						else
						{
							MainInterface.InitPurchaseSystem();
						}
					}
					else
					{
						BaseFunctions.ShowAlert(string.Empty, Localizations.GetString(Localizations.StringsEnum.NoInternet), "Ok");
					}
				}
			});
			healthItem.transform.parent = mainField.transform;
			healthItem.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
			
			mainField.transform.parent = resultObject.transform;
			mainField.transform.localPosition = new Vector3(0.0f, -0.1f, 0.0f);
			mainField.transform.localScale = new Vector3(0.85f, 0.85f, 0.85f);
			
			// Close and back both attach MainMenu to slot 2; no origin flags are consulted for
			// this menu.
			GameObject closeButton = MainMenu.CreateSmallButton("BackToMainMenu2", "close.png", (GameObject closeButtonClicked, MouseInput.MouseState closeButtonClickedState) =>
			{
				if (closeButtonClickedState == MouseInput.MouseState.ButtonUp)
				{
					MenuProcessor.AttachInterface(2, "MainMenu", false);
				}
			}, false);
			closeButton.transform.parent = resultObject.transform;
			
			OnResize.AddTrackedObject(closeButton.transform, 
				(Transform objectTransform) =>
				{	
					objectTransform.localPosition = new Vector3(SpriteCreator.getRealXCoordinate(1.0f) - SpriteCreator.getTrueRealSizeX(0.045f), 4.1f, 
						-0.1f);
			});		
			
			// The show callback is shared with the gold market, while the hide callback here only
			// restores the stone state.
			MenuProcessor.RegisterInterface(resultObject, 
				OnMarketMenuShowing,
				() =>
				{
					ZeroLevelMenu.SetBigStoneVisibleState(true, false, true);
				},
				() =>
				{
					MenuProcessor.AttachInterface(2, "MainMenu", false);
				});
			resultObject.SetActive(false);
		}
		
		return resultObject;
	}
	
	
	
	/// <summary>
	/// Show callback for both menus. It marks the store as shown and sets the stone state to
	/// (false, true, true), the reverse of the first two arguments used when hiding. It then
	/// rebuilds the player avatar, reading the avatar, flag, name and gender from
	/// MainInterface.playerPreferences and the flag colour from PlayerData.preferences.
	/// </summary>
	public static void OnMarketMenuShowing()
	{
		isMenuShowed = true;
		
		ZeroLevelMenu.SetBigStoneVisibleState(false, true, true);
		ZeroLevelMenu.CreatePlayerAvatar(MainInterface.playerPreferences.avatarId,
		                                 MainInterface.playerPreferences.flagId, PlayerData.preferences.flagColor,
		                                 MainInterface.playerPreferences.playerName,
		                                 MainInterface.playerPreferences.isMale);
	}
}

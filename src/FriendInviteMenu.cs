/*
 * Builds and runs the friends menu, which shows one row per social-network friend who has the app
 * installed. The menu is built once and registered with MenuProcessor, which calls OnMenuShowing
 * and OnMenuClosing. Update then polls server statuses every few seconds and delivers delayed
 * battle-invite pushes. It also drives the list scrolling. Drag, wheel and scrollbar input all
 * write the same pair of static offsets: a committed allSliderOffset and an in-progress
 * currentSliderOffset. RepaintRows turns those offsets, plus eased overscroll amounts, into row
 * positions. Nearly all state is static, so there is only one menu instance.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Only Update and the private tempTimer need an instance; every other member is static and shared
/// with row and scrollbar callbacks.
/// </summary>
public class FriendInviteMenu : MonoBehaviour
{
	public static GameObject menuObject;
	public static GameObject mainFacebookFriendRowsObject;
	public static GameObject lognWithFacebook;
	public static TextMesh facebookPromoMesh;

	public delegate GameObject ButtonCreateDelegate( bool buttonActiveState, int buttonRowIndex );

	public static bool isMenuShowing = false;
	public static List < FriendRowClass > FBFriendsData = new List < FriendRowClass >();

	/// <summary>
	/// Scrollable range in world units: rows beyond the first four, times rowHeight. For example,
	/// 10 friends gives (10-4)*1.5 = 9, and 3 friends gives 0.
	/// </summary>
	public static float FriendsDataHeight;
	public static float FriendsVisibleHeight;
	public static FriendScroller scrollbarScript;
	/// <summary>
	/// Indexed by buttonIndex, so CreateFightButton accepts only 0 or 1.
	/// </summary>
	public static GameObject[] fightButton = new GameObject[ 2 ];
	public static GameObject[] fightButtonHover = new GameObject[ 2 ];
	public static GameObject[] fightButtonPressed = new GameObject[ 2 ];

	/// <summary>
	/// Both fight buttons share these, so they pulse their hover alpha in step.
	/// </summary>
	public static float fightButtonHoverTimeMax = 0.5f;
	public static float fightButtonHoverTimer = 0.0f;
	public static float startAlpha = 0.0f;
	public static float endAlpha = 1.0f;

	/// <summary>
	/// Update refetches friend statuses once updateTimer passes statusesUpdateTime while the menu
	/// shows.
	/// </summary>
	public static float statusesUpdateTime = 5.0f;
	public static float updateTimer = 0.0f;

	/// <summary>
	/// Set by PushNotificationReceiver and consumed by Update once pushDelayTimer counts down.
	/// </summary>
	public static string lastPushMessage = string.Empty;
	public static float pushDelayTimer = 0.0f;
	public static float sendRequestDelay = 60.0f;

	/// <summary>
	/// topLimit is overscroll above the first row, clamped to [-maxLimit, 0]. botLimit is
	/// overscroll past FriendsDataHeight, clamped to [0, maxLimit]. The last* copies hold the value
	/// that the backroll eases back to zero from.
	/// </summary>
	public static float topLimit  = 0.0f;
	public static float lastTopLimit  = 0.0f;
	public static bool  isNeedBackroll = false;
	public static float botLimit  = 0.0f;
	public static float lastBotLimit  = 0.0f;
	public static bool  isNeedBackrollBot = false;
	private float tempTimer = 0.0f;

	/// <summary>
	/// The effective scroll is -(allSliderOffset.y + currentSliderOffset.y). allSliderOffset is
	/// committed and clamped to [-FriendsDataHeight, 0]. currentSliderOffset is the live drag,
	/// wheel or glide delta that is not yet committed.
	/// </summary>
	public static bool isNeedMoveSlider = false;
	public static Vector3 startPosition = Vector3.zero;
	public static Vector3 endPosition = Vector3.zero;
	public static Vector2 allSliderOffset = Vector2.zero;
	public static Vector2 currentSliderOffset = Vector2.zero;
	public static Vector2 lastOffset = Vector2.zero;
	public static float moveTimer = 0.0f;
	public static float moveTimerMax = 0.5f;
	/// <summary>
	/// True after release or a wheel step, while the glide toward the fling target runs. False
	/// while the finger is still dragging.
	/// </summary>
	public static bool isNeedContinue = false;
	/// <summary>
	/// Smoothing weights used while dragging: each frame the offset becomes half the previous
	/// offset plus half the raw drag.
	/// </summary>
	public static float value1 = 0.5f;
	public static float value2 = 0.5f;
	/// <summary>
	/// sliderTopPoint is the local y of row 0 at zero scroll, and each later row sits rowHeight
	/// lower.
	/// </summary>
	public static float sliderTopPoint = 2.2f;
	public static float rowHeight = 1.5f;
	public static float deltaClick = 0.0f;
	/// <summary>
	/// Maximum overscroll, in world units, allowed past either end before the glide is cut short.
	/// </summary>
	public static float maxLimit = 2.0f;
	public static float multiplier = 0.0f;
	/// <summary>
	/// Shared scratch value written by RepaintRows.
	/// </summary>
	public static float temp = 0.0f;

	/// <summary>
	/// Refreshes each row's buttons, label colours and status text from its current data. Rows must
	/// already exist in FBFriendsData.
	/// </summary>
	public static void UpdateFriendRows()
	{
		for(int i = 0; i < FBFriendsData.Count; i++)
		{
			FBFriendsData[i].UpdateButtonSet();
			FBFriendsData[i].UpdateLabelsColor();
			FBFriendsData[i].UpdateStatusLabel();
		}
	}

	/************************************************************************/
	/* Menu buttons creating												*/
	/************************************************************************/
	public static GameObject CreateFriendInviteMenu( string menuName )
	{
		// Returns the registered interface if it exists, so everything below is built only on the
		// first call.
		menuObject = MenuProcessor.GetInterface( menuName );
		if( menuObject == null )
		{
			menuObject = new GameObject( menuName );
			mainFacebookFriendRowsObject = new GameObject( "MainFacebookFriendsObject" );
			mainFacebookFriendRowsObject.transform.parent = menuObject.transform;
			// z 19 matches the slider collider's centre below, so drags land in front of the rows.
			mainFacebookFriendRowsObject.transform.localPosition = new Vector3( 0.0f, 0.0f, 19.0f );

			GameObject buttonBackToMap = MainMenu.CreateSmallButton( "BackFromFriends", "close.png", BackFromFriendMenu, true );
			buttonBackToMap.transform.parent = menuObject.transform;
			
			// OnResize reruns these delegates on layout changes, keeping the close button anchored
			// to the right screen edge.
			OnResize.AddTrackedObject( buttonBackToMap.transform, delegate ( Transform objectTransform )
			{
				objectTransform.localPosition = new Vector3( SpriteCreator.getRealXCoordinate( 1.0f ) - SpriteCreator.getTrueRealSizeX( 0.045f ), 4.1f, -0.1f );
			} );

			GameObject sliderCollider = new GameObject( "FriendSliderObject" );
			sliderCollider.transform.parent = menuObject.transform;
			OnResize.AddTrackedObject( sliderCollider.transform, delegate( Transform objectTransform )
			{
				objectTransform.localPosition = new Vector3( 0.0f + SpriteCreator.getRealSizeX( 0.175f ), -1.0f, 0.0f );
			} );
			// An invisible box over the list area. Its mouse events feed ProcessInputData, which
			// drives drag scrolling.
			MouseInput.MakeButton( sliderCollider, SpriteCreator.getRealSizeX( 0.675f ), 8.0f, OnMouseClick );
			sliderCollider.GetComponent< BoxCollider >().center = new Vector3( 0.0f, 0.0f, 19.0f );
			BoxCollider boxCol = sliderCollider.GetComponent< BoxCollider >();
			// Keeps the collider's width and height from MakeButton and sets its depth to 0.5.
			boxCol.size = new Vector3( boxCol.size.x, boxCol.size.y, 0.5f );
			
			lognWithFacebook = SettingsMenu.CreateFacebookButton( "LoginWithFacebookFromFriendsMenu", Localizations.GetString( Localizations.StringsEnum.IviteFriend ), 5.0f, SettingsMenu.LinkFacebookAccount );
			lognWithFacebook.transform.parent = menuObject.transform;

			OnResize.AddTrackedObject( lognWithFacebook.transform, delegate( Transform objectTransform )
			{
				objectTransform.localPosition = new Vector3( 0.0f + SpriteCreator.getRealSizeX( 0.175f ), -2.3f, 0.0f );
			} );
			GameObject LogInWithFacebookLabel = SpriteCreator.createTextLabel( "FacebookPromo", Localizations.GetString( Localizations.StringsEnum.FacebookPromo3 ), 0.165f, TextAnchor.LowerCenter, TextAlignment.Center, MainMenu.GetBrownColor( 1.0f ) );
			LogInWithFacebookLabel.transform.parent = menuObject.transform;
			OnResize.AddTrackedObject( LogInWithFacebookLabel.transform, delegate( Transform objectTransform )
			{
				objectTransform.localPosition = new Vector3( 0.0f + SpriteCreator.getRealSizeX( 0.175f ), 1.0f, 0.0f );
			} );
			
			// The label's mesh is kept so OnMenuShowing can hide the whole promo block at once.
			// Labels 2–4 and the gold icon below are its children.
			facebookPromoMesh = LogInWithFacebookLabel.GetComponent< TextMesh >();
			
			GameObject LogInWithFacebookLabel2 = SpriteCreator.createTextLabel( "FacebookPromo2", Localizations.GetString( Localizations.StringsEnum.FacebookPromo4 ), 0.165f, TextAnchor.UpperCenter, TextAlignment.Center, MainMenu.GetBrownColor( 1.0f ) );
			LogInWithFacebookLabel2.transform.parent = LogInWithFacebookLabel.transform;
			OnResize.AddTrackedObject( LogInWithFacebookLabel2.transform, delegate( Transform objectTransform )
			{
				objectTransform.localPosition = new Vector3( -0.5f, -0.8f, 0.0f );
			} );


			GameObject LogInWithFacebookLabel3 = SpriteCreator.createTextLabel( "FacebookPromo3", "+1000", 0.165f, TextAnchor.LowerCenter, TextAlignment.Center, Color.red );
			LogInWithFacebookLabel3.transform.parent = LogInWithFacebookLabel.transform;
			OnResize.AddTrackedObject( LogInWithFacebookLabel3.transform, delegate( Transform objectTransform )
			{
				objectTransform.localPosition = new Vector3( 0.3f, -0.8f, 0.0f );
			} );

			GameObject goldIcon = SpriteCreator.CreateSpriteFromAtlas( "GoldIcon", "Atlases/Interface2", "gold_small.png", new Vector2( 0.5f, 0.5f ) );
			goldIcon.transform.parent = LogInWithFacebookLabel.transform;
			OnResize.AddTrackedObject( goldIcon.transform, delegate( Transform objectTransform )
			{
				objectTransform.localPosition = new Vector3( 1.5f, -0.8f, 0.0f );
			} );
			
			GameObject LogInWithFacebookLabel4 = SpriteCreator.createTextLabel( "FacebookPromo4", Localizations.GetString( Localizations.StringsEnum.FacebookPromo5 ), 0.165f, TextAnchor.LowerCenter, TextAlignment.Center, MainMenu.GetBrownColor( 1.0f ) );
			LogInWithFacebookLabel4.transform.parent = LogInWithFacebookLabel.transform;
			OnResize.AddTrackedObject( LogInWithFacebookLabel4.transform, delegate( Transform objectTransform )
			{
				objectTransform.localPosition = new Vector3( 0.0f, -1.6f, 0.0f );
			} );

			// The first callback jumps to a scrollbar fraction. It cancels any glide and backroll,
			// and then sets the committed offset directly. For example, with FriendsVisibleHeight
			// 6 and val 0.5, allSliderOffset.y becomes -3.
			scrollbarScript = FriendScroller.create( menuObject.transform, delegate ( float val )
			{
				isNeedBackroll = false;
                isNeedBackrollBot = false;
				isNeedContinue = false;
				isNeedMoveSlider = false;
				deltaClick = 0.0f;
				moveTimer = 0.0f;
				currentSliderOffset = Vector2.zero;
				lastOffset = Vector2.zero;
                allSliderOffset.y = -FriendsVisibleHeight * val;
				RepaintRows();
			}, delegate()
			{
				// Reports the current scroll as a fraction, the inverse of the setter, and returns
				// 0 when there is nothing to scroll, to avoid dividing by zero.
				return FriendsVisibleHeight != 0 ? -(allSliderOffset.y + currentSliderOffset.y )/ FriendsVisibleHeight : 0;
			} );

			// The filter callback only logs; it does not change the rows.
			FriendFinder.create( menuObject.transform, new Vector3( 0, -0f ), delegate( string filter )
			{
				Debug.Log( "FriendFinder set filter: " + filter );
			} );
			// The third delegate handles a back action by reusing the close button's ButtonUp
			// path.
			MenuProcessor.RegisterInterface( menuObject, OnMenuShowing, OnMenuClosing, delegate () { BackFromFriendMenu( null, MouseInput.MouseState.ButtonUp ); } );
			menuObject.SetActive( false );
		}
		return menuObject;
	}

	public static void OnMenuShowing()
	{
		// Every opening starts scrolled to the top.
		allSliderOffset = Vector2.zero;
		ZeroLevelMenu.SetVisibleGoldButton( true );
		ZeroLevelMenu.SetVisibleHeartButton( true );
		ZeroLevelMenu.SetBigStoneVisibleState( false, false, true );
		// The pressed sprites exist only after CreateFightButton has run, hence the null checks.
		if( fightButtonPressed[ 0 ] != null )
		{
			fightButtonPressed[ 0 ].SetActive( false );
		}

		if( fightButtonPressed[ 1 ] != null )
		{
			fightButtonPressed[ 1 ].SetActive( false );
		}

		// startScheme 0 never shows the login promo. Schemes 1 and 2 show it only when not logged
		// in, and scheme 2 also hides the scrollbar in that case.
		if( MainInterface.playerPreferences.startScheme == 0 )
		{
			lognWithFacebook.SetActive( false );
			facebookPromoMesh.gameObject.SetActive( false );
		}
		else if( MainInterface.playerPreferences.startScheme == 1 )
		{
			if( MainInterface.isFacebookLogined )
			{
				lognWithFacebook.SetActive( false );
				facebookPromoMesh.gameObject.SetActive( false );
			}
			else
			{
				lognWithFacebook.SetActive( true );
				facebookPromoMesh.gameObject.SetActive( true );
				facebookPromoMesh.text = Localizations.GetString( Localizations.StringsEnum.FacebookPromo3 );
			}
		}
		else if( MainInterface.playerPreferences.startScheme == 2 )
		{
			if( MainInterface.isFacebookLogined )
			{
				lognWithFacebook.SetActive( false );
				facebookPromoMesh.gameObject.SetActive( false );
				scrollbarScript.gameObject.SetActive( true );
			}
			else
			{
				lognWithFacebook.SetActive( true );
				facebookPromoMesh.gameObject.SetActive( true );
				scrollbarScript.gameObject.SetActive( false );
				facebookPromoMesh.text = Localizations.GetString( Localizations.StringsEnum.FacebookPromo3 );
			}
		}	

		// Rows are built only once here. The list is not rebuilt on later openings.
		if( FBFriendsData.Count == 0 )
		{			
			CreateFacebookRows();
		}

		isMenuShowing = true;
		// Fetches statuses now and restarts the periodic refresh countdown in Update.
		updateTimer = 0.0f;
		GetFriendsStatuses();

		UpdateFriendRows();

		// Clears any row selection left from the previous visit before the rows are laid out.
		FriendRowClass.currentSelectedRow = -1;
		FriendRowClass.ClearSelectedRow();
		RepaintRows();
	}

	/// <summary>
	/// Acts only on ButtonUp, so a press alone does not leave the menu.
	/// </summary>
	public static void BackFromFriendMenu( GameObject clickedObject, MouseInput.MouseState currentMouseState )
	{
		if( currentMouseState == MouseInput.MouseState.ButtonUp )
		{
			MenuProcessor.AttachInterface( 2, "GameChoiseMenu", false );
		}
	}

	public static void OnMenuClosing()
	{
		isMenuShowing = false;
		// Passes true to each row's notification timer check as the menu closes.
		for( int i = 0; i < FBFriendsData.Count; i++ )
		{
			FBFriendsData[ i ].CheckNotificationTimer( true );
		}

		FriendRowClass.ClearSelectedRow();

		SettingsMenu.MarkMaterialsForUnload();
		// Runs after the materials are marked, so Unity can free them.
		Resources.UnloadUnusedAssets();
	}
	/************************************************************************/
	/* Buttons																*/
	/************************************************************************/
	public static GameObject CreateFightButton( string buttonName, int buttonIndex, string labelText, float textSize, MouseInput.ButtonClickDelegate buttonDelegate )
	{	
		// Background
		Material fightButtonBackground = Resources.Load("Interface/Materials/FightButton") as Material;
		Vector2 temp = SpriteCreator.GetSpriteSizeByMaterial( fightButtonBackground );
		temp *= 0.55f;
		// Forces the sprite to be square, using the scaled width.
		temp.y = temp.x;
		fightButton[ buttonIndex ] = SpriteCreator.createTexturedSprite( buttonName, temp, fightButtonBackground, false );
		fightButtonHover[ buttonIndex ] = SpriteCreator.createTexturedSprite( "FightButtonHover", temp, Resources.Load("Interface/Materials/FightButtonHover") as Material, false );
		fightButtonHover[ buttonIndex ].transform.parent = fightButton[ buttonIndex ].transform;
		fightButtonHover[ buttonIndex ].transform.localPosition = new Vector3( 0.0f, 0.0f, -0.1f );
		fightButtonPressed[ buttonIndex ] = SpriteCreator.createTexturedSprite( "FightButtonPressed", temp, Resources.Load("Interface/Materials/FightButtonPressed") as Material, false );
		fightButtonPressed[ buttonIndex ].transform.parent = fightButton[ buttonIndex ].transform;
		fightButtonPressed[ buttonIndex ].transform.localPosition = new Vector3( 0.0f, 0.0f, -0.3f );

		// Swords
		Material swordMaterial = Resources.Load("Interface/Materials/SwordsOnButton") as Material;
		Vector2 swordSize = SpriteCreator.GetSpriteSizeByMaterial( swordMaterial );
		swordSize *= 0.55f;
		swordSize.y = swordSize.x;
		GameObject swordOnButton = SpriteCreator.createTexturedSprite( "SwordsOnButton", swordSize, swordMaterial, false );
		swordOnButton.transform.parent = fightButton[ buttonIndex ].transform;
		swordOnButton.transform.localPosition = new Vector3( 0.0f, 0.0f, -0.2f );
		SpriteAnimation fightButtonAnimation = swordOnButton.AddComponent< SpriteAnimation >();
		// Animates the swords sprite through the listed offsets, using the two float arguments.
		fightButtonAnimation.Initialize( 0.1f, 2.0f, new Vector2[] {
		                                 new Vector2( 0.0f, 0.8f ),
		                                 new Vector2( 0.0f, 0.6f ),
		                                 new Vector2( 0.0f, 0.4f ),
		                                 new Vector2( 0.0f, 0.2f ),
		                                 new Vector2( 0.0f, 0.0f ) } );
		
		
		fightButton[ buttonIndex ].transform.parent = menuObject.transform;
		MouseInput.MakeButton( fightButton[ buttonIndex ], 1.0f, 1.0f, buttonDelegate );
		GameObject buttonShadow = SpriteCreator.CreateSpriteFromAtlas( "ButtonShadow", "Atlases/Interface2", "button_fight_shadow.png", 1.0f );
		buttonShadow.transform.parent = fightButton[ buttonIndex ].transform;
		buttonShadow.transform.localPosition = new Vector3( 0, 0, 0.1f );


		GameObject fightButtonBackground1 = SpriteCreator.CreateSpriteFromAtlas( "ButtonBackground1", "Atlases/Interface2", "back_skin_title.png", new Vector2( 1.0f, 0.5f ) );
		fightButtonBackground1.transform.parent = fightButton[ buttonIndex ].transform;
		fightButtonBackground1.transform.localPosition = new Vector3( -temp.x / 2.0f - 0.15f, 0.0f, 0.1f );

		// Reuses the variable name, so the label below is parented to this second backdrop half.
		fightButtonBackground1 = SpriteCreator.CreateSpriteFromAtlas( "ButtonBackground", "Atlases/Interface2", "back_skin_title.png", new Vector2( 0.0f, 0.5f ), 1.0f, false, true );
		fightButtonBackground1.transform.parent = fightButton[ buttonIndex ].transform;
		fightButtonBackground1.transform.localPosition = new Vector3( -temp.x / 2.0f - 0.85f, 0.0f, 0.1f );

		GameObject buttonLabel = SpriteCreator.createTextLabel( "ButtonLabel", labelText, textSize, TextAnchor.MiddleCenter, TextAlignment.Center, Color.yellow );
		buttonLabel.transform.parent = fightButtonBackground1.transform;
		buttonLabel.transform.localPosition = new Vector3( -0.3f, -0.05f, -0.1f );
		
		return fightButton[ buttonIndex ];
	}

	/// <summary>
	/// Asks the server for game data on every friend with the app installed, then copies it into
	/// the matching rows. It returns without a request when no friend has the app or the player is
	/// not logged in. It is called on menu show and every statusesUpdateTime seconds.
	/// </summary>
	public static void GetFriendsStatuses()
	{
		List< string > idList = new List<string>();
		for( int i = 0; i < FacebookData.userFriendsFacebookBaseInfo.Count; i++ )
		{
			if( FacebookData.userFriendsFacebookBaseInfo[ i ].isInstalledApp )
			{
				idList.Add( FacebookData.userFriendsFacebookBaseInfo[ i ].idInSocialNetwork );
			}
		}

		if( idList.Count == 0 || !MainInterface.isFacebookLogined )
		{
			return;
		}

		ServerOperations.GetFriendsStatuses( idList.ToArray(), delegate( ServerOperations.FriendsStatusInfo[] friendsStatusInfo )
		{
			// Matches each reply to the first row with the same socialId. A reply with no matching
			// row is ignored, and a row with no reply keeps its old values.
			for( int i = 0; i < friendsStatusInfo.Length; i++ )
			{
				for( int j = 0; j < FBFriendsData.Count; j++ )
				{
					if( friendsStatusInfo[ i ].socialId == FBFriendsData[ j ].socialId )
					{
						FBFriendsData[ j ].isHaveAccount = true;
						FBFriendsData[ j ].gameStatus = friendsStatusInfo[ i ].statuse;
						FBFriendsData[ j ].gameAvatarId = friendsStatusInfo[ i ].avatarId;
						FBFriendsData[ j ].gameNickname = friendsStatusInfo[ i ].name;
						FBFriendsData[ j ].winCount = friendsStatusInfo[ i ].winCount;
						FBFriendsData[ j ].defeatCount = friendsStatusInfo[ i ].loseCount;
						FBFriendsData[ j ].skinId = friendsStatusInfo[ i ].skinId;
						FBFriendsData[ j ].flagId = friendsStatusInfo[ i ].flagId;
						FBFriendsData[ j ].serverId = friendsStatusInfo[ i ].serverId;
						// Avatar ids of 300 and above set isMale to 0, and lower ids set it to 1.
						if( FBFriendsData[ j ].gameAvatarId >= 300 )
						{
							FBFriendsData[ j ].isMale = 0;
						}
						else
						{
							FBFriendsData[ j ].isMale = 1;
						}
						FBFriendsData[ j ].ApplyStatus();
						break;
					}
				}
			}
			// Sorting runs after all rows are updated, so one reply causes one sort.
			FriendRowClass.SortFriendsList();
			// Sets this menu as the push receiver only if no receiver is registered yet.
			if( PushComponent.onReceivePushDelegate == null )
			{
				PushComponent.SetPushReceiver( PushNotificationReceiver );
			}
		} );
	}

	/// <summary>
	/// Stores the invite with a prefix and starts a 1.5 s delay. A newer push replaces the stored
	/// one and restarts the delay.
	/// </summary>
	public static void PushNotificationReceiver( PushComponent.PushPlatform platform, string pushMessage )
	{
		pushDelayTimer = 1.5f;
		lastPushMessage = "BattleInviteNotifiction;" + pushMessage;
	}

	/// <summary>
	/// Destroys any existing row objects and the selection hover, then rebuilds one row per
	/// installed-app friend. Row indexes are positions in the new list. It also recalculates the
	/// scroll range.
	/// </summary>
	public static void CreateFacebookRows()
	{
		if( FBFriendsData.Count > 0 )
		{
			if( FriendRowClass.selectedRowHover != null )
			{
				// DestroyImmediate removes the objects in this frame, before new rows are created
				// under the same parent.
				GameObject.DestroyImmediate( FriendRowClass.selectedRowHover );
			}
			for( int i = 0; i < FBFriendsData.Count; i++ )
			{
				GameObject.DestroyImmediate( FBFriendsData[ i ].rowTransform.gameObject );
			}
			FBFriendsData.Clear();
		}

		for( int i = 0; i < FacebookData.userFriendsFacebookBaseInfo.Count; i++ )
		{
			if( FacebookData.userFriendsFacebookBaseInfo[ i ].isInstalledApp )
			{
				FBFriendsData.Add( new FriendRowClass() );
				FBFriendsData[ FBFriendsData.Count - 1 ].CreateRow( ( FBFriendsData.Count - 1 ), mainFacebookFriendRowsObject.transform, FacebookData.userFriendsFacebookBaseInfo[ i ] );
			}
		}
		FriendsDataHeight = ( FBFriendsData.Count - Mathf.Min( 4, FBFriendsData.Count ) ) * rowHeight;
		FriendsVisibleHeight = FriendsDataHeight;
	}

	/// <summary>
	/// Clamps the camera aspect into [1.3333, 1.7777]. For example, an aspect of 2.0 returns
	/// 1.7777.
	/// </summary>
	public static float GetLimitedAspect()
	{
		return Mathf.Max( Mathf.Min( SpriteCreator.orthoCamera.aspect, 1.7777f ), 1.3333f );
	}

	void Start() 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Each wheel step moves the live offset by 1.2 units per axis unit and flags the step as a
		// glide. RepaintRows then measures any overscroll.
		float wheelMoves = Input.GetAxis( "MouseScroll" );
		if( ( wheelMoves ) != 0 )
		{
			currentSliderOffset.y += wheelMoves * 1.2f;
			tempTimer = 0.0f;
			isNeedContinue = false;
			isNeedMoveSlider = false;
			isNeedBackroll = false;
			isNeedBackrollBot = false;
			isNeedContinue = true;
			RepaintRows();
			// Any measured overscroll is folded back into the offset and cleared, so the wheel
			// never leaves a backroll pending.
			if( lastTopLimit + lastBotLimit != 0.0f )
			{
				currentSliderOffset.y += lastTopLimit + lastBotLimit;
				lastTopLimit = 0.0f;
				lastBotLimit = 0.0f;
				moveTimer = 0.0f;
				RepaintRows();
			}
			// Clamps allSliderOffset.y + currentSliderOffset.y into [-FriendsDataHeight, 0].
			if( allSliderOffset.y + currentSliderOffset.y < -FriendsDataHeight )
			{
				currentSliderOffset.y = -FriendsDataHeight - allSliderOffset.y;
			}
			if( allSliderOffset.y + currentSliderOffset.y > 0.0f )
			{
				currentSliderOffset.y = -allSliderOffset.y;
			}
		}

		// The countdown runs only while connected, so a push received offline waits for
		// reconnection. When the timer expires during a tournament, the message is not delivered,
		// and the timer is not restarted.
		if( pushDelayTimer > 0.0f && MainInterface.isConnectedToServer )
		{
			pushDelayTimer -= Time.deltaTime;
			if( pushDelayTimer <= 0.0f && !TournamentManager.isTournamentStarted )
			{
				Battle.MessageReceiver( lastPushMessage );
				ZeroLevelMenu.OnAcceptNotificationClick( null, MouseInput.MouseState.ButtonUp );
			}
		}

		// Backroll: eases the remaining top overscroll from lastTopLimit to 0 over 0.3 s.
		// RepaintRows leaves topLimit alone while this flag is set. The bottom case works the same
		// way, and only one runs at a time.
		if( isNeedBackroll )
		{
			if( topLimit < 0.0f )
			{
				if( tempTimer < 0.3f )
				{
					tempTimer += Time.deltaTime;
					if( tempTimer >= 0.3f )
					{
						tempTimer = 0.3f;
					}
					topLimit = Mathf.Lerp( lastTopLimit, 0.0f, tempTimer/0.3f );					
					RepaintRows();
				}
			}
			else
			{
				isNeedBackroll = false;
				tempTimer = 0.0f;
			}
		}
		else if( isNeedBackrollBot )
		{
			if( botLimit > 0.0f )
			{
				if( tempTimer < 0.3f )
				{
					tempTimer += Time.deltaTime;
					if( tempTimer >= 0.3f )
					{
						tempTimer = 0.3f;
					}
					botLimit = Mathf.Lerp( lastBotLimit, 0.0f, tempTimer/0.3f );					
					RepaintRows();
				}
			}
			else
			{
				isNeedBackrollBot = false;
				tempTimer = 0.0f;
			}
		}

		FriendRowClass.Update();

		if( isMenuShowing )
		{
			// Fades the hover sprites between startAlpha and endAlpha over
			// fightButtonHoverTimeMax, then swaps the ends to pulse. The timer is shared, so with
			// both buttons present it advances once per button each frame.
			for( int i = 0; i < 2; i++ )
			{
				if( fightButtonHover[ i ] !=  null )
				{					
					if( fightButtonHoverTimer < fightButtonHoverTimeMax )
					{
						fightButtonHoverTimer += Time.deltaTime;
						if( fightButtonHoverTimer > fightButtonHoverTimeMax )
						{
							fightButtonHoverTimer = fightButtonHoverTimeMax;
						}
						fightButtonHover[ i ].renderer.material.color = new Color( 1.0f, 1.0f, 1.0f, Mathf.Lerp( startAlpha, endAlpha, fightButtonHoverTimer/fightButtonHoverTimeMax ) );
					}
					else
					{
						float temp = startAlpha;
						startAlpha = endAlpha;
						endAlpha = temp;
						fightButtonHoverTimer = 0.0f;
					}
				}
			}

			// Polls statuses every statusesUpdateTime seconds, and only while the menu is showing.
			if( updateTimer < statusesUpdateTime )
			{
				updateTimer += Time.deltaTime;
			}
			else
			{
				GetFriendsStatuses();
				updateTimer = 0.0f;
			}
		}


		if( isNeedMoveSlider )
		{
			// While the finger is down, this records the raw drag in world units. It also records
			// a fling bonus, deltaClick: the last frame's vertical mouse move as a fraction of
			// screen height, converted to world units and multiplied by 15, keeping its sign.
			if( !isNeedContinue )
			{
				deltaClick = SpriteCreator.getRealSizeY( Mathf.Abs( MouseInput.clickInfo[ 0 ].deltaFrameMousePositionY )/Screen.height )*15.0f;
				moveTimerMax = 0.5f;
				if( MouseInput.clickInfo[ 0 ].deltaFrameMousePositionY < 0.0f )
				{
					deltaClick *= -1;
				}
				startPosition = SpriteCreator.orthoCamera.ScreenToWorldPoint( new Vector3( MouseInput.clickInfo[ 0 ].startMousePositionX, MouseInput.clickInfo[ 0 ].startMousePositionY,  SpriteCreator.orthoCamera.nearClipPlane ) );
				endPosition = SpriteCreator.orthoCamera.ScreenToWorldPoint( new Vector3( MouseInput.clickInfo[ 0 ].curentMousePositionX, MouseInput.clickInfo[ 0 ].curentMousePositionY,  SpriteCreator.orthoCamera.nearClipPlane ) );
			}

			// Work continues until the live offset is within 0.01 of the drag distance. Once
			// within that, the glide is committed in the else branch.
			if( startPosition.y - endPosition.y > currentSliderOffset.y + 0.01f || startPosition.y - endPosition.y < currentSliderOffset.y - 0.01f )
			{
				if( !isNeedContinue )
				{
					// Exponential smoothing while dragging. For example, with lastOffset 0 and a
					// steady drag of 1, the offset goes 0.5, 0.75, 0.875 over successive frames.
					currentSliderOffset.x = lastOffset.x*value1 + ( startPosition.x - endPosition.x )*value2;
					currentSliderOffset.y = lastOffset.y*value1 + ( startPosition.y - endPosition.y )*value2;
					lastOffset.x = lastOffset.x*value1 + ( startPosition.x - endPosition.x )*value2;
					lastOffset.y = lastOffset.y*value1 + ( startPosition.y - endPosition.y )*value2;
				}
				else if( moveTimer < moveTimerMax )
				{
					// Glide after release. Time runs at full speed for the first 70% of
					// moveTimerMax, then slows by (1 - t/max)/0.3. For example, at 0.8 of the way
					// it runs at about 0.67 speed.
					if( moveTimer/moveTimerMax < 0.7f )
					{
						moveTimer += Time.deltaTime;
					}
					else
					{
						moveTimer += Time.deltaTime*(1.0f - moveTimer/moveTimerMax)/0.3f;
					}
					if(moveTimer >= moveTimerMax)
					{
						moveTimer = moveTimerMax;
					}
					currentSliderOffset.x = Mathf.Lerp( lastOffset.x, startPosition.x - endPosition.x, moveTimer/moveTimerMax );
					currentSliderOffset.y = Mathf.Lerp( lastOffset.y, startPosition.y - endPosition.y, moveTimer/moveTimerMax );
				}

				RepaintRows();
			}
			else
			{
				// Commits the glide into allSliderOffset, clamped to the valid range. Any
				// overscroll still held in topLimit or botLimit is then eased away by the
				// backroll.
				if( isNeedContinue )
				{
					moveTimer = 0.0f;
					isNeedContinue = false;
					isNeedMoveSlider = false;
					allSliderOffset += currentSliderOffset;
					allSliderOffset.y = Mathf.Max( Mathf.Min( allSliderOffset.y , 0 ), -FriendsDataHeight );
					currentSliderOffset = Vector2.zero;
					lastOffset = Vector2.zero;

					if( topLimit < 0 )
					{
						isNeedBackroll = true;
					}
					else if( botLimit > 0 )
					{
						isNeedBackrollBot = true;
					}
					RepaintRows();
				}
			}
		}
	}

	/// <summary>
	/// Slider collider callback; all logic lives in ProcessInputData.
	/// </summary>
	public static void OnMouseClick( GameObject clickedObject, MouseInput.MouseState currentMouseState )
	{
		ProcessInputData( currentMouseState );
	}
	
	public static void ProcessInputData( MouseInput.MouseState currentMouseState )
	{
		// A new press commits whatever glide is in progress, clamped, and cancels momentum and
		// backroll, so the new drag starts from a settled offset.
		if( currentMouseState == MouseInput.MouseState.ButtonDown )
		{
			deltaClick = 0.0f;
			moveTimer = 0.0f;
			isNeedBackroll = false;
			isNeedBackrollBot = false;
			allSliderOffset += currentSliderOffset;
			allSliderOffset.y = Mathf.Max( Mathf.Min( allSliderOffset.y , 0 ), -FriendsDataHeight );
			currentSliderOffset = Vector2.zero;
			lastOffset = Vector2.zero;
			isNeedContinue = false;
			isNeedMoveSlider = false;
		}
		else if( currentMouseState == MouseInput.MouseState.Moved )
		{
			isNeedMoveSlider = true;
		}
		else if( currentMouseState == MouseInput.MouseState.ButtonUp || currentMouseState == MouseInput.MouseState.None )
		{
			isNeedContinue = true;
			endPosition.y += deltaClick;
		}
	}

	/// <summary>
	/// Positions every row from the effective scroll, -(allSliderOffset.y + currentSliderOffset.y).
	/// The scroll is clamped to [0, FriendsDataHeight], and the top and bottom overscroll are added
	/// on. It also records the overscroll amounts for the backroll, unless a backroll is easing
	/// them.
	/// </summary>
	public static void RepaintRows()
	{
		if( !isNeedBackroll )
		{
			temp = -allSliderOffset.y - currentSliderOffset.y;
			// Negative scroll is top overscroll, capped at maxLimit. For example, a scroll of -1
			// gives topLimit -1, which moves the rows down 1 unit.
			topLimit = Mathf.Min( Mathf.Max( temp, -maxLimit ), 0.0f );
			lastTopLimit = topLimit;
			// Reaching the overscroll cap during a glide jumps the glide to its end, so the next
			// Update commits it.
			if( isNeedContinue && ( temp ) <= -maxLimit )
			{
				moveTimer = moveTimerMax;
				currentSliderOffset.x = Mathf.Lerp( lastOffset.x, startPosition.x - endPosition.x, moveTimer/moveTimerMax );
				currentSliderOffset.y = Mathf.Lerp( lastOffset.y, startPosition.y - endPosition.y, moveTimer/moveTimerMax );
			}
		}

		if( !isNeedBackrollBot )
		{
			temp = Mathf.Max( -allSliderOffset.y - currentSliderOffset.y, 0.0f );
			// Scroll beyond FriendsDataHeight becomes bottom overscroll. For example, with a
			// height of 6 and a scroll of 7, botLimit is 1, so the rows sit at an offset of 6 + 1
			// = 7.
			float dataUnitDif = Mathf.Max( temp - FriendsDataHeight, 0.0f );
			botLimit = Mathf.Min( dataUnitDif, maxLimit );
			lastBotLimit = botLimit;
			if( isNeedContinue && botLimit >= maxLimit )
			{
				moveTimer = moveTimerMax;
				currentSliderOffset.x = Mathf.Lerp( lastOffset.x, startPosition.x - endPosition.x, moveTimer/moveTimerMax );
				currentSliderOffset.y = Mathf.Lerp( lastOffset.y, startPosition.y - endPosition.y, moveTimer/moveTimerMax );
			}
		}

		if( FBFriendsData != null )
		{
			for( int i = 0; i < FBFriendsData.Count; i++ )
			{
				// Row y relative to sliderTopPoint, using the raw offsets without limits. An
				// active row beyond ±6.5 is marked inactive. Both branches apply the same position
				// formula, so every row is repositioned.
				if( ( FBFriendsData[ i ].isActive && ( sliderTopPoint - i*rowHeight - allSliderOffset.y - currentSliderOffset.y ) > 6.5f ) || ( sliderTopPoint - i*rowHeight - allSliderOffset.y - currentSliderOffset.y ) < -6.5f )
				{
					FBFriendsData[ i ].isActive = false;
					FBFriendsData[ i ].rowTransform.localPosition = new Vector3( MainMenu.GetSameCardPosition( 1 ), sliderTopPoint - i*rowHeight + Mathf.Min( Mathf.Max( -allSliderOffset.y - currentSliderOffset.y, 0 ) + topLimit, FriendsDataHeight ) + botLimit, 0.0f );
				}
				else
				{
					FBFriendsData[ i ].isActive = true;
				}
				if( FBFriendsData[ i ].isActive )
				{
					FBFriendsData[ i ].rowTransform.localPosition = new Vector3( MainMenu.GetSameCardPosition( 1 ), sliderTopPoint - i*rowHeight + Mathf.Min( Mathf.Max( -allSliderOffset.y - currentSliderOffset.y, 0 ) + topLimit, FriendsDataHeight ) + botLimit, 0.0f );
				}

			}
		}
	}

	/// <summary>
	/// Acts only on ButtonUp, and attaches the map menu in interface slot 2.
	/// </summary>
	public static void TrainingBattleButtonDelegate( GameObject clickedObject, MouseInput.MouseState currentMouseState )
	{
		if( currentMouseState == MouseInput.MouseState.ButtonUp )
		{
			MenuProcessor.AttachInterface( 2, "MapMenu", false );
		}
	}
}

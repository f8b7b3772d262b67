/*
 * Builds and drives the tournament bracket screen: a fifteen-slot avatar tree joined by line
 * sprites, seven animated sword markers, three award badges, a leave-confirmation dialog, a
 * waiting indicator and a winner cup. CreateTournamentMenu builds the hierarchy once and stores
 * the pieces in static fields, which OnMenuShowing, the click handlers and the animation code then
 * read. On each show, OnMenuShowing picks which parts are visible from TournamentManager's state.
 * PlayFinishAnimation must run before Update can animate: it collects the grid renderers and their
 * starting alphas. Update then fades the grid out over one second and, over a second second,
 * enlarges the winner avatar and slides the cup into view.
 */
using UnityEngine;
using System.Collections.Generic;

public class TournamentMenu : MonoBehaviour
{
	/// <summary>
	/// Set by the show and hide callbacks; Update does nothing while this is false.
	/// </summary>
	public static bool isMenuShowed = false;
	/// <summary>
	/// Slots 0–7 form the bottom row, 8–11 the second row, 12–13 the third row and 14 the top
	/// winner slot, as placed in CreateAvatarObjects.
	/// </summary>
	public static GameObject[] avatarsObjects = new GameObject[15];
	public static GameObject[] swordsObjects = new GameObject[7];
	/// <summary>
	/// Entries 0–3 join bottom-row pairs, 4–5 join second-row pairs, 6 is the triple joint under
	/// the final and 7 is the vertical line up to slot 14.
	/// </summary>
	public static GameObject[] linesObjects = new GameObject[8];
	private const float zPosition = 19f;
	public static GameObject firstSizeAward,secondSizeAward,thirdSizeAward,winnerLabel,leaveTournamentSection, waitLabel, tournamentInterface, mainWinObject, rightRibbon, awardSize, winPicture, winPictureRu;
	public static TextMesh winnerNameMesh,winnerNameShadowMesh;
	/// <summary>
	/// Both values are shared across the two phases of Update; the timer counts 0 to 1 once per
	/// phase.
	/// </summary>
	public static bool isNeedPlayFinishAnimation = false;
	public static float finishAnimationTimer = 0f;
	/// <summary>
	/// True while the leave dialog replaces the bracket; OnBackPressed reads it to decide whether
	/// back dismisses the dialog.
	/// </summary>
	public static bool isLeaveQueryShowed = false;

	/// <summary>
	/// Returns the interface already registered under menuName, if there is one; only the first
	/// call builds the objects and assigns the static fields. The other methods in this class
	/// depend on those fields being set.
	/// </summary>
	public static GameObject CreateTournamentMenu(string menuName)
	{
		GameObject newInterface = MenuProcessor.GetInterface(menuName);
		if(newInterface == null)
		{
			newInterface = new GameObject(menuName);

			GameObject backButton = MainMenu.CreateSmallButton("BackFromTournamentMenu","close.png",OnBackPressed,true);
			// The delegate anchors the button to the right edge: SpriteCreator's real x for 1
			// minus a small width, so the button keeps its place when the screen size changes.
			OnResize.AddTrackedObject(backButton.transform,delegate(Transform objectTransform) {
				objectTransform.localPosition = new Vector3(SpriteCreator.getRealXCoordinate(1f) - SpriteCreator.getTrueRealSizeX(0.045f),4.1f,-0.1f);		
			});
			backButton.transform.parent = newInterface.transform;

			tournamentInterface = new GameObject("MainInterfaceObject");
			tournamentInterface.transform.parent = newInterface.transform;
			tournamentInterface.transform.localPosition = Vector3.zero;

			// Must run after tournamentInterface exists, because CreateAvatarObjects parents every
			// avatar to it.
			CreateAvatarObjects();

			// Bundle x positions sit midway between avatar pairs. Avatars 0 and 1 are at -5.56 and
			// -4.01, and bundle 1 sits at -4.792. The false flag turns the angle piece the other
			// way, so each pair of bundles meets its neighbour.
			linesObjects[0] = CreateLinesBundle("Bundle1");
			linesObjects[0].transform.parent = tournamentInterface.transform;
			linesObjects[0].transform.localPosition = new Vector3(-4.792f,-1.94f,zPosition);

			linesObjects[1] = CreateLinesBundle("Bundle2",false);
			linesObjects[1].transform.parent = tournamentInterface.transform;
			linesObjects[1].transform.localPosition = new Vector3(-1.685f,-1.94f,zPosition);

			linesObjects[2] = CreateLinesBundle("Bundle3");
			linesObjects[2].transform.parent = tournamentInterface.transform;
			linesObjects[2].transform.localPosition = new Vector3(1.725f,-1.94f,zPosition);

			linesObjects[3] = CreateLinesBundle("Bundle4",false);
			linesObjects[3].transform.parent = tournamentInterface.transform;
			linesObjects[3].transform.localPosition = new Vector3(4.83f,-1.94f,zPosition);

			// Second-row bundles use a shorter vertical line, 109 instead of the default 135.68,
			// and a wider angle tail, 195, so they reach the avatars that sit further apart.
			linesObjects[4] = CreateLinesBundle("Bundle5",true,109f,195f);
			linesObjects[4].transform.parent = tournamentInterface.transform;
			linesObjects[4].transform.localPosition = new Vector3(-3.235f,-0.537f,zPosition);

			linesObjects[5] = CreateLinesBundle("Bundle6",false,109f,195f);
			linesObjects[5].transform.parent = tournamentInterface.transform;
			linesObjects[5].transform.localPosition = new Vector3(3.283f,-0.537f,zPosition);

			linesObjects[6] = CreateTripleJoint(50f);
			linesObjects[6].transform.parent = tournamentInterface.transform;
			linesObjects[6].transform.localPosition = new Vector3(0.025f,0.618f,zPosition);

			linesObjects[7] = CreateVerticalLine(100f);
			linesObjects[7].transform.parent = tournamentInterface.transform;
			linesObjects[7].transform.localPosition = new Vector3(0.025f,0.6828f,zPosition);

			// The three badges share one position but differ slightly in x. OnMenuShowing shows
			// only the one that matches the tournament type.
			firstSizeAward = CreateAwardObject("FirstSizeAward","tourney_3.png","tourney_back50%_3.png",GetPrizeString(TournamentManager.prizeGoldCount[0]));
			firstSizeAward.transform.parent = tournamentInterface.transform;
			firstSizeAward.transform.localPosition = new Vector3(5.283f,1.75f,18.9f);

			secondSizeAward = CreateAwardObject("FirstSizeAward","tourney_2.png","tourney_back50%_2.png",GetPrizeString(TournamentManager.prizeGoldCount[1]));
			secondSizeAward.transform.parent = tournamentInterface.transform;
			secondSizeAward.transform.localPosition = new Vector3(5.331f,1.75f,18.9f);

			thirdSizeAward = CreateAwardObject("FirstSizeAward","tourney_1.png","tourney_back50%_1.png",GetPrizeString(TournamentManager.prizeGoldCount[2]));
			thirdSizeAward.transform.parent = tournamentInterface.transform;
			thirdSizeAward.transform.localPosition = new Vector3(5.188f,1.75f,18.9f);

			CreateSwords();

			winnerLabel = SpriteCreator.createTextLabel("WinnerLabel",Localizations.GetString(Localizations.StringsEnum.Winner),0.15f,TextAnchor.MiddleCenter,TextAlignment.Center,Color.yellow);
			winnerLabel.transform.parent = tournamentInterface.transform;
			winnerLabel.transform.localPosition = new Vector3(0f,-2f,-0.1f);

			leaveTournamentSection = new GameObject("LeaveTournament");
			leaveTournamentSection.transform.parent = newInterface.transform;

			// The leave dialog lives beside tournamentInterface, not inside it, so hiding the
			// bracket does not hide the dialog.
			GameObject leaveBackground = MainMenu.CreateYellowBackground("Background",3.9f,Localizations.GetString(Localizations.StringsEnum.ExitQuestion),0.22f,1.1f,true);
			leaveBackground.transform.parent = leaveTournamentSection.transform;
			OnResize.AddTrackedObject(leaveBackground.transform,delegate(Transform objectTransform) {
				objectTransform.localPosition = new Vector3(0f,0.5f,-0.1f);		
			});

			GameObject hideQueryButton = MainMenu.CreateSmallButton("LeaveTournamentDeny","close.png",OnDenyLeaveClick,true);
			hideQueryButton.transform.parent = leaveBackground.transform;
			hideQueryButton.transform.localPosition = new Vector3(-1.2f,-1.5f,-0.1f);

			GameObject leaveQueryButton = MainMenu.CreateSmallButton("LeaveTournamentConfirm","yes.png",OnConfirmLeaveClick,true);
			leaveQueryButton.transform.parent = leaveBackground.transform;
			leaveQueryButton.transform.localPosition = new Vector3(1.2f,-1.5f,-0.1f);

			waitLabel = MainMenu.CreateYellowBackground("Background",3f,Localizations.GetString(Localizations.StringsEnum.WaitRival),0.18f,0.65f,true);
			waitLabel.transform.parent = tournamentInterface.transform;
			OnResize.AddTrackedObject(waitLabel.transform,delegate(Transform objectTransform) {
				objectTransform.localPosition = new Vector3(0f,-3.8f,-0.1f);		
			});

			GameObject newWaitingPoints = WaitingPoints.CreateWaitingPoints("WaitingPoins");
			newWaitingPoints.transform.parent = tournamentInterface.transform;
			newWaitingPoints.transform.localPosition = new Vector3(0f,-3.4f,-0.1f);
			// Kept so OnMenuShowing can switch the indicator on or off from its
			// isNeedAnimateWaiting flag.
			pointsScript = newWaitingPoints.GetComponent<WaitingPoints>();

			mainWinObject = new GameObject("MainWinObject");
			mainWinObject.transform.parent = tournamentInterface.transform;
			// The cup starts below the bracket at y -6. Update slides it to -1.18 during the
			// second finish phase, and OnMenuShowing puts it back here.
			mainWinObject.transform.localPosition = new Vector3(0f,-6f,zPosition);

			GameObject leftWinPart = SpriteCreator.CreateSpriteFromAtlas("LeftCupPart","Atlases/Interface3","victory_cup_1.png",new Vector2(1f,0.5f),0.9f,false,true);
			leftWinPart.transform.parent = mainWinObject.transform;
			leftWinPart.transform.localPosition = Vector3.zero;

			GameObject leftWinRibbon = SpriteCreator.CreateSpriteFromAtlas("LeftRibbon","Atlases/Interface3","victory_cup_2.png",new Vector2(1f,0.5f),0.9f,false,true);
			leftWinRibbon.transform.parent = mainWinObject.transform;
			Vector2 ribbonSize = SpriteCreator.GetSpriteSize("Atlases/Interface3","victory_cup_1.png");
			// The left ribbon is offset by the width of one cup half at scale 0.9, so it sits just
			// past the cup's left edge. The right ribbon mirrors this.
			leftWinRibbon.transform.localPosition = new Vector3(-ribbonSize.x*0.9f,0.267f,0f);

			// Both language variants are created and hang from the left ribbon. OnMenuShowing
			// enables exactly one of them.
			winPicture = SpriteCreator.CreateSpriteFromAtlas("WinLabelPicture","Atlases/Interface3","victory_en.png",0.9f);
			winPicture.transform.parent = leftWinRibbon.transform;
			winPicture.transform.localPosition = new Vector3(-1.75f,0f,-0.2f);

			winPictureRu = SpriteCreator.CreateSpriteFromAtlas("WinLabelPicture","Atlases/Interface3","victory_ru.png",0.9f);
			winPictureRu.transform.parent = leftWinRibbon.transform;
			winPictureRu.transform.localPosition = new Vector3(-1.75f,0f,-0.2f);

			GameObject rightWinPart = SpriteCreator.CreateSpriteFromAtlas("RightCupPart","Atlases/Interface3","victory_cup_1.png",new Vector2(0f,0.5f),0.9f,false,false);
			rightWinPart.transform.parent = mainWinObject.transform;
			rightWinPart.transform.localPosition = Vector3.zero;

			rightRibbon = SpriteCreator.CreateSpriteFromAtlas("RightRibbon","Atlases/Interface3","victory_cup_2.png",new Vector2(0f,0.5f),0.9f,false,false);
			rightRibbon.transform.parent = mainWinObject.transform;
			rightRibbon.transform.localPosition = new Vector3(ribbonSize.x*0.9f,0.267f,0f);

			GameObject nameMesh = SpriteCreator.createTextLabel("WinnerName","Игрок",0.2f,TextAnchor.MiddleCenter,TextAlignment.Center,Color.white);
			nameMesh.transform.parent = mainWinObject.transform;
			nameMesh.transform.localPosition = new Vector3(0f,-0.55f,-0.1f);
			winnerNameMesh = nameMesh.GetComponent<TextMesh>();

			// A dark red copy drawn slightly higher and further back than the white name gives a
			// shadow effect. PlayFinishAnimation sets the text of both.
			GameObject nameShadowMesh = SpriteCreator.createTextLabel("WinnerName","Игрок",0.2f,TextAnchor.MiddleCenter,TextAlignment.Center,new Color(100f/255f,0f,0f));
			nameShadowMesh.transform.parent = mainWinObject.transform;
			nameShadowMesh.transform.localPosition = new Vector3(0f,-0.53f,-0.05f);
			winnerNameShadowMesh = nameShadowMesh.GetComponent<TextMesh>();

			// The back callback passes ButtonUp, so it gets past the mouse-state check in
			// OnBackPressed.
			MenuProcessor.RegisterInterface(newInterface,OnMenuShowing,OnMenuHidding,delegate() { OnBackPressed(null,MouseInput.MouseState.ButtonUp); } );
			newInterface.SetActive(false);
		}

		return newInterface;
	}

	public static void OnMenuShowing()
	{
		// Puts the cup back at its hidden start so that a previous finish animation does not leave
		// it in view.
		mainWinObject.transform.localPosition = new Vector3(0f,-6f,zPosition);
		isMenuShowed = true;
		ZeroLevelMenu.UdpateLivesCount();
		tournamentInterface.SetActive(TournamentManager.isTournamentStarted);
		leaveTournamentSection.SetActive(false);
		if(TournamentManager.isTournamentStarted)
		{
			tournamentInterface.SetActive(true);

			// Exactly one of the three badges ends up active, chosen by tournamentType.
			if(TournamentManager.tournamentType == TournamentManager.TournamentPrizeSize.SmallSize)
			{
				thirdSizeAward.SetActive(true);
			}
			else
			{
				thirdSizeAward.SetActive(false);
			}
			if(TournamentManager.tournamentType == TournamentManager.TournamentPrizeSize.MeniudSize)
			{
				secondSizeAward.SetActive(true);
			}
			else
			{
				secondSizeAward.SetActive(false);
			}
			if(TournamentManager.tournamentType == TournamentManager.TournamentPrizeSize.BigSize)
			{
				firstSizeAward.SetActive(true);
			}
			else
			{
				firstSizeAward.SetActive(false);
			}

			// Refreshes every player's graphics before the ready status is sent.
			for(int c = 0;c < TournamentManager.players.Count;c ++)
			{
				TournamentManager.players[c].UpdateGraphics();
			}

			if(pointsScript.isNeedAnimateWaiting)
			{
				pointsScript.gameObject.SetActive(true);
			}
			else
			{
				pointsScript.gameObject.SetActive(false);
			}

			TournamentManager.UpdateSwords();
			// Runs only while a tournament is started, after the bracket has been refreshed.
			TournamentManager.SendReadyStatus();
		}
		else
		{
			tournamentInterface.SetActive(false);
		}
		

		if(TournamentManager.isTournamentFinished)
		{
			winnerLabel.SetActive(true);
		}
		else
		{
			winnerLabel.SetActive(false);
		}

		if(Localizations.currentLanguage == BaseFunctions.SystemLanguages.Russian)
		{
			winPictureRu.SetActive(true);
			winPicture.SetActive(false);
		}
		else
		{
			winPictureRu.SetActive(false);
			winPicture.SetActive(true);
		}
	}

	public static void OnMenuHidding()
	{
		isMenuShowed = false;
	}

	public static void OnBackPressed(GameObject clickedObject,MouseInput.MouseState currentMouseState)
	{
		// Acts only on release. There are three cases: with the dialog open, back closes it. In a
		// running, unfinished tournament, back opens the dialog. Otherwise back returns straight
		// to the main menu.
		if(currentMouseState == MouseInput.MouseState.ButtonUp)
		{
			if(!isLeaveQueryShowed)
			{
				if(TournamentManager.isTournamentStarted && !TournamentManager.isTournamentFinished)
				{
					tournamentInterface.SetActive(false);
					leaveTournamentSection.SetActive(true);
					isLeaveQueryShowed = true;
				}
				else if(TournamentManager.isTournamentFinished || !TournamentManager.isTournamentStarted)
				{
					MenuProcessor.AttachInterface((int)MenuProcessor.PossibleInterface.Up,"MainMenu",false);
				}
			}
			else
			{
				OnDenyLeaveClick(null,MouseInput.MouseState.ButtonUp);
			}
		}
	}

	public static void OnConfirmLeaveClick(GameObject clickedObject,MouseInput.MouseState currentMouseState)
	{
		if(currentMouseState == MouseInput.MouseState.ButtonUp)
		{
			// Detaches the player before switching menus. This is the same call Update makes when
			// the finish animation ends.
			TournamentManager.DetachPlayerFromTournament();
			MenuProcessor.AttachInterface((int)MenuProcessor.PossibleInterface.Up,"MainMenu",false);
		}
	}

	public static void OnDenyLeaveClick(GameObject clickedObject,MouseInput.MouseState currentMouseState)
	{
		if(currentMouseState == MouseInput.MouseState.ButtonUp)
		{
			tournamentInterface.SetActive(true);
			leaveTournamentSection.SetActive(false);
			isLeaveQueryShowed = false;
		}
	}

	/// <summary>
	/// Any earlier avatars are destroyed first, so calling this again rebuilds the tree instead of
	/// leaking objects.
	/// </summary>
	public static void CreateAvatarObjects()
	{
		for(int c = 0;c < avatarsObjects.Length;c ++)
		{
			if(avatarsObjects[c] != null)
			{
				UnityEngine.Object.DestroyImmediate(avatarsObjects[c]);
			}
		}

		for(int c = 0;c < 8;c ++)
		{
			avatarsObjects[c] = TournamentPlayer.CreateNewPlayer(c,false,string.Empty,-1,1);
			avatarsObjects[c].transform.parent = tournamentInterface.transform;
			// The x step is 1.55 with an extra 0.32 gap after the first four. For example, c=3
			// gives -5.56+4.65 = -0.91 and c=4 gives -5.56+6.2+0.32 = 0.96. These are the x values
			// of slots 12 and 13.
			avatarsObjects[c].transform.localPosition = new Vector3(-5.56f + 1.55f*c + (c > 3 ? 0.32f : 0f),-1.94f,18.9f);
		}

		avatarsObjects[8] = TournamentPlayer.CreateNewPlayer(8,false,string.Empty,-1,1);
		avatarsObjects[8].transform.parent = tournamentInterface.transform;
		avatarsObjects[8].transform.localPosition = new Vector3(-4.01f,-0.53f,18.9f);

		avatarsObjects[9] = TournamentPlayer.CreateNewPlayer(9,false,string.Empty,-1,1);
		avatarsObjects[9].transform.parent = tournamentInterface.transform;
		avatarsObjects[9].transform.localPosition = new Vector3(-2.46f,-0.53f,18.9f);

		avatarsObjects[10] = TournamentPlayer.CreateNewPlayer(10,false,string.Empty,-1,1);
		avatarsObjects[10].transform.parent = tournamentInterface.transform;
		avatarsObjects[10].transform.localPosition = new Vector3(2.51f,-0.53f,18.9f);

		avatarsObjects[11] = TournamentPlayer.CreateNewPlayer(11,false,string.Empty,-1,1);
		avatarsObjects[11].transform.parent = tournamentInterface.transform;
		avatarsObjects[11].transform.localPosition = new Vector3(4.06f,-0.53f,18.9f);

		avatarsObjects[12] = TournamentPlayer.CreateNewPlayer(12,false,string.Empty,-1,1);
		avatarsObjects[12].transform.parent = tournamentInterface.transform;
		avatarsObjects[12].transform.localPosition = new Vector3(-0.91f,0.64f,18.9f);

		avatarsObjects[13] = TournamentPlayer.CreateNewPlayer(13,false,string.Empty,-1,1);
		avatarsObjects[13].transform.parent = tournamentInterface.transform;
		avatarsObjects[13].transform.localPosition = new Vector3(0.96f,0.64f,18.9f);

		// Only slot 14 is created with true as the second argument, which sets the top winner slot
		// apart from the others.
		avatarsObjects[14] = TournamentPlayer.CreateNewPlayer(14,true,string.Empty,-1,1);
		avatarsObjects[14].transform.parent = tournamentInterface.transform;
		avatarsObjects[14].transform.localPosition = new Vector3(0.025f,2f,18.9f);
	}

	/// <summary>
	/// The centre joint is pivoted at the bottom centre. Each tail is anchored at its inner end,
	/// 0.037 from the centre, and stretched along x by horizontalSize, so the tails grow outward.
	/// </summary>
	public static GameObject CreateTripleJoint(float horizontalSize = 33f)
	{
		GameObject jointObject = new GameObject("TripleJointObject");

		GameObject centerObject = SpriteCreator.CreateSpriteFromAtlas("CenterPart","Atlases/Interface2","tourney_table_joint.png",new Vector2(0.5f,0f),1f,false,false);
		centerObject.transform.parent = jointObject.transform;
		centerObject.transform.localPosition = Vector3.zero;

		GameObject leftTailObject = SpriteCreator.CreateSpriteFromAtlas("LeftPart","Atlases/Interface2","tourney_table_tail.png",new Vector2(1f,0f),1f,false,false);
		leftTailObject.transform.parent = jointObject.transform;
		leftTailObject.transform.localPosition = new Vector3(-0.037f,0f,0f);
		leftTailObject.transform.localScale = new Vector3(horizontalSize,1f,1f);

		GameObject rightTailObject = SpriteCreator.CreateSpriteFromAtlas("RightPart","Atlases/Interface2","tourney_table_tail.png",new Vector2(0f,0f),1f,false,false);
		rightTailObject.transform.parent = jointObject.transform;
		rightTailObject.transform.localPosition = new Vector3(0.037f,0f,0f);
		rightTailObject.transform.localScale = new Vector3(horizontalSize,1f,1f);

		return jointObject;
	}

	/// <summary>
	/// Reuses the horizontal tail sprite. It is stretched along x, then rotated 90 degrees, so the
	/// length lies along y and grows from the pivot's end.
	/// </summary>
	public static GameObject CreateVerticalLine(float heighMultiplier = 135.68f)
	{
		GameObject verticalLineObject = SpriteCreator.CreateSpriteFromAtlas("VerticalLine","Atlases/Interface2","tourney_table_tail.png",new Vector2(0f,0.5f),1f,false,false);
		verticalLineObject.transform.localScale = new Vector3(heighMultiplier,1f,1f);
		verticalLineObject.transform.localEulerAngles = new Vector3(0f,0f,90f);

		return verticalLineObject;
	}


	/// <summary>
	/// isRightAngle picks the corner pivot (x 0.2 or 0.8) and the side the tail extends to. The
	/// tail starts 0.1111 away on that side and is stretched by horizontalSize.
	/// </summary>
	public static GameObject CreateAngleJoint(bool isRightAngle = true,float horizontalSize = 25f)
	{
		GameObject jointObject = new GameObject("AngleJointObject");

		GameObject angleObject = SpriteCreator.CreateSpriteFromAtlas("AnglePart","Atlases/Interface2","tourney_table_angle.png",new Vector2(isRightAngle ? 0.2f : 0.8f,1f),1f,false,!isRightAngle);
		angleObject.transform.parent = jointObject.transform;
		angleObject.transform.localPosition = Vector3.zero;

		GameObject tailObject = SpriteCreator.CreateSpriteFromAtlas("RightPart","Atlases/Interface2","tourney_table_tail.png",new Vector2(isRightAngle ? 0f : 1f,1f),1f,false,false);
		tailObject.transform.parent = jointObject.transform;
		tailObject.transform.localPosition = new Vector3(0.1111f*(isRightAngle ? 1f : -1f),0f,0f);
		tailObject.transform.localScale = new Vector3(horizontalSize,1f,1f);

		return jointObject;
	}

	/// <summary>
	/// Stacks a triple joint at the bottom, a vertical line starting at y 0.0648, and an angle
	/// joint on top whose height follows the line.
	/// </summary>
	public static GameObject CreateLinesBundle(string lineBundleName,bool isRightDirection = true,float height = 135.68f,float horizontalSize = 25f)
	{
		GameObject bundleObject = new GameObject(lineBundleName);

		GameObject tripleObject = CreateTripleJoint(33f);
		tripleObject.transform.parent = bundleObject.transform;
		tripleObject.transform.localPosition = new Vector3(0f,0f,0f);

		tripleObject = CreateVerticalLine(height);
		tripleObject.transform.parent = bundleObject.transform;
		tripleObject.transform.localPosition = new Vector3(0f,0.0648f,0f);

		Vector2 angleSize = SpriteCreator.GetSpriteSize("Atlases/Interface2","tourney_table_angle.png");

		tripleObject = CreateAngleJoint(isRightDirection,horizontalSize);
		tripleObject.transform.parent = bundleObject.transform;
		// The span between the line start and the angle is scaled by height/135.68. At the default
		// height the factor is 1, so y = 1.3952 - a + 0.0648 + a = 1.46 for any angle height a. At
		// height 109 only the (1.3952 - a) part shrinks, by about 0.803.
		tripleObject.transform.localPosition = new Vector3(0f,(1.3952f - angleSize.y)*(height/135.68f) + 0.0648f + angleSize.y,0f);

		return bundleObject;
	}

	public static GameObject CreateAwardObject(string objectName,string awardIconPng,string awardBackgroundPng,string awardPrize)
	{
		GameObject rootObject = new GameObject(objectName);

		GameObject iconObject = SpriteCreator.CreateSpriteFromAtlas("AwardIcon","Atlases/Interface2",awardIconPng,0.85f);
		iconObject.transform.parent = rootObject.transform;
		iconObject.transform.localPosition = new Vector3(0f,0f,-0.1f);

		GameObject ribbonObject = SpriteCreator.CreateSpriteFromAtlas("AwardRibbon","Atlases/Interface3","victory_cup_small.png",1f);
		ribbonObject.transform.parent = rootObject.transform;

		// The ribbon offset is picked by comparing the formatted prize text. Any other prize
		// string leaves the ribbon where it was created.
		if(awardPrize == "30.000")
		{
			ribbonObject.transform.localPosition = new Vector3(-0.456f,-0.192f,-0.2f);
		}
		else if(awardPrize == "18.000")
		{
			ribbonObject.transform.localPosition = new Vector3(-0.269f,-0.77f,-0.2f);
		}
		else if(awardPrize == "6.000")
		{
			ribbonObject.transform.localPosition = new Vector3(-0.246f,-0.639f,-0.2f);
		}

		// The label is half size and parented to the ribbon, so it moves with whichever offset was
		// chosen.
		GameObject letterObject = CreateAwardSizeLabel(awardPrize,0.5f);
		letterObject.transform.parent = ribbonObject.transform;
		letterObject.transform.localPosition = new Vector3(-0.4f,0f,-0.1f);

		return rootObject;
	}

	public static void CreateSwords()
	{
		for(int c = 0;c < swordsObjects.Length;c ++)
		{
			// Each of the seven markers gets its own SpriteAnimation, built from five Vector2
			// values whose y steps from 0.8 down to 0 by 0.2.
			GameObject newPlayerObject = SpriteCreator.createTexturedSprite("SwordsOnButton"+c.ToString(),new Vector2(0.5f,0.5f),Resources.Load("Interface/Materials/SwordsOnButton") as Material,false,new Vector2(0.5f,0.5f),false,false);
			newPlayerObject.transform.parent = tournamentInterface.transform;

			SpriteAnimation createdAnimation = newPlayerObject.AddComponent<SpriteAnimation>();
			createdAnimation.Initialize (0.1f,2f,
				new Vector2[5]{new Vector2 (0f,0.8f), new Vector2 (0f,0.6f), new Vector2 (0f,0.4f),
					new Vector2 (0f,0.2f), new Vector2 (0f,0f)});

			swordsObjects[c] = newPlayerObject;
		}
		// The sword x values match the line bundles and the triple joint, so each marker sits on a
		// junction, a little above the line z.
		swordsObjects[0].transform.localPosition = new Vector3(-4.8f,-1.92f,18.8f);
		swordsObjects[1].transform.localPosition = new Vector3(-1.685f,-1.92f,18.8f);
		swordsObjects[2].transform.localPosition = new Vector3(1.725f,-1.92f,18.8f);
		swordsObjects[3].transform.localPosition = new Vector3(4.83f,-1.92f,18.8f);
		swordsObjects[4].transform.localPosition = new Vector3(-3.235f,-0.51f,18.8f);
		swordsObjects[5].transform.localPosition = new Vector3(3.28f,-0.51f,18.8f);
		swordsObjects[6].transform.localPosition = new Vector3(0.025f,0.645f,18.8f);
	}

	/// <summary>
	/// gridRenderers and lastAlpha are parallel lists: index c in one matches index c in the other.
	/// Update depends on both having the same length and order.
	/// </summary>
	public static List<Renderer> gridRenderers = new List<Renderer>();
	public static List<float> lastAlpha = new List<float>();
	public static bool isGridHidden = false;
	public static Color forHideGrid = new Color(1f,1f,1f,1f);

	public static void CollectGridRenderers()
	{
		gridRenderers.Clear();
		// Every linesObjects entry must already exist, so this can only run after
		// CreateTournamentMenu has built the bracket.
		for(int c = 0;c < linesObjects.Length;c ++)
		{
			gridRenderers.AddRange(linesObjects[c].GetComponentsInChildren<Renderer>());
		}

		// Stops before the last index, so slot 14 is left out of the fade. The winner avatar stays
		// visible and is scaled up instead.
		for(int c = 0;c < avatarsObjects.Length - 1;c ++)
		{
			gridRenderers.AddRange(avatarsObjects[c].GetComponentsInChildren<Renderer>());
		}

		for(int c = 0;c < swordsObjects.Length;c ++)
		{
			gridRenderers.AddRange(swordsObjects[c].GetComponentsInChildren<Renderer>());
		}

		gridRenderers.AddRange(firstSizeAward.GetComponentsInChildren<Renderer>());
		gridRenderers.AddRange(secondSizeAward.GetComponentsInChildren<Renderer>());
		gridRenderers.AddRange(thirdSizeAward.GetComponentsInChildren<Renderer>());
	}

	/// <summary>
	/// Collects the renderers again and sets each material colour to opaque white, which undoes a
	/// fade left by the finish animation.
	/// </summary>
	public static void ResetGridAlpha()
	{
		CollectGridRenderers();

		for(int c = 0;c < gridRenderers.Count;c ++)
		{
			gridRenderers[c].material.color = Color.white;
		}
	}

	public static void PlayFinishAnimation()
	{
		CollectGridRenderers();
		lastAlpha.Clear();
		// Records each renderer's alpha at the start so the fade starts from the current value,
		// not from 1.
		for(int c = 0;c < gridRenderers.Count;c ++)
		{
			lastAlpha.Add(gridRenderers[c].material.color.a);
		}
		
		isNeedPlayFinishAnimation = true;
		// Hides the winner slot's name, because the cup shows the winner's name in the two text
		// meshes set below.
		avatarsObjects[14].GetComponent<TournamentPlayer>().HideName();
		
		if(awardSize != null)
		{
			UnityEngine.Object.DestroyImmediate(awardSize);
		}

		// The award label is destroyed and rebuilt on every call. Its prize is indexed by the
		// tournament type cast to an int.
		awardSize = CreateAwardSizeLabel(GetPrizeString(TournamentManager.prizeGoldCount[(int)TournamentManager.tournamentType]));
		awardSize.transform.parent = rightRibbon.transform;
		awardSize.transform.localPosition = new Vector3(1.55f,0f,-0.2f);

		// Both meshes copy the text of player 14, the top slot in the bracket.
		winnerNameMesh.text = TournamentManager.players[14].playerNameMesh.text;
		winnerNameShadowMesh.text = TournamentManager.players[14].playerNameMesh.text;

		// Resetting this makes Update start with the fade phase.
		isGridHidden = false;
	}

	/// <summary>
	/// Puts one point before the last three digits once the number has more than three digits. For
	/// example, 30000 gives "30.000" and 999 stays "999". Longer numbers still get only one point,
	/// so 1234567 gives "1234.567".
	/// </summary>
	public static string GetPrizeString(int prizeCount)
	{
		string prizeString = prizeCount.ToString();
		if(prizeString.Length > 3)
		{
			prizeString = prizeString.Insert(prizeString.Length - 3,".");
		}
		return prizeString;
	}

	public static GameObject CreateAwardSizeLabel(string labelText,float labelSize = 1f)
	{
		float currentOffset = 0f;

		GameObject rootObejct = new GameObject("PrizeSize");
		GameObject offsetObject = new GameObject("OffsetObject");
		offsetObject.transform.parent = rootObejct.transform;

		// Characters are read from last to first. Each sprite is anchored at its right edge and
		// placed at -currentOffset, so the digits build leftward from zero. For "6.000" the order
		// is 0, 0, 0, point, 6.
		for(int c = 0;c < labelText.Length;c ++)
		{
			string picName = "number_" + labelText[labelText.Length - 1 - c].ToString() + "_big.png";

			// The point has its own sprite name. Every other character maps straight to
			// number_<char>_big.png.
			if(labelText[labelText.Length - 1 - c] == '.')
			{
				picName = "number_point_big.png";
			}

			GameObject letterObject = SpriteCreator.CreateSpriteFromAtlas("Letter"+c.ToString(),"Atlases/Interface3",picName,new Vector2(1f,0f),labelSize);
			letterObject.transform.parent = offsetObject.transform;
			letterObject.transform.localPosition = new Vector3(-currentOffset,0f,0f);
			letterObject.layer = LayerMask.NameToLayer("Interface");

			// The offset grows by the scaled glyph width plus a 0.01 gap, so after the loop it
			// equals the full label width.
			currentOffset += SpriteCreator.GetSpriteSize("Atlases/Interface3",picName).x*labelSize;
			currentOffset += 0.01f;
		}

		// Shifting right by half the width centres the label on the root. Shifting down by half
		// the height of the zero glyph centres it vertically.
		offsetObject.transform.localPosition = new Vector3(currentOffset/2f,-SpriteCreator.GetSpriteSize("Atlases/Interface3","number_0_big.png").y/2f*labelSize,0f);

		return rootObejct;
	}

	public static WaitingPoints pointsScript;

	/// <summary>
	/// Runs the finish animation as two phases of one second each, both timed by
	/// finishAnimationTimer.
	/// </summary>
	private void Update()
	{
		if(isMenuShowed)
		{
			if(isNeedPlayFinishAnimation)
			{
				if(!isGridHidden)
				{
					// Phase one: the alpha of each grid renderer goes from its recorded value to 0
					// as the timer reaches 1.
					if(finishAnimationTimer < 1f)
					{
						finishAnimationTimer += Time.deltaTime;
						// The overshoot is clamped to 1 so the last frame in the loop below draws
						// the grid fully transparent before the phase ends.
						if(finishAnimationTimer > 1f)
						{
							finishAnimationTimer = 1f;

							isGridHidden = true;
						}

						for(int c = 0;c < gridRenderers.Count;c ++)
						{
							forHideGrid.a = Mathf.Lerp(lastAlpha[c],0f,finishAnimationTimer);

							gridRenderers[c].material.color = forHideGrid;
						}

						// The timer is reset only after the final alpha has been applied, so phase
						// two starts from 0.
						if(isGridHidden)
						{
							finishAnimationTimer = 0f;
						}
					}
				}
				else
				{
					// Phase two: the winner avatar grows from scale 1 to 1.9 and the cup rises
					// from y -6 to -1.18.
					if(finishAnimationTimer < 1f)
					{
						finishAnimationTimer += Time.deltaTime;
						if(finishAnimationTimer > 1f)
						{
							finishAnimationTimer = 1f;

							// Clearing the flag before detaching stops further frames. The clamped
							// value of 1 is still applied below, so the end pose is exact.
							isNeedPlayFinishAnimation = false;

							TournamentManager.DetachPlayerFromTournament();
						}

						avatarsObjects[14].transform.localScale = new Vector3(Mathf.Lerp(1f,1.9f,finishAnimationTimer),Mathf.Lerp(1f,1.9f,finishAnimationTimer),Mathf.Lerp(1f,1.9f,finishAnimationTimer));
						mainWinObject.transform.localPosition = Vector3.Lerp(new Vector3(0f,-6f,zPosition),new Vector3(0f,-1.18f,zPosition),finishAnimationTimer);
					}
				}
			}
		}
	}
}

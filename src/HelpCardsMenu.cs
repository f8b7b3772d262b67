/*
 * Runs a timed, scripted tutorial over the skills and cards menus, fading, moving and pulsing a
 * sprite hand, a yellow hint panel and a text label to show where to tap or drag. Every field is
 * static and shared: helpState, pauseTime, pressTimer, pressAnimationTime and currentAnimation
 * describe the current step. Update plays a step by counting pauseTime down, then passing
 * currentAnimation a 0..1 progress until pressTimer reaches pressAnimationTime, and then moving to
 * the next step. Linear steps come from SetParametersForHelpState while isNeedStartGuide is set.
 * Looping demonstrations come from SetParametersForHelpStateRepeat while an isNeedRepeat flag is
 * set, and the public Stop methods, which this class never calls itself, end a loop and return to
 * the linear steps.
 */
using UnityEngine;
using System.Collections.Generic;

public class HelpCardsMenu : MonoBehaviour {

    /// <summary>
    /// Signature shared by every step animation; the argument is the progress 0..1 that Update
    /// computes as pressTimer / pressAnimationTime.
    /// </summary>
    public delegate void AnimationDelegate( float ainmationTime );

    /// <summary>
    /// Elapsed animation time of the current step, clamped by Update to pressAnimationTime; setting
    /// it equal to pressAnimationTime makes the next Update advance to the following step.
    /// </summary>
    public static float pressTimer = 0.0f;
    /// <summary>
    /// Duration of the current step's animation. Zero makes a step instant: pressTimer &lt; 0 is
    /// never true, so Update advances on the next frame without calling currentAnimation and
    /// without dividing by zero.
    /// </summary>
    public static float pressAnimationTime = 0.2f;
    public static float delayBetweenPress = 0.0f;
    /// <summary>
    /// Reused scale vector; only x and y move between 1.0 and 0.9, and z stays 1.
    /// </summary>
    public static Vector3 handScale = new Vector3( 1.0f, 1.0f, 1.0f );
    public static GameObject helpHand;
    public static GameObject buyCardInfo;

    /// <summary>
    /// True while the linear guide steps run; when false, Update falls through to the repeat loops.
    /// </summary>
    public static bool isNeedStartGuide = false;
    /// <summary>
    /// Delay before the current step's animation starts; Update counts it down before pressTimer
    /// begins to advance.
    /// </summary>
    public static float pauseTime = 0.0f;
    /// <summary>
    /// Current step number, shared by both step tables: values -4..7 are linear guide steps while
    /// isNeedStartGuide is set, and 0..24 are loop steps while a repeat flag is set, so the same
    /// number means different things depending on which flag is active.
    /// </summary>
    public static int helpState = 0;

    /// <summary>
    /// Called every frame with the step's progress; null means the step only waits.
    /// </summary>
    public static AnimationDelegate currentAnimation;
    public static bool isNeedHideBuyButton = false;

    public static TextMesh hintMesh;
    public static Renderer[] yellowFieldRenderers;
    /// <summary>
    /// Shared color whose alpha ShowYellowField and HideYellowField overwrite before applying it to
    /// every panel renderer.
    /// </summary>
    public static Color colorForYellowField = new Color( 1.0f, 1.0f, 1.0f, 1.0f );
    /// <summary>
    /// Endpoints for MoveHandToPosition in world space, set by SetHandMoveTarget.
    /// </summary>
    public static Vector3 startPosition = new Vector3();
    public static Vector3 endPosition = new Vector3();
    /// <summary>
    /// Seconds left before the equip card loop restarts after PauseRepeatEquipCard; Update counts
    /// it down.
    /// </summary>
    public static float simulationPause = 0.0f;
    public static bool isEquipCardSimulationPaused = false;
    public static bool isNeedRepeatScroll = false;
    public static bool isNeedRepeatBuySkillTap = false;
    public static bool isNeedRepeatEquipCard = false;
    public static bool isNeedRepeatExitTap = false;
    /// <summary>
    /// Inclusive bounds of the active loop: Update wraps helpState from repeatEndState + 1 back to
    /// repeatStartState.
    /// </summary>
    public static int repeatStartState = 0;
    public static int repeatEndState = 0;
    /// <summary>
    /// Gap timer between loop passes: the repeat branch of Update plays steps only once it exceeds
    /// 3 seconds, and resets it to 0 on each wrap. Setting it to exactly 3.0 starts the first pass
    /// after one frame, because the test is strictly greater than 3.
    /// </summary>
    public static float repeatTimer = 0.0f;
    /// <summary>
    /// Scratch screen point that is copied into the simulated mouse position.
    /// </summary>
    public static Vector3 convertVector = new Vector3();
    public static Vector3 tempHandPosition;

    /// <summary>
    /// Builds the hand, the yellow panel and the hint label under a new object named menuName and
    /// registers it with MenuProcessor. If MenuProcessor already returns an interface for that
    /// name, the existing object is returned and the static references keep the objects from the
    /// first build.
    /// </summary>
    public static GameObject CreateCardsHelpMenu( string menuName ) {

        GameObject currentHelpObject = MenuProcessor.GetInterface( menuName );

        if( currentHelpObject == null ) {

            currentHelpObject = new GameObject( menuName );            
            Material curentMaterial = Resources.Load( "Interface/Materials/HelpHand" ) as Material;
            Vector2 spriteSize = SpriteCreator.GetSpriteSizeByMaterial( curentMaterial );
            // The hand starts at card 2's x, moved 0.2 to the left, below the cards at depth -1.
            helpHand = SpriteCreator.createTexturedSprite( "HelpHend", spriteSize, curentMaterial, false, new Vector2( 0f, 1f ), false, false );
            helpHand.transform.parent = currentHelpObject.transform;
            helpHand.transform.localPosition = new Vector3( MainMenu.GetSameCardPosition( 2 ) - 0.2f, -2.85f, -1.0f );

            buyCardInfo = MainMenu.CreateYellowBackground( "BuyCardHint", SpriteCreator.getRealSizeX( 0.6f ) / 2, string.Empty, 0.15f, 1.0f, false );
            buyCardInfo.transform.parent = currentHelpObject.transform;
            buyCardInfo.transform.localPosition = new Vector3( MainMenu.GetSameCardPosition( 1 ), 0.8f, -1.0f );
            // Cached so the fade methods can set alpha on every renderer of the panel, including
            // those on its children.
            yellowFieldRenderers = buyCardInfo.GetComponentsInChildren<Renderer>();

            GameObject hintLabel = SpriteCreator.createTextLabel( "HintLabel", string.Empty, 0.2f, TextAnchor.MiddleCenter, TextAlignment.Center, Color.white );
            hintLabel.transform.parent = currentHelpObject.transform;
            // Same x and y as the panel, but at z -2 against the panel's -1.
            hintLabel.transform.localPosition = new Vector3( MainMenu.GetSameCardPosition( 1 ), 0.8f, -2.0f );
            hintMesh = hintLabel.GetComponent<TextMesh>();

            // The first delegate starts the guide from step -4, which hides the normal menu
            // controls; the third delegate does nothing.
            MenuProcessor.RegisterInterface( currentHelpObject,
                delegate {
                    isNeedStartGuide = true;
                    helpState = -4;
                    SetParametersForHelpState( helpState );
                },  null,
                delegate {
                } );

            // Left inactive after creation; the steps only begin once the registered delegate
            // runs.
            currentHelpObject.SetActive( false );
        }

        return currentHelpObject;
    }

    /// <summary>
    /// Fades the panel and the hint text in together; progress 0.5 gives the panel alpha 0.5, and
    /// the text's color comes from MainMenu.GetBrownColor with the same progress.
    /// </summary>
    public static void ShowYellowField( float ainmationTime ) {

        colorForYellowField.a = ainmationTime;
        for( int i = 0; i < yellowFieldRenderers.Length; i++ ) {
            
            yellowFieldRenderers[i].material.color = colorForYellowField;
        }
        ShowHintText( ainmationTime );
    }

    /// <summary>
    /// Mirror of ShowYellowField: alpha is 1 - progress, so progress 0.25 leaves the panel at 0.75.
    /// </summary>
    public static void HideYellowField( float ainmationTime ) {

        colorForYellowField.a = 1.0f - ainmationTime;
        for( int i = 0; i < yellowFieldRenderers.Length; i++ ) {

            yellowFieldRenderers[i].material.color = colorForYellowField;
        }
        HideHintText( ainmationTime );
    }

    /// <summary>
    /// Reads the hand's world position at the moment of the call as the start, and gives the target
    /// the hand's own z so the move changes only x and y. It must therefore be called just before a
    /// move step begins.
    /// </summary>
    public static void SetHandMoveTarget( Vector3 targetPosition ) {

        startPosition = helpHand.transform.position;
        endPosition = targetPosition;
        endPosition.z = startPosition.z;
    }

    /// <summary>
    /// Keeps white RGB and uses the progress as alpha, fading the hand in.
    /// </summary>
    public static void ShowHand( float ainmationTime ) {

        helpHand.renderer.material.color = new Color( 1.0f, 1.0f, 1.0f, ainmationTime );
    }

    public static void HideHand( float ainmationTime ) {

        helpHand.renderer.material.color = new Color( 1.0f, 1.0f, 1.0f, 1.0f - ainmationTime );
    }

    /// <summary>
    /// Straight-line move from startPosition to endPosition; progress 0.5 puts the hand halfway.
    /// </summary>
    public static void MoveHandToPosition( float ainmationTime ) {

        helpHand.transform.position = Vector3.Lerp( startPosition, endPosition, ainmationTime );
    }

    /// <summary>
    /// Moves the hand, converts the same interpolated point to screen coordinates with
    /// SpriteCreator.orthoCamera, and writes it into the first click slot of MouseInput so a
    /// simulated drag follows the hand.
    /// </summary>
    public static void MoveHandToPositionWithMouseSimulation( float ainmationTime ) {

        MoveHandToPosition( ainmationTime );
        convertVector = SpriteCreator.orthoCamera.WorldToScreenPoint( Vector3.Lerp( startPosition, endPosition, ainmationTime ) );
        MouseInput.clickInfo[0].curentMousePositionX = convertVector.x;
        MouseInput.clickInfo[0].curentMousePositionY = convertVector.y;
    }

    /// <summary>
    /// Shrinks the hand from scale 1.0 to 0.9 to mimic a press; progress 0.5 gives 0.95, and
    /// IncreaseHand reverses it.
    /// </summary>
    public static void DecreaseHand( float ainmationTime ) {

        handScale.x = Mathf.Lerp( 1.0f, 0.9f, ainmationTime );
        handScale.y = Mathf.Lerp( 1.0f, 0.9f, ainmationTime );
        helpHand.transform.localScale = handScale;
    }

    public static void IncreaseHand( float ainmationTime ) {

        handScale.x = Mathf.Lerp( 0.9f, 1.0f, ainmationTime );
        handScale.y = Mathf.Lerp( 0.9f, 1.0f, ainmationTime );
        helpHand.transform.localScale = handScale;
    }

    public static void ShowHintText( float ainmationTime ) {

        hintMesh.color = MainMenu.GetBrownColor( ainmationTime ); 
    }

    public static void HideHintText( float ainmationTime ) {

        hintMesh.color = MainMenu.GetBrownColor( 1.0f - ainmationTime );
    }

    /// <summary>
    /// Sets up one linear guide step: how long to wait, how long to animate and which animation to
    /// run. Branches -2, 1, 5 and 7 instead clear isNeedStartGuide and start a loop at its first
    /// step. The steps run in the order -4, -3, -2, then -1, 0, 1 after StopRepeat, then 2, 3, 4, 5
    /// after StopRepeatTap, and 6, 7 after StopRepeatEquipCard.
    /// </summary>
    public static void SetParametersForHelpState( int helpStateIndex ) {

        if( helpStateIndex == -4 ) {

            // Step -4 resets the screen: the panel and the hint start invisible, the hand and the
            // usual menu controls are hidden, and MouseInput enters simulate mode. Its zero
            // durations make Update move to -3 on the next frame.
            for( int i = 0; i < yellowFieldRenderers.Length; i++ ) {

                yellowFieldRenderers[i].material.color = new Color( 1.0f, 1.0f, 1.0f, 0.0f );
            }

            buyCardInfo.SetActive( true );
            isNeedHideBuyButton = true;
            helpHand.SetActive( false );
            ZeroLevelMenu.SetVisibleGoldButton( false );
            SkillsMenu.buttonNo.SetActive( false );

            hintMesh.text = Localizations.GetString( Localizations.StringsEnum.SkillsHintInHelpMenu1 );
            hintMesh.color = new Color( 0.0f, 0.0f, 0.0f, 0.0f );
            currentAnimation = null;
            pressAnimationTime = 0.0f;
            pauseTime = 0.0f;
            SkillsMenu.buySkillButton.SetActive( false );
            MouseInput.isSimulateMode = true;
            SkillsMenu.mainSkillsObject.SetActive( false );

        } else if( helpStateIndex == -3 ) {

            // Half a second of stillness, then the panel and the first hint fade in over 0.5 s.
            pauseTime = 0.5f;
            pressAnimationTime = 0.5f;
            currentAnimation = ShowYellowField;

        } else if( helpStateIndex == -2 ) {

            // Leaves the linear guide and loops steps 0..11, which show a tap on each of the three
            // slots. repeatTimer is not changed here, so the first pass waits until it exceeds 3
            // seconds. The loop runs until StopRepeat.
            MouseInput.isSimulateMode = false;
            isNeedRepeatScroll = true;
            isNeedStartGuide = false;
            repeatStartState = 0;
            repeatEndState = 11;
            pauseTime = 0.0f;
            pressAnimationTime = 0.0f;
            currentAnimation = null;
            SetParametersForHelpStateRepeat( repeatStartState );

        } else if( helpStateIndex == -1 ) {

            // Entered after StopRepeat sets helpState to -2; the hand is made invisible and the
            // first hint fades out.
            helpHand.renderer.material.color = new Color( 1.0f, 1.0f, 1.0f, 0.0f );
            pauseTime = 0.0f;
            pressAnimationTime = 0.5f;
            currentAnimation = HideHintText;

        } else if( helpStateIndex == 0 ) {

            pauseTime = 0.0f;
            pressAnimationTime = 0.5f;
            // Puts in the second hint and fades it in over 0.5 s.
            hintMesh.text = Localizations.GetString( Localizations.StringsEnum.SkillsHintInHelpMenu2 );
            currentAnimation = ShowHintText;
            
        } else if( helpStateIndex == 1 ) {

            // Starts the buy skill loop 12..15 while SkillsMenu pulsates its buy button;
            // repeatTimer 3.0 lets the first pass begin after one frame. StopRepeatTap comes back
            // with helpState 1, so the next step is 2.
            SkillsMenu.isNeedPulsateBuyButton = true;
            SkillsMenu.scaler = 0.0f;
            MouseInput.isSimulateMode = false;
            isNeedRepeatScroll = false;
            isNeedStartGuide = false;
            isNeedRepeatBuySkillTap = true;
            repeatStartState = 12;
            repeatEndState = 15;
            pauseTime = 0.0f;
            pressAnimationTime = 0.0f;
            currentAnimation = null;
            repeatTimer = 3.0f;
            SetParametersForHelpStateRepeat( repeatStartState );

        } else if( helpStateIndex == 2 ) {

            pauseTime = 0.0f;
            pressAnimationTime = 0.5f;
            currentAnimation = HideHintText;

        } else if( helpStateIndex == 3 ) {

            hintMesh.text = Localizations.GetString( Localizations.StringsEnum.SkillsHintInHelpMenu3 );
            pauseTime = 0.0f;
            pressAnimationTime = 0.5f;
            currentAnimation = ShowHintText;

        } else if( helpStateIndex == 4 ) {
            
            // Waits 2 seconds before fading the panel and the hint out.
            pauseTime = 2.0f;
            pressAnimationTime = 0.5f;
            currentAnimation = HideYellowField;

        } else if( helpStateIndex == 5 ) {

            // Shows the skills content again and starts the drag loop 16..20.
            SkillsMenu.mainSkillsObject.SetActive( true );
            MouseInput.isSimulateMode = false;
            isNeedRepeatScroll = false;
            isNeedStartGuide = false;
            isNeedRepeatEquipCard = true;
            repeatTimer = 3.0f;
            repeatStartState = 16;
            repeatEndState = 20;
            pauseTime = 0.0f;
            pressAnimationTime = 0.0f;
            currentAnimation = null;
            SetParametersForHelpStateRepeat( repeatStartState );

        } else if( helpStateIndex == 6 ) {

            // Reached after StopRepeatEquipCard; its zero durations make it pass straight on to
            // step 7 on the next frame.
            helpHand.renderer.material.color = new Color( 1.0f, 1.0f, 1.0f, 0.0f );
            pauseTime = 0.0f;
            pressAnimationTime = 0.0f;
            currentAnimation = null;

        } else if( helpStateIndex == 7 ) {

            SkillsMenu.buttonNo.SetActive( true );
            // Places the hand 0.2 above the exit button and turns it 180 degrees around y, then
            // loops the tap on that button through 21..24 until StopRepeatExitTap.
            helpHand.transform.position = new Vector3( SkillsMenu.buttonNo.transform.position.x, SkillsMenu.buttonNo.transform.position.y + 0.2f, helpHand.transform.position.z );
            helpHand.transform.localEulerAngles = new Vector3( 0.0f, 180.0f, 0.0f );
            isNeedRepeatExitTap = true;
            isNeedStartGuide = false;
            repeatStartState = 21;
            repeatEndState = 24;
            pauseTime = 0.0f;
            pressAnimationTime = 0.0f;
            currentAnimation = null;
            SetParametersForHelpStateRepeat( repeatStartState );

        } else {

            // Any other step number ends the linear guide.
            isNeedStartGuide = false;
        }
    }

    /// <summary>
    /// Ends the scroll loop and returns to the guide: with helpState -2 and pressTimer equal to
    /// pressAnimationTime, the next Update increments to -1 and sets it up.
    /// </summary>
    public static void StopRepeat() {

        isNeedRepeatScroll = false;
        helpHand.renderer.material.color = new Color( 1.0f, 1.0f, 1.0f, 0.0f );
        isNeedHideBuyButton = false;
        isNeedStartGuide = true;
        pressTimer = pressAnimationTime;
        helpState = -2;
    }

    /// <summary>
    /// Ends the buy skill loop, stops the pulsating and restores the button's scale; helpState 1
    /// plus a finished timer makes the next Update run step 2.
    /// </summary>
    public static void StopRepeatTap() {

        isNeedHideBuyButton = true;
        SkillsMenu.isNeedPulsateBuyButton = false;
        SkillsMenu.buySkillButton.transform.localScale = Vector3.one;
        isNeedRepeatBuySkillTap = false;
        helpHand.renderer.material.color = new Color( 1.0f, 1.0f, 1.0f, 0.0f );
        isNeedStartGuide = true;
        helpState = 1;
        pressTimer = pressAnimationTime;
    }

    /// <summary>
    /// Ends the drag loop and resumes at step 6 on the next Update; it also clears a pending pause,
    /// so Update does not restart the loop.
    /// </summary>
    public static void StopRepeatEquipCard() {

        helpHand.renderer.material.color = new Color( 1.0f, 1.0f, 1.0f, 0.0f );
        isEquipCardSimulationPaused = false;
        isNeedRepeatEquipCard = false;
        isNeedStartGuide = true;
        pressTimer = pressAnimationTime;
        helpState = 5;
        MouseInput.isSimulateMode = false;
    }

    /// <summary>
    /// Suspends the drag loop for 5 seconds: clearing isNeedRepeatEquipCard idles the repeat
    /// branch, and Update restarts the loop from step 16 once simulationPause runs out.
    /// </summary>
    public static void PauseRepeatEquipCard() {

        simulationPause = 5.0f;
        isEquipCardSimulationPaused = true;
        MouseInput.isSimulateMode = false;
        isNeedRepeatEquipCard = false;
        helpHand.renderer.material.color = new Color( 1.0f, 1.0f, 1.0f, 0.0f );
    }

    /// <summary>
    /// Finishes the guide by clearing isNeedStartGuide and the exit tap loop, so after the normal
    /// sequence Update has nothing left to play. The completion is stored in the player
    /// preferences, sent through ServerOperations and logged as a Guide event.
    /// </summary>
    public static void StopRepeatExitTap() {

        isNeedHideBuyButton = false;
        isNeedStartGuide = false;
        isNeedRepeatExitTap = false;
        hintMesh.text = string.Empty;
                        
        MainInterface.playerPreferences.isCardsGuideComplete = true;
        ServerOperations.UpdateGuideStatus( 3 );

        string flurryEvent = "Guide";
        Dictionary<string, string> eventInfo = new Dictionary<string, string>();
        eventInfo.Add( "status", "skills_completed" );
        FlurryComponent.LogEventWithParams( flurryEvent, eventInfo );

        ZeroLevelMenu.SetVisibleGoldButton( true );
    }

    /// <summary>
    /// Sets up one loop step. Update increments helpState between calls, so only the entry steps 0,
    /// 12, 16 and 21 assign helpState themselves, replacing the linear number they were entered
    /// from. Each tap is shown as fade in, shrink, grow, fade out.
    /// </summary>
    public static void SetParametersForHelpStateRepeat( int helpStateIndex ) {
        
        if( helpStateIndex == 0 ) {

            helpState = 0;
            helpHand.SetActive( true );
            helpHand.renderer.material.color = new Color( 1.0f, 1.0f, 1.0f, 0.0f );
            // First scroll tap at card 0; steps 4 and 8 repeat the same sequence for cards 1 and
            // 2.
            helpHand.transform.localPosition = new Vector3( MainMenu.GetSameCardPosition( 0 ) - 0.2f, -3.0f, -1.0f );
            pauseTime = 0.5f;
            pressAnimationTime = 0.5f;
            currentAnimation = ShowHand;

        } else if( helpStateIndex == 1 || helpStateIndex == 5 || helpStateIndex == 9 ) {

            pauseTime = 0.5f;
            pressAnimationTime = 0.2f;
            currentAnimation = DecreaseHand;

        } else if( helpStateIndex == 2 || helpStateIndex == 6 || helpStateIndex == 10 ) {

            // Makes the tap that the hand mimics by sending ButtonUp to OnShieldsSelect: step 2
            // picks slot 0, step 6 slot 1 and step 10 slot 2.
            CardsSlider.currentScript.OnShieldsSelect( CardsSlider.currentScript.slotButton[helpStateIndex == 10 ? 2 : helpStateIndex == 2 ? 0 : 1], 
                                                       MouseInput.MouseState.ButtonUp );
            pauseTime = 0.0f;
            pressAnimationTime = 0.2f;
            currentAnimation = IncreaseHand;

        } else if( helpStateIndex == 3 || helpStateIndex == 7 || helpStateIndex == 11 ) {

            pauseTime = 0.0f;
            pressAnimationTime = 0.5f;
            currentAnimation = HideHand;

        } else if( helpStateIndex == 4 ) {

            helpHand.transform.localPosition = new Vector3( MainMenu.GetSameCardPosition( 1 ) - 0.2f, -3.0f, -1.0f );
            pauseTime = 0.5f;
            pressAnimationTime = 0.5f;
            currentAnimation = ShowHand;

        } else if( helpStateIndex == 8 ) {

            helpHand.transform.localPosition = new Vector3( MainMenu.GetSameCardPosition( 2 ) - 0.2f, -3.0f, -1.0f );
            pauseTime = 0.5f;
            pressAnimationTime = 0.5f;
            currentAnimation = ShowHand;

        } else if( helpStateIndex == 12 ) {

            helpState = 12;
            pauseTime = 0.5f;
            pressAnimationTime = 0.5f;
            helpHand.renderer.material.color = new Color( 1.0f, 1.0f, 1.0f, 0.0f );
            // Places the hand 0.2 above the buy skill button, keeping its own z.
            helpHand.transform.position = new Vector3( SkillsMenu.buySkillButton.transform.position.x, SkillsMenu.buySkillButton.transform.position.y + 0.2f, helpHand.transform.position.z );
            currentAnimation = ShowHand;

        } else if( helpStateIndex == 13 ) {

            pauseTime = 0.0f;
            pressAnimationTime = 0.2f;
            currentAnimation = DecreaseHand;

        } else if( helpStateIndex == 14 ) {

            pauseTime = 0.2f;
            pressAnimationTime = 0.2f;
            currentAnimation = IncreaseHand;

        } else if( helpStateIndex == 15 ) {

            pauseTime = 0.5f;
            pressAnimationTime = 0.5f;
            currentAnimation = HideHand;

        } else if( helpStateIndex == 16 ) {

            helpState = 16;
            helpHand.renderer.material.color = new Color( 1.0f, 1.0f, 1.0f, 0.0f );
            // The drag starts from the button of CardsSlider.lastClickedSlot.
            helpHand.transform.localPosition = CardsSlider.currentScript.slotButton[CardsSlider.lastClickedSlot].transform.position;
            pauseTime = 0.5f;
            pressAnimationTime = 0.5f;
            currentAnimation = ShowHand;

        } else if( helpStateIndex == 17 ) {

            pauseTime = 0.5f;
            pressAnimationTime = 0.2f;
            currentAnimation = DecreaseHand;

        } else if( helpStateIndex == 18 ) {

            pauseTime = 0.2f;
            pressAnimationTime = 1.0f;
            // Presses the simulated mouse at the slot button, then drags the hand over 1 second to
            // that slot's card x at y 0.8; MoveHandToPositionWithMouseSimulation keeps the
            // simulated pointer on the hand.
            MouseInput.SimulateMouseButtonDown( CardsSlider.currentScript.slotButton[CardsSlider.lastClickedSlot].transform.position.x,
                                                CardsSlider.currentScript.slotButton[CardsSlider.lastClickedSlot].transform.position.y );
            SetHandMoveTarget( new Vector3( MainMenu.GetSameCardPosition( CardsSlider.lastClickedSlot ) - 0.2f, 0.8f, -1.0f ) );
            currentAnimation = MoveHandToPositionWithMouseSimulation;

        } else if( helpStateIndex == 19 ) {

            // Asks MouseInput to release the simulated button, which ends the drag.
            MouseInput.isNeedSimulateButtonUp = true;
            pauseTime = 0.2f;
            pressAnimationTime = 0.2f;
            currentAnimation = IncreaseHand;

        } else if( helpStateIndex == 20 ) {

            pauseTime = 0.0f;
            pressAnimationTime = 0.5f;
            currentAnimation = HideHand;
            MouseInput.isSimulateMode = false;

        } else if( helpStateIndex == 21 ) {

            helpState = 21;
            pauseTime = 0.0f;
            pressAnimationTime = 0.5f;
            currentAnimation = ShowHand;

        } else if( helpStateIndex == 22 ) {

            pauseTime = 0.5f;
            pressAnimationTime = 0.2f;
            currentAnimation = DecreaseHand;

        } else if( helpStateIndex == 23 ) {

            pauseTime = 0.2f;
            pressAnimationTime = 0.2f;
            currentAnimation = IncreaseHand;

        } else if( helpStateIndex == 24 ) {

            pauseTime = 0.5f;
            pressAnimationTime = 0.5f;
            currentAnimation = HideHand;
        }
    }

    /// <summary>
    /// Runs every frame: first the equip card pause countdown, then either the linear guide or the
    /// active loop.
    /// </summary>
    void Update() {
        if( isEquipCardSimulationPaused ) {

            // Counts the 5-second pause down, then restarts the drag loop the same way step 5
            // does, apart from the menu setup.
            if( simulationPause > 0.0f ) {

                simulationPause -= Time.deltaTime;

            } else {

                isEquipCardSimulationPaused = false;
                isNeedRepeatEquipCard = true;
                repeatTimer = 3.0f;
                repeatStartState = 16;
                repeatEndState = 20;
                pauseTime = 0.0f;
                pressAnimationTime = 0.0f;
                currentAnimation = null;
                SetParametersForHelpStateRepeat( repeatStartState );
            } 
        }

        if( isNeedStartGuide ) {

            // Example: with pauseTime 0.5, pressAnimationTime 0.5 and 50 frames per second, about
            // 25 frames count pauseTime down, then about 25 frames call the animation with 0.04,
            // 0.08 and so on up to 1.0.
            if( pressTimer < pressAnimationTime ) {

                if( pauseTime <= 0.0f ) {

                    pressTimer += Time.deltaTime;
                    // Clamping makes the last call receive exactly 1, so fades and moves end on
                    // their targets.
                    if( pressTimer > pressAnimationTime ) {
                        pressTimer = pressAnimationTime;
                    }
                    if( currentAnimation != null ) {
                        currentAnimation( pressTimer / pressAnimationTime );
                    }

                } else {

                    pauseTime -= Time.deltaTime;
                }

            } else {

                // Step finished: advance and set up the next one. currentAnimation is cleared
                // first, so a step that sets no animation only waits.
                helpState++;
                pressTimer = 0.0f;
                currentAnimation = null;
                SetParametersForHelpState( helpState );
            }
        } else if( isNeedRepeatScroll || isNeedRepeatBuySkillTap || isNeedRepeatEquipCard || isNeedRepeatExitTap ) {

            // Same stepping as the guide branch, but only once repeatTimer exceeds 3 seconds.
            if( repeatTimer > 3.0f ) {

                if( pressTimer < pressAnimationTime ) {

                    if( pauseTime <= 0.0f ) {

                        pressTimer += Time.deltaTime;
                        if( pressTimer > pressAnimationTime ) {
                            pressTimer = pressAnimationTime;
                        }
                        if( currentAnimation != null ) {
                            currentAnimation( pressTimer / pressAnimationTime );
                        }

                    } else {

                        pauseTime -= Time.deltaTime;
                    }

                } else {

                    helpState++;
                    // Wrap example: the scroll loop ends at 11, so 12 resets helpState to 0 and
                    // repeatTimer to 0, which leaves a 3-second gap before the next pass.
                    if( helpState > repeatEndState ) {
                        helpState = repeatStartState;
                        repeatTimer = 0.0f;
                    }
                    pressTimer = 0.0f;
                    currentAnimation = null;
                    SetParametersForHelpStateRepeat( helpState );
                }
            } else {

                repeatTimer += Time.deltaTime;
            }
        }
    }
}

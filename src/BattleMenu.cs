/*
 * Builds and runs the battle screen's interface. It has eight zone buttons, two animated health
 * bars, the fight and leave buttons, a turn countdown, a row of waiting points, dialogs, and the
 * skill and rage widgets. All state sits in static fields, so static methods called from click
 * delegates and MenuProcessor callbacks change that state, while the one BattleMenu component
 * added to the menu root only animates it each frame in Update. CreateBattleMenu must run before
 * anything else; OpenMenu calls it when menuObject is null and registers OnMenuShowing,
 * OnMenuHidding and OnBackPressed. Zone clicks store choices on the battle player, and
 * MakeFightButtonVisible reveals the fight button once every slot is filled. A fight click calls
 * Battle.MadeTurn, and OnTurnComplete resets the zones, damage markers and health bars for the
 * next round.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class BattleMenu : MonoBehaviour 
{
	#region Fields

	#region Main
	//Основные объекты.
	public static GameObject menuObject;
	/// <summary>
	/// The signboard, avatar, flag and name-mesh fields are not written by any method here; the
	/// fields used below are filled by CreateBattleMenu.
	/// </summary>
	public static GameObject left_signboard;
	public static GameObject right_signboard;
	/// <summary>
	/// fightButton is the root the click area is attached to; fightButtonPressed is its child
	/// overlay, shown while the button is held down.
	/// </summary>
	public static GameObject fightButton;
	public static GameObject fightButtonPressed;
	/// <summary>
	/// The leave button's visibility is gated by guide progress in OnMenuShowing, OnTurnComplete
	/// and the delayed first-round callback, with different thresholds.
	/// </summary>
	public static GameObject leaveButton;
	/// <summary>
	/// waitOpponentPoints is the parent of the five waiting points; Update animates them only while
	/// this object is active.
	/// </summary>
	public static GameObject waitOpponentPoints;
	/// <summary>
	/// Five point sprites in a row, spaced 0.5 apart from x = -1, whose alpha Update cycles through
	/// pointTransparent.
	/// </summary>
	public static GameObject[] waitingPoints;

	//Анимация интерфейса.
	public static Animation animationComponent;
	/// <summary>
	/// Both Animation components carry the same clip under the name "ShowButton". Playing it
	/// forward from time 0 shows the zone buttons; playing it with negative speed from time 1 hides
	/// them.
	/// </summary>
	public static Animation enemyAnimationComponent;
	// объекты на которых отображаются аватары дерущихся.
	public static GameObject right_avatar;
	public static GameObject left_avatar;
	public static GameObject rightFlag;
	public static GameObject leftFlag;
	
	public static TextMesh enemyNameTextMesh;
	public static TextMesh playerNameTextMesh;

	//Аватарки.
	public static GameObject playerInterfaceObject;
	/// <summary>
	/// playerInterfaceObject and enemyInterfaceObject are the two side panels: defend zones, player
	/// health, skills and rage on one side, attack zones and enemy health on the other. OnResize
	/// keeps each pinned to its screen edge.
	/// </summary>
	public static GameObject enemyInterfaceObject;

	/// <summary>
	/// Text mesh for the remaining turn seconds. Update hides it by setting a transparent colour,
	/// and pulses its size and red alpha during the last five seconds.
	/// </summary>
	public static TextMesh turnTimerMesh;

	//Кнопка атаки.
	public static bool isFightButtonShowed = true;

	public static bool isNeedShowDefendHoverParts = false;
	public static bool isNeedShowAttackHoverParts = false;
	public static float alphaTimer = 0f;
	public static float hoverTime = 0.5f;
	public static float alphaDirection = 1f;
	public static Color tempColor = new Color(1f, 1f, 1f, 1f);
	
	//Диалоговые окна
	public static DialogWindow dialog;
	/// <summary>
	/// Help dialog that MakeFightButtonVisible and HideMenu close.
	/// </summary>
	public static DialogWindow helpDialog;
	/// <summary>
	/// Help hand pointing at the fight button, destroyed by OnMenuShowing and HideMenu if it
	/// exists.
	/// </summary>
	public static GameObject helpHandFightButton;
	/// <summary>
	/// Object destroyed by OnMenuShowing when it exists.
	/// </summary>
	public static GameObject timeOutHelpObject;

	/// <summary>
	/// While this dialog exists, OnBackPressed only closes it. OnTurnComplete hides it and
	/// OnMenuHidding destroys it.
	/// </summary>
	public static DialogWindow skillInfoDialog;

	//Цифры с уроновой.
	public static AnnotationComponent annotationComponent;

	//Похолодание противника.
	public static GameObject faderObject;

	//Зоны атаки.
	public class ZoneButton
	{
		/// <summary>
		/// Slot 0 of each array is the normal sprite and slot 1 the selected one, placed 0.1
		/// further along z. ReDrawZones and OnTurnComplete switch between them with SetActive, and
		/// the left and right halves always change together.
		/// </summary>
		public GameObject[] leftParts = new GameObject[2];
		public GameObject[] rightParts = new GameObject[2];

		/// <summary>
		/// Each ZoneButton gets its own pair of two-slot arrays, and CreateBattleMenu fills all
		/// four slots.
		/// </summary>
		public ZoneButton()
		{
			leftParts = new GameObject[2];
			rightParts = new GameObject[2];
		}
	};
	/// <summary>
	/// Indices 0 to 3 are the defend zones head, body, stomach and legs on the player panel; 4 to 7
	/// are the attack zones in the same order on the enemy panel. An attack zone number n from the
	/// player's attackZones maps to index 4 + n.
	/// </summary>
	public static ZoneButton[] zoneButtonsInfo = new ZoneButton[8];

	//Урон противника.
	public static List<GameObject> damagedZones = new List<GameObject>();

	//Полоска здоровья.
	public static float healthBarHeight;
	/// <summary>
	/// Index 0 is the player's bar and 1 the enemy's. The tile's y scale shows the filled height,
	/// and the top sprite is moved to a y equal to that height.
	/// </summary>
	public static GameObject[] leftTileHealth = new GameObject[2];
	public static GameObject[] leftTopHealth = new GameObject[2];
	/// <summary>
	/// Per-bar flag that makes Update interpolate from the old to the new health values.
	/// RecalcualteHealth sets it, at once or after a delay.
	/// </summary>
	public static bool[] isNeedAnimateHealth = new bool[2];
	/// <summary>
	/// Elapsed time of each bar's animation, reset to 0 by RecalcualteHealth and clamped by Update
	/// at healthAnimationTime.
	/// </summary>
	public static float[] healthTimer = new float[2];
	/// <summary>
	/// Duration of a health bar animation. For example, 0.25 s into a change the bar sits halfway
	/// between the old and new values.
	/// </summary>
	public static float healthAnimationTime = 0.5f;
	/// <summary>
	/// Target top position and tile scale, written by RecalcualteHealth from the health ratio.
	/// </summary>
	public static float[] newHealthPosition = new float[2];
	public static float[] newHealthScale = new float[2];
	/// <summary>
	/// Values read from the live transforms when a recalculation starts, so an interrupted
	/// animation resumes from where the bar currently is.
	/// </summary>
	public static float[] oldHealthPosition = new float[2];
	public static float[] oldHealthScale = new float[2];

	//Таймер хода.
	float animationTimer = 0f;
	#endregion Main

	#region Music
	//Переменные для запуска музыки.
	public static bool isNeedStartMusic = false;
	/// <summary>
	/// Seconds left before isMusicStarted is raised once isNeedStartMusic is set; Update puts it
	/// back to 2 after firing.
	/// </summary>
	public static float startMusicTimer = 2f;
	/// <summary>
	/// Raised after the 2 second delay and never cleared by the code here.
	/// </summary>
	public static bool isMusicStarted = false;
	#endregion Music

	#region Pause
	/// <summary>
	/// True from OnLeaveMenuShowing until the player confirms or denies the leave menu.
	/// </summary>
	public static bool isLeaveMenuShowing = false;
	#endregion Pause

	#region HelpHands
	public static GameObject[] helpHands = new GameObject[3];
	#endregion HelpHands

	#region Points
	//Переменные для анимации ожидания хода.
	float pointTimer = 0f;
	/// <summary>
	/// Fully transparent white, used to hide the turn timer text without deactivating it.
	/// </summary>
	Color transparent = new Color(1f, 1f, 1f, 0f);
	/// <summary>
	/// Reused colour whose alpha Update overwrites for each waiting point.
	/// </summary>
	Color pointColor = new Color(1f, 1f, 1f, 1f);
	/// <summary>
	/// Counter that Update increases every 0.1 s; it moves the brightest waiting point one step.
	/// </summary>
	int transparentOffset = 0;
	/// <summary>
	/// Alpha table indexed by 4 - (|i - transparentOffset| % 5). With an offset of 1, points 0 to 4
	/// get 0.7, 1, 0.7, 0.5 and 0.2, so the bright point is the one at the offset.
	/// </summary>
	static float[] pointTransparent = 
	{
		0.2f,
		0.2f,
		0.5f,
		0.7f,
		1f,
	};
	#endregion Points
	
	
	#region Skills
	//Активные cпособности.
	public static GameObject mainActiveSkillsObject; 
	/// <summary>
	/// Active skill bar created by CreateActiveSkillButtons. ShowActiveSkills and
	/// OnActiveSkillClick change its per-skill size and access state.
	/// </summary>
	public static ActiveSkillsInBattle activeSkillsComponent;
	/// <summary>
	/// The single message dialog for active skills. While it exists, CreateMessageForActiveSkills
	/// does nothing, and its hide callback destroys it.
	/// </summary>
	public static DialogWindow activeSkillsDialog;
	/// <summary>
	/// Index 0 is the player's and 1 the enemy's. CreateSkillComponents always replaces both
	/// together, so the other methods check only one of them.
	/// </summary>
	public static SkillsInBattleComponent[] skillComponents = new SkillsInBattleComponent[2];

	/// <summary>
	/// Handle to the pop-in timer, kept so the timer's own callback can stop it once the skill
	/// object is gone.
	/// </summary>
	public static TimerUnit showingSkillsTimer;
	/// <summary>
	/// Timer that hides the active skill message 2 seconds after it is created.
	/// </summary>
	public static TimerUnit lastTimer;
	#endregion Skills

	#region RageBar
	/// <summary>
	/// Rage bars, index 0 for the player and 1 for the enemy. They are created only under the guide
	/// conditions in CreateBattleMenu, so the callers check both for null.
	/// </summary>
	public static RageBarScript[] rageBars = new RageBarScript[2];
	#endregion RageBar

	// ширина хп бара игрока.
	public static float healthBarWidth = 0.6f;
	
	/// <summary>
	/// When true, OnActiveSkillClick ignores clicks. HideActiveSkills clears it.
	/// </summary>
	public static bool isNeedLockActiveSkills = false;
	
	/// <summary>
	/// Set while the battle menu is attached, between OnMenuShowing and OnMenuHidding.
	/// </summary>
	public static bool isMenuShowed = false;

	/// <summary>
	/// Lowest whole second of the turn timer reached in the current turn, used to start a size and
	/// fade pulse each time the countdown passes a second below 6. OnTurnComplete and OnMenuShowing
	/// reset it to 6.
	/// </summary>
	private static int lastTime = 6;
	#endregion Fields

	#region UnityMethods
	/// <summary>
	/// Runs each frame on the component added to the menu root. It drives the waiting-point fade,
	/// the turn timer pulse, the music delay and the health bar interpolation, all from static
	/// state the static methods set.
	/// </summary>
	void Update()
	{
		// The points and timer run only during a started battle; the music and health parts below
		// run regardless.
		if (Battle.currentBattle != null && Battle.currentBattle.isBattleStarted) {
			// по очереди затениваем точки если мы ждем ответа от соперника.
			if (waitOpponentPoints.activeSelf) {
				// Every 0.1 s the offset advances and all five alphas are recomputed, so the
				// bright point steps along the row and wraps after five steps.
				if (pointTimer > 0f) {
					pointTimer -= Time.deltaTime;
				} else {	
					pointTimer = 0.1f;
					transparentOffset++;
				
					for (int i = 0; i < 5; i++) {
						// Once the offset passes 4, the absolute value becomes offset - i, and the
						// % 5 makes the bright point the one where i equals the offset modulo 5.
						// For example, an offset of 7 lights point 2.
						pointColor.a = pointTransparent[4 - (Mathf.Abs(i - transparentOffset) % 5)];
						waitingPoints[i].GetComponent<Renderer>().material.color = pointColor;
					}
				}
			}
			
			if (turnTimerMesh != null) {
				// The countdown is visible only while the player can act. Camera moves, turn
				// animations, a turn already sent, card clearing or a finished battle all hide it
				// behind a transparent colour.
				if (				
					!Battle.currentBattle.isBattleFinished && 
					!CharacterAnimation.isNeedReturnCamera && 
					!CameraAnimator.IsCameraRotating() && 
					!CharacterAnimation.isTurnAnimationStarted &&
					!Battle.currentBattle.isTurnSendedToOpponent &&
					!CardShower.isNeedClearCards
				) {	
					// The seconds are truncated, so 4.99 counts as 4.
					int currentTime = ((int)Battle.currentBattle.turnTimer);
					// When the truncated second drops below the stored one, a pulse starts from
					// animationTimer, the rounded current time. For example, crossing from 5.0 to
					// 4.99 stores 4 and sets animationTimer to 5, so the elapsed pulse time starts
					// near 0.
					if (currentTime < BattleMenu.lastTime) {
						BattleMenu.lastTime = currentTime;
						animationTimer = Mathf.Round(Battle.currentBattle.turnTimer);
					} else {
						// Above 5 seconds the text is small and yellow. In the last seconds this
						// reset still runs between pulses, but the block below overwrites it in
						// the same frame.
						turnTimerMesh.characterSize = 0.1f;
						turnTimerMesh.GetComponent<Renderer>().material.color = Color.yellow;
					}
					
					if (currentTime < 6) {
						// The size grows with the time elapsed since the pulse began, clamped by
						// Lerp: 0 at the crossing and 0.25 after one second.
						turnTimerMesh.characterSize = Mathf.Lerp(0,0.25f,animationTimer - Battle.currentBattle.turnTimer);
						// The alpha stays at 1 for the first 0.8 s of each second, then fades to
						// 0. For example, an elapsed time of 0.9 gives (0.2 - 0.1) / 0.2 = 0.5, so
						// the alpha is 0.5.
						turnTimerMesh.GetComponent<Renderer>().material.color = new Color(1,0.015f,0.015f, Mathf.Lerp(1, 0, (0.2f - (1f - Mathf.Max((animationTimer - Battle.currentBattle.turnTimer), 0.8f))) / 0.2f));
					}
	
					// The text shows the truncated seconds, so 4.7 displays as 4.
					turnTimerMesh.text = ((int)Battle.currentBattle.turnTimer).ToString();
				} else {
					// Hiding is done by colour only, so the text mesh stays active and the next
					// visible frame restores its colour.
					turnTimerMesh.GetComponent<Renderer>().material.color = transparent;
				}
			}
		}

		#region Music
		// Counts down 2 s after OnMenuShowing requests music, then raises isMusicStarted and
		// rearms the timer for the next request.
		if (isNeedStartMusic) {
			if (startMusicTimer <= 0) {
				isNeedStartMusic = false;
				startMusicTimer = 2f;

				isMusicStarted = true;
			} else {
				startMusicTimer -= Time.deltaTime;
			}
		}
		#endregion Music
		
		//Здоровье.
		for (int player = 0; player < 2; player++) {
			// Each bar animates on its own; a delayed RecalcualteHealth switches this flag on
			// later through a Timer callback.
			if (isNeedAnimateHealth[player]) {
				if (healthTimer[player] < healthAnimationTime) {
					healthTimer[player] += Time.deltaTime;
					// Clamping makes the final frame land exactly on the target values before the
					// flag is cleared on the next frame.
					if (healthTimer[player] > healthAnimationTime) {
						healthTimer[player] = healthAnimationTime;
					}
					
					// The tile's y scale and the top sprite's y position are interpolated with the
					// same fraction, so the cap stays on the fill edge.
					float healthScale = Mathf.Lerp(oldHealthScale[player], newHealthScale[player], healthTimer[player]/healthAnimationTime);
					float healthPos = Mathf.Lerp(oldHealthPosition[player], newHealthPosition[player], healthTimer[player]/healthAnimationTime);
					// Width comes from healthBarWidth (0.6 or 1 depending on
					// MainInterface.isNeedApplyNewMechanic), so a bar keeps the width set at
					// creation.
					leftTileHealth[player].transform.localScale = new Vector3(healthBarWidth, healthScale, 1f);
					leftTopHealth[player].transform.localPosition = new Vector3(0f, healthPos, 0f);
				} else {
					// The flag clears on the frame after the timer reaches the end, which leaves
					// the final values in place.
					isNeedAnimateHealth[player] = false;
				}
			}
		}
	}
	#endregion UnityMethods

	#region UpdateUI
	/// <summary>
	/// Does nothing when the button doesn't exist or already has the requested state. This keeps
	/// repeated calls from restarting the pop-in animation.
	/// </summary>
	public static void SetFightButtonVisible(bool newButtonVisibleState) {
		if (fightButton && isFightButtonShowed != newButtonVisibleState) {
			// The pressed overlay is always hidden on a change, so a button hidden while held
			// doesn't come back looking pressed.
			fightButtonPressed.SetActive(false);
			fightButton.SetActive(newButtonVisibleState);
			isFightButtonShowed = newButtonVisibleState;

			//Анимация кнопки.
			if (newButtonVisibleState) {
				// The button starts at zero scale. The Timer callback sets a uniform scale from
				// SmoothStep of its animationTime, which is clamped to 0..1, so it eases in to
				// full size.
				fightButton.transform.localScale = Vector3.zero;
				Timer.Add(0.3f, 
					(float animationTime) => {
						float scaleValue = Mathf.SmoothStep(0f, 1f, animationTime);
						fightButton.transform.localScale = new Vector3(scaleValue, scaleValue, scaleValue);
					}
				);
			}
		}
	}
	
	/// <summary>
	/// Пересчитывает здоровье и при необходимости само перерисовывает бар здоровья.
	/// </summary>
	/// <param name="playerIndex">
	/// A <see cref="System.Int32"/> - индекс игрока.
	/// </param>
	/// <param name="delatTime">
	/// A <see cref="System.Single"/> - задержка на перерисовку бара.
	/// </param>
	public static void RecalcualteHealth(int playerIndex, float delatTime = -1f) {
		// Old values come from the live transforms, not from the stored targets. A change that
		// arrives mid-animation therefore continues from the bar's current height instead of
		// jumping.
		oldHealthPosition[playerIndex] = leftTopHealth[playerIndex].transform.localPosition.y;
		oldHealthScale[playerIndex] = leftTileHealth[playerIndex].transform.localScale.y;

		if (playerIndex == 0) {
			// Health over max health, clamped at 0 so negative health draws an empty bar. For
			// example, 30 of 120 gives 0.25: the top sits at 0.25 × healthBarHeight and the tile
			// scale is a quarter of the background's scale.
			float healthValue = Mathf.Max((float)Battle.currentBattle.player.health / (float)Battle.currentBattle.player.maxHelth, 0f);
			newHealthPosition[playerIndex] = healthValue * healthBarHeight;
			// 1080 × healthBarHeight / getRealSizeY(1) is the same y scale CreateBattleMenu gives
			// the full-height background tile, so a ratio of 1 fills the background exactly.
			newHealthScale[playerIndex] = healthValue * 1080f * healthBarHeight/SpriteCreator.getRealSizeY(1f);
		} else {
			float healthValue = Mathf.Max((float)Battle.currentBattle.enemy.health / (float)Battle.currentBattle.enemy.maxHelth, 0f);
			newHealthPosition[playerIndex] = healthValue * healthBarHeight;
			newHealthScale[playerIndex] = healthValue * 1080f * healthBarHeight/SpriteCreator.getRealSizeY(1f);
		}
		
		// The default of -1, or any value of 0 or less, starts the animation on the next frame. A
		// positive value schedules the flag through Timer.Add as a delay.
		if(delatTime <= 0)
		{
			isNeedAnimateHealth[playerIndex] = true;
		}
		else
		{
			Timer.Add(delatTime, 
				() => {
					isNeedAnimateHealth[playerIndex] = true;
				}
			);
		}
		
		// The timer is zeroed immediately, even for a delayed start, so Update begins from the
		// captured old values once the flag is raised.
		healthTimer[playerIndex] = 0f;	
	}
	
	/// <summary>
	/// Clears the selection on one half of the zone buttons (indices 0 to 3 for defend, 4 to 7 for
	/// attack), then marks every zone listed on the player. A value of -1 in a list is an empty
	/// slot and is skipped.
	/// </summary>
	public static void ReDrawZones(bool isDefendZones) {
		int startIndex = 0;
		int maxIndex = 4;
		
		if (!isDefendZones) {
			startIndex = 4;
			maxIndex = 8;
		}
		
		// Every button in the chosen half goes back to its normal sprite before the selected ones
		// are re-marked, so zones removed from the list lose their highlight.
		for (int i = startIndex; i < maxIndex; i++) {
			if (zoneButtonsInfo[i] != null) {
				zoneButtonsInfo[i].leftParts[0].SetActive(true);
				zoneButtonsInfo[i].rightParts[0].SetActive(true);
			
				zoneButtonsInfo[i].leftParts[1].SetActive(false);
				zoneButtonsInfo[i].rightParts[1].SetActive(false);
			}
		}

		if (isDefendZones) {
			for (int i = 0; i < Battle.currentBattle.player.defendZones.Count; i++) {
				// Defend zone numbers index the array directly, because defend buttons occupy
				// slots 0 to 3.
				if (Battle.currentBattle.player.defendZones[i] != -1 && zoneButtonsInfo[Battle.currentBattle.player.defendZones[i]] != null) {
					zoneButtonsInfo[Battle.currentBattle.player.defendZones[i]].leftParts[1].SetActive(true);
					zoneButtonsInfo[Battle.currentBattle.player.defendZones[i]].rightParts[1].SetActive(true);
				}
				
			}
		} else {
			for (int i = 0; i < Battle.currentBattle.player.attackZones.Count; i++) {
				// Attack zone numbers are offset by startIndex (4). For example, an attack zone
				// value of 2 highlights zoneButtonsInfo[6], the stomach button on the enemy panel.
				if (Battle.currentBattle.player.attackZones[i] != -1 && zoneButtonsInfo[startIndex + Battle.currentBattle.player.attackZones[i]] != null) {
					zoneButtonsInfo[startIndex + Battle.currentBattle.player.attackZones[i]].leftParts[1].SetActive(true);
					zoneButtonsInfo[startIndex + Battle.currentBattle.player.attackZones[i]].rightParts[1].SetActive(true);
				}
				
			}
		}

	}

	/// <summary>
	/// Prepares the interface for the next round after a turn resolves. It restores the zone
	/// buttons and replays their show animation, redraws damage markers from the zone multipliers,
	/// fades in the fader, re-shows active skills, recomputes both health bars and updates guide
	/// state.
	/// </summary>
	public static void OnTurnComplete() {
		// Returns at once before the menu has been built, since every step below uses objects
		// created in CreateBattleMenu.
		if (menuObject == null) {
			return;
		}
		
		for(int i = 0; i < zoneButtonsInfo.Length; ++i)
		{
			if(zoneButtonsInfo[i] != null)
			{
				// The zone button's root, the parent of its normal sprite, is reactivated in case
				// something deactivated it. Each button then goes back to unselected.
				zoneButtonsInfo[i].leftParts[0].transform.parent.gameObject.SetActive(true);
			
				zoneButtonsInfo[i].leftParts[0].SetActive(true);
				zoneButtonsInfo[i].rightParts[0].SetActive(true);
			
				zoneButtonsInfo[i].leftParts[1].SetActive(false);
				zoneButtonsInfo[i].rightParts[1].SetActive(false);
			}
		}
		
		// After the Timer delay, both panels replay ShowButton forward from the start, reversing
		// the hide done by HideMenu or OnMenuShowing.
		Timer.Add(0.5f,
			() => {
				if (animationComponent != null) {
					animationComponent["ShowButton"].speed = 1f;
					animationComponent["ShowButton"].normalizedTime = 0f;
					animationComponent.Play("ShowButton");
		
					enemyAnimationComponent["ShowButton"].speed = 1f;
					enemyAnimationComponent["ShowButton"].normalizedTime = 0f;
					enemyAnimationComponent.Play("ShowButton");
				}
			}
		);
		
		// Markers from the previous round are destroyed and the list cleared before new ones are
		// drawn, so markers never pile up. Entries already destroyed by HideMenu compare equal to
		// null and are skipped.
		for (int i = 0; i < damagedZones.Count; i++) {
			if (damagedZones[i] != null) {
				GameObject.DestroyImmediate(damagedZones[i]);
			}
		}
		damagedZones.Clear();
		
		//Рисуем урон на ростере.
		for (int player = 0; player < 2; player++) {
			for (int part = 0; part < 4; part ++) {
				// A marker is drawn for each zone whose zoneRecieveMultiplier is above 1. Parts 0
				// to 3 sit at y = 2, 0.3, -1.4 and -3.1, mirrored at x = 2.62 on the player panel
				// and -2.62 on the enemy panel.
				if (Battle.currentBattle.playersInBattle[player].zoneRecieveMultiplier[part] > 1f) {
					// нарисовать.
					GameObject damagedZone = SpriteCreator.CreateSpriteFromAtlas("DamagedZone", "Atlases/Interface2", "damaged_zone.png", 1f);
					ZeroLevelMenu.SetParentAndPosition(player == 1 ? enemyInterfaceObject : playerInterfaceObject, damagedZone, new Vector3(player == 1 ? -2.62f : 2.62f, 2f - 1.7f * part, - 1f), false);
					GameObject glow = SpriteCreator.CreateSpriteFromAtlas("Glow", "Atlases/Interface2", "tourney_glow.png", 0.5f);
					ZeroLevelMenu.SetParentAndPosition(damagedZone, glow, new Vector3(0f, 0f, 0.1f), false);
					// The glow spins and pulses in scale behind the marker through the components
					// added here.
					glow.AddComponent<RotateScript>().rotateSpeedZ = -15f;
					glow.AddComponent<ScaleScript>().Initialize(0.5f, 1f, 1.3f, ScaleScript.ScaleType.PinPong);
					glow.GetComponent<Renderer>().material.color = new Color(1f,1f,1f,0.8f);
					
					// The marker grows from zero scale. The curve sin(0.7πt) / sin(0.7π)
					// overshoots: about 1.10 at t = 0.5, a peak near 1.24 at t = 5/7, and exactly
					// 1 at t = 1.
					damagedZone.transform.localScale = Vector3.zero;
					
					damagedZones.Add(damagedZone);

					SpriteCreator.MakeInterfaceLayer(damagedZone, "Interface");
					
					Timer.Add(-1f, 0.25f, 
						(float animationTime) => {
							// The null check covers a marker destroyed while its animation is
							// still running.
							if (damagedZone != null) {
								damagedZone.transform.localScale = Vector3.one * Mathf.Sin(0.7f * animationTime * Mathf.PI) / Mathf.Sin(0.7f * 1f * Mathf.PI);
							}
						}
					);
				}
			}
		}
		
		
		// Only index 0 is checked because CreateSkillComponents always creates both components
		// together.
		if (skillComponents[0] != null) {
			skillComponents[0].HideSkills();
			skillComponents[1].HideSkills();
		}

		// The fader is switched on and its alpha driven to 0.4 × animationTime. HideMenu fades it
		// back out and deactivates it.
		if (faderObject != null) {
			faderObject.SetActive(true);
			Timer.Add(1.5f, 
				(float animationTime) => {
					if (faderObject != null) {
						faderObject.GetComponent<Renderer>().material.color = new Color(0f, 0f, 0f, 0.4f * animationTime);
					}
				}
			);	
		}
		
		// Re-shows the active skill bar if one was created and recomputes which skills can be
		// used.
		ShowActiveSkills();
		
		if (annotationComponent != null) {
			annotationComponent.HideAnnotationComponent();
		}
		
		// The skill info dialog is hidden only when it isn't already animating.
		if ((skillInfoDialog != null) && !skillInfoDialog.IsAnimated) {
			skillInfoDialog.StartHiddingDialog(null);
		}
		
		BotSmileController.OnRoundComplete();
		
		SetFightButtonVisible(false);
		
		RecalcualteHealth(0);
		RecalcualteHealth(1);
		
		// The leave button appears only after the guide has reached TrainingBattleCompleted.
		// OnMenuShowing uses the TutorialConsequenceTwo threshold instead.
		if(PlayerData.preferences.GuideProgress >= GuideManager.GuideState.TrainingBattleCompleted) {
			leaveButton.SetActive(true);
		} else {
			leaveButton.SetActive(false);
		}
		
		// A pending help start becomes a continuing help, so the help flow carries on from this
		// turn.
		if (HelpMenu.isNeedStartHelp) {
			HelpMenu.isNeedStartHelp = false;
			HelpMenu.isNeedContinueHelp = true;
		}

		// With the guide flagged complete while progress is still NotStarted and no help pending,
		// progress moves to TrainingBattleStarted. That state makes the zone and fight delegates
		// ignore clicks until HelpMenu.helpState reaches helpStatesCount.
		if (HelpMenu.isGuideComplete 
			&& (PlayerData.preferences.GuideProgress == GuideManager.GuideState.NotStarted) 
			&& !HelpMenu.isNeedStartHelp
			&& !HelpMenu.isNeedContinueHelp
		) {
			PlayerData.preferences.GuideProgress = GuideManager.GuideState.TrainingBattleStarted;
		}
		
		// Rearms the countdown pulse so it fires again below 6 seconds in the next turn.
		BattleMenu.lastTime = 6;
	}
	
	/// <summary>
	/// Show callback registered with MenuProcessor. It resets leftover dialogs and help objects,
	/// arms the music delay and, on the first round only, hides everything and schedules the first
	/// OnTurnComplete.
	/// </summary>
	public static void OnMenuShowing() {
		isMenuShowed = true;
		// The skills atlas is loaded while the menu is shown; OnMenuHidding unloads it.
		SpriteCreator.LoadAtlasInfo("Atlases/Skills", true);

		if (leaveButton != null) {
			if(PlayerData.preferences.GuideProgress >= GuideManager.GuideState.TutorialConsequenceTwo) 
			{	
				leaveButton.SetActive(true);
			}
			else
			{
				leaveButton.SetActive(false);
			}
		}
		
		if (timeOutHelpObject != null) {
			// Leftover help objects from an earlier battle are destroyed, so they never show over
			// a new one.
			GameObject.DestroyImmediate(timeOutHelpObject);
		}
		
		if (helpHandFightButton != null) {
			GameObject.DestroyImmediate(helpHandFightButton);
		}
		
		if (dialog != null) {
			// The waiting dialog is hidden directly and its flags cleared, without running its
			// hide animation.
			dialog.gameObject.SetActive(false);
			dialog.isDialogShowed = false;
			dialog.isNeedChangeTransparentDialog = false;
		}

		if (waitOpponentPoints != null) {
			waitOpponentPoints.SetActive(false);
			// The points go back to z = -13, the same position the waiting dialog's hide callback
			// uses.
			waitOpponentPoints.transform.localPosition = new Vector3(0f,-0.5f,-13f);
		}
	
		//Запускаем музыку боя.
		isNeedStartMusic = true;
		// Resets the countdown text size. Update overrides it on the next visible frame.
		turnTimerMesh.characterSize = 0.25f;
		
		//Анимация спрятывания интерфейса.
		BattleMenu.lastTime = 6;

		// Only at the start of a battle, with roundCount at 0, are the controls hidden and the
		// first round's setup scheduled. On later shows only the resets above apply.
		if (Battle.currentBattle.roundCount == 0) {
			if (leaveButton != null) {
				leaveButton.SetActive(false);
			}
			
			// Playing ShowButton backward from the end at double speed quickly hides both panels'
			// zone buttons.
			animationComponent["ShowButton"].speed = -2f;
			animationComponent["ShowButton"].normalizedTime = 1f;
			animationComponent.Play("ShowButton");
			enemyAnimationComponent["ShowButton"].speed = -2f;
			enemyAnimationComponent["ShowButton"].normalizedTime = 1f;
			enemyAnimationComponent.Play("ShowButton");

			SetFightButtonVisible(false);
								
			// Health bars start animating toward the current health ratios at once.
			RecalcualteHealth(0);
			RecalcualteHealth(1);

			if (faderObject != null) {
				// The fader is cleared to fully transparent and switched off, so OnTurnComplete's
				// fade starts from black at alpha 0.
				faderObject.GetComponent<Renderer>().material.color = new Color(0f, 0f, 0f, 0f);
				faderObject.SetActive(false);
			}
			
			// A training battle sets up its first round immediately. Any other battle waits
			// through nested Timer delays of 1 and then 3 before doing the same work.
			if(Battle.startBattleType == Battle.StartBattleType.TrainingBattle)
			{
				// OnTurnComplete runs before CreateSkillComponents, so its HideSkills call touches
				// only components left from before, and new ones are created afterward.
				OnTurnComplete(); 

				//Создаем компоненты.
				CreateSkillComponents();
				
				if (annotationComponent != null) {
					// The annotations are cleared and shrunk to zero scale until HideMenu shows
					// them again.
					annotationComponent.ClearAnnotations();
					annotationComponent.mainObject.transform.localScale = Vector3.zero;
				}
			} else {
				Timer.Add(1f,
					() => {
						Timer.Add(3f, 
							() => {
								if (leaveButton != null) { 
									if (PlayerData.preferences.GuideProgress >= GuideManager.GuideState.TutorialConsequenceTwo) 
									{
										leaveButton.SetActive(true); 
									}
								}
							
								// Active skill buttons are created before OnTurnComplete because
								// its ShowActiveSkills call does nothing unless
								// mainActiveSkillsObject already exists.
								if (MainInterface.isNeedApplyNewMechanic
									&& Battle.startBattleType != Battle.StartBattleType.TrainingBattle
									&& Battle.currentBattle.isCanUseRageInBattle) {
									CreateActiveSkillButtons();
								}
								BattleMenu.OnTurnComplete(); 
								
								//Создаем компоненты.
								CreateSkillComponents();
								
								if (annotationComponent != null) {
									annotationComponent.ClearAnnotations();
									annotationComponent.mainObject.transform.localScale = Vector3.zero;
								}
								
								// Both rage bars start empty for the new battle, when they exist.
								if (rageBars[0] != null && rageBars[1] != null) {
									rageBars[0].SetBarValue(0f);
									rageBars[1].SetBarValue(0f);
								}
							}
						);
					}
				);
			}
		}
	}
	
	/// <summary>
	/// Hides the turn controls when a round begins playing out. It reverses the zone buttons at
	/// normal speed, shrinks and destroys damage markers, fades out the fader, hides active skills
	/// and shows a round label.
	/// </summary>
	public static void HideMenu() {
		SetFightButtonVisible(false);
		leaveButton.SetActive(false);
		
		animationComponent["ShowButton"].speed = -1f;
		animationComponent["ShowButton"].normalizedTime = 1f;
		animationComponent.Play("ShowButton");
		enemyAnimationComponent["ShowButton"].speed = -1f;
		enemyAnimationComponent["ShowButton"].normalizedTime = 1f;
		enemyAnimationComponent.Play("ShowButton");
		
		// Markers are destroyed after their shrink finishes but stay in damagedZones.
		// OnTurnComplete later skips them as null and clears the list.
		for (int i = 0; i < damagedZones.Count; i++) {
			if (damagedZones[i] != null) {
				GameObject zoneToDelete = damagedZones[i];
				// Each lambda captures its own local marker and starting scale, so every marker
				// shrinks from its own current size, even one still growing.
				float lastScale = zoneToDelete.transform.localScale.x;
					
				Timer.Add(0.3f, 
					(float animationTime) => {					
						zoneToDelete.transform.localScale = Vector3.one * Mathf.Lerp(lastScale, 0, animationTime);
					},
					() => {
						GameObject.DestroyImmediate(zoneToDelete);
					}
				);
			}
		}

		if (faderObject != null) {
			Timer.Add(0.5f, 
				(float animationTime) => {
					// The fader fades from 0.4 to 0 alpha, the reverse of OnTurnComplete, and is
					// switched off at the end.
					faderObject.GetComponent<Renderer>().material.color = new Color(0f, 0f, 0f, 0.4f * (1f - animationTime));
				},
				() => {
					faderObject.SetActive(false);
				}
			);
		}
	
		HideActiveSkills();

		if (annotationComponent != null) {
			annotationComponent.ClearAnnotations();
			annotationComponent.ShowAnnotationComponent(0.75f);
			// Annotations exist only without the new mechanic, hence the null check.
			annotationComponent.ShowAnnotation(0, AnnotationComponent.AnnotationType.NewRound, Battle.currentBattle.roundCount);
		}
		
		if (helpDialog != null) {
			helpDialog.StartHiddingDialog(null);
		}
		
		if (helpHandFightButton != null) {
			GameObject.DestroyImmediate(helpHandFightButton);
		}

		// The label shows the 1-based round number. For example, roundCount 2 reads as round 3.
		string roundLabelString = Localizations.GetString(LocalizationEnum.BattleRound) + " " + (Battle.currentBattle.roundCount+1).ToString();
		Color roundLabelColor = Color.yellow;
		
		// When a round limit is in use and this is the last allowed round, a critical line is
		// added and the label turns red. For example, with 10 rounds allowed that happens at
		// roundCount 9.
		if (Battle.currentBattle.isNeedUseRoundLimit && Battle.currentBattle.roundCount == BattleCatalog.maxRoundsInBattle - 1) {
			roundLabelString += "\n" + Localizations.GetString(LocalizationEnum.Critical);
			roundLabelColor = Color.red;
		}
		
		GameObject roundLabel = SpriteCreator.createTextLabel("RoundLabel", roundLabelString, 0.15f, TextAnchor.MiddleCenter, TextAlignment.Center, roundLabelColor);
		ZeroLevelMenu.SetParentAndPosition(menuObject, roundLabel, new Vector3(0f, 3.7f, 0f), false);
		// The label starts at zero scale. With the new mechanic it pops in with the same
		// overshooting sine curve as the damage markers, then fades its alpha to 0 and is
		// destroyed.
		roundLabel.transform.localScale = Vector3.zero;
		
		if (MainInterface.isNeedApplyNewMechanic) {
			Timer.Add(-1f, 0.25f, 
				(float animationTime) => {
					if (roundLabel != null) {
						roundLabel.transform.localScale = Vector3.one * Mathf.Sin(0.7f * animationTime * Mathf.PI) / Mathf.Sin(0.7f * 1f * Mathf.PI);
					}
				},
				() => {
					Timer.Add(-1f, 0.5f, 
						(float animationTime) => {
							if (roundLabel != null) {
								Color tempColor = roundLabel.GetComponent<Renderer>().material.color;
								tempColor.a = 1f - animationTime;
								roundLabel.GetComponent<Renderer>().material.color = tempColor;
							}
						},
						() => {
							UnityEngine.Object.Destroy(roundLabel);
						}
					);
				}
			);
		}
	}

	/// <summary>
	/// Builds the menu on first use, then attaches it at interface slot 0, which makes
	/// MenuProcessor run OnMenuShowing.
	/// </summary>
	public static void OpenMenu() {
		if(menuObject == null)
		{
			CreateBattleMenu("BattleMenu");
		}
		
		MenuProcessor.AttachInterface(0, "BattleMenu");
	}
	#endregion UpdateUI

	#region CreateInterface
	public static GameObject CreateBattleMenu(string menuName) {
		// An interface already registered under this name is reused, and the whole build below is
		// skipped.
		menuObject = MenuProcessor.GetInterface(menuName);
		if (menuObject == null) {
			//Инициализируем массивы информации о зонах.
			zoneButtonsInfo[ 0] = new ZoneButton();
			zoneButtonsInfo[ 1] = new ZoneButton();
			zoneButtonsInfo[ 2] = new ZoneButton();
			zoneButtonsInfo[ 3] = new ZoneButton();
			zoneButtonsInfo[ 4] = new ZoneButton();
			zoneButtonsInfo[ 5] = new ZoneButton();
			zoneButtonsInfo[ 6] = new ZoneButton();
			zoneButtonsInfo[ 7] = new ZoneButton();

			menuObject = new GameObject(menuName);
			// Adding the component is what makes Update run for the menu's lifetime.
			menuObject.AddComponent<BattleMenu>();

			playerInterfaceObject = new GameObject("PlayerInterface");
			enemyInterfaceObject = new GameObject("EnemyInterface");

			// Layout offsets and the health bar width depend on the mechanic flag. The defaults
			// apply without it, and the values below replace them with it.
			float leftOffset = -0.75f;
			float topOffset = 0.4f;
			healthBarWidth = 1f;
			if (MainInterface.isNeedApplyNewMechanic) {
				leftOffset = -0.45f;
				topOffset = 0.7f;
				healthBarWidth = 0.6f;
			}

			//Создаем кнопки защиты.
			#region DefenceButtons
			////////////////////////////////////////////////////////////////////////////////
			GameObject temp = new GameObject("Head_defence_button");
			// The left half is anchored on its right edge and the right half on its left edge, so
			// the two halves meet at the button's centre.
			zoneButtonsInfo[0].leftParts[0] = SpriteCreator.CreateSpriteFromAtlas ("head_defence_left", "Atlases/Interface2", "head.png", new Vector2 (1f,0.5f), 1f, false, true);
			zoneButtonsInfo[0].leftParts[0].transform.parent = temp.transform;
								
			zoneButtonsInfo[0].rightParts[0] = SpriteCreator.CreateSpriteFromAtlas ("head_defence_rigth", "Atlases/Interface2", "head.png", new Vector2 (0f,0.5f));
			zoneButtonsInfo[0].rightParts[0].transform.parent = temp.transform;
			
			zoneButtonsInfo[0].leftParts[1] = SpriteCreator.CreateSpriteFromAtlas ("head_defence_left_selected", "Atlases/Interface2", "head_defend.png", new Vector2 (1f,0.5f), 1f, false, true);
			zoneButtonsInfo[0].leftParts[1].transform.parent = temp.transform;
			// The selected sprites sit 0.1 further along z than the normal ones.
			zoneButtonsInfo[0].leftParts[1].transform.localPosition = new Vector3(0f,0f,0.1f);
			
			zoneButtonsInfo[0].rightParts[1] = SpriteCreator.CreateSpriteFromAtlas ("head_defence_rigth_selected", "Atlases/Interface2", "head_defend.png", new Vector2 (0f,0.5f));
			zoneButtonsInfo[0].rightParts[1].transform.parent = temp.transform;
			zoneButtonsInfo[0].rightParts[1].transform.localPosition = new Vector3(0f,0f,0.1f);
			
			temp.transform.parent = playerInterfaceObject.transform;
			// Defend buttons are stacked 1.76 apart on the player panel, at y = 1.36, -0.4, -2.16
			// and -3.92 plus topOffset.
			temp.transform.localPosition = new Vector3(3.08f + leftOffset,1.36f + topOffset,0f); 
			
			Vector2 bodySize = SpriteCreator.GetSpriteSize("Atlases/Interface2", "body.png");
			// The click area is sized from body.png for all four zones. The clickable object is
			// temp itself, whose name DefendZoneClickDelegate compares, so these names must stay
			// in sync with it.
			MouseInput.MakeButton(temp, 2f * bodySize.x, 1.1f * bodySize.y, DefendZoneClickDelegate);
			
			///////
			temp = new GameObject("Body_defence_button");
			zoneButtonsInfo[1].leftParts[0] = SpriteCreator.CreateSpriteFromAtlas ("body_defence_left", "Atlases/Interface2", "body.png", new Vector2 (1f,0.5f), 1f, false, true);
			zoneButtonsInfo[1].leftParts[0].transform.parent = temp.transform;
			
			zoneButtonsInfo[1].rightParts[0] = SpriteCreator.CreateSpriteFromAtlas ("body_defence_right", "Atlases/Interface2", "body.png", new Vector2 (0f,0.5f));
			zoneButtonsInfo[1].rightParts[0].transform.parent = temp.transform;
			
			zoneButtonsInfo[1].leftParts[1] = SpriteCreator.CreateSpriteFromAtlas ("body_defence_left_selected", "Atlases/Interface2", "body_defend.png", new Vector2 (1f,0.5f), 1f, false, true);
			zoneButtonsInfo[1].leftParts[1].transform.parent = temp.transform;
			zoneButtonsInfo[1].leftParts[1].transform.localPosition = new Vector3(0f,0f,0.1f);
			
			zoneButtonsInfo[1].rightParts[1] = SpriteCreator.CreateSpriteFromAtlas ("body_defence_rigth_selected", "Atlases/Interface2", "body_defend.png", new Vector2 (0f,0.5f));
			zoneButtonsInfo[1].rightParts[1].transform.parent = temp.transform;
			zoneButtonsInfo[1].rightParts[1].transform.localPosition = new Vector3(0f,0f,0.1f);
			
			
			temp.transform.parent = playerInterfaceObject.transform;
			temp.transform.localPosition = new Vector3(3.08f + leftOffset,-0.4f + topOffset,0f);

			MouseInput.MakeButton(temp, 2f * bodySize.x, 1.1f * bodySize.y, DefendZoneClickDelegate);
			
			//////
			temp = new GameObject("Stomach_defence_button");
			zoneButtonsInfo[2].leftParts[0] = SpriteCreator.CreateSpriteFromAtlas ("stomach_defence_left", "Atlases/Interface2", "stomach.png", new Vector2 (1f,0.5f), 1f, false, true);
			zoneButtonsInfo[2].leftParts[0].transform.parent = temp.transform;
			
			zoneButtonsInfo[2].rightParts[0] = SpriteCreator.CreateSpriteFromAtlas ("stomach_defence_right", "Atlases/Interface2", "stomach.png", new Vector2 (0f,0.5f));
			zoneButtonsInfo[2].rightParts[0].transform.parent = temp.transform;
			
			zoneButtonsInfo[2].leftParts[1] = SpriteCreator.CreateSpriteFromAtlas ("stomach_defence_left_selected", "Atlases/Interface2", "stomach_defend.png", new Vector2 (1f,0.5f), 1f, false, true);
			zoneButtonsInfo[2].leftParts[1].transform.parent = temp.transform;
			zoneButtonsInfo[2].leftParts[1].transform.localPosition = new Vector3(0f,0f,0.1f);
			
			zoneButtonsInfo[2].rightParts[1] = SpriteCreator.CreateSpriteFromAtlas ("stomach_defence_rigth_selected", "Atlases/Interface2", "stomach_defend.png", new Vector2 (0f,0.5f));
			zoneButtonsInfo[2].rightParts[1].transform.parent = temp.transform;
			zoneButtonsInfo[2].rightParts[1].transform.localPosition = new Vector3(0f,0f,0.1f);
			
			temp.transform.parent = playerInterfaceObject.transform;
			temp.transform.localPosition = new Vector3(3.08f + leftOffset,-2.16f + topOffset,0f);
			
			MouseInput.MakeButton(temp, 2f * bodySize.x, 1.1f * bodySize.y, DefendZoneClickDelegate);
			
			///////
			temp = new GameObject("Legs_defence_button");
			zoneButtonsInfo[3].leftParts[0] = SpriteCreator.CreateSpriteFromAtlas ("legs_defence_left", "Atlases/Interface2", "legs.png", new Vector2 (1f,0.5f), 1f, false, true);
			zoneButtonsInfo[3].leftParts[0].transform.parent = temp.transform;
			
			zoneButtonsInfo[3].rightParts[0] = SpriteCreator.CreateSpriteFromAtlas ("legs_defence_right", "Atlases/Interface2", "legs.png", new Vector2 (0f,0.5f));
			zoneButtonsInfo[3].rightParts[0].transform.parent = temp.transform;
			
			zoneButtonsInfo[3].leftParts[1] = SpriteCreator.CreateSpriteFromAtlas ("legs_defence_left_selected", "Atlases/Interface2", "legs_defend.png", new Vector2 (1f,0.5f), 1f, false, true);
			zoneButtonsInfo[3].leftParts[1].transform.parent = temp.transform;
			zoneButtonsInfo[3].leftParts[1].transform.localPosition = new Vector3(0f,0f,0.1f);
			
			zoneButtonsInfo[3].rightParts[1] = SpriteCreator.CreateSpriteFromAtlas ("legs_defence_rigth_selected", "Atlases/Interface2", "legs_defend.png", new Vector2 (0f,0.5f));
			zoneButtonsInfo[3].rightParts[1].transform.parent = temp.transform;
			zoneButtonsInfo[3].rightParts[1].transform.localPosition = new Vector3(0f,0f,0.1f);
			
			temp.transform.parent = playerInterfaceObject.transform;
			temp.transform.localPosition = new Vector3(3.08f + leftOffset,-3.92f + topOffset,0f);
			
			MouseInput.MakeButton(temp, 2f * bodySize.x, 1.1f * bodySize.y, DefendZoneClickDelegate);
			//////////////////////////////////////////////////////////////////////////////////
			#endregion DefenceButtons
			
			#region AttackButtons
			//////////////////////////////////////////////////////////////////////////////////
			temp = new GameObject("Head_defence_button");
			// Attack buttons reuse the defend sprite names; only the selected images differ, using
			// the attack art.
			zoneButtonsInfo[4].leftParts[0] = SpriteCreator.CreateSpriteFromAtlas ("head_defence_left", "Atlases/Interface2", "head.png", new Vector2 (1f,0.5f), 1f, false, true);
			zoneButtonsInfo[4].leftParts[0].transform.parent = temp.transform;
								
			zoneButtonsInfo[4].rightParts[0] = SpriteCreator.CreateSpriteFromAtlas ("head_defence_rigth", "Atlases/Interface2", "head.png", new Vector2 (0f,0.5f));
			zoneButtonsInfo[4].rightParts[0].transform.parent = temp.transform;
			
			zoneButtonsInfo[4].leftParts[1] = SpriteCreator.CreateSpriteFromAtlas ("head_defence_left_selected", "Atlases/Interface2", "head_attack.png", new Vector2 (1f,0.5f), 1f, false, true);
			zoneButtonsInfo[4].leftParts[1].transform.parent = temp.transform;
			zoneButtonsInfo[4].leftParts[1].transform.localPosition = new Vector3(0f,0f,0.1f);
			
			zoneButtonsInfo[4].rightParts[1] = SpriteCreator.CreateSpriteFromAtlas ("head_defence_rigth_selected", "Atlases/Interface2", "head_attack.png", new Vector2 (0f,0.5f));
			zoneButtonsInfo[4].rightParts[1].transform.parent = temp.transform;
			zoneButtonsInfo[4].rightParts[1].transform.localPosition = new Vector3(0f,0f,0.1f);

			// For attack zones a separate child object carries the click area. Its name, Attack1
			// to Attack4, is what AttackZoneClickDelegate compares.
			GameObject temp2 = new GameObject("Attack1");
			temp2.transform.parent = temp.transform;

			MouseInput.MakeButton(temp2, 2f * bodySize.x, 1.1f * bodySize.y, AttackZoneClickDelegate);
			
			temp.transform.parent = enemyInterfaceObject.transform;
			// Attack buttons mirror the defend layout in x on the enemy panel and use the same y
			// steps.
			temp.transform.localPosition = new Vector3(-3.08f - leftOffset,1.36f + topOffset,0f);
			
			///////
			temp = new GameObject("Body_defence_button");
			zoneButtonsInfo[5].leftParts[0] = SpriteCreator.CreateSpriteFromAtlas ("body_defence_left", "Atlases/Interface2", "body.png", new Vector2 (1f,0.5f), 1f, false, true);
			zoneButtonsInfo[5].leftParts[0].transform.parent = temp.transform;
			
			zoneButtonsInfo[5].rightParts[0] = SpriteCreator.CreateSpriteFromAtlas ("body_defence_right", "Atlases/Interface2", "body.png", new Vector2 (0f,0.5f));
			zoneButtonsInfo[5].rightParts[0].transform.parent = temp.transform;
			
			zoneButtonsInfo[5].leftParts[1] = SpriteCreator.CreateSpriteFromAtlas ("body_defence_left_selected", "Atlases/Interface2", "body_attack.png", new Vector2 (1f,0.5f), 1f, false, true);
			zoneButtonsInfo[5].leftParts[1].transform.parent = temp.transform;
			zoneButtonsInfo[5].leftParts[1].transform.localPosition = new Vector3(0f,0f,0.1f);
			
			zoneButtonsInfo[5].rightParts[1] = SpriteCreator.CreateSpriteFromAtlas ("body_defence_rigth_selected", "Atlases/Interface2", "body_attack.png", new Vector2 (0f,0.5f));
			zoneButtonsInfo[5].rightParts[1].transform.parent = temp.transform;
			zoneButtonsInfo[5].rightParts[1].transform.localPosition = new Vector3(0f,0f,0.1f);
			
			temp2 = new GameObject("Attack2");
			temp2.transform.parent = temp.transform;

			MouseInput.MakeButton(temp2, 2f * bodySize.x, 1.1f * bodySize.y, AttackZoneClickDelegate);
			
			temp.transform.parent = enemyInterfaceObject.transform;
			temp.transform.localPosition = new Vector3(-3.08f - leftOffset,-0.4f + topOffset,0f);
			
			//////
			temp = new GameObject("Stomach_defence_button");
			zoneButtonsInfo[6].leftParts[0] = SpriteCreator.CreateSpriteFromAtlas ("stomach_defence_left", "Atlases/Interface2", "stomach.png", new Vector2 (1f,0.5f), 1f, false, true);
			zoneButtonsInfo[6].leftParts[0].transform.parent = temp.transform;
			
			zoneButtonsInfo[6].rightParts[0] = SpriteCreator.CreateSpriteFromAtlas ("stomach_defence_right", "Atlases/Interface2", "stomach.png", new Vector2 (0f,0.5f));
			zoneButtonsInfo[6].rightParts[0].transform.parent = temp.transform;
			
			zoneButtonsInfo[6].leftParts[1] = SpriteCreator.CreateSpriteFromAtlas ("stomach_defence_left_selected", "Atlases/Interface2", "stomach_attack.png", new Vector2 (1f,0.5f), 1f, false, true);
			zoneButtonsInfo[6].leftParts[1].transform.parent = temp.transform;
			zoneButtonsInfo[6].leftParts[1].transform.localPosition = new Vector3(0f,0f,0.1f);
			
			zoneButtonsInfo[6].rightParts[1] = SpriteCreator.CreateSpriteFromAtlas ("stomach_defence_rigth_selected", "Atlases/Interface2", "stomach_attack.png", new Vector2 (0f,0.5f));
			zoneButtonsInfo[6].rightParts[1].transform.parent = temp.transform;
			zoneButtonsInfo[6].rightParts[1].transform.localPosition = new Vector3(0f,0f,0.1f);
			
			temp2 = new GameObject("Attack3");
			temp2.transform.parent = temp.transform;

			MouseInput.MakeButton(temp2, 2f * bodySize.x, 1.1f * bodySize.y, AttackZoneClickDelegate);
			
			temp.transform.parent = enemyInterfaceObject.transform;
			temp.transform.localPosition = new Vector3(-3.08f - leftOffset,-2.16f + topOffset,0f);
			
			///////
			temp = new GameObject("Legs_defence_button");
			zoneButtonsInfo[7].leftParts[0] = SpriteCreator.CreateSpriteFromAtlas ("legs_defence_left", "Atlases/Interface2", "legs.png", new Vector2 (1f,0.5f), 1f, false, true);
			zoneButtonsInfo[7].leftParts[0].transform.parent = temp.transform;
			
			zoneButtonsInfo[7].rightParts[0] = SpriteCreator.CreateSpriteFromAtlas ("legs_defence_right", "Atlases/Interface2", "legs.png", new Vector2 (0f,0.5f));
			zoneButtonsInfo[7].rightParts[0].transform.parent = temp.transform;
			
			zoneButtonsInfo[7].leftParts[1] = SpriteCreator.CreateSpriteFromAtlas ("legs_defence_left_selected", "Atlases/Interface2", "legs_attack.png", new Vector2 (1f,0.5f), 1f, false, true);
			zoneButtonsInfo[7].leftParts[1].transform.parent = temp.transform;
			zoneButtonsInfo[7].leftParts[1].transform.localPosition = new Vector3(0f,0f,0.1f);
			
			zoneButtonsInfo[7].rightParts[1] = SpriteCreator.CreateSpriteFromAtlas ("legs_defence_rigth_selected", "Atlases/Interface2", "legs_attack.png", new Vector2 (0f,0.5f));
			zoneButtonsInfo[7].rightParts[1].transform.parent = temp.transform;
			zoneButtonsInfo[7].rightParts[1].transform.localPosition = new Vector3(0f,0f,0.1f);
			
			temp2 = new GameObject("Attack4");
			temp2.transform.parent = temp.transform;

			MouseInput.MakeButton(temp2, 2f * bodySize.x, 1.1f * bodySize.y, AttackZoneClickDelegate);
			
			temp.transform.parent = enemyInterfaceObject.transform;
			temp.transform.localPosition = new Vector3(-3.08f - leftOffset,-3.92f + topOffset,0f);
			//////////////////////////////////////////////////////////////////////////////////
			#endregion AttackButtons
			
			#region HealthBars
			////////////healthManager////////////////////////////
			float dt = 0.95f;
			// With the new mechanic, the bar height comes from the border sprite's width, since
			// that sprite is rotated 90 degrees below. Without it, the height is one
			// screen-relative unit from getRealSizeY(1).
			if (MainInterface.isNeedApplyNewMechanic) {
				healthBarHeight = SpriteCreator.GetSpriteSize("Atlases/Interface2", "gold_line.png").x * 0.6f * dt;
			} else {
				healthBarHeight = SpriteCreator.getRealSizeY(1f);
			}
			temp = new GameObject("Left_health_bar");
			GameObject img_left_healthBar;
			if (MainInterface.isNeedApplyNewMechanic) {
				img_left_healthBar = SpriteCreator.CreateSpriteFromAtlas("bar_border_left", "Atlases/Interface2", "gold_line.png", new Vector2(0f, 0.5f), 0.6f * dt, false, true);
			} else {
				img_left_healthBar = ZeroLevelMenu.CreateTileObject("bar_border_left", "Atlases/Interface2", "gold_line.png", 2, 1f, new Vector2(0f, 0.5f), true, false);				
			}
			img_left_healthBar.transform.parent = temp.transform;
			// The two borders sit at ±0.31557 × healthBarWidth and are rotated upright, framing
			// the fill tile.
			img_left_healthBar.transform.localPosition = new Vector3(-0.31557f * healthBarWidth, 0f, 0.0f);
			img_left_healthBar.transform.localEulerAngles = new Vector3(0f, 0f, 90f);
			GameObject img_right_healtBar;
			if (MainInterface.isNeedApplyNewMechanic) {
				img_right_healtBar = SpriteCreator.CreateSpriteFromAtlas("bar_border_right", "Atlases/Interface2", "gold_line.png", new Vector2(0f, 0.5f), 0.6f * dt, true, true);
			} else {
				img_right_healtBar = ZeroLevelMenu.CreateTileObject("bar_border_left", "Atlases/Interface2", "gold_line.png", 2, 1f, new Vector2(0f, 0.5f), true, true);
			}
			img_right_healtBar.transform.parent = temp.transform;
			img_right_healtBar.transform.localPosition = new Vector3( 0.31557f * healthBarWidth, 0f, 0.0f);
			img_right_healtBar.transform.localEulerAngles = new Vector3(0f, 0f, 90f);
			
				
			GameObject img_left_tileBackground = SpriteCreator.CreateSpriteFromAtlas("bar_background_tile", "Atlases/Interface2", "hp_back_2.png", new Vector2(0.5f, 0f));
			img_left_tileBackground.transform.parent = temp.transform;
			img_left_tileBackground.transform.localPosition = new Vector3(0f, 0f, 0.2f);
			// The background uses the full-health y scale, the same one RecalcualteHealth gives
			// the tile at a ratio of 1.
			img_left_tileBackground.transform.localScale = new Vector3(healthBarWidth, 1080f * healthBarHeight/SpriteCreator.getRealSizeY(1f), 1f);
			
			leftTileHealth[0] = SpriteCreator.CreateSpriteFromAtlas("tile_health", "Atlases/Interface2", "hp_tail.png", new Vector2(0.5f, 0f));
			leftTileHealth[0].transform.parent = temp.transform;
			leftTileHealth[0].transform.localPosition = new Vector3(0f, 0f, 0.1f);
			// The tile's y scale of 10 and the top's position at 0 are only starting values;
			// RecalcualteHealth replaces them during OnMenuShowing and OnTurnComplete.
			leftTileHealth[0].transform.localScale = new Vector3(healthBarWidth, 10f, 1f);
			
			// The top sprite is anchored at its top edge, and its y position is set to the fill
			// height.
			leftTopHealth[0] = SpriteCreator.CreateSpriteFromAtlas("health_top", "Atlases/Interface2", "hp_top.png", new Vector2(0.5f, 1f));
			leftTopHealth[0].transform.parent = temp.transform;
			leftTopHealth[0].transform.localPosition = new Vector3(0f, 0f, -0.1f);
			leftTopHealth[0].transform.localScale = new Vector3(healthBarWidth, 1f, 1f);

			temp.transform.parent = playerInterfaceObject.transform;
			// Bar placement also depends on the mechanic flag, mirrored in x for the enemy bar
			// below.
			if (MainInterface.isNeedApplyNewMechanic) {
				temp.transform.localPosition = new Vector3(0.88f, -3.2f, 0f);
			} else {
				temp.transform.localPosition = new Vector3(0.5f, -5f, 0f);
			}
			
			if (MainInterface.isNeedApplyNewMechanic) {
				// The new mechanic adds caps at the bottom of the bar and at healthBarHeight.
				GameObject bottomImg = SpriteCreator.CreateSpriteFromAtlas("bar_bottom", "Atlases/Interface3", "health_bar_bottom.png", new Vector2(0.5f, 1f), 0.8f);
				ZeroLevelMenu.SetParentAndPosition(temp, bottomImg, new Vector3(0f, 0f, -0.1f), false);
				
				GameObject topImg = SpriteCreator.CreateSpriteFromAtlas("bar_top", "Atlases/Interface3", "health_bar_bottom.png", new Vector2(0.5f, 0f), 0.8f, true);
				ZeroLevelMenu.SetParentAndPosition(temp, topImg, new Vector3(0f, healthBarHeight, 0f));
			}
			
			// The enemy bar repeats the player bar with index 1 on the enemy panel.
			temp = new GameObject("Enemy_health_bar");
			GameObject img_left_healthBar2;
			if (MainInterface.isNeedApplyNewMechanic) {
				img_left_healthBar2 = SpriteCreator.CreateSpriteFromAtlas("bar_border_left", "Atlases/Interface2", "gold_line.png", new Vector2(0f, 0.5f), 0.6f * dt, false, true);
			} else {
				img_left_healthBar2 = ZeroLevelMenu.CreateTileObject("bar_border_left", "Atlases/Interface2", "gold_line.png", 2, 1f, new Vector2(0f, 0.5f), true, false);				
			}
			img_left_healthBar2.transform.parent = temp.transform;
			img_left_healthBar2.transform.localPosition = new Vector3(-0.31557f * healthBarWidth, 0f, 0.0f);
			img_left_healthBar2.transform.localEulerAngles = new Vector3(0f, 0f, 90f);
			GameObject img_right_healtBar2;
			if (MainInterface.isNeedApplyNewMechanic) {
				img_right_healtBar2 = SpriteCreator.CreateSpriteFromAtlas("bar_border_right", "Atlases/Interface2", "gold_line.png", new Vector2(0f, 0.5f), 0.6f * dt, true, true);
			} else {
				img_right_healtBar2 = ZeroLevelMenu.CreateTileObject("bar_border_left", "Atlases/Interface2", "gold_line.png", 2, 1f, new Vector2(0f, 0.5f), true, true);
			}
			img_right_healtBar2.transform.parent = temp.transform;
			img_right_healtBar2.transform.localPosition = new Vector3( 0.31557f * healthBarWidth, 0f, 0.0f);
			img_right_healtBar2.transform.localEulerAngles = new Vector3(0f, 0f, 90f);
			
				
			GameObject img_left_tileBackground2 = SpriteCreator.CreateSpriteFromAtlas("bar_background_tile", "Atlases/Interface2", "hp_back_2.png", new Vector2(0.5f, 0f));
			img_left_tileBackground2.transform.parent = temp.transform;
			img_left_tileBackground2.transform.localPosition = new Vector3(0f, 0f, 0.2f);
			img_left_tileBackground2.transform.localScale = new Vector3(healthBarWidth, 1080f * healthBarHeight/SpriteCreator.getRealSizeY(1f), 1f);
			
			leftTileHealth[1] = SpriteCreator.CreateSpriteFromAtlas("tile_health", "Atlases/Interface2", "hp_tail.png", new Vector2(0.5f, 0f));
			leftTileHealth[1].transform.parent = temp.transform;
			leftTileHealth[1].transform.localPosition = new Vector3(0f, 0f, 0.1f);
			leftTileHealth[1].transform.localScale = new Vector3(healthBarWidth, 10f, 1f);
			
			leftTopHealth[1] = SpriteCreator.CreateSpriteFromAtlas("health_top", "Atlases/Interface2", "hp_top.png", new Vector2(0.5f, 1f));
			leftTopHealth[1].transform.parent = temp.transform;
			leftTopHealth[1].transform.localPosition = new Vector3(0f, 0f, -0.1f);
			leftTopHealth[1].transform.localScale = new Vector3(healthBarWidth, 1f, 1f);
				
			temp.transform.parent = enemyInterfaceObject.transform;
			if (MainInterface.isNeedApplyNewMechanic) {
				temp.transform.localPosition = new Vector3(-0.88f, -3.2f, 0f);
			} else {
				temp.transform.localPosition = new Vector3(-0.5f, -5f, 0f);
			}
			
			
			if (MainInterface.isNeedApplyNewMechanic) {
				GameObject bottomImg = SpriteCreator.CreateSpriteFromAtlas("bar_bottom", "Atlases/Interface3", "health_bar_bottom.png", new Vector2(0.5f, 1f), 0.8f);
				ZeroLevelMenu.SetParentAndPosition(temp, bottomImg, new Vector3(0f, 0f, -0.1f), false);
				
				GameObject topImg = SpriteCreator.CreateSpriteFromAtlas("bar_top", "Atlases/Interface3", "health_bar_bottom.png", new Vector2(0.5f, 0f), 0.8f, true);
				ZeroLevelMenu.SetParentAndPosition(temp, topImg, new Vector3(0f, healthBarHeight, 0f));
			}

			#endregion HealthBars

			//Добавляем к рутовому объекту интерфейса.
			playerInterfaceObject.transform.parent = menuObject.transform;
			// Each panel's x is recomputed from the screen's real coordinates whenever the screen
			// is resized: 0 for the player panel and 1 for the enemy panel.
			OnResize.AddTrackedObject(playerInterfaceObject.transform, 
				(Transform objectTransform) => {
					objectTransform.localPosition = new Vector3(SpriteCreator.getRealXCoordinate(0f), 0f, 0f);
				}
			);
			
			enemyInterfaceObject.transform.parent = menuObject.transform;
			OnResize.AddTrackedObject(enemyInterfaceObject.transform, 
				(Transform objectTransform) => {
					objectTransform.localPosition = new Vector3(SpriteCreator.getRealXCoordinate(1f), 0f, 0f);
				}
			);
	
			//Прячем кнопки.
			animationComponent = playerInterfaceObject.AddComponent<Animation>();
			// The same clip is loaded into both panels' Animation components under "ShowButton",
			// which every show and hide call plays by that name.
			animationComponent.AddClip(Resources.Load("Interface/Animations/ButtonsShowing") as AnimationClip, "ShowButton");
			
			enemyAnimationComponent = enemyInterfaceObject.AddComponent<Animation>();
			enemyAnimationComponent.AddClip(Resources.Load("Interface/Animations/ButtonsShowing") as AnimationClip, "ShowButton");
			
			//Кнопка атаки.
			fightButton = FightButtonAnimation.CreateFightButton(1f, 1f, UnityEngine.Random.Range(0f, 2f), 2f);
			fightButton.transform.parent = menuObject.transform;
			if(MainInterface.isNeedApplyNewMechanic) {
				fightButton.transform.localPosition = new Vector3(0f, 0.5f, 0f);
			} else {
				fightButton.transform.localPosition = new Vector3(0f, -2.4f, 0f);
			}
			fightButton.name = "FightButton";
			
			// The fight click handler relies on isFightButtonShowed and fightButtonPressed, both
			// set just below.
			MouseInput.MakeButton(fightButton, 1f, 1f, AttackButtonClickDelegate);
			
			fightButtonPressed = SpriteCreator.CreateSpriteFromAtlas("FightButtonPressed","Atlases/Interface2","button_fight_2.png", 1f);
			fightButtonPressed.transform.parent = fightButton.transform;
			fightButtonPressed.transform.localPosition = new Vector3(0f, 0f, -0.3f);

			// The flag starts true so the first SetFightButtonVisible(false) in OnMenuShowing is
			// not skipped by the no-change check.
			isFightButtonShowed = true;

			//Кнопка выхода с экрана боя. 
			leaveButton = MenuProcessor.CreateSimpleButton("LeaveButton", "Atlases/Interface2", "pause.png", "pause_2.png", new Vector2(1.5f, 1.5f), LeaveButtonClick);
			leaveButton.transform.parent = menuObject.transform;
			// The leave button is placed from real screen coordinates, 0.38 below the top.
			leaveButton.transform.localPosition = new Vector3(SpriteCreator.getRealXCoordinate(0.5f), SpriteCreator.getRealYCoordinate(1f) - 0.38f, 0f);
			
			//Таймер хода игрока.
			GameObject timerObject = SpriteCreator.createTextLabel("TurnTime", "30", 0.1f, TextAnchor.MiddleCenter, TextAlignment.Center, Color.yellow);
			timerObject.transform.parent = menuObject.transform;
			if (MainInterface.isNeedApplyNewMechanic) {
				timerObject.transform.localPosition = new Vector3(0f, 3.2f, -0.1f);
			} else {
				timerObject.transform.localPosition = new Vector3(0f, 1.4f, -0.1f);
			}
			turnTimerMesh = timerObject.GetComponent<TextMesh>();
			turnTimerMesh.lineSpacing = 0.5f;
			Font myFont2 = (Resources.Load("Fonts/LT_53664_big") as Font);
			// Material and font are both switched to the loaded font so its glyphs render.
			turnTimerMesh.GetComponent<Renderer>().material = myFont2.material;
			turnTimerMesh.font = myFont2;
			
			//Анимация ожидания хода противника.
			waitOpponentPoints = new GameObject("WaitOpponentPoints");
			waitOpponentPoints.transform.parent = menuObject.transform;
			waitOpponentPoints.transform.localPosition = new Vector3(0f,-0.5f,-12f);
			
			waitingPoints = new GameObject[5];
			Material pointMaterial = Resources.Load("Interface/Materials/PointWaiting") as Material;
			Vector2 pointSize = SpriteCreator.GetSpriteSizeByMaterial(pointMaterial);
			// The five points sit at x = -1, -0.5, 0, 0.5 and 1, with starting alphas from
			// pointTransparent.
			for (int i = 0; i < 5; i++) {
				waitingPoints[i] = SpriteCreator.createTexturedSprite("Point", pointSize, pointMaterial, false, new Vector2(0.5f, 0.5f));
				waitingPoints[i].transform.parent = waitOpponentPoints.transform;
				waitingPoints[i].transform.localPosition = new Vector3(-1f + i*0.5f, 0f, 0f);
				waitingPoints[i].GetComponent<Renderer>().material.color = new Color(1f, 1f, 1f, pointTransparent[i]);
			}
			
			////////////////////////////
			dialog = DialogWindow.NewDialogWindow("WaitOpponent");
			
			// This dialog shows the possible-disconnect text while the game waits for the
			// opponent.
			dialog.CreateBackground(6f, 2.1f);
			
			// The text is looked up through Localizations.
			dialog.ContentObject = SpriteCreator.createTextLabel("HintLabel", Localizations.GetString(LocalizationEnum.OpponentMayBeDisconnected), 0.12f, TextAnchor.MiddleCenter, TextAlignment.Center,MainMenu.GetBrownColor(1f));
			// The fader callback is empty, so interacting with the fader has no effect.
			dialog.CreateFader(true, (a,b) => {});
	
			// After the dialog hides, the waiting points go back to z = -13.
			dialog.onFinishHidingDelegate = () => {
				waitOpponentPoints.transform.localPosition = new Vector3(0f,-0.5f,-13f);
			};
			
			ZeroLevelMenu.SetParentAndPosition(menuObject, dialog.gameObject, new Vector3(0f, 0f, -12f));
			
			#region Annotations
			if (MainInterface.isNeedApplyNewMechanic) {
				// With the new mechanic there is no annotation component, so every use of
				// annotationComponent checks for null.
				annotationComponent = null;
			} else {
				annotationComponent = AnnotationComponent.CreateAnnotationComponent();
				ZeroLevelMenu.SetParentAndPosition(menuObject, annotationComponent.gameObject, new Vector3(0f, 3.2f, 2f), false);
			}
			#endregion Annotations

			//Добавляем полоски с Кровью под основной интерфейс
			#region RageBar
			if (MainInterface.isNeedApplyNewMechanic) {
				// Rage bars are created only when the guide is complete, or when the skill system
				// guide has started and activeSkillGuideState is 3.
				if (PlayerData.preferences.GuideProgress == GuideManager.GuideState.GuideCompleted ||
					((int)PlayerData.preferences.GuideProgress >= (int)GuideManager.GuideState.StartedSystemOfSkills && PlayerData.preferences.activeSkillGuideState == 3)
					) 
				{
					CreateRageBars();
				}
			}
			#endregion

			#region Fader
			if (MainInterface.isNeedApplyNewMechanic) {
				// The fader is a black sprite twice the screen size, placed at z = 5 relative to
				// the menu.
				faderObject = SpriteCreator.createTexturedSprite("Fader", new Vector2(SpriteCreator.getRealSizeX(2f), SpriteCreator.getRealSizeY(2f)), Resources.Load("Interface/Materials/BlackScreen") as Material, false, new Vector2(0.5f, 0.5f));
				ZeroLevelMenu.SetParentAndPosition(menuObject, faderObject, new Vector3(0f, 0f, 5f), false);
			}
			#endregion Fader

			// Registers the show, hide and back callbacks. From then on MenuProcessor.GetInterface
			// finds this menu, so later calls skip the build.
			MenuProcessor.RegisterInterface (menuObject, OnMenuShowing, OnMenuHidding, () => { OnBackPressed(); }, null);

			// The menu starts inactive until MenuProcessor attaches it.
			menuObject.SetActive (false);
		}

		// Every call, new build or reuse, moves the menu to y = -15. The leave menu callbacks move
		// it to y = 15 and back to 0.
		menuObject.transform.localPosition = new Vector3 (0f, -15f, 0f);

		return menuObject;
	}

	/// <summary>
	/// Hide callback registered with MenuProcessor. It destroys the skill widgets, unloads the
	/// skills atlas, destroys the menu and unregisters it, so the next OpenMenu builds a fresh
	/// menu.
	/// </summary>
	public static void OnMenuHidding() {
		isMenuShowed = false;
		
		#region SquaresDestroing
		if (skillInfoDialog != null) {
			GameObject.DestroyImmediate(skillInfoDialog.gameObject);
		}
		
		if (skillComponents[0] != null) {
			GameObject.DestroyImmediate(skillComponents[0].mainObject);
		}
		
		if (skillComponents[1] != null) {
			GameObject.DestroyImmediate(skillComponents[1].mainObject);
		}
		
		SpriteCreator.UnloadAtlasInfo("Atlases/Skills");
		
		#endregion SquaresDestroing

		// Destroy takes effect later in the frame, while the skill objects above are removed
		// immediately.
		UnityEngine.Object.Destroy (menuObject);
		
		MenuProcessor.UnregisterInterface("BattleMenu");
	}

	/// <summary>
	/// Back closes the skill info dialog first. Otherwise it acts like the leave button when that
	/// is visible, and otherwise opens ExitMenu unless the guide is complete.
	/// </summary>
	public static void OnBackPressed() {
		if (skillInfoDialog != null) {
			if (skillInfoDialog.IsAnimated == false) {
				skillInfoDialog.StartHiddingDialog(null);
			}
		} else if (leaveButton.activeSelf) {
			LeaveButtonClick(null, MouseInput.MouseState.ButtonUp);
		}
		else
		if(PlayerData.preferences.GuideProgress != GuideManager.GuideState.GuideCompleted)
		{	
			ExitMenu.OpenMenu();
		}
	}

	/// <summary>
	/// Создает панельку выходат из матча (в новом формате).
	/// </summary>
	/// <returns>
	/// A <see cref="GameObject"/> - главный объект панели выхода.
	/// </returns>
	/// <param name='menuName'>
	/// A <see cref="System.String"/> - название панели.
	/// </param>
	public static GameObject CreateLeaveMenu(string menuName) {
		// Builds the leave confirmation panel once under the given name and reuses the registered
		// one afterward. Back on this panel acts like the deny button.
		GameObject menu = MenuProcessor.GetInterface(menuName);
		if (menu == null) {
			menu = new GameObject(menuName);
			
			GameObject yellowBackground = MainMenu.CreateYellowBackground("Background", 4f, Localizations.GetString(LocalizationEnum.LeaveScreen) + "\n" + Localizations.GetString(LocalizationEnum.YourLostScreen), 0.22f, 1.5f, true);
			yellowBackground.transform.parent = menu.transform;
			yellowBackground.transform.localPosition = new Vector3(0f, 0f, 0f);
			
			GameObject denyLeaveButton = SkinButton.CreateSmall("LeaveDeny", "close.png", OnDenyLeaveClick);
			denyLeaveButton.transform.localPosition = new Vector3(-1.5f, -2f, -0.1f);
			denyLeaveButton.transform.parent = menu.transform;

			GameObject confirmLeaveButton = SkinButton.CreateSmall("LeaveConfirm", "yes.png", OnConfirmLeaveClick);
			confirmLeaveButton.transform.localPosition = new Vector3(1.5f, -2f, -0.1f);
			confirmLeaveButton.transform.parent = menu.transform;
			
			MenuProcessor.RegisterInterface(menu, OnLeaveMenuShowing, null, () => { OnDenyLeaveClick(null, MouseInput.MouseState.ButtonUp);}, null);
			
			menu.SetActive(false);
		}
		
		return menu;
	}

	/// <summary>
	/// On release, records a loss locally, makes the enemy the winner, sets the player's health to
	/// 0 and flags the exit. The server is told only in an online battle while connected. The menu
	/// goes back to y = 0.
	/// </summary>
	public static void OnConfirmLeaveClick(UnityEngine.GameObject clickedObject,  MouseInput.MouseState currentMouseState){
		if (currentMouseState == MouseInput.MouseState.ButtonUp) {
			menuObject.transform.localPosition = new Vector3(0f, 0f, 0f);

			PlayerData.preferences.countLoses += 1;

			CharacterAnimation.isPlayerWin[0] = false;
			CharacterAnimation.isPlayerWin[1] = true;
			Battle.currentBattle.winnerName = Battle.currentBattle.enemy.alias;
			Battle.currentBattle.player.health = 0;
			Battle.currentBattle.isPlayerExitFormBattle = true;

			if (Battle.currentBattle.isOnLineBattle && MainInterface.isConnectedToServer) {
				ServerOperations.SendLeaveFromBattle();
			}

			isLeaveMenuShowing = false;
		}
	}
	
	/// <summary>
	/// On release, detaches the leave panel and brings the battle menu back to y = 0.
	/// </summary>
	public static void OnDenyLeaveClick(UnityEngine.GameObject clickedObject, MouseInput.MouseState currentMouseState) {
		if (currentMouseState == MouseInput.MouseState.ButtonUp) {
			MenuProcessor.DetachInterface("LeaveMenu");
			menuObject.transform.localPosition = new Vector3(0f, 0f, 0f);

			isLeaveMenuShowing = false;
		}
	}
		
	/// <summary>
	/// Show callback of the leave panel. It moves the battle menu up to y = 15 while the
	/// confirmation is up.
	/// </summary>
	public static void OnLeaveMenuShowing() {
		isLeaveMenuShowing = true;
		menuObject.transform.localPosition = new Vector3(0f, 15f, 0f);
	}
	
	// Нажали на кнопку выхода после боя в обычном мматче
	public static void LeaveButtonClick(UnityEngine.GameObject clickedObject,  MouseInput.MouseState currentMouseState) {
		// Ignored while help is starting or continuing. Otherwise the leave panel is attached at
		// the index equal to the current attached count, on top of the battle menu.
		if (currentMouseState == MouseInput.MouseState.ButtonUp
			&& !HelpMenu.isNeedStartHelp
			&& !HelpMenu.isNeedContinueHelp
			) {
			MenuProcessor.AttachInterface(MenuProcessor.attachedInterfaces.Count, "LeaveMenu");
		}
	}
	
	// Нажали на кнопку атаки
	public static void AttackButtonClickDelegate(GameObject clickedObject, MouseInput.MouseState currentMouseState) {
		// Ignores every event while the button is hidden, which stops a turn from being sent
		// before the zones are filled.
		if (!isFightButtonShowed) {
			return;
		}
		
		// Press shows the pressed overlay; release or the zero-valued state hides it again.
		if (currentMouseState == MouseInput.MouseState.ButtonDown) {
			fightButtonPressed.SetActive(true);
		}
		
		if (currentMouseState == MouseInput.MouseState.ButtonUp) {
			
			// During the training battle's guided steps the release sends nothing, but this early
			// return skips the overlay reset below.
			if((PlayerData.preferences.GuideProgress == GuideManager.GuideState.TrainingBattleStarted
				&& HelpMenu.helpState < HelpMenu.helpStatesCount)) 
			{
				return;
			}
			
			PlaySound.playSound("menu/AttackConfirm", 1f, false, 0.7f);
			Battle.currentBattle.isTimeOutAndNeedHelp = false;
			// The timeout help flag is cleared before the turn is sent.
			Battle.currentBattle.MadeTurn();
		}
		
		if (currentMouseState == 0 || currentMouseState == MouseInput.MouseState.ButtonUp ) {
			fightButtonPressed.SetActive(false);
		}
	}
	
	// Нажали на кнопку защиты
	public static void DefendZoneClickDelegate(GameObject clickedObject, MouseInput.MouseState currentMouseState) {
		// On release, maps the clicked button's object name to a defend zone number from 0 to 3
		// and adds it to the player. An unknown name adds nothing but still checks the fight
		// button and plays the sound.
		if (currentMouseState == MouseInput.MouseState.ButtonUp) {
			
			if((PlayerData.preferences.GuideProgress == GuideManager.GuideState.TrainingBattleStarted
				&& HelpMenu.helpState < HelpMenu.helpStatesCount)) 
			{
				return;
			}
			
			if (clickedObject.name == "Head_defence_button") {
				Battle.currentBattle.player.AddDefendZone(0);
			} else if (clickedObject.name == "Body_defence_button") {
				Battle.currentBattle.player.AddDefendZone(1);
			} else if (clickedObject.name == "Stomach_defence_button") {
				Battle.currentBattle.player.AddDefendZone(2);
			} else if (clickedObject.name == "Legs_defence_button") {
				Battle.currentBattle.player.AddDefendZone(3);
			}

			MakeFightButtonVisible();

			PlaySound.playSound("menu/ZoneSelect", 1f, false, 1f);
		}
	}

	// Нажали на кнопку атаки
	public static void AttackZoneClickDelegate(GameObject clickedObject, MouseInput.MouseState currentMouseState) {
		// Same flow as the defend handler, but for attack zones. Each AttackN click object maps to
		// attack zone N - 1.
		if (currentMouseState == MouseInput.MouseState.ButtonUp) {
			
			if((PlayerData.preferences.GuideProgress == GuideManager.GuideState.TrainingBattleStarted
				&& HelpMenu.helpState < HelpMenu.helpStatesCount)) 
			{
				return;
			}
			
			if (clickedObject.name == "Attack1") {
				Battle.currentBattle.player.AddAttackZone(0);
			} else if (clickedObject.name == "Attack2") {
				Battle.currentBattle.player.AddAttackZone(1);
			} else if (clickedObject.name == "Attack3") {
				Battle.currentBattle.player.AddAttackZone(2);
			} else if (clickedObject.name == "Attack4") {
				Battle.currentBattle.player.AddAttackZone(3);
			}
			
			MakeFightButtonVisible();

			PlaySound.playSound("menu/ZoneSelect", 1f, false, 1f);
		}
	}

	/// <summary>
	/// The fight button appears only when both zone lists hold exactly the allowed counts. For
	/// example, with 2 defend and 1 attack slots, it appears after the third matching click.
	/// </summary>
	public static void MakeFightButtonVisible() {
		if(Battle.currentBattle.player.defendZones.Count == Battle.currentBattle.player.availableDefendZones
			&& Battle.currentBattle.player.attackZones.Count == Battle.currentBattle.player.availableAttackZones)
		{
			SetFightButtonVisible(true);
			
			// если диалог помощи создан, то его следует закрыть.
			if (helpDialog != null && helpDialog.isNeedChangeTransparentDialog == false) {
				helpDialog.StartHiddingDialog(null);
			}
		}
	}
	
	/// <summary>
	/// Replaces both skill components. Old ones are destroyed immediately, and new ones are placed
	/// at ±2.1 on their panels at y = -3.75.
	/// </summary>
	public static void CreateSkillComponents() {
		if (skillComponents[0] != null) {
			GameObject.DestroyImmediate(skillComponents[0].mainObject);
		}
		
		if (skillComponents[1] != null) {
			GameObject.DestroyImmediate(skillComponents[1].mainObject);
		}
		
		skillComponents[0] = SkillsInBattleComponent.CreateComponent(0);
		ZeroLevelMenu.SetParentAndPosition(playerInterfaceObject, skillComponents[0].mainObject, new Vector3(2.1f, -3.75f, 0f));
		
		skillComponents[1] = SkillsInBattleComponent.CreateComponent(1);
		ZeroLevelMenu.SetParentAndPosition(enemyInterfaceObject, skillComponents[1].mainObject, new Vector3(-2.1f, -3.75f, 0f));
	}
	
	#region RageBar
	/// <summary>
	/// Creates both rage bars on the panels at ±0.88, y = -4.2. The enemy bar gets 0 instead of 12
	/// as its second argument when the enemy is a monster.
	/// </summary>
	public static void CreateRageBars() {
		//Полоска для игрока.
		rageBars[0] = RageBarScript.CreateRageBar(1f, 12);
		ZeroLevelMenu.SetParentAndPosition(playerInterfaceObject, rageBars[0].mainObject, new Vector3(0.88f, -4.2f, 0f), false);
		
		//Полоска для рестлера противника.
		rageBars[1] = RageBarScript.CreateRageBar(1f, Battle.currentBattle.enemy.IsMonster() ? 0 : 12);
		ZeroLevelMenu.SetParentAndPosition(enemyInterfaceObject, rageBars[1].mainObject, new Vector3(-0.88f, -4.2f, 0f), false);
	
	}
	
	/// <summary>
	/// Maps rage to a 0..1 fill by dividing by 120. For example, 60 rage fills half the bar.
	/// </summary>
	public static void UpdateRageBars() {
		if (rageBars[0] != null && rageBars[1] != null) {
			rageBars[0].SetBarValue((float)Battle.currentBattle.player.rageCount/120f);
			rageBars[1].SetBarValue((float)Battle.currentBattle.enemy.rageCount/120f);
		}
	}
	#endregion
	
	/// <summary>
	/// Rebuilds the active skill bar under a fresh root at y = -2.4, destroying any earlier one,
	/// and puts it on the interface layer.
	/// </summary>
	public static void CreateActiveSkillButtons() {
		if(mainActiveSkillsObject != null)
		{
			GameObject.DestroyImmediate(mainActiveSkillsObject);
		}
		
		mainActiveSkillsObject = new GameObject("MainActiveSkillsObject");
		ZeroLevelMenu.SetParentAndPosition(menuObject, mainActiveSkillsObject, new Vector3(0f, -2.4f, 0f), false);
		
		activeSkillsComponent = ActiveSkillsInBattle.CreateComponent();
		ZeroLevelMenu.SetParentAndPosition(mainActiveSkillsObject, activeSkillsComponent.mainObject, new Vector3(-ActiveSkillsInBattle.offsetSize, 0f, 0f), false);
		SpriteCreator.MakeInterfaceLayer(mainActiveSkillsObject, "Interface");
	}
	
	/// <summary>
	/// Shows the skill bar, resets skill sizes and pops it in from zero scale with sin(0.6πt) /
	/// sin(0.6π). That curve peaks near 1.05 at t = 5/6 and ends at 1.
	/// </summary>
	public static void ShowActiveSkills() {
		if(mainActiveSkillsObject != null)
		{
			mainActiveSkillsObject.SetActive(true);
			
			activeSkillsComponent.ResetSkillsSize();
			
			mainActiveSkillsObject.transform.localScale = Vector3.zero;
			
			float delay = -0.5f;
			float animationSpeed = 0.5f;
			
			showingSkillsTimer = Timer.Add(delay, animationSpeed,
				(float animationTime) => {	
					
					if (mainActiveSkillsObject != null) {					
						mainActiveSkillsObject.transform.localScale = Vector3.one * Mathf.Sin(0.6f * animationTime * Mathf.PI) / Mathf.Sin(0.6f * 1f * Mathf.PI);	
					} else {
						// If the root is destroyed mid-animation, the timer stops itself through
						// the stored handle.
						Timer.Stop(ref showingSkillsTimer);
					}
					
				},
				() => {
					// When the pop-in ends, each skill is locked if it is in progress or can't
					// currently be activated, and unlocked otherwise.
					for (int i = 0; i < Battle.currentBattle.player.activeSkills.Count; i++) {
						if (Battle.currentBattle.player.activeSkills[i].isSkillInProgress || !Battle.currentBattle.player.activeSkills[i].IsSkillCanBeActivated(Battle.currentBattle.player)) {
							activeSkillsComponent.SetAccesStatus(false, i);
						} else {
							activeSkillsComponent.SetAccesStatus(true, i);
						}
					}
				}
			);
		}
		
	}
	
	/// <summary>
	/// Hides the skill bar, destroys any open skill message and clears the click lock.
	/// </summary>
	public static void HideActiveSkills() {
		if (mainActiveSkillsObject != null) {
			mainActiveSkillsObject.SetActive(false);
		}
		
		if(activeSkillsDialog != null)
		{
			UnityEngine.Object.Destroy(activeSkillsDialog.gameObject);
		}
		
		isNeedLockActiveSkills = false;
	}
	
	/// <summary>
	/// On release, toggles the clicked active skill. At most one skill is activated for the turn,
	/// recorded both in turnDictionary under "activated_skill" and in activatedSkillId.
	/// </summary>
	public static void OnActiveSkillClick(GameObject clickedObject, MouseInput.MouseState currentMouseState) {
		if (currentMouseState == MouseInput.MouseState.ButtonUp) {
			if (isNeedLockActiveSkills) {
				return;
			}
			
		 	// The skill index is the integer after the first 19 characters of the clicked object's
		 	// name, so the button names must keep that prefix length.
		 	int skillIndex = int.Parse(clickedObject.name.Remove(0, 19));
			
			// проверяем задействован ли этот скилл
			if(Battle.currentBattle.player.activeSkills[skillIndex].skillId != 0)
			{
				// A skill activated this turn and not yet in progress is switched back off, and
				// its turn entry and id are cleared.
				if (Battle.currentBattle.player.activeSkills[skillIndex].isSkillActivated
					&& !Battle.currentBattle.player.activeSkills[skillIndex].isSkillInProgress
				) {
					Battle.currentBattle.player.activeSkills[skillIndex].DeactivateSkill(Battle.currentBattle.player);
					Battle.currentBattle.turnDictionary.Remove("activated_skill");
					
					Battle.currentBattle.player.activatedSkillId = -1;
					activeSkillsComponent.DecreaseSkill(skillIndex);
				} else if (Battle.currentBattle.player.activeSkills[skillIndex].isSkillActivated
					&& Battle.currentBattle.player.activeSkills[skillIndex].isSkillInProgress
				) {
					// A skill already in progress can't be toggled, so a message is shown instead.
					CreateMessageForActiveSkills(Localizations.GetString(LocalizationEnum.SkillInProgressAnnotation));
				} else {
					// Selecting a new skill first switches off the first other skill activated
					// this turn, so only one stays active.
					for (int i = 0; i < Battle.currentBattle.player.activeSkills.Count; i++) {
						if (Battle.currentBattle.player.activeSkills[i].isSkillActivated
							&& !Battle.currentBattle.player.activeSkills[i].isSkillInProgress
						) {
							Battle.currentBattle.player.activeSkills[i].DeactivateSkill(Battle.currentBattle.player);
							Battle.currentBattle.turnDictionary.Remove("activated_skill");
							
							Battle.currentBattle.player.activatedSkillId = -1;
							
							activeSkillsComponent.DecreaseSkill(i);
							break;
						}
					}
					
					if (Battle.currentBattle.player.activeSkills[skillIndex].IsSkillCanBeActivated(Battle.currentBattle.player)) {
						Battle.currentBattle.player.activeSkills[skillIndex].ActivateSkill(Battle.currentBattle.player);
						// The entry removed just above keeps only one "activated_skill" record for
						// the turn.
						Battle.currentBattle.turnDictionary.Add("activated_skill", skillIndex.ToString());
						
						Battle.currentBattle.player.activatedSkillId = skillIndex;
						activeSkillsComponent.IncreaseSkill(skillIndex);
					} else if (PlayerData.preferences.activeSkillGuideState == 1
						|| PlayerData.preferences.activeSkillGuideState == 2
					) {
						// When the skill can't be activated during the skill guide's states 1 or
						// 2, the guide moves to state 2 instead of showing the message.
						PlayerData.preferences.activeSkillGuideState = 2;
						PlayerData.preferences.UpdateAdditionalGuideProgress();
					} else {
						CreateMessageForActiveSkills(Localizations.GetString(LocalizationEnum.ActiveSkillAnnotation));
					}
				}
				
			}
			else	// выводим диалог, если не задействовал
			{
				CreateMessageForActiveSkills(Localizations.GetString(LocalizationEnum.ActiveSkillSelection));
			}
			
		}
	}
	
	/// <summary>
	/// Shows a short message below the skill bar. Only one is shown at a time, so a call while one
	/// exists does nothing. The message hides itself after the 2 second Timer delay and is
	/// destroyed when hiding finishes.
	/// </summary>
	public static void CreateMessageForActiveSkills(string message) {
		if (activeSkillsDialog != null) {
			return;
		}
		
		activeSkillsDialog = DialogWindow.NewDialogWindow("ActiveSkillsDialog");
		activeSkillsDialog.CreateBackground(6f, 0.5f);
		activeSkillsDialog.onFinishHidingDelegate = 
			delegate {
				UnityEngine.Object.Destroy(activeSkillsDialog.gameObject);
			}
		;
		
		activeSkillsDialog.ContentObject = SpriteCreator.createTextLabel("Label", message, 0.12f, TextAnchor.MiddleCenter, TextAlignment.Center, MainMenu.GetBrownColor(1f));
		ZeroLevelMenu.SetParentAndPosition(mainActiveSkillsObject, activeSkillsDialog.gameObject, new Vector3(0f, -1.5f, -20f), false);
		
		lastTimer = Timer.Add(2f, 
			delegate {
				if(activeSkillsDialog != null)
				{
					activeSkillsDialog.StartHiddingDialog(null);
				}
			}
		);
	}
	#endregion CreateInterface
}

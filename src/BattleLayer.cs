/*
 * Runs the battle screen's UI for each turn: zone buttons, skills, health and rage bars, the fight
 * button with its pulsing power rings, the round label, the bottom message panel, the turn
 * countdown and the win sequence. Awake stores the live instance in a static field, and most
 * static entry points skip their work when that field is null. A turn goes through ShowInterface,
 * then MakeFightButtonVisible once every zone is picked, then either OnFightButtonClick or the
 * countdown in Update reaching zero, then HideInterface, which clears isPlayerTurn before
 * Battle.currentBattle.MadeTurn runs; OnTurnComplete resets state and shows the interface again.
 * Animations are chained Timer callbacks, so flags such as isFightButtonAnimated and
 * bottomPanelShowId stop overlapping runs from fighting each other. ShowWinner ends the battle and
 * opens the result menu either from a button or after four seconds.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Text;

public class BattleLayer : BaseLayer
{
    /// <summary>
    /// Set in Awake; static methods reach the screen through it, so it holds the most recently
    /// awakened layer.
    /// </summary>
    public static BattleLayer instance;

    public ZoneButtonsComponent zoneButtonsComponent;
    public ActiveSkillsComponent activeSkillsComponent;
    /// <summary>
    /// Index 0 is the first player's panel and index 1 the opponent's; the static Update* helpers
    /// and ShowWinner use the same indices.
    /// </summary>
    public BattlePlayerUIComponent[] playersUI = new BattlePlayerUIComponent[2];
    public SmileComponent smileComponent;

    public Image background;

    public GameObject goToResultMenuButton;
    /// <summary>
    /// Built by ShowWinner, and it sets itself to null when it runs, so the button and the
    /// four-second timer together open the result flow only once.
    /// </summary>
    public Action goToResultMenuAction;

    public RectTransform leaveButtonTransform;
    public Text roundText;
    public Text timerText;

    public QuadProcessBar processBar;

    public RectTransform bottomPanelTransform;
    public Text bottomText;

    private WinLabelComponent winLabelComponent;
    /// <summary>
    /// True from the start of a show until HideBottomPanel runs; while it is set, ShowBottomPanel
    /// only swaps the text of the panel already on screen.
    /// </summary>
    private bool isBottomPanelShowed = false;

	public bool isFinishInterfaceShowed = false;
	public bool isLeaveDialogShowed = false;
    
    public bool isNeedShowSmiles = false;
    
    /// <summary>
    /// True during the 0.3 s grow or shrink of the fight button. Show and hide both return early
    /// while it is set, and OnFightButtonClick ignores clicks, so the two animations never overlap.
    /// </summary>
    private bool isFightButtonAnimated = false;
    /// <summary>
    /// Set true when a turn's interface is prepared and cleared by HideInterface; click handling
    /// and the end of the fight button's grow animation both check it.
    /// </summary>
    private bool isPlayerTurn = false;

    /// <summary>
    /// Lowest whole second already pulsed in red. It is reset to 6 at the start of each turn, so
    /// the pulse starts again once the countdown falls below 6.
    /// </summary>
    private float redTime = 6f;
    /// <summary>
    /// Rounded turnTimer from the moment the shown second last dropped; Update measures the pulse's
    /// elapsed time from this value.
    /// </summary>
    private float animationTimer;

    public GameObject oldFightButton;
    public GameObject newFightButton;

    /// <summary>
    /// Battles that use power show the new button and all others show the old one;
    /// InitializePlayers deactivates whichever one is not returned here.
    /// </summary>
    public GameObject fightButtonObject
    {
        get {

            if (Battle.currentBattle != null && Battle.currentBattle.isNeedUsePower) {
                return newFightButton;
            } else {
                return oldFightButton;
            }
        }
    }

	/// <summary>
	/// Static view of the leave-dialog flag that reports false when no battle screen exists.
	/// </summary>
	public static bool IsLeaveDialogShowed {
		get {
			if (instance!=null) {
				return instance.isLeaveDialogShowed;
			} else {
				return false;
			}
		}
	}

	#region Power sign

	public Gradient gradientColor;

	public Image[] powerImages;
	public Image[] innerCircleImage;
	public RectTransform[] powerTransforms;

    public GameObject powerObject;
    public Text powerText;
    public Text powerTextShadow;
	public Text powerPercentText;
    public Text powerPercentTextShadow;

	/// <summary>
	/// Last ring size written by PlayPowerWave; OnFightButtonClick reads it to grade the strike.
	/// </summary>
	public float currentPower = 0f;
	/// <summary>
	/// Handle of the running power wave, so that hiding the button or clicking it can stop the
	/// wave.
	/// </summary>
	private TimerUnit powerTimer = null;

	#endregion

    public bool IsPlayerTurn
    {
        get { return isPlayerTurn; }
    }

    /// <summary>
    /// Prepares both player panels for a new battle. Bar updates go through the null-guarded
    /// helpers first; everything else needs the live instance. The guardian flag must be set before
    /// UpdateFlag runs so that the opponent's flag draws correctly.
    /// </summary>
    public static void InitializePlayers()
    {
        UpdateRageBar(0);
        UpdateRageBar(1);

        UpdateHealthBar(0);
        UpdateHealthBar(1);

        if(instance != null)
        {
            instance.redTime = 6;
            instance.zoneButtonsComponent.ReDrawZones();
            instance.playersUI[0].InitSkills();
            instance.playersUI[1].InitSkills();

            instance.activeSkillsComponent.InitSkillsObjects();
            instance.activeSkillsComponent.ShowSkills();
            instance.isPlayerTurn = true;

			// The power label stays hidden until a strike is made, and only the fight button that
			// fits the battle's mode is kept active.
			instance.powerObject.SetActive(false);
            if (Battle.currentBattle != null && Battle.currentBattle.isNeedUsePower) {
                instance.oldFightButton.SetActive(false);
            } else {
                instance.newFightButton.SetActive(false);
            }
            
            // The guardian flag is set for guardian battles and cleared otherwise, since the
            // component is reused.
            if(Battle.currentBattle.battleType == BattleType.GUARDIAN_BATTLE)
            {
                instance.playersUI[1].flagComponent.isGuardianFlag = true;
            }
            else
            {
                instance.playersUI[1].flagComponent.isGuardianFlag = false;
            }

            UpdateFlag(0);
            UpdateFlag(1);
        }
    }
    /// <summary>
    /// Called after a turn resolves. It refreshes the health bars, hides both players' skill
    /// panels, makes the player's turn active again with the red pulse reset, and shows the
    /// interface. The smile button, leave button and timer come back only after the zone buttons
    /// have finished showing.
    /// </summary>
    public static void OnTurnComplete()
    {
        UpdateHealthBar(0);
        UpdateHealthBar(1);

		if(instance != null)
		{
			BotSmileController.OnRoundComplete();
            instance.playersUI[0].HideSkills();
            instance.playersUI[1].HideSkills();
            instance.isPlayerTurn = true;

            instance.redTime = 6;
            instance.zoneButtonsComponent.ReDrawZones();

		    instance.ShowInterface(
                ()=>
                {
                    if(instance.isNeedShowSmiles)
				    {
                        instance.smileComponent.ShowSmileButton();
                    }
                    instance.ShowLeaveButton();
                    if(Battle.currentBattle.isNeedShowTimer)
                    {
                        instance.timerText.gameObject.SetActive(true);
                    }
                });

			// Debug readout that runs only when the progress labels exist; it compares each side's
			// target for the previous round with the damage dealt so far.
			if(instance.playerProgressText != null)
			{
				if(Battle.currentBattle.roundCount > 0)
				{
					// The current figure is the percentage of the enemy's health lost, cut to an
					// integer: health 30 of maxHelth 120 gives (1 - 0.25) * 100 = 75. The
					// roundCount > 0 check keeps the index roundCount-1 from going negative.
					string logValue = ("Target player: "
						+ Battle.currentBattle.playerTargetValues[Battle.currentBattle.roundCount-1].ToString()
						+ " current: "
						+ ((int)((1.0f-(float)Battle.currentBattle.enemy.health
							/(float)Battle.currentBattle.enemy
							.maxHelth)*100))
						);

					instance.playerProgressText.text = logValue;

					logValue = ("Target enemy: "
						+ Battle.currentBattle.enemyTargetValues[Battle.currentBattle.roundCount-1].ToString()
						+ " current: "
						+ ((int)((1.0f-(float)Battle.currentBattle.player.health
							/(float)Battle.currentBattle.player.maxHelth)*100))
					           );
						
					instance.enemyProgressText.text = logValue;
				}

				instance.targetRoundText.text = "Target round count: "
					+ Battle.currentBattle.targetRoundsCount
						.ToString() + " " + Battle.currentBattle.roundCount.ToString();
			}
		}
    }

    public static void UpdateRageBar(int playerIndex)
    {
        // Each helper checks the instance, the array and the slot, so it is safe to call before
        // the screen is shown or after a slot has been cleared.
        if(instance != null && instance.playersUI != null && instance.playersUI[playerIndex] != null)
        {
            instance.playersUI[playerIndex].UpdateRageBar();
        }
    }

    /// <summary>
    /// delayTime is passed through unchanged; the default of -1 leaves the choice of delay to the
    /// panel.
    /// </summary>
    public static void UpdateHealthBar(int playerIndex, float delayTime = -1)
    {
        if(instance != null && instance.playersUI != null && instance.playersUI[playerIndex] != null)
        {
            instance.playersUI[playerIndex].UpdateHealthBar(delayTime);
        }
    }

    public static void UpdateFlag(int playerIndex)
    {
        if(instance != null && instance.playersUI != null && instance.playersUI[playerIndex] != null)
        {
            instance.playersUI[playerIndex].UpdateFlag();
        }
    }

    /// <summary>
    /// Shows the fight button only after the player has picked exactly as many defend and attack
    /// zones as are available; it is called again after each pick until the counts match.
    /// </summary>
    public static void MakeFightButtonVisible()
    {
        if(Battle.currentBattle.player.defendZones.Count == Battle.currentBattle.player.availableDefendZones
           && Battle.currentBattle.player.attackZones.Count == Battle.currentBattle.player.availableAttackZones
           && instance != null)
        {
            instance.ShowFightButton();
        }
    }

    /// <summary>
    /// Ends the battle on screen. After timeDelay it hides skills and zone buttons. When the zones
    /// are gone it plays the win and lose flag animations, hides the remaining controls, shows the
    /// win label, plays the matching sounds and pauses the music. It then arms the result action
    /// for the button and for a four-second timer.
    /// </summary>
    public static void ShowWinner(bool isFirstPlayerWin, float timeDelay = 0.1f) {
		// Set at once rather than inside the timer, so other code sees the battle as finished
		// during the delay.
		instance.isFinishInterfaceShowed = true;
		InGameNotifications.FinishWaiting(InGameNotifications.WaitFor.BattleFinish);
        Timer.Add(timeDelay, () => {
            instance.activeSkillsComponent.HideSkills();
            instance.playersUI[0].HideSkills();
            instance.playersUI[1].HideSkills();

            instance.zoneButtonsComponent.HideButtons(() =>
			{
                instance.playersUI[isFirstPlayerWin ? 0 : 1].PlayFlagWinAnimation();
                instance.playersUI[isFirstPlayerWin ? 1 : 0].PlayFlagLoseAnimation();
			   
                instance.smileComponent.HideSmileButton();

			    // The fight button may already be hidden or shrinking; only a button that is still
			    // mostly grown gets hidden here.
			    if(instance.fightButtonObject.transform.localScale.x > 0.1f)
			    {
			        instance.HideFightButton();
			    }

                instance.HideLeaveButton();

                instance.winLabelComponent.ShowWinLabel();
			    if(!isFirstPlayerWin)
			    {
					PlaySound.playSound("menu/LoseFight", 1f, false, 1.0f);
			    }
			    else
			    {
					PlaySound.playSound("menu/WinFight", 1f, false, 1.0f);
                    PlaySound.playSound("menu/Fireworks", 1f, false, 1.0f);
			    }
				PlaySound.PauseGameMusic();
                // The action clears itself before running, so the later of the button press and
                // the timer finds it null and does nothing. Enemies who are not yet friends are
                // offered a friend request first, and the result menu opens after that dialog.
                instance.goToResultMenuAction = () =>
                {
                    if (instance!=null) {
                        instance.goToResultMenuAction = null;
                    }
                    if (Battle.currentBattle.isNeedShowFriendDialog && !FriendsManager.isServerFriend(Battle.currentBattle.enemy.serverId)) {
                        AddFriendDialogLayer.SetButtonsText(Localizations.GetString(Localizations.kTextYes), Localizations.GetString(Localizations.kTextNo), Localizations.GetString(Localizations.kTextNoMore));
                        AddFriendDialogLayer.ShowWithParameters(Battle.currentBattle.enemy.experienceLevel, Battle.currentBattle.enemy.avatarData, Battle.currentBattle.enemy.alias, (Action<string> actionOnComplete) => {
                            FriendsManager.AddNewFriend(Battle.currentBattle.enemy.serverId, actionOnComplete);
                        }, () => {
                            Battle.currentBattle.GoToResultMenu();
                        });
                    } else {
                        Battle.currentBattle.GoToResultMenu();
                    }
                };

                // Automatic fallback that opens the result flow if the player has not pressed the
                // button within four seconds.
                Timer.Add(4f, () =>
				     {
                    if (instance!=null && instance.goToResultMenuAction!=null) {
                        instance.goToResultMenuAction();
                    }
				});

		        instance.goToResultMenuButton.SetActive(true);

            });
        });
    }

	/// <summary>
	/// Slides the leave button down from y 311.6 to y -38.4 over 0.3 s and keeps its current x.
	/// </summary>
	public void ShowLeaveButton()
	{
        Vector3 startPosition = leaveButtonTransform.anchoredPosition;
        startPosition.y = 311.6f;
        Vector3 endPosition = leaveButtonTransform.anchoredPosition;
        endPosition.y = -38.4f;

		Timer.Add(0.3f, (float animationTime) =>
		{
            leaveButtonTransform.anchoredPosition = Vector2.Lerp(startPosition, endPosition, animationTime);
		});
	}

	/// <summary>
	/// Slides the button up 350 units from wherever it is now, so a call made during the show
	/// animation starts from the partial position.
	/// </summary>
	public void HideLeaveButton()
	{
        Vector3 startPosition = leaveButtonTransform.anchoredPosition;

		Timer.Add(0.3f, (float animationTime) =>
		{
            leaveButtonTransform.anchoredPosition = Vector2.Lerp(startPosition, new Vector2(startPosition.x, startPosition.y+350), animationTime);
		});
	}

	/// <summary>
	/// Grows the fight button from zero scale. It does nothing while a grow or shrink is running or
	/// when the button is already showing (scale above zero). The power rings are reset to red, the
	/// gradient's start colour and zero scale, then grow with the button to half size.
	/// </summary>
	public void ShowFightButton()
	{
        RectTransform fightButtontransform = (RectTransform) fightButtonObject.transform;
        if (isFightButtonAnimated || fightButtontransform.localScale.x > 0)
        {
            return;
        }

		isFightButtonAnimated = true;

		for (int i = 0; i < powerImages.Length; i++)
		{
			powerImages[i].color = new Color (1, 0, 0, 1);
			innerCircleImage [i].color = gradientColor.Evaluate (0);
			powerTransforms [i].localScale = new Vector3 (0, 0, 0);
		}

        Timer.Add(0.3f, (float animationTime) =>
        {
			fightButtontransform.localScale = Vector3.Lerp(Vector3.zero, Vector3.one, animationTime);

			for (int i = 0; i < powerImages.Length; i++)
			{
				float scale = Mathf.Lerp (0.0f, 0.5f, animationTime);
				powerTransforms [i].localScale = new Vector3 (scale, scale, scale);
			}
        }, () =>
            {
                // If the player's turn ended during the grow, for example because the countdown
                // ran out, the button is hidden again at once; HideFightButton would have returned
                // early while this animation was running.
                isFightButtonAnimated = false;
                if (Battle.currentBattle != null && Battle.currentBattle.isNeedUsePower) {
                    // In power battles the pulsing wave starts only after the button is fully
                    // grown, and the time it became clickable is stored on the battle.
                    PlayPowerWave(GetRandomPower());
                    Battle.currentBattle.fightButtonShowTime = DateTime.Now;
                }

                if (!isPlayerTurn)
                {
                    HideFightButton();
                }
        });
	}

    /// <summary>
    /// Read position in the battle's randValues. Starting at 5 means the first call shuffles only
    /// when the array has 5 or fewer entries; otherwise reading begins at index 5.
    /// </summary>
    int usedValuesFromArray = 5;

    /// <summary>
    /// Fisher-Yates style in-place shuffle: each position from the end down to 1 is swapped with a
    /// random index from 0 up to and including itself.
    /// </summary>
    private void Shuffle<T>(T[] array)
    {
        int n = array.Length;
        System.Random rnd = new System.Random();
        while (n > 1)
        {
            int k = (rnd.Next(0, n) % n);
            n--;
            T temp = array[n];
            array[n] = array[k];
            array[k] = temp;
        }
    }

    /// <summary>
    /// Hands out the shuffled values one at a time and reshuffles in place once all of them have
    /// been used, so every value is used once per pass.
    /// </summary>
    public float GetRandomPower() {

        if (usedValuesFromArray >= Battle.currentBattle.randValues.Length) {
            Shuffle(Battle.currentBattle.randValues);
            usedValuesFromArray = 0;
        }

        float result = Battle.currentBattle.randValues[usedValuesFromArray];
        usedValuesFromArray++;
        return result;
    }

    /// <summary>
    /// Pulses the power rings for one waveTime period, then chains another pulse with a new random
    /// value for as long as the fight button stays active.
    /// </summary>
    public void PlayPowerWave(float additionalValue) {
        powerTimer = Timer.Add(Battle.currentBattle.waveTime, (float animationTime) => {

            if(instance != null) {
                
                // The wave's peak is minimalPower plus additionalValue's share of the remaining
                // room up to 1. With minimalPower 0.5 and additionalValue 0.6, leftValue is 0.3,
                // so the rings go from 0.5 up to 0.8 at mid-wave and back to 0.5.
                float leftValue = (1-Battle.currentBattle.minimalPower)*additionalValue;
                 
                float minValue = Battle.currentBattle.minimalPower + leftValue;
                // sin(pi * smoothstep(t)) runs 0 to 1 and back to 0 and eases at both ends; it
                // drives the ring size and the colour.
                float currentValue = Mathf.Sin(Mathf.PI * Mathf.SmoothStep(0,1.0f,animationTime));

                // Colour position on the gradient: 0 at the ends of the wave and the full peak at
                // mid-wave (0.8 in the example above), unlike the size, which never drops below
                // minimalPower.
                float currentLinePower = minValue * currentValue;

                Color color = new Color(1, 0, 0, 1);

                float power = Battle.currentBattle.minimalPower + leftValue * currentValue;

                currentPower = power;

                Vector3 halfScale = new Vector3(power, power, power);
                for (int i = 0; i < powerImages.Length; i++) {
                    powerImages[i].color = color;
                    innerCircleImage[i].color = gradientColor.Evaluate(currentLinePower);
                    powerTransforms[i].localScale = halfScale;
                }
            }
        }, () => {
            // Chains the next pulse only while the screen exists and the button is active;
            // stopping powerTimer or deactivating the button ends the loop.
            if (instance != null && fightButtonObject.activeSelf) {
                PlayPowerWave(GetRandomPower());
            }
        });
    }

    /// <summary>
    /// Stops the power wave first, then shrinks the fight button to zero over 0.3 s. It returns
    /// without animating while another grow or shrink is running or when the scale is already
    /// exactly zero.
    /// </summary>
    public void HideFightButton()
	{
        if ((powerTimer != null) && (powerTimer.is_active)) {
            powerTimer.Stop();
        }
        RectTransform fightButtontransform = (RectTransform)fightButtonObject.transform;
        if (isFightButtonAnimated || fightButtontransform.localScale.x == 0)
        {
            return;
        }

		isFightButtonAnimated = true;

        Timer.Add(0.3f, (float animationTime) =>
		{
            fightButtontransform.localScale = Vector3.Lerp(Vector3.one, Vector3.zero, animationTime);

		}, () =>
			{
				isFightButtonAnimated = false;
			});
	}

	public static void ShowWaitBar() {
		if(instance != null) {
            instance.processBar.gameObject.SetActive(true);

            instance.processBar.StartAnimation();
        }
	}

	public static void HideWaitBar() {
		if(instance != null) {
            instance.processBar.gameObject.SetActive(false);
        }
	}

	/// <summary>
	/// Slides the message panel up to y 320 over 0.3 s, fades the text in over 0.15 s, then waits
	/// showTime seconds before hiding it. A new show starts only when no show is running; if the
	/// panel is already up, only the text changes and the existing hide timing stays.
	/// </summary>
	public static void ShowBottomPanel(string text, float showTime = 1.5f)
	{
		if(instance != null && instance.bottomPanelTimer == null && !instance.isBottomPanelShowed)
		{
		    instance.isBottomPanelShowed = true;
		    // Each show gets a new id. A delayed hide captures its id and does nothing if a later
		    // show has started since, so an old hide cannot close a newer message.
		    int showId = ++instance.bottomPanelShowId;
			// The text starts fully transparent; this copy of the colour is captured by the fade
			// step below and its alpha is raised there.
			Color tempColor = instance.bottomText.color;
			tempColor.a = 0;
            instance.bottomText.color = tempColor;
            instance.bottomText.text = text;

            instance.bottomPanelTimer = Timer.Add(0.3f, (float animationTime) =>
            {
				if(instance != null && instance.bottomPanelTransform != null)
				{
                    instance.bottomPanelTransform.anchoredPosition = new Vector2(0, Mathf.Lerp(0, 320, animationTime));
				}
			}, () =>
			{
            // The fade timer replaces the slide timer in bottomPanelTimer, so HideBottomPanel can
            // stop whichever step is running.
            instance.bottomPanelTimer = Timer.Add(0.15f, (float animationTime) =>
				{
					if(instance != null)
					{
						tempColor.a = Mathf.Lerp(0, 1, animationTime);
						instance.bottomText.color = tempColor;
					}
				}, () =>
					{
						if(instance != null)
						{
                            instance.bottomPanelTimer = null;
                            // The hide is scheduled as a plain timer, not stored in
                            // bottomPanelTimer; it only hides the panel it was scheduled for.
                            Timer.Add(showTime, () => {
                                if (instance != null && instance.bottomPanelShowId == showId) HideBottomPanel();
                            });
						}
					});
			});
		}
        else if (instance != null && instance.isBottomPanelShowed)
        {
            // The panel is already showing or sliding in, so the new text replaces the old one.
            instance.bottomText.text = text;
		}
	}

	/// <summary>
	/// Stops any show step still running and slides the panel from its current height back to 0, so
	/// a hide during the slide-in starts from the partial position.
	/// </summary>
	public static void HideBottomPanel()
	{
        if(instance != null)
        {
            if (instance.bottomPanelTimer != null)
                Timer.Stop(ref instance.bottomPanelTimer);

            instance.isBottomPanelShowed = false;
            float currentPosition = instance.bottomPanelTransform.anchoredPosition.y;
            Timer.Add(0.3f, (float animationTime) =>
            {
                if(instance != null && instance.bottomPanelTransform != null)
                {
                    instance.bottomPanelTransform.anchoredPosition = new Vector2(0, Mathf.Lerp(currentPosition, 0, animationTime));
                }
            }, () => {
				if(instance != null)
				{
	                instance.bottomPanelTimer = null;
				}
            });
        }
	}

    /// <summary>
    /// Ignored while the button is animating or outside the player's turn. It stops the timer
    /// display and the power wave, shows the wait bar in battles against people, and hides the
    /// interface. Only after the zone buttons are gone is the turn made and, in power battles, the
    /// strike's grade label shown.
    /// </summary>
    public void OnFightButtonClick()
	{
		if(isFightButtonAnimated)
			return;

		if(!isPlayerTurn)
			return;

		PlaySound.playSound("menu/AttackConfirm", 1.0f, false,0.7f);

        if(Battle.currentBattle.isNeedShowTimer)
        {
            timerText.gameObject.SetActive(false);
        }
        if(Battle.currentBattle.battleType == BattleType.RANDOM_PEOPLE_BATTLE || Battle.currentBattle.battleType == BattleType.CHAT_PEOPLE_BATTLE)
        {
            ShowWaitBar();
        }

        // Stops the wave so that currentPower keeps the ring size at the moment of the click.
        if ((powerTimer != null) && (powerTimer.is_active)) {
            powerTimer.Stop();
        }

        HideInterface(() =>
        {
            Battle.currentBattle.MadeTurn();
            if (Battle.currentBattle != null && Battle.currentBattle.isNeedUsePower) {

                powerObject.SetActive(true);

                var resultColor = gradientColor.Evaluate(currentPower);

                // Measures how far the strike went above the minimum, relative to the minimum:
                // currentPower 0.8 with minimalPower 0.5 gives 0.3 / 0.5 = 0.6.
                var linePower = (currentPower - Battle.currentBattle.minimalPower) / Battle.currentBattle.minimalPower;

                string currentText = string.Empty;

                // The first powerLimits range with minValue <= linePower < maxValue sets the
                // label. If no range matches, powerText keeps its earlier text.
                for (int i = 0; i < Battle.currentBattle.powerLimits.Length; i++) {
                    if (linePower >= Battle.currentBattle.powerLimits[i].minValue && linePower < Battle.currentBattle.powerLimits[i].maxValue) {

                        if (!string.IsNullOrEmpty(Battle.currentBattle.powerLimits[i].textKey)) {
                            powerText.text = Localizations.GetString( Battle.currentBattle.powerLimits[i].textKey);
                        } else {
                            powerText.text = string.Empty;
                        }

                        break;
                    }
                }
                powerTextShadow.text = powerText.text;

                // Percentage shown is constant + additional * linePower, rounded, plus the
                // postfix: constant 100, additional 50 and linePower 0.6 give 130.
                string percentText = (Mathf.RoundToInt(Battle.currentBattle.powerLabelConstantValue + Battle.currentBattle.powerLabelAdditionalValue * linePower)).ToString() + Battle.currentBattle.powerLabelPostfix; 
                powerPercentText.text = percentText;
                powerPercentTextShadow.text = powerPercentText.text;

                // The label starts at zero scale and pops in over 0.5 s, then fades out, and the
                // object is deactivated at the end.
                powerObject.transform.localScale = Vector3.zero;
                powerText.color = new Color(1f, 1f, 0f, 1f);
                powerTextShadow.color = new Color(0f, 0f, 0f, 1f);
                powerPercentText.color = resultColor;
                powerPercentTextShadow.color = new Color(0f, 0f, 0f, 1f);

                Timer.Add(0.5f, (float animationTime) => {

                                        RectTransform textTransform = (RectTransform) powerText.transform;

                                        // Peak scale grows with the share of the wave used: (0.8 -
                                        // 0.5) / (1 - 0.5) = 0.6 gives 1 + 0.6 * 0.3 = 1.18.
                                        float maxScale = 1 + (((currentPower - Battle.currentBattle.minimalPower) / (1f - Battle.currentBattle.minimalPower)) * 0.3f);

                    powerObject.transform.localScale = new Vector3(maxScale, maxScale, maxScale) * (Mathf.Sin(animationTime * 0.7f * Mathf.PI) / Mathf.Sin(1.26f * Mathf.PI));
                      
                }, () => {
                    Timer.Add(-0.5f, 0.5f, (float animationTime) => {
                        float resultTime = Mathf.SmoothStep(1F, 0F, animationTime); 
                        powerText.color = new Color(1f, 1f, 0f, Mathf.SmoothStep(1F, 0F, animationTime));
                        powerTextShadow.color = new Color(0, 0, 0, resultTime);

                        resultColor.a = resultTime;
                        powerPercentText.color = resultColor;
                        powerPercentTextShadow.color = new Color(0f, 0f, 0f, resultTime); 
                    }, () => {
                        powerObject.SetActive(false);
                    });
                });
            }
        });

        if (GuideTrainingBattleLayer.IsTrainingBattleControl()) {
            ServerOperations.SendStatisticsEvent(ServerOperations.ServerStatEvents.G907SecondStrike, 0);
        }
	}

    /// <summary>
    /// Ends the player's input phase. isPlayerTurn is cleared first so that clicks and a
    /// fight-button grow still running are rejected. Then the skills and leave button are hidden,
    /// the background fades from 0.4 alpha and is deactivated, the fight button shrinks, and after
    /// the zone buttons are gone the round label shows and actionAfterHide runs.
    /// </summary>
    public void HideInterface(Action actionAfterHide)
    {
        isPlayerTurn = false;
        activeSkillsComponent.HideSkills();
        instance.HideLeaveButton();
		// Cleared at each hide so the timeout-help state does not carry into the next turn.
		Battle.currentBattle.isTimeOutAndNeedHelp = false;
        Timer.Add(0.3f, (float animationTime) =>
        {
            background.color = new Color(0, 0, 0, Mathf.Lerp(0.4f, 0, animationTime));
        }, () =>
            {
                background.gameObject.SetActive(false);
            });

        HideFightButton();
        zoneButtonsComponent.HideButtons(() =>
        {
            ShowRoundLabel();

            if (actionAfterHide != null)
                actionAfterHide();
        });
    }

    /// <summary>
    /// Reverses HideInterface: it hides the wait bar in battles against people, shows the skills
    /// and fades the background up to 0.4 alpha. actionAfterShow runs once the zone buttons have
    /// appeared.
    /// </summary>
    public void ShowInterface(Action actionAfterShow)
    {
        if(Battle.currentBattle.battleType == BattleType.RANDOM_PEOPLE_BATTLE || Battle.currentBattle.battleType == BattleType.CHAT_PEOPLE_BATTLE)
        {
            HideWaitBar();
        }

        activeSkillsComponent.ShowSkills();
        background.gameObject.SetActive(true);
        Timer.Add(0.3f, (float animationTime) =>
        {
            background.color = new Color(0, 0, 0, Mathf.Lerp(0, 0.4f, animationTime));
        });

        zoneButtonsComponent.ShowButtons(()=>
        {
            if (actionAfterShow != null) {
                actionAfterShow();
            }

            if (GuideTrainingBattleLayer.IsTrainingBattleControl()) {
                ServerOperations.SendStatisticsEvent(ServerOperations.ServerStatEvents.G906ShowZones, 0);
            }
        });
    }

    /// <summary>
    /// Pops the round label in and fades it out. roundCount is zero-based, so the label shows
    /// roundCount + 1. When the battle has a round limit and this is the last round, a second red
    /// line is added.
    /// </summary>
    public void ShowRoundLabel()
    {
        roundText.gameObject.SetActive(true);
        string roundValueText = Localizations.GetString(Localizations.kBattleRoundF) + " " + (Battle.currentBattle.roundCount + 1);
        Color roundValueColor = Color.yellow;

        if (Battle.currentBattle.isNeedUseRoundLimit && Battle.currentBattle.roundCount == BattleCatalog.maxRoundsInBattle - 1) {
            roundValueText += "\n" + Localizations.GetString(Localizations.kBattleLastRoundF);
            roundValueColor = Color.red;
        }

        roundText.text = roundValueText;
        roundText.color = roundValueColor;
        roundText.rectTransform.localScale = Vector3.zero;
			
        Timer.Add(-0.5f, 0.25f, (float animationTime) =>
                 {
                    roundText.rectTransform.localScale = Vector3.one*(Mathf.Sin(animationTime*0.7f*Mathf.PI)/Mathf.Sin(1.26f*Mathf.PI));

                 }, () =>
                {
                    Timer.Add(-1f, 0.5f, (float animationTime) => {
                        Color tempColor = roundText.color;
                        tempColor.a = (1-animationTime);
                        roundText.color = tempColor;
                    }, ()=>
                    {
                        roundText.gameObject.SetActive(false);
                    });
                });
    }

	/// <summary>
	/// Opens the leave confirmation and sets the flag read by IsLeaveDialogShowed; cancelling
	/// clears it, and OnConfirmLeave clears it when a battle exists.
	/// </summary>
	public void OnLeaveButtonClick()
	{
		string text = Localizations.GetString(Localizations.kBattleLeaveW) + "\n";

		text += "<color=red>" + Localizations.GetString(Localizations.kBattleWarning) + "</color>";
		
		isLeaveDialogShowed = true;
		DialogLayer.ShowWithText2Buttons(
			text,
			OnConfirmLeave,
			() => {
				isLeaveDialogShowed = false;
			},
			Localizations.GetString(Localizations.kTextLeave),
			Localizations.GetString(Localizations.kTextGiveUp),
			true
			);
	}

	public void OnConfirmLeave()
	{

		if (Battle.currentBattle!=null) {
			isLeaveDialogShowed = false;

			Battle.currentBattle.OnMainPlayerWantLeaveFromBattle();
		}
	}

	/// <summary>
	/// Button handler for the result menu. It does nothing until ShowWinner has set the action, and
	/// nothing after the action has run once.
	/// </summary>
	public void GoToResultMenu() {
		if (goToResultMenuAction!=null) {
			goToResultMenuAction();
		}
	}

    /// <summary>
    /// Resets the finish flag for the reused layer and registers the back key, which
    /// OnBackActionApply routes to the leave dialog.
    /// </summary>
    protected override void Init()
    {
		isFinishInterfaceShowed = false;
        HandleBackAction();
    }

    /// <summary>
    /// Back always opens the leave dialog, and returning true marks the back action as handled.
    /// </summary>
    public override bool OnBackActionApply() {
        OnLeaveButtonClick();
        return true;
    }

    /// <summary>
    /// Resets the screen for a new battle: hides leftover result, round and wait UI and rebuilds
    /// the win label. The fight button's animation flag is cleared before HideFightButton runs,
    /// because a stale flag would make it return early.
    /// </summary>
    protected override void OnShow()
    {
        goToResultMenuButton.SetActive(false);
        roundText.gameObject.SetActive(false);
        winLabelComponent = WinLabelComponent.InitComponent((RectTransform)instance.transform);
        HideWaitBar();
        isFightButtonAnimated = false;
        HideFightButton();
        InitializePlayers();
		// The opponent's flag can be clicked only in battles against a real player. Smiles are
		// loaded from an asset bundle for those battles and the button shows when loading
		// finishes; otherwise smiles stay off.
		playersUI [1].flagComponent.isFlagClickable = Battle.currentBattle.isRealPlayer;
        if (Battle.currentBattle.isRealPlayer)
        {
            BundleManager.GetAssetBundleAsync("Environment_Smiles", () => {
                smileComponent.CreateSmilesSet(PlayerData.preferences.isMale == 1);
                smileComponent.CreateBigSmiles();
                isNeedShowSmiles = true;
                smileComponent.ShowSmileButton();
                smileComponent.SetActive();
            });
        }
        else {
            isNeedShowSmiles = false;
        }


        if(!Battle.currentBattle.isNeedShowTimer)
        {
            timerText.gameObject.SetActive(false);
        }

        if(Battle.currentBattle.needShowTrainingGuide)
        {
            BaseLayer.Show<GuideTrainingBattleLayer>();
        }

        PlaySound.ChangeAmbientToBattle();

        GoogleAnalytics.SetScreen("battle");

    }

    /// <summary>
    /// Creates a 700x100 non-raycast text label under the layer with a 40-point font at the given
    /// anchored position, and returns its Text component.
    /// </summary>
    public Text CreateTextLabel(string text, Vector2 position)
    {
        GameObject textObject = new GameObject("DebugLabel");
        RectTransform rt = textObject.AddComponent<RectTransform>();
        Text textComponent = textObject.AddComponent<Text>();

        rt.SetParent(instance.transform, false);

        rt.anchoredPosition = position;
        rt.sizeDelta = new Vector2(700, 100);

        textComponent.raycastTarget = false;

        textObject.layer = LayerMask.NameToLayer("UI");

        textComponent.font = Resources.Load("Fonts/NotoSans-Regular") as Font;

        textComponent.fontSize = 40;

        textComponent.text = text;

        return textComponent;
    }

    /// <summary>
    /// Releases the smile assets and switches the sound back from battle to ambient when the layer
    /// finishes hiding.
    /// </summary>
    protected override void OnFinishHiding()
    {
        smileComponent.ReleaseResources();
        PlaySound.ChangeBattleToAmbient();
    }

    private void Awake()
    {
		instance = this;
    }

	/// <summary>
	/// Runs the turn countdown when the battle shows a timer. The time drops only while no camera
	/// rotation, turn animation or sent turn is in progress, so pauses do not use up the player's
	/// time. When the timer runs out, the player loses the turn with no choices.
	/// </summary>
	private void Update()
    {
        if(Battle.currentBattle.isNeedShowTimer)
        {
            if (!Battle.currentBattle.isBattleFinished)
            {
                if (!CameraAnimator.IsCameraRotating() &&
                    !CharacterAnimation.isTurnAnimationStarted &&
                    !Battle.currentBattle.isTurnSendedToOpponent &&
                    Battle.currentBattle.turnTimer > 0)
                {

                    Battle.currentBattle.turnTimer -= Time.deltaTime;
                    // On expiry the timer is clamped to 0 so this runs only once; the turn is then
                    // made with an empty turn after any activated skill is undone and all chosen
                    // zones are cleared.
                    if (Battle.currentBattle.turnTimer < 0)
                    {
                        Battle.currentBattle.turnTimer = 0;

                        HideInterface(() =>
                        {
                            if (Battle.currentBattle.player.activatedSkillId != -1)
                            {
                                Battle.currentBattle.player.activeSkills[Battle.currentBattle.player.activatedSkillId].DeactivateSkill(Battle.currentBattle.player);
                                Battle.currentBattle.player.activatedSkillId = -1;
                            }

                            Battle.currentBattle.turnDictionary.Clear();
                            Battle.currentBattle.player.attackZones.Clear();
                            Battle.currentBattle.player.defendZones.Clear();

                            Battle.currentBattle.MadeTurn();
                        });
                        BotSmileController.OnPlayerMissTurn();
                    }
                }

                // The display refreshes under the same pause conditions, and also not while the
                // camera is returning or cards are being cleared.
                if (!CharacterAnimation.isNeedReturnCamera &&
                    !CameraAnimator.IsCameraRotating() &&
                    !CharacterAnimation.isTurnAnimationStarted &&
                    !Battle.currentBattle.isTurnSendedToOpponent &&
                    !CardShower.isNeedClearCards)
                {
                    // The shown number is the truncated time, so 5.99 seconds shows 5.
                    int tempTimer = (int)Battle.currentBattle.turnTimer;
                    // The first frame that shows a new second below redTime restarts the pulse. At
                    // turnTimer 5.99, tempTimer is 5, redTime becomes 5 and animationTimer is
                    // round(5.99) = 6.
                    if (tempTimer < redTime)
                    {
                        redTime = tempTimer;
                        animationTimer = Mathf.Round(Battle.currentBattle.turnTimer);
                    }
                    else
                    {
                        // From 6 seconds up the timer shows yellow at normal size; below 6 the red
                        // pulse below overrides this each frame.
                        timerText.rectTransform.localScale = new Vector3(1, 1, 1);
                        timerText.color = Color.yellow;
                    }

                    if (tempTimer < 6)
                    {
                        // Elapsed time since the second changed, animationTimer - turnTimer,
                        // scales the number from 0 up; Lerp clamps its input to 1, so it reaches
                        // 1.25 after one second.
                        float scale = Mathf.Lerp(0, 1.25f, animationTimer - Battle.currentBattle.turnTimer);
                        timerText.rectTransform.localScale = new Vector3(scale, scale, scale);

                        // Alpha stays at 1 for the first 0.8 s of each second and then fades: an
                        // elapsed time of 0.9 gives (0.2 - 0.1) / 0.2 = 0.5, and 1.0 gives 0.
                        timerText.color = new Color(1.0f, 0.015f, 0.015f, Mathf.Lerp(1, 0, (0.2f - (1f - Mathf.Max(animationTimer - Battle.currentBattle.turnTimer, 0.8f))) / 0.2f));
                    }
					timerText.text = tempTimer.ToString();
                }
            }
        }
    }

    /// <summary>
    /// Timer of the bottom panel's show step currently running; it is null once the text has faded
    /// in, and ShowBottomPanel starts a new show only while it is null.
    /// </summary>
    private TimerUnit bottomPanelTimer = null;
    /// <summary>
    /// Incremented on each bottom panel show, so a scheduled hide can tell whether its show is
    /// still the current one.
    /// </summary>
    private int bottomPanelShowId = 0;

    #region For Debug

    private Text targetRoundText;
    private Text playerProgressText;
    private Text enemyProgressText;

    #endregion
}

/*
 * Runs the first training battle as a tutorial overlay, with the phase field as its step counter.
 * After a delay, a guide hand plays a demo turn by calling the real BattleLayer zone and fight
 * handlers. On the player's next turn, which Update catches by moving phase from 1 to 2, the
 * screen dims and fake zone buttons appear; their clicks are forwarded only while phase is 2. Once
 * every defend and attack zone is chosen, the overlay either fades out, or, when the battle needs
 * power, shows this layer's own fight button with a looping power wave. In that case
 * OnFightButtonClick forwards the strike, sets phase 5 and so makes IsTrainingBattleControl return
 * true.
 */
using UnityEngine;
using UnityEngine.UI;

public class GuideTrainingBattleLayer : BaseLayer {
    /// <summary>
    /// Set in Awake. The power wave checks it before each tick and before chaining, and
    /// IsTrainingBattleControl checks it first.
    /// </summary>
    public static GuideTrainingBattleLayer instance;

    [SerializeField]
    GameObject[] buttonsObjects;

    [SerializeField]
    GuideHandComponent selectZoneHand;

    [SerializeField]
    Image background;

    [SerializeField]
    ZoneButtonsComponent fakeZoneButtonsComponent;

    [SerializeField]
    Text helpText;

    public GameObject fightButtonObject;
    /// <summary>
    /// These three power arrays are walked with the index bound of powerImages, so innerCircleImage
    /// and powerTransforms need at least as many entries as powerImages.
    /// </summary>
    public Image[] powerImages;
    public Image[] innerCircleImage;
    public RectTransform[] powerTransforms;

    GameObject leaveButton;

    /// <summary>
    /// Tutorial step: 0 is the hand demo, 1 is waiting for the player's turn, 2 is the player
    /// picking zones, 3 is the fight button shown, 4 is fight pressed in power mode and 5 is the
    /// strike forwarded. The zone and fight handlers ignore input outside their phase.
    /// </summary>
    private int phase;

    TimerUnit powerTimer;

    protected override void Init() {
        depth_level = 50;
    }

    protected override void OnShow() {
        // Looked up by name on every show, so an active object named LeaveButton must exist in the
        // scene; GameObject.Find returns null otherwise and the next line would throw.
        leaveButton = GameObject.Find("LeaveButton");
        leaveButton.gameObject.SetActive(false);

        selectZoneHand.gameObject.SetActive(false);
        helpText.gameObject.SetActive(false);
        // Hides the smile, active-skill and both players' rage widgets on BattleLayer for the
        // tutorial.
        BattleLayer.instance.smileComponent.gameObject.SetActive(false);
        BattleLayer.instance.activeSkillsComponent.gameObject.SetActive(false);

        BattleLayer.instance.playersUI[0].rageIcon.gameObject.SetActive(false);
        BattleLayer.instance.playersUI[0].rageBar.gameObject.SetActive(false);
        BattleLayer.instance.playersUI[1].rageIcon.gameObject.SetActive(false);
        BattleLayer.instance.playersUI[1].rageBar.gameObject.SetActive(false);

        // Reset so a repeated show starts again from the demo and the zone and fight handlers stay
        // closed.
        phase = 0;

        Timer.Add(1.6f, () => {
            StartBattleClickAnimation();
        });

        fakeZoneButtonsComponent.gameObject.SetActive(false);
        fightButtonObject.SetActive(false);

        ServerOperations.SendStatisticsEvent(ServerOperations.ServerStatEvents.G903BattleGuide);
    }

    void ShowGuideTextWithShading() {
        helpText.gameObject.SetActive(true);
        // Help text starts fully transparent so it can fade in together with the background.
        helpText.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);

        //shade the background
        Timer.Add(0.3f, animationTime => {
            // Over 0.3 s the background alpha goes from 0 to 202/255 (about 0.79) and the text
            // alpha from 0 to 1. The fake zone buttons are enabled and redrawn only in the
            // completion callback.
            background.color = new Color(0.0f, 0.0f, 0.0f, Mathf.Lerp(0.0f, 202.0f / 255.0f, animationTime));
            helpText.color = new Color(1.0f, 1.0f, 1.0f, animationTime);
        }, () => {
            fakeZoneButtonsComponent.gameObject.SetActive(true);
            fakeZoneButtonsComponent.ReDrawZones();
        });
    }

    void HideGuideTextWithShading() {
        // Phase 3 is set first so that ShowFightButton's completion starts the power wave and
        // OnFightButtonClick accepts a press.
        phase = 3;

        if(Battle.currentBattle.isNeedUsePower) {
            helpText.text = Localizations.GetString("GuideTextFirstFightButtonPress");
            // The real BattleLayer fight button is hidden while this layer's own fightButtonObject
            // is shown and grown below.
            BattleLayer.instance.fightButtonObject.SetActive(false);

            // Each power indicator is reset to red, to the gradient's start colour and to zero
            // scale before ShowFightButton grows it.
            for(int i = 0; i < powerImages.Length; i++) {
                powerImages[i].color = new Color(1f, 0f, 0f, 1f);
                innerCircleImage[i].color = BattleLayer.instance.gradientColor.Evaluate(0f);
                powerTransforms[i].localScale = new Vector3(0f, 0f, 0f);
            }

            fightButtonObject.SetActive(true);
            ShowFightButton();
        } else {
            // Without power the dimming runs in reverse: text alpha goes 1 to 0 and background
            // alpha goes 202/255 to 0 over 0.3 s, then the layer hides.
            helpText.gameObject.SetActive(true);
            helpText.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
            fakeZoneButtonsComponent.gameObject.SetActive(false);

            Timer.Add(0.3f, animationTime => {
                background.color = new Color(0.0f, 0.0f, 0.0f, Mathf.Lerp(202.0f / 255.0f, 0.0f, animationTime));
                helpText.color = new Color(1.0f, 1.0f, 1.0f, 1.0f - animationTime);
            }, () => {
                helpText.gameObject.SetActive(false);
                Hide();
            });
        }
    }

    public void ShowFightButton() {
        var fightButtontransform = (RectTransform)fightButtonObject.transform;

        // Over 0.3 s the button scales from 0 to 1 and every power indicator from 0 to 0.5.
        Timer.Add(0.3f, animationTime => {
            fightButtontransform.localScale = Vector3.Lerp(Vector3.zero, Vector3.one, animationTime);

            for(int i = 0; i < powerImages.Length; i++) {
                float scale = Mathf.Lerp(0.0f, 0.5f, animationTime);
                powerTransforms[i].localScale = new Vector3(scale, scale, scale);
            }
        }, () => {
            // The wave starts only if phase is still 3 when the grow ends. A press during the grow
            // has already moved phase on.
            if(phase == 3) {
                PlayPowerWave(BattleLayer.instance.GetRandomPower());
            }
        });
    }

    public void HideFightButton() {
        var fightButtontransform = (RectTransform)fightButtonObject.transform;

        Timer.Add(0.3f, animationTime => {
            // Shrinks this layer's fight button from 1 to 0 over 0.3 s. The object itself stays
            // active.
            fightButtontransform.localScale = Vector3.Lerp(Vector3.one, Vector3.zero, animationTime);
        });
    }

    /// <summary>
    /// One wave lasts Battle.currentBattle.waveTime. Strength goes from minimalPower up to
    /// minimalPower + (1 - minimalPower) * additionalValue and back, shaped by sin(pi *
    /// smoothstep(t)). Example: with minimalPower 0.2 and additionalValue 0.5, power is 0.4, so the
    /// scale is 0.2 at t = 0 and t = 1 and 0.6 at t = 0.5. The value is also written each tick to
    /// BattleLayer's currentPower.
    /// </summary>
    public void PlayPowerWave(float additionalValue) {
        powerTimer = Timer.Add(Battle.currentBattle.waveTime, animationTime => {
            if(instance != null) {
                float power = (1 - Battle.currentBattle.minimalPower) * additionalValue;

                float fullPower = Battle.currentBattle.minimalPower + power;
                float currentPower = Battle.currentBattle.minimalPower + power * Mathf.Sin(Mathf.PI * Mathf.SmoothStep(0f, 1f, animationTime));

                // Unlike currentPower, which never drops below minimalPower, sinPower falls to 0
                // at both ends. The inner circle colour therefore sweeps the gradient from 0 up to
                // fullPower (0.6 in the example) and back.
                float sinPower = fullPower * Mathf.Sin(Mathf.PI * Mathf.SmoothStep(0f, 1f, animationTime));

                BattleLayer.instance.currentPower = currentPower;

                Color psColor = new Color(1f, 0f, 0f, 1f);
                Vector3 pVector = new Vector3(currentPower, currentPower, currentPower);

                for(int i = 0; i < powerImages.Length; i++) {
                    powerImages[i].color = psColor;
                    innerCircleImage[i].color = BattleLayer.instance.gradientColor.Evaluate(sinPower);
                    powerTransforms[i].localScale = pVector;
                }
            }
        }, () => {
            // Chains another wave with a fresh random strength for as long as this layer's fight
            // button stays active.
            if(instance != null && fightButtonObject.activeSelf) {
                PlayPowerWave(BattleLayer.instance.GetRandomPower());
            }
        });
    }

    /// <summary>
    /// Demo turn built from nested callbacks, so each step starts only when the previous animation
    /// ends. The hand eases in from an offset of (1.3, -0.4) to button 0, and each press calls the
    /// real handlers: defend zone 0 at button 0, defend zone 2 at button 2, attack zone 0 at button
    /// 4, and the fight click at button 8. buttonsObjects therefore needs at least nine entries.
    /// </summary>
    void StartBattleClickAnimation() {
        selectZoneHand.gameObject.SetActive(true);

        var rect = selectZoneHand.GetComponent<RectTransform>();

        rect.position = buttonsObjects[0].GetComponent<RectTransform>().position + new Vector3(1.3f, -0.4f);
        selectZoneHand.HideHand(1.0f);

        selectZoneHand.StartCustomAnimation(0.1f, 0.3f, anim => {
            selectZoneHand.ShowHand(anim * 1.2f);
            // anim * anim gives an ease-in: at anim 0.5 the hand has covered a quarter of the way.
            rect.position = Vector3.Lerp(buttonsObjects[0].GetComponent<RectTransform>().position + new Vector3(1.3f, -0.4f), buttonsObjects[0].GetComponent<RectTransform>().position, anim * anim);
        }, () => {
            //hand click
            selectZoneHand.StartCustomAnimation(0.1f, 0.2f, selectZoneHand.DecreaseHand, () => {
                BattleLayer.instance.zoneButtonsComponent.OnDefendZoneSelected(0);

                selectZoneHand.StartCustomAnimation(0.1f, 0.2f, selectZoneHand.IncreaseHand, () => {


                    //center to center, second click.
                    selectZoneHand.StartCustomAnimation(0.1f, 0.6f, anim => {
                        rect.position = Vector3.Lerp(buttonsObjects[0].GetComponent<RectTransform>().position, buttonsObjects[2].GetComponent<RectTransform>().position, anim);
                    }, () => {
                        //hand click
                        selectZoneHand.StartCustomAnimation(0.1f, 0.2f, selectZoneHand.DecreaseHand, () => {
                            BattleLayer.instance.zoneButtonsComponent.OnDefendZoneSelected(2);

                            selectZoneHand.StartCustomAnimation(0.1f, 0.2f, selectZoneHand.IncreaseHand, () => {

                                //center to center, attack zone click.
                                selectZoneHand.StartCustomAnimation(0.1f, 0.8f, anim => {
                                    rect.position = Vector3.Lerp(buttonsObjects[2].GetComponent<RectTransform>().position, buttonsObjects[4].GetComponent<RectTransform>().position, anim);
                                }, () => {
                                    //hand click
                                    selectZoneHand.StartCustomAnimation(0.1f, 0.2f, selectZoneHand.DecreaseHand, () => {
                                        BattleLayer.instance.zoneButtonsComponent.OnAttackZoneSelected(0);

                                        selectZoneHand.StartCustomAnimation(0.1f, 0.2f, selectZoneHand.IncreaseHand, () => {
                                            //center to center, fight button click.
                                            selectZoneHand.StartCustomAnimation(0.1f, 0.8f, anim => {
                                                rect.position = Vector3.Lerp(buttonsObjects[4].GetComponent<RectTransform>().position, buttonsObjects[8].GetComponent<RectTransform>().position, anim);
                                            }, () => {
                                                //hand click
                                                selectZoneHand.StartCustomAnimation(0.1f, 0.2f, selectZoneHand.DecreaseHand, () => {
                                                    // The demo strike goes through the real BattleLayer
                                                    // handler. Phase 1 then lets Update wait for the
                                                    // player's next turn.
                                                    BattleLayer.instance.OnFightButtonClick();
                                                    ServerOperations.SendStatisticsEvent(ServerOperations.ServerStatEvents.G904FakeStrike);
                                                    phase = 1;

                                                    // Stops any running power wave when the demo strike
                                                    // is sent.
                                                    if(powerTimer != null && powerTimer.is_active) {
                                                        powerTimer.Stop();
                                                    }

                                                    selectZoneHand.StartCustomAnimation(0.1f, 0.2f, selectZoneHand.IncreaseHand, () => {
                                                        selectZoneHand.StartCustomAnimation(0.3f, 0.5f, selectZoneHand.HideHand, () => {

                                                        });
                                                    });
                                                });
                                            });
                                        });
                                    });
                                });
                            });
                        });
                    });
                });
            });
        });
    }

    /// <summary>
    /// Handler for the fake zone buttons. It forwards only in phase 2 and redraws the fake buttons
    /// from the real selection. When both the defend and attack counts reach their available
    /// counts, the guide moves on.
    /// </summary>
    public void OnDefendZoneSelected(int zoneIndex) {
        if(phase != 2) {
            return;
        }

        BattleLayer.instance.zoneButtonsComponent.OnDefendZoneSelected(zoneIndex);
        fakeZoneButtonsComponent.ReDrawZones();

        if(Battle.currentBattle.player.defendZones.Count == Battle.currentBattle.player.availableDefendZones &&
            Battle.currentBattle.player.attackZones.Count == Battle.currentBattle.player.availableAttackZones) {
            HideGuideTextWithShading();
        }
    }

    public void OnAttackZoneSelected(int zoneIndex) {
        // Same phase gate and completion check as OnDefendZoneSelected, applied to attack zones.
        if(phase != 2) {
            return;
        }

        BattleLayer.instance.zoneButtonsComponent.OnAttackZoneSelected(zoneIndex);
        fakeZoneButtonsComponent.ReDrawZones();

        if(Battle.currentBattle.player.defendZones.Count == Battle.currentBattle.player.availableDefendZones &&
            Battle.currentBattle.player.attackZones.Count == Battle.currentBattle.player.availableAttackZones) {
            HideGuideTextWithShading();
        }
    }

    public void OnFightButtonClick() {
        // Only phase 3 accepts a press, so presses during the demo, zone picking or the closing
        // fade do nothing.
        if(phase != 3) {
            return;
        }

        if(Battle.currentBattle.isNeedUsePower) {
            // Phase 4 blocks repeat presses while the fade-out runs.
            phase = 4;
            // The real fight button is re-enabled at zero scale while this layer's copy shrinks.
            BattleLayer.instance.fightButtonObject.SetActive(true);
            BattleLayer.instance.fightButtonObject.transform.localScale = Vector3.zero;
            HideFightButton();

            helpText.gameObject.SetActive(true);
            helpText.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);

            // The strike is forwarded only when all zones are chosen. Phase 5 then makes
            // IsTrainingBattleControl return true.
            if(Battle.currentBattle.player.defendZones.Count == Battle.currentBattle.player.availableDefendZones &&
            Battle.currentBattle.player.attackZones.Count == Battle.currentBattle.player.availableAttackZones) {
                BattleLayer.instance.OnFightButtonClick();
                phase = 5;
            }

            if(powerTimer != null && powerTimer.is_active) {
                powerTimer.Stop();
            }

            Timer.Add(0.3f, animationTime => {
                background.color = new Color(0.0f, 0.0f, 0.0f, Mathf.Lerp(202.0f / 255.0f, 0.0f, animationTime));
                helpText.color = new Color(1.0f, 1.0f, 1.0f, 1.0f - animationTime);
            }, () => {
                fakeZoneButtonsComponent.gameObject.SetActive(false);
                helpText.gameObject.SetActive(false);
                Hide();
            });
        } else {
            // Without power, phase stays 3 here, so each accepted press with complete zones
            // forwards a strike.
            if(Battle.currentBattle.player.defendZones.Count == Battle.currentBattle.player.availableDefendZones &&
            Battle.currentBattle.player.attackZones.Count == Battle.currentBattle.player.availableAttackZones) {
                BattleLayer.instance.OnFightButtonClick();
            }
        }

        // Sent for every accepted press, whether or not a strike was forwarded.
        ServerOperations.SendStatisticsEvent(ServerOperations.ServerStatEvents.G905FirstStrike);
    }

    void Update() {
        // Polls every frame for the player's turn after the demo strike. Moving to phase 2 first
        // means the shading runs only once.
        if(Battle.currentBattle != null && phase == 1 && BattleLayer.instance.IsPlayerTurn) {
            phase = 2;
            ShowGuideTextWithShading();
        }
    }

    /// <summary>
    /// Returns true only while this layer exists, the main guide is unfinished and a power-mode
    /// strike has been sent (phase 5).
    /// </summary>
    public static bool IsTrainingBattleControl() {
        if(instance == null) {
            return false;
        }

        if(GuideManager.IsMainGuideEnded()) {
            return false;
        }

        if(instance != null && instance.phase == 5) {
            return true;
        }

        return false;
    }

    void Awake() {
        instance = this;
    }
}

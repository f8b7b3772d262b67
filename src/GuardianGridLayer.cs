/*
 * Lays out a row of guardian flags from the static gridParameters dictionary, which must be
 * assigned before the layer is shown. OnShow reads the round and per-player data. It fills
 * battleResults and awardGetStatuses, styles each flag as unplayed, won, awarded or lost, and
 * highlights one target flag with a light. It also shows one annotation label and slides in one of
 * three bottom buttons. The buttons and back action send messages to GameActivity. The static
 * OnAwardApplied reaches the layer through instance and animates the highlight on to the next
 * flag. Init recomputes the scales and positions from the screen's aspect ratio.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class GuardianGridLayer : BaseLayer {

  /// <summary>
  /// Assigned in Awake. The static OnAwardApplied reaches the layer only through this field and
  /// does nothing while it is null.
  /// </summary>
  public static GuardianGridLayer instance;

  /// <summary>
  /// Keys read are "round", "players_data" and, optionally, "is_guardian_mode_finished". Numbers
  /// arrive as double and are cast to int.
  /// </summary>
  public static IDictionary gridParameters;

  public GuardianFlagComponent[] guardianFlags;

  public RectTransform fightButtonTransform;

  public RectTransform getAwardButtonTransform;

  public RectTransform finishGuardianModeButtonTransform;

  public RectTransform lightTransform;

  public Text finishButtonText;

  public Text[] annotationLabels;

  /// <summary>
  /// Set when a battle is requested, and reset only in OnShow. While it is set, the award, finish
  /// and back handlers do nothing.
  /// </summary>
  private bool isWaitingBattleData;

  /// <summary>
  /// Static, and overwritten in Init from the aspect ratio. The defaults equal the 4:3 end of that
  /// range.
  /// </summary>
  private static float maxGuardianFlagScale = 1.25f;
  private static float minGuardianFlagScale = 1.0f;

  /// <summary>
  /// Resting y of the bottom buttons. A y of -600 is the hidden position used throughout.
  /// </summary>
  private static Vector2 normalButtonPosition = new Vector2(0, -390);

  private static Vector2 annotationLabelsPosition = new Vector2(0, -296); 

  /// <summary>
  /// The "round" value, counting fights played. Index currentFight - 1 is the last played flag.
  /// </summary>
  private int currentFight;

  /// <summary>
  /// Index of the highlighted flag. It can equal the flag count, meaning no flag is highlighted and
  /// the light is parked off to the side.
  /// </summary>
  private int targetFight;

  private bool isGuardianModeFinished = false;

  private bool[] battleResults;

  private bool[] awardGetStatuses;

  /// <summary>
  /// Needs currentFight of at least 1. It dims the last played flag and brightens the next one, if
  /// any, then swaps their scales over 0.3 s. The light shrinks for 0.15 s, moves to the next flag,
  /// then grows back. Finally the fight button, or the finish button with label 4, is placed
  /// directly without sliding.
  /// </summary>
  public static void OnAwardApplied() {
    if(instance != null) {
      instance.guardianFlags[instance.currentFight - 1].AnimateGettingAwardProcess();

      instance.guardianFlags[instance.currentFight - 1].UpdateFlagColor(new Color32(110, 0, 0, 255), false);

      // The last flag has no successor, so the brighten, scale and light steps for the next flag
      // are skipped.
      if (instance.currentFight < instance.battleResults.Length) {
       instance.guardianFlags[instance.currentFight].UpdateFlagColor(new Color32(180, 0, 0, 255), false);
      }

      instance.ShowAnnotationLabel(2);

      Timer.Add(0.3f, (float animationTime) => {
        instance.guardianFlags[instance.currentFight - 1].transform.localScale = Vector3.Lerp(new Vector3(maxGuardianFlagScale, maxGuardianFlagScale, maxGuardianFlagScale),
          new Vector3(minGuardianFlagScale, minGuardianFlagScale, minGuardianFlagScale), animationTime);

        if(instance.currentFight < instance.battleResults.Length) {
          instance.guardianFlags[instance.currentFight].transform.localScale = Vector3.Lerp(new Vector3(minGuardianFlagScale, minGuardianFlagScale, minGuardianFlagScale),
          new Vector3(maxGuardianFlagScale, maxGuardianFlagScale, maxGuardianFlagScale), animationTime);
        }
      });

      Timer.Add(0.15f, (float animationTime) => {
          instance.lightTransform.localScale = Vector3.Lerp(new Vector3(minGuardianFlagScale, minGuardianFlagScale, minGuardianFlagScale), Vector3.zero, animationTime);
        }, 
        () => {
          if (instance.currentFight < instance.battleResults.Length) {
            Debug.Log("Set light position " + instance.currentFight);
            instance.lightTransform.anchorMin = instance.guardianFlags[instance.currentFight].transform.GetComponent<RectTransform>().anchorMin;
            instance.lightTransform.anchorMax = instance.guardianFlags[instance.currentFight].transform.GetComponent<RectTransform>().anchorMax;
            instance.lightTransform.anchoredPosition = Vector2.zero;
            Timer.Add(0.15f, (float animationTime2) => {
                instance.lightTransform.localScale = Vector3.Lerp(Vector3.zero, new Vector3(minGuardianFlagScale, minGuardianFlagScale, minGuardianFlagScale), animationTime2);
              });
          }
        }
      );

      if (!instance.isGuardianModeFinished) {
        instance.fightButtonTransform.anchoredPosition = normalButtonPosition;
      } else {
        instance.ShowAnnotationLabel(4);
        instance.finishGuardianModeButtonTransform.anchoredPosition = normalButtonPosition;
      }
    }
  }

  private void Awake() {
    instance = this;
  }

  protected override void Init() {
    
    // t is 0 at 4:3 and 1 at 16:9, and Mathf.Lerp clamps it. For example, 16:10 gives 1.6, so t ≈
    // (1.6 - 1.3333) / 0.4444 ≈ 0.6. That makes the max flag scale ≈ 1.436 and the button y ≈
    // -384.
    float currentAspectRatio = (float) Screen.width / (float) Screen.height;

    float aspectRatio1 = 1.7777f;
    float aspectRatio2 = 1.3333f;

    float t = (currentAspectRatio - aspectRatio2) / (aspectRatio1 - aspectRatio2);

    maxGuardianFlagScale = Mathf.Lerp(1.25f, 1.56f, t); 
    minGuardianFlagScale = Mathf.Lerp(1.0f, 1.25f, t);

    normalButtonPosition = new Vector2(0, Mathf.Lerp(-360f, -400f, t));
    annotationLabelsPosition = new Vector2(0, Mathf.Lerp(-266f, -306f, t));

    HandleBackAction();
  }

  protected override void OnShow() {
    CameraAnimator.ForceResetCameraAnimation();

    // Clears any pending request so the buttons respond again after returning to this layer.
    isWaitingBattleData = false;

    // All three buttons start hidden; one is slid in further down.
    fightButtonTransform.anchoredPosition = new Vector2(0, -600);

    getAwardButtonTransform.anchoredPosition = new Vector2(0, -600);

    finishGuardianModeButtonTransform.anchoredPosition = new Vector2(0, -600);

    if(gridParameters != null) {

      if(gridParameters.Contains("is_guardian_mode_finished")) {
        isGuardianModeFinished = (bool) gridParameters["is_guardian_mode_finished"];
      }

      currentFight = (int) ((double) gridParameters["round"]);

      IList playersDataArray = (IList) gridParameters["players_data"];

      battleResults = new bool[playersDataArray.Count];
      awardGetStatuses = new bool[playersDataArray.Count];

      for (int i = 0; i < playersDataArray.Count; i++) {
        IDictionary playerData = (IDictionary) playersDataArray[i];

        IDictionary awardMetaData = (IDictionary) playerData["award_data"];

        guardianFlags[i].SetComponentParameters(
          (string) playerData["name"],
          (int) ((double) playerData["title_id"]),
          new AvatarData((IDictionary) playerData["avatar_data"]),
          (int) ((double) playerData["flag_border_id"]),
          (int) ((double) awardMetaData["count"]),
          (int) ((double) awardMetaData["award_type"]) == 0
          );

        // Resets the flag before its scale, colour and result configuration are applied.
        guardianFlags[i].SetToInitialConfiguration();

        awardGetStatuses[i] = (bool) awardMetaData["is_award_received"];

        battleResults[i] = (bool) playerData["is_bot_defeated"];

        // This is recomputed on each pass. Entries not yet filled read false, so the value is at
        // least currentFight - 1, and earlier flags are never highlighted by mistake; the pass at
        // that index settles it. Example: round 3 gives 2. If fight 3 was won and its award taken,
        // it becomes 3, highlighting the fourth flag.
        targetFight = Mathf.Max(0, currentFight - 1);

        if (battleResults[targetFight] && awardGetStatuses[targetFight]) {
          targetFight++;
        }

        // The target flag is enlarged and a brighter red; all others use the min scale and a
        // darker red.
        if (i == targetFight) {
          guardianFlags[i].transform.localScale = new Vector3(maxGuardianFlagScale, maxGuardianFlagScale, maxGuardianFlagScale);
          guardianFlags[i].UpdateFlagColor(new Color32(180, 0, 0, 255), false);
        } else {
          guardianFlags[i].transform.localScale = new Vector3(minGuardianFlagScale, minGuardianFlagScale, minGuardianFlagScale);
          guardianFlags[i].UpdateFlagColor(new Color32(120, 0, 0, 255), false);
        }

        // Flags from index currentFight on are unplayed. Earlier ones show a win with the award
        // pending, a win with the award taken, or a defeat.
        if (i >= currentFight) {
          guardianFlags[i].SetToInitialConfiguration();
        } else if(battleResults[i]) {
          if(!awardGetStatuses[i]) {
            guardianFlags[i].SetToWinNonGettedConfiguration();
          } else {
            guardianFlags[i].SetWinGettedAwardConfiguration();
          }
        } else {
          guardianFlags[i].SetDefeatConfiguration();
        }
      }

      // Hides unused flags up to ten, so guardianFlags is indexed up to nine here.
      for (int i = playersDataArray.Count; i < 10; i++) {
        guardianFlags[i].gameObject.SetActive(false);
      }

      // Label 0 appears before the first fight, and its string id is offset by flag count minus
      // three. Otherwise: label 1 means won with the award pending, 4 means every fight is done, 2
      // means won with more fights left, and 3 means lost.
      if (currentFight == 0) {
        ShowAnnotationLabel(0);
        annotationLabels[0].text = Localizations.GetString(LocalizationEnum.STR_GUARDIAN_MODE_0_FIGHT_ANNOTATION + battleResults.Length - 3, 0);
      } else if (battleResults[currentFight - 1]) {

        if (!awardGetStatuses[currentFight - 1]) {
          ShowAnnotationLabel(1);
        } else if (currentFight >= playersDataArray.Count) {
          ShowAnnotationLabel(4);
        } else {
          ShowAnnotationLabel(2);
        }

      } else { //lost
        ShowAnnotationLabel(3);
      }
    }

    // In finished mode, an unclaimed last win shows the award button and anything else shows the
    // finish button. Otherwise, fight appears at the start or after the award is taken, and the
    // award button appears in all other cases.
    if(isGuardianModeFinished) {
      if(battleResults[currentFight - 1] && !awardGetStatuses[currentFight - 1]) {
        ShowBottomButton(getAwardButtonTransform, null);
      } else {
        ShowBottomButton(finishGuardianModeButtonTransform, null);
      }
    } else {
      if (currentFight == 0) {   //start battle
        ShowBottomButton(fightButtonTransform, null);
      } else if (awardGetStatuses[currentFight - 1]) {
        ShowBottomButton(fightButtonTransform, null);
      } else {
        ShowBottomButton(getAwardButtonTransform, null);
      }
    }

    // Runs after battleResults and targetFight are set, since the layout and light placement read
    // both.
    RePositionGuardians();

    GoogleAnalytics.SetScreen("guardians");
  }

  /// <summary>
  /// Activates exactly the label with this index; an index outside the array hides them all.
  /// </summary>
  public void ShowAnnotationLabel(int labelId) {
    for(int i = 0; i < annotationLabels.Length; i++) {
      if (i == labelId) {
        annotationLabels[i].gameObject.SetActive(true);
      } else {
        annotationLabels[i].gameObject.SetActive(false);
      }
    }
  }

  /// <summary>
  /// Spreads the flags across anchor x and centres them. t = 10 / min(n, 10) - 1, which Lerp
  /// clamps, so five or fewer flags use t = 1. With ten flags: start 0.06, step ≈ 0.0978, offset 0.
  /// With five: start -0.2, step ≈ 0.1556, offset ≈ 0.389, so the flags run from ≈ 0.189 to ≈
  /// 0.811.
  /// </summary>
  public void RePositionGuardians() {
    float x = 10f;
    float t = x / Mathf.Min((float) battleResults.Length, 10f) - 1f;

    float anchorInitialPosition = Mathf.Lerp(0.06f, -0.2f, t);
    float anchorStep = (1f - anchorInitialPosition * 2f) / (x - 1f);
    float additive = (10 - battleResults.Length) / 2f * anchorStep;

    for (int i = 0; i < battleResults.Length; i++) {
      guardianFlags[i].transform.GetComponent<RectTransform>().anchorMin = new Vector2(anchorInitialPosition + anchorStep * i + additive, 0.5f);
      guardianFlags[i].transform.GetComponent<RectTransform>().anchorMax = new Vector2(anchorInitialPosition + anchorStep * i + additive, 0.5f);

      if (i == targetFight) {
        lightTransform.anchorMin = guardianFlags[i].transform.GetComponent<RectTransform>().anchorMin;
        lightTransform.anchorMax = guardianFlags[i].transform.GetComponent<RectTransform>().anchorMax;
        lightTransform.anchoredPosition = Vector2.zero;
        lightTransform.localScale = new Vector3(minGuardianFlagScale, minGuardianFlagScale, minGuardianFlagScale);
      }
    }

    // When every flag is done, the light is parked at anchor x 2, outside the parent's width.
    if (targetFight >= battleResults.Length) {
      lightTransform.anchorMin = new Vector2(2, 0.5f);
      lightTransform.anchorMax = new Vector2(2, 0.5f);
      lightTransform.anchoredPosition = Vector2.zero;
    }

    // Moves the labels to the aspect-based position computed in Init.
    for (int i = 0; i < annotationLabels.Length; i++)
      annotationLabels[i].rectTransform.anchoredPosition = annotationLabelsPosition;
  }

  /// <summary>
  /// A fight needs lives or a health subscription. The waiting flag blocks repeat requests, and the
  /// message is sent only after the button slides out. Without lives, the button slides out, a
  /// dialog opens that slides the button back in through its callback, and a statistics event is
  /// sent.
  /// </summary>
  public void OnFightBattleClick() {
    if (PlayerData.preferences.LivesCount > 0 || PlayerData.preferences.healthSubscription > 0) {
      if(!isWaitingBattleData) {
        isWaitingBattleData = true;

        HideBottomButton(fightButtonTransform, () => {
          GameActivity.SendMessageToGameActivity("get_next_battle", string.Empty);
        });
      }
    } else {
      HideBottomButton(fightButtonTransform,() => {
        NotEnoughBattlesDialogLayer.ShowDialog(() => {
          ShowBottomButton(fightButtonTransform, () => {

          });
        });

        ServerOperations.SendStatisticsEvent(ServerOperations.ServerStatEvents.ShowNoLives, 4);
      });
    }
  }

  public void OnGetAwardClick() {
    if(!isWaitingBattleData) {
      GameActivity.SendMessageToGameActivity("get_award_in_main_grid", string.Empty);
      // The button is snapped off-screen at once instead of sliding.
      getAwardButtonTransform.anchoredPosition = new Vector2(0, -600);
    }
  }

  public void OnFinishGuardianModeClick() {
    if (!isWaitingBattleData) {
      GameActivity.SendMessageToGameActivity("on_guardian_mode_finished", string.Empty);

      HideBottomButton(finishGuardianModeButtonTransform, () => {

      });

    }
  }

  /// <summary>
  /// Slides the button from -600 to the resting y over 0.3 s. Lerp clamps the progress, and
  /// onEndAnimation may be null.
  /// </summary>
  public void ShowBottomButton(RectTransform buttonTransform, System.Action onEndAnimation) {
    Timer.Add(0.3f, (float animationTime) => {
      float buttonY = Mathf.Lerp(-600, normalButtonPosition.y, animationTime);

      buttonTransform.anchoredPosition = new Vector2(0, buttonY);
    }, onEndAnimation);
  }

  public void HideBottomButton(RectTransform buttonTransform, System.Action onEndAnimation) {
    Timer.Add(0.3f, (float animationTime) => {
      float buttonY = Mathf.Lerp(normalButtonPosition.y, -600, animationTime);

      buttonTransform.anchoredPosition = new Vector2(0, buttonY);
    }, onEndAnimation);
  }    

  public override bool OnBackActionApply() {
    OnBackButtonClick();
    return true;
  }

  /// <summary>
  /// Ignored while a battle request is pending.
  /// </summary>
  public void OnBackButtonClick() {
    if ((!isWaitingBattleData)) {
      GameActivity.SendMessageToGameActivity("on_exit_from_activity_layer", string.Empty);
    }
  }
}

/// <summary>
/// Runs a battle tutorial for the heal skill as a phase-driven sequence, with phase only moving
/// forward from 0 to 8. It first hides the real rage bars, then fades in a dark background, the
/// description and two rage icons. A continue tap in phase 1 flies the icons onto the real rage
/// icons and pops the rage bar cells in one by one. Update then waits until the battle layer shows
/// its skills and a heal slot can be activated, overlays a fake heal skill with a hand, and a click
/// on it fires the real skill and moves on to zone selection. Zone clicks are forwarded to the real
/// zone buttons until every defend and attack zone is filled, and the fight button press then ends
/// the guide and marks it done.
/// </summary>
public class GuideSkillUsage: BaseLayer
{
  /// <summary>
  /// Slot index of the heal skill chosen in Update, and -1 until then.
  /// </summary>
  int currentSkill = -1;
  /// <summary>
  /// Guide step: 0 intro fading in, 1 waiting for continue, 2 waiting for a usable heal, 3 usage
  /// prompt fading in, 4 waiting for the skill click, 5 zone prompt, 6 zones being picked, 7
  /// waiting for fight, 8 finished.
  /// </summary>
  int phase;

  [UnityEngine.SerializeField]
  private UnityEngine.UI.Image background;
  
  [UnityEngine.SerializeField]
  private UnityEngine.UI.Image rageIcon;
  [UnityEngine.SerializeField]
  private UnityEngine.UI.Image enemyRageIcon;
  [UnityEngine.SerializeField]
  private UnityEngine.UI.Text descriptionText;
  [UnityEngine.SerializeField]
  private UnityEngine.UI.Text usageText;
  [UnityEngine.SerializeField]
  private UnityEngine.UI.Text useZonesText;
  [UnityEngine.SerializeField]
  private UnityEngine.UI.Text tapToContinue;
  [UnityEngine.SerializeField]
  private UnityEngine.GameObject[] buttonsObjects;
  [UnityEngine.SerializeField]
  private ZoneButtonsComponent fakeZoneButtonsComponent;
  [UnityEngine.SerializeField]
  private GuideHandComponent selectSkillHand;
  [UnityEngine.SerializeField]
  private UnityEngine.RectTransform fakeHealSkill;
  
  public static bool IsNeedShow()
  {
    // All five conditions must hold: the guide flag is still 0, the main guide has ended, there is
    // exactly one active skill, no training guide is pending, and heal sits in slot 0, 1 or 2.
    // activeSkills therefore needs at least three entries.
    return PlayerData.preferences.guides["skill_guide"] == 0
    && GuideManager.IsMainGuideEnded()
    && PlayerData.preferences.ActiveSkillsCount == 1
    && !Battle.currentBattle.needShowTrainingGuide
    && (PlayerData.preferences.activeSkills[0] == (int)BaseSkill.SkillsNames.SkillActiveHeal || PlayerData.preferences.activeSkills[1] == (int)BaseSkill.SkillsNames.SkillActiveHeal
    || PlayerData.preferences.activeSkills[2] == (int)BaseSkill.SkillsNames.SkillActiveHeal);
  }

  protected override void Init()
  {
    depth_level = 50;
  }

  protected override void OnShow()
  {
    selectSkillHand.gameObject.SetActive(false);
    usageText.gameObject.SetActive(false);
    useZonesText.gameObject.SetActive(false);
    rageIcon.gameObject.SetActive(false);
    enemyRageIcon.gameObject.SetActive(false);
    fakeHealSkill.gameObject.SetActive(false);
    phase = 0;
    // ShowStartGuide runs after a 0.6 delay, and phase stays 0 until then, so OnContinueClick
    // ignores taps in the meantime.
    Timer.Add(0.6f, ShowStartGuide);
    tapToContinue.color = UnityEngine.Color.white.SetA(0);
    // The real rage bars and icons are hidden here so ShowRageIconAnimation and ShowCells can
    // reveal them as the guide's icons land on them.
    BattleLayer.instance.playersUI[0].rageBar.gameObject.SetActive(false);
    BattleLayer.instance.playersUI[1].rageBar.gameObject.SetActive(false);
    BattleLayer.instance.playersUI[0].rageIcon.gameObject.SetActive(false);
    BattleLayer.instance.playersUI[1].rageIcon.gameObject.SetActive(false);
    fakeZoneButtonsComponent.gameObject.SetActive(false);
    foreach (var button in buttonsObjects) {
      if (button != null) {
        button.gameObject.SetActive(false);
      }
    }
  }

  void ShowStartGuide()
  {
    background.color = UnityEngine.Color.black.SetA(0);
    Timer.Add(0.4f, anim => background.color = UnityEngine.Color.black.SetA(anim * 0.75f), () => background.color = UnityEngine.Color.black.SetA(0.75f));
    descriptionText.color = UnityEngine.Color.white.SetA(0);
    rageIcon.gameObject.SetActive(true);
    rageIcon.transform.localScale = UnityEngine.Vector3.zero;
    enemyRageIcon.gameObject.SetActive(true);
    enemyRageIcon.transform.localScale = UnityEngine.Vector3.zero;
    // The icons scale by anim squared, so growth starts slowly: at anim 0.5 they are at 0.25 scale
    // while the text is half faded in. Only the completion sets phase 1, which enables the
    // continue tap.
    Timer.Add(-0.2f, 0.4f, anim => {
        descriptionText.color = descriptionText.color.SetA(anim);
        rageIcon.transform.localScale = UnityEngine.Vector3.one * anim * anim;
        enemyRageIcon.transform.localScale = UnityEngine.Vector3.one * anim * anim;
      }, 
      () => { 
        descriptionText.color = UnityEngine.Color.white.SetA(1); 
        rageIcon.transform.localScale = UnityEngine.Vector3.one;
        enemyRageIcon.transform.localScale = UnityEngine.Vector3.one;
        phase = 1;
      }
    );
    // The prompt fades in on its own, and the continue tap depends only on phase, not on this
    // fade.
    Timer.Add(-2, 0.6f, anim => tapToContinue.color = UnityEngine.Color.white.SetA(anim), () => tapToContinue.color = UnityEngine.Color.white);
    
    ServerOperations.SendStatisticsEvent(ServerOperations.ServerStatEvents.GuideRageToSkill);
  }
  
  void ShowRageIconAnimation()
  {
    // Phase 2 blocks a second continue tap and arms the polling in Update.
    phase = 2;
    rageIcon.transform.localScale = UnityEngine.Vector3.one;
    enemyRageIcon.transform.localScale = UnityEngine.Vector3.one;
    var rect = rageIcon.GetComponent<UnityEngine.RectTransform>();
    var enemyRect = enemyRageIcon.GetComponent<UnityEngine.RectTransform>();
    // Both icons start from the player icon's position, so the enemy icon flies from that same
    // point to the enemy's rage icon.
    UnityEngine.Vector2 startPoint = rect.position;
    UnityEngine.Vector2 endPoint = BattleLayer.instance.playersUI[0].rageIcon.position;
    UnityEngine.Vector2 endEnemyPoint = BattleLayer.instance.playersUI[1].rageIcon.position;
    
    Timer.Add(0.6f, anim => {
      rect.position = UnityEngine.Vector2.Lerp(startPoint, endPoint, anim);
      // Scale shrinks from 1 to 0.46 along anim squared: at anim 0.5 it is Lerp(1, 0.46, 0.25) =
      // 0.865.
      rect.transform.localScale = UnityEngine.Vector3.one * UnityEngine.Mathf.Lerp(1, 0.46f, anim * anim);
      enemyRect.position = UnityEngine.Vector2.Lerp(startPoint, endEnemyPoint, anim);
      enemyRect.transform.localScale = UnityEngine.Vector3.one * UnityEngine.Mathf.Lerp(1, 0.46f, anim * anim);
    },
      () => { 
        rect.position = endPoint;
        rect.transform.localScale = UnityEngine.Vector3.one * 0.46f;
        enemyRect.position = endEnemyPoint;
        enemyRect.transform.localScale = UnityEngine.Vector3.one * 0.46f;
        ShowCells();
      }
    );
    
    ServerOperations.SendStatisticsEvent(ServerOperations.ServerStatEvents.GuideSkillSkip);
  }
  
  void ShowCells()
  {
    Timer.Add(0.4f, anim =>
      {
        background.color = UnityEngine.Color.black.SetA((1 - anim) * 0.75f);
        // The value (1-anim)*2-1, clamped at 0, makes the text vanish in the first half of the
        // tween: anim 0 gives 1, anim 0.25 gives 0.5, and anim 0.5 or later gives 0.
        descriptionText.color = UnityEngine.Color.white.SetA(UnityEngine.Mathf.Max(0f, (1f-anim) * 2f - 1f));
        tapToContinue.color = UnityEngine.Color.white.SetA(UnityEngine.Mathf.Max(0f, (1f-anim) * 2f - 1f));
      }, () =>
      {
        background.color = background.color.SetA(0);
        background.gameObject.SetActive(false);

        tapToContinue.gameObject.SetActive(false);
        rageIcon.gameObject.SetActive(false);
        enemyRageIcon.gameObject.SetActive(false);
      }
    );
    BattleLayer.instance.playersUI[0].rageIcon.gameObject.SetActive(true);
    BattleLayer.instance.playersUI[1].rageIcon.gameObject.SetActive(true);
    BattleLayer.instance.playersUI[0].rageBar.gameObject.SetActive(true);
    BattleLayer.instance.playersUI[1].rageBar.gameObject.SetActive(true);
    for (int i = 0; i < BattleLayer.instance.playersUI[0].rageBar.cellObjects.Length; ++i)
      BattleLayer.instance.playersUI[0].rageBar.cellObjects[i].transform.localScale = UnityEngine.Vector3.zero;
    // Cell i starts growing at anim i/14 and reaches full size 1/12 later: cell 0 is full at about
    // 0.083, and cell 7 grows between 0.5 and about 0.583. A cell whose start lies past 11/12
    // never reaches 1 during the tween, so the completion forces every cell to full size.
    Timer.Add(0.84f, anim => {
      for (int i = 0; i < BattleLayer.instance.playersUI[0].rageBar.cellObjects.Length; ++i)
        BattleLayer.instance.playersUI[0].rageBar.cellObjects[i].transform.localScale = UnityEngine.Vector3.one * UnityEngine.Mathf.Max(0f, UnityEngine.Mathf.Min(1f, (anim - i / 14f) * 12f));
    }, () => {
      for (int i = 0; i < BattleLayer.instance.playersUI[0].rageBar.cellObjects.Length; ++i)
        BattleLayer.instance.playersUI[0].rageBar.cellObjects[i].transform.localScale = UnityEngine.Vector3.one;
    });
    
    for (int i = 0; i < BattleLayer.instance.playersUI[1].rageBar.cellObjects.Length; ++i)
      BattleLayer.instance.playersUI[1].rageBar.cellObjects[i].transform.localScale = UnityEngine.Vector3.zero;
    Timer.Add(0.84f, anim => {
      for (int i = 0; i < BattleLayer.instance.playersUI[1].rageBar.cellObjects.Length; ++i)
        BattleLayer.instance.playersUI[1].rageBar.cellObjects[i].transform.localScale = UnityEngine.Vector3.one * UnityEngine.Mathf.Max(0f, UnityEngine.Mathf.Min(1f, (anim - i / 14f) * 12f));
    }, () => {
      for (int i = 0; i < BattleLayer.instance.playersUI[1].rageBar.cellObjects.Length; ++i)
        BattleLayer.instance.playersUI[1].rageBar.cellObjects[i].transform.localScale = UnityEngine.Vector3.one;
    });
  }

  void Update()
  {
    // This is polled every frame while in phase 2, and the null checks cover frames before the
    // battle layer or its skills panel exists.
    if (phase == 2 && BattleLayer.instance != null && BattleLayer.instance.activeSkillsComponent != null && BattleLayer.instance.activeSkillsComponent.IsSkillShowed)
    {
      for (int i = 0; i < 3; ++i) {
        // A slot is taken only when it holds the heal skill and can be activated for the current
        // player right now; setting phase 3 ends the polling.
        if (Battle.currentBattle.player.activeSkills[i].skillId == BaseSkill.SkillsNames.SkillActiveHeal && Battle.currentBattle.player.activeSkills[i].IsSkillCanBeActivated(Battle.currentBattle.player)) {
          currentSkill = i;
          phase = 3;
          ShowUsageGuide();
        }
      }
    }
  }

  void ShowUsageGuide()
  {
    fakeHealSkill.gameObject.SetActive(true);
    selectSkillHand.gameObject.SetActive(true);
    selectSkillHand.HideHand(1f);
    // The fake skill and the hand are both placed over the real slot, so the overlay covers it.
    fakeHealSkill.gameObject.transform.position = BattleLayer.instance.activeSkillsComponent.activeSkills[currentSkill].gameObject.transform.position;
    selectSkillHand.gameObject.transform.position = BattleLayer.instance.activeSkillsComponent.activeSkills[currentSkill].gameObject.transform.position;
    selectSkillHand.StartUsualClickAnimation(false);
    
    background.gameObject.SetActive(true);
    background.color = UnityEngine.Color.black.SetA(0);
    Timer.Add(0.4f, anim => background.color = UnityEngine.Color.black.SetA(anim * 0.75f), () => background.color = UnityEngine.Color.black.SetA(0.75f));
    usageText.gameObject.SetActive(true);
    usageText.color = UnityEngine.Color.white.SetA(0);
    Timer.Add(-0.2f, 0.4f, anim =>
      {
        usageText.color = usageText.color.SetA(anim);
      }, () =>
      {
        usageText.color = UnityEngine.Color.white.SetA(1);
        // Only after the usage text is fully shown does phase 4 let OnSkillSlotClick act.
        phase = 4;
      }
    );
  }
  
  public void OnSkillSlotClick(int num)
  {
    // Skill id 0 means an empty slot, which shows one message. A filled slot that can't be
    // activated and isn't already active shows another. In any phase other than 4, a click on a
    // usable slot does nothing.
    if ((int)Battle.currentBattle.player.activeSkills[num].skillId != 0)
    {
      if (Battle.currentBattle.player.activeSkills[num].IsSkillCanBeActivated(Battle.currentBattle.player))
      {
        if (phase == 4) {
          fakeHealSkill.gameObject.SetActive(false);
          // The press goes to the slot found in Update, not to num.
          BattleLayer.instance.activeSkillsComponent.OnSkillPressed(currentSkill);
          selectSkillHand.StartHidingAnimation();
          phase = 5;
          Timer.Add(0.4f, anim => {
            background.color = UnityEngine.Color.black.SetA((1 - anim) * 0.75f);
            usageText.color = UnityEngine.Color.white.SetA(UnityEngine.Mathf.Max(0f, (1f-anim) * 2f - 1f));
          }, () =>
          {
            background.color = background.color.SetA(0);
            background.gameObject.SetActive(false);

            usageText.gameObject.SetActive(false);
            ShowUseZones();
          });
          
          ServerOperations.SendStatisticsEvent(ServerOperations.ServerStatEvents.GuideUseSkillClick);
        }
      }
      else if (!Battle.currentBattle.player.activeSkills[num].isSkillActivated)
      {
        BattleLayer.ShowBottomPanel(Localizations.GetString((LocalizationEnum)825), 1.5f);
      }
    }
    else
    {
      BattleLayer.ShowBottomPanel(Localizations.GetString((LocalizationEnum)411), 1.5f);
    }
  }
  
  void ShowUseZones()
  {
    background.gameObject.SetActive(true);
    background.color = background.color.SetA(0);
    fakeZoneButtonsComponent.gameObject.SetActive(true);
    // The redraw makes the fake zone buttons mirror the current state of the real ones.
    fakeZoneButtonsComponent.ReDrawZones();
    foreach (var button in buttonsObjects) {
      if (button != null) {
        button.gameObject.SetActive(true);
      }
    }
    Timer.Add(0.4f, anim =>
      {
        background.color = UnityEngine.Color.black.SetA(anim * 0.75f);
      }, () =>
      {
        background.color = UnityEngine.Color.black.SetA(0.75f);
      }
    );
    useZonesText.gameObject.SetActive(true);
    useZonesText.color = UnityEngine.Color.white.SetA(0);
    Timer.Add(-0.2f, 0.4f, anim =>
      {
        useZonesText.color = useZonesText.color.SetA(anim);
      }, () =>
      {
        useZonesText.color = UnityEngine.Color.white.SetA(1);
        // The hand loop starts only after the zone text is fully shown, while phase is still 5.
        StartBattleClickAnimation();
      }
    );
  }
  
  void StartBattleClickAnimation(int buttonNum = 0)
  {
    // Stops the looping hand once the player has started picking zones (6) or finished the guide
    // (8); the zone loop also stops once the fight prompt (7) has started.
    if (phase == 6 || phase == 8 || (phase == 7 && buttonNum != 8))
      return;
    selectSkillHand.gameObject.SetActive(true);
    selectSkillHand.HideHand(1f);
    UnityEngine.RectTransform selectSkillHandRect = selectSkillHand.GetComponent<UnityEngine.RectTransform>();
    selectSkillHandRect.position = buttonsObjects[buttonNum].GetComponent<UnityEngine.RectTransform>().position;
    selectSkillHand.StartCustomAnimation(0.1f, 0.3f, selectSkillHand.ShowHand, 
    () => 
    {
      selectSkillHand.StartCustomAnimation(0.1f, 0.2f, selectSkillHand.DecreaseHand, () => 
      {
        selectSkillHand.StartCustomAnimation(0.1f, 0.2f, selectSkillHand.IncreaseHand, () => 
        {
          selectSkillHand.StartCustomAnimation(0.3f, 0.5f, selectSkillHand.HideHand, () => 
          {
            // The hand cycles through buttons 0, 2, 4 and back to 0, while index 8 repeats itself;
            // the guard at the top ends each loop.
            if (buttonNum == 8)
              StartBattleClickAnimation(8);
            else if (buttonNum == 0)
              StartBattleClickAnimation(2);
            else if (buttonNum == 2)
              StartBattleClickAnimation(4);
            else
              StartBattleClickAnimation(0);
          });
        });
      });
    });
  }
  
  public void OnDefendZoneSelected(int zoneIndex)
  {
    // Zone clicks count only in phases 5 and 6. The first one sets phase 6, which stops the zone
    // hand loop at its next turn.
    if (phase != 5 && phase != 6)
      return;
    phase = 6;
    BattleLayer.instance.zoneButtonsComponent.OnDefendZoneSelected(zoneIndex);
    fakeZoneButtonsComponent.ReDrawZones();
    
    // The fight step starts once both the defend count and the attack count equal the available
    // counts.
    if (Battle.currentBattle.player.defendZones.Count == Battle.currentBattle.player.availableDefendZones && Battle.currentBattle.player.attackZones.Count == Battle.currentBattle.player.availableAttackZones)
    {
      HideBlackAndShowFight();
    }
  }
  
  public void OnAttackZoneSelected(int zoneIndex)
  {
    if (phase != 5 && phase != 6)
      return;
    phase = 6;
    BattleLayer.instance.zoneButtonsComponent.OnAttackZoneSelected(zoneIndex);
    fakeZoneButtonsComponent.ReDrawZones();
    
    if (Battle.currentBattle.player.defendZones.Count == Battle.currentBattle.player.availableDefendZones && Battle.currentBattle.player.attackZones.Count == Battle.currentBattle.player.availableAttackZones)
    {
      HideBlackAndShowFight();
    }
  }

  void HideBlackAndShowFight()
  {
    // Phase 7 limits the hand loop to index 8, so the running 0/2/4 loop returns at its next step.
    phase = 7;
    StartBattleClickAnimation(8);
    Timer.Add(0.4f, anim => {
        background.color = UnityEngine.Color.black.SetA((1 - anim) * 0.75f);
        useZonesText.color = UnityEngine.Color.white.SetA(UnityEngine.Mathf.Max(0f, (1f-anim) * 2f - 1f));
      }, () =>
      {
        background.color = background.color.SetA(0);
        background.gameObject.SetActive(false);

        useZonesText.gameObject.SetActive(false);
      }
    );
  }
  
  public void OnFightButtonClick()
  {
    // The fight press is taken only once all zones are set, and phase 8 also stops the hand loop.
    if (phase != 7)
      return;
    phase = 8;
    BattleLayer.instance.OnFightButtonClick();
    Hide();
    // Setting the flag to 1 makes IsNeedShow return false from now on.
    PlayerData.preferences.guides["skill_guide"] = 1;
    ServerOperations.SendStatisticsEvent(ServerOperations.ServerStatEvents.GuideUseSkill);
  }

  public void OnContinueClick()
  {
    // Only phase 1 reacts, so taps during the intro fade or after the icons start moving do
    // nothing.
    if (phase == 1)
      ShowRageIconAnimation();
  }
}

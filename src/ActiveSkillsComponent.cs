/*
 * Runs the battle panel of three active skill slots. It fills each slot from the current battle
 * player's skill list, scales the panel in and out with a timed sine animation, and turns slot
 * presses into turning skills on or off. ShowSkills and HideSkills share showingSkillsTimer and
 * the isSkillsShowed flag. OnSkillPressed keeps the skill's flag, the turn's "activated_skill"
 * entry, activatedSkillId and the slot's size in step.
 */
using UnityEngine;
using System.Collections.Generic;
 

public class ActiveSkillsComponent : MonoBehaviour
{
    public RectTransform mainTransform;
    public GameObject[] emptySlots;
    public SkillInBattleComponent[] activeSkills;

    /// <summary>
    /// Set true only when the ShowSkills animation completes and false only when the HideSkills
    /// animation completes, so it marks a finished animation.
    /// </summary>
    private bool isSkillsShowed = false;
    /// <summary>
    /// Handle of the running show or hide animation; the tick callback passes it by reference to
    /// Timer.Stop once the panel transform is destroyed.
    /// </summary>
    private TimerUnit showingSkillsTimer;

    public bool IsSkillShowed
    {
        get { return isSkillsShowed; }
    }

    /// <summary>
    /// Walks exactly three slots, so emptySlots and activeSkills need at least three entries each.
    /// A slot shows its skill only when the player has a skill at that index whose id is not none;
    /// otherwise the placeholder shows.
    /// </summary>
    public void InitSkillsObjects()
    { 
        for (int i = 0; i < 3; i++)
        {
            if (i < Battle.currentBattle.player.activeSkills.Count && Battle.currentBattle.player.activeSkills[i].skillId != ActiveSkillsManager.ActiveSkillId.none)
            {
                emptySlots[i].SetActive(false);
                activeSkills[i].gameObject.SetActive(true);
                activeSkills[i].skillId = (int)Battle.currentBattle.player.activeSkills[i].skillId;
                // The displayed level is one above the stored card level, so a card at level 0
                // shows as level 1.
                activeSkills[i].skillLevel = Battle.currentBattle.player.activeSkills[i].cardLevel + 1;
                activeSkills[i].UpdateImages();
            }
            else
            {
                emptySlots[i].SetActive(true);
                activeSkills[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Returns at once while the panel is shown. Otherwise it collapses the panel to zero scale and
    /// animates it open, and only on completion locks or unlocks each slot and sets isSkillsShowed.
    /// </summary>
    public void ShowSkills()
    {
        if(isSkillsShowed) return;

        activeSkills[0].ResetSkillsSize();
        activeSkills[1].ResetSkillsSize();
        activeSkills[2].ResetSkillsSize();
        mainTransform.localScale = Vector3.zero;

        showingSkillsTimer = Timer.Add( -0.5f, 0.5f,
                                        (float animationTime) =>
                                        {
                                            if(mainTransform != null)
                                            {
                                                // Scale is 1.2 * sin(0.6 * PI * t) over a fixed
                                                // constant, so it is zero at t = 0 and grows as t
                                                // rises.
                                                mainTransform.localScale = Vector3.one * 1.2f * (Mathf.Sin(animationTime * 0.6f * Mathf.PI) / Mathf.Sin(0.7f * 2.69399916338f));
                                            }
                                            else
                                            {
                                                Timer.Stop(ref showingSkillsTimer);
                                            }

                                        } ,
                                        () =>
                                        {
                                            // A slot is locked when its skill is already in
                                            // progress or IsSkillCanBeActivated rejects the
                                            // player; slot i matches index i of the player's skill
                                            // list.
                                            for (int i = 0; i < Battle.currentBattle.player.activeSkills.Count; i++)
                                            {
                          
                                                if (Battle.currentBattle.player.activeSkills[i].isSkillInProgress || !Battle.currentBattle.player.activeSkills[i].IsSkillCanBeActivated(Battle.currentBattle.player))
                                                {
                                                    activeSkills[i].SetAccesStatus(false, i);
                                                }
                                                else
                                                {
                                                    activeSkills[i].SetAccesStatus(true, i);
                                                }
                                            }

                                            isSkillsShowed = true;
                                        }
                                        );
    }

    public void HideSkills()
    {
        if(!isSkillsShowed) return;
        showingSkillsTimer = Timer.Add( 0.5f,
                                        (float animationTime) =>
                                        {
                                            if(mainTransform != null)
                                            {
                                                // This is the ShowSkills curve with t replaced by 1
                                                // - t, so the scale shrinks and reaches zero when t
                                                // is 1.
                                                mainTransform.localScale = Vector3.one * 1.2f * (Mathf.Sin((1f - animationTime) * 0.6f * Mathf.PI) / Mathf.Sin(0.7f * 2.69399916338f));
                                            }
                                            else
                                            {
                                                Timer.Stop(ref showingSkillsTimer);
                                            }

                                        },
                                        () =>
                                        {
                                            isSkillsShowed = false;
                                        }
                                );
    }

    /// <summary>
    /// A tap has three outcomes. An activated skill not yet in progress is switched off, and a
    /// skill in progress only shows a notice. Any other skill first cancels another pending
    /// activation and then tries to activate itself.
    /// </summary>
    public void OnSkillPressed(int skillIndex)
    {

        if (Battle.currentBattle.player.activeSkills[skillIndex].skillId != ActiveSkillsManager.ActiveSkillId.none)
        {
            if (Battle.currentBattle.player.activeSkills[skillIndex].isSkillActivated && !Battle.currentBattle.player.activeSkills[skillIndex].isSkillInProgress)
            {
                // Cancelling clears the skill's flag, the turn's "activated_skill" entry and
                // activatedSkillId together; -1 marks that no skill is chosen.
                Battle.currentBattle.player.activeSkills[skillIndex].DeactivateSkill(Battle.currentBattle.player);
                Battle.currentBattle.turnDictionary.Remove("activated_skill");
                Battle.currentBattle.player.activatedSkillId = -1;
                activeSkills[skillIndex].DecreaseSkill();
                return;
            }
            else if (Battle.currentBattle.player.activeSkills[skillIndex].isSkillInProgress)
            {
                BattleLayer.ShowBottomPanel(Localizations.GetString(LocalizationEnum.skill_active, false), 1.5f);
                return;
            }
            else
            {
                // Only the first other activated, not-in-progress skill is cancelled, which keeps
                // at most one pending activation.
                for (int i = 0; i < Battle.currentBattle.player.activeSkills.Count; i++)
                {
                    if (Battle.currentBattle.player.activeSkills[i].isSkillActivated && !Battle.currentBattle.player.activeSkills[i].isSkillInProgress)
                    {
                        Battle.currentBattle.player.activeSkills[i].DeactivateSkill(Battle.currentBattle.player);
                        Battle.currentBattle.turnDictionary.Remove("activated_skill");
                        Battle.currentBattle.player.activatedSkillId = -1;
                        activeSkills[i].DecreaseSkill();
                        break;
                    }
                }

                if (Battle.currentBattle.player.activeSkills[skillIndex].IsSkillCanBeActivated(Battle.currentBattle.player))
                {
                    Battle.currentBattle.player.activeSkills[skillIndex].ActivateSkill(Battle.currentBattle.player);
                    // The turn stores the slot index as text, and activatedSkillId holds the same
                    // index.
                    Battle.currentBattle.turnDictionary.Add("activated_skill", skillIndex.ToString());
                    Battle.currentBattle.player.activatedSkillId = skillIndex;
                    activeSkills[skillIndex].IncreaseSkill();
                    return;
                }
                else
                {
                    // While the skill guide state is 1 or 2, the not-ready notice is suppressed
                    // and the tap is ignored.
                    if (PlayerData.preferences.activeSkillGuideState == 1 || PlayerData.preferences.activeSkillGuideState == 2)
                    {
                        return;
                    }
                }

                BattleLayer.ShowBottomPanel(Localizations.GetString(LocalizationEnum.skill_not_ready, false), 1.5f);
            }
            return;
        }
        else
        {
        BattleLayer.ShowBottomPanel(Localizations.GetString(LocalizationEnum.skill_none, false), 1.5f);
        }
    }
}

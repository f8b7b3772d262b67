/*
 * Drives the battle's zone-selection buttons. A defend or attack selection is recorded on the
 * current player, then the highlighted zones are redrawn, a sound plays and the fight button is
 * made visible. ShowButtons plays the two button animations forward and HideButtons plays them
 * backward. Each stores a callback that Update runs once after both animations have stopped.
 * Damage markers for both fighters are refreshed when the buttons are shown and on every redraw.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ZoneButtonsComponent : MonoBehaviour
{
    public GameObject[] buttonsObjects;
    public Image[] defendColoredParts;
    public Image[] attackColoredParts;

    public Animation defendAnimationComponent;
    public Animation attackAnimationComponent;

    public List<GameObject> damagedZones = new List<GameObject>();
    
    /// <summary>
    /// Pending callback from the last show or hide. It is replaced by each new call and cleared
    /// once it has run.
    /// </summary>
    private Action lastAction;

    public void OnDefendZoneSelected(int zoneIndex)
    {
        Battle.currentBattle.player.AddDefendZone(zoneIndex);

        ReDrawZones();

        PlaySound.playSound("menu/ZoneSelect");

        BattleLayer.MakeFightButtonVisible();
    }

    public void OnAttackZoneSelected(int zoneIndex)
	{
        Battle.currentBattle.player.AddAttackZone(zoneIndex);

        ReDrawZones();

        BattleLayer.MakeFightButtonVisible();

        PlaySound.playSound("menu/ZoneSelect");
    }

    public void ReDrawZones()
    {
        // All highlights are turned off first so zones that are no longer selected go dark.
        // attackColoredParts must be at least as long as defendColoredParts.
        for (int i = 0; i < defendColoredParts.Length; i++)
        {
            defendColoredParts[i].gameObject.SetActive(false);
            attackColoredParts[i].gameObject.SetActive(false);
        }

        for (int i = 0; i < Battle.currentBattle.player.defendZones.Count; ++i)
        {
            // -1 marks an empty selection slot.
            if (Battle.currentBattle.player.defendZones[i] != -1)
            {
                // Each zone owns two colored parts, at 2*zone and 2*zone+1. Example: zone 2 lights
                // parts 4 and 5.
                defendColoredParts[Battle.currentBattle.player.defendZones[i] * 2].gameObject.SetActive(true);
                defendColoredParts[Battle.currentBattle.player.defendZones[i] * 2 + 1].gameObject.SetActive(true);
            }
        }

        for (int i = 0; i < Battle.currentBattle.player.attackZones.Count; i++)
        {
            if (Battle.currentBattle.player.attackZones[i] != -1)
            {
                attackColoredParts[Battle.currentBattle.player.attackZones[i] * 2].gameObject.SetActive(true);
                attackColoredParts[Battle.currentBattle.player.attackZones[i] * 2 + 1].gameObject.SetActive(true);
            }
        }

        SetDamagedZones();
    }

    public void ShowButtons(Action onFinishShowing)
    {
        for (int i = 0; i < buttonsObjects.Length; i++)
        {
            buttonsObjects[i].SetActive(true);
        }

        SetDamagedZones();

        lastAction = onFinishShowing;

        // The clip is reset to its start at normal speed, so a show after a hide plays forward
        // from the beginning.
        defendAnimationComponent["DefendZoneButtonsAnimation"].speed = 1.0f;
        defendAnimationComponent["DefendZoneButtonsAnimation"].normalizedTime = 0.0f;
        defendAnimationComponent.Play("DefendZoneButtonsAnimation");

        attackAnimationComponent["AttackZoneButtonsAnimation"].speed = 1.0f;
        attackAnimationComponent["AttackZoneButtonsAnimation"].normalizedTime = 0.0f;
        attackAnimationComponent.Play("AttackZoneButtonsAnimation");
    }

    public void HideButtons(Action onFinishHiding)
    {
        lastAction = onFinishHiding;

        // A button scaled down to zero or less is already hidden, so the reverse animation is
        // skipped.
        if (buttonsObjects[0].transform.localScale.x > 0)
        {
            // Negative speed starting from normalizedTime 1 plays the show animation backward from
            // its end.
            defendAnimationComponent["DefendZoneButtonsAnimation"].speed = -1.0f;
            defendAnimationComponent["DefendZoneButtonsAnimation"].normalizedTime = 1.0f;
            defendAnimationComponent.Play("DefendZoneButtonsAnimation");

            attackAnimationComponent["AttackZoneButtonsAnimation"].speed = -1.0f;
            attackAnimationComponent["AttackZoneButtonsAnimation"].normalizedTime = 1.0f;
            attackAnimationComponent.Play("AttackZoneButtonsAnimation");
        }
        else if (lastAction != null)
        {
            Action action = lastAction;
            // Cleared before the call so Update does not run the same callback again.
            lastAction = null;
            action();
        }
    }

    private void Update()
    {
        // Waits until neither animation is playing, so the callback runs only after both have
        // finished.
        if (lastAction != null && defendAnimationComponent.isPlaying == false &&
            attackAnimationComponent.isPlaying == false)
        {
            lastAction();
            lastAction = null;
        }
    }

    private void SetDamagedZones()
    {
        // Nothing happens without markers. Otherwise the list needs at least eight entries.
        if (damagedZones.Count > 0)
        {
            for (int player = 0; player < 2; ++player)
            {
                for (int i = 0; i < 4; ++i)
                {
                    if (Battle.currentBattle.playersInBattle[player].zoneRecieveMultiplier[i] > 1)
                    {
                        // Player 0 uses markers 0 to 3 and player 1 uses markers 4 to 7. Example:
                        // player 1, zone 2 uses marker 6.
                        damagedZones[((player > 0) ? i + 4 : i)].SetActive(true);
                    }
                    else
                    {
                        damagedZones[((player > 0) ? i + 4 : i)].SetActive(false);
                    }
                }
            }
        }
    }
}

/*
 * Drives one player's battle HUD: skill cards, health and rage bars, and the player flag, all
 * filled from Battle.currentBattle.playersInBattle[playerIndex]. InitSkills sets the skill cards
 * up hidden, ShowSkills and PlayShowAnimation pop them in, IncreaseSlot and DecreaseSlot pulse
 * them, and HideSkills shrinks them away. The showedSkills list and the two animation flags tie
 * these calls together. Every animation runs through Timer callbacks, so state such as
 * isShowingAnimationPlayed changes some frames after the call that starts it. The flag win and
 * lose animations end the HUD by sliding the bars and icons upward.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattlePlayerUIComponent : MonoBehaviour
{
	public int playerIndex;
	public ProgressBar healthBar;
	public RageBarComponent rageBar;
	public FlagComponent flagComponent;
	public RectTransform healthIcon;
	public RectTransform rageIcon;
	public GameObject[] playerSkills;
	public SkillPictureComponent[] skillScripts;
	/// <summary>
	/// One flag per skill slot. IncreaseSlot sets it and DecreaseSlot clears it; ResetAllSlots
	/// reads it to shrink only enlarged slots.
	/// </summary>
	public bool[] isSlotIncreased = new bool[SkillsMechanicsManager.maxSkillsInBattle];
	/// <summary>
	/// Holds mirrored indices (maxSkillsInBattle - 1 - slot), not slot indices; HideSkills mirrors
	/// them back.
	/// </summary>
	private List<int> showedSkills = new List<int>();
	
	//flag props
	private bool isShowingAnimationPlayed;
	/// <summary>
	/// Set by a deferred IncreaseSlot and consumed when the show animation finishes.
	/// </summary>
	private bool isNeedIncreaseSlotAfterShowing;
	
	/// <summary>
	/// Every slot starts at scale zero, so cards stay invisible until a show animation scales them
	/// up. Card level is stored one higher than the player's cardLevel. playerSkills and
	/// skillScripts must each hold at least maxSkillsInBattle entries.
	/// </summary>
	public void InitSkills()
	{
		for (int i = 0; i < SkillsMechanicsManager.maxSkillsInBattle; i++)
		{
			playerSkills[i].transform.localScale = Vector3.zero;
			skillScripts[i].skillId = (int) Battle.currentBattle.playersInBattle[playerIndex].activeSkills[i].skillId;
			skillScripts[i].skillLevel = Battle.currentBattle.playersInBattle[playerIndex].activeSkills[i].cardLevel +1;
			skillScripts[i].InitSkill();
		}
	}
	
	public void ShowSkills(float startDelay)
	{
		// The check runs when the delay ends, so it uses the activatedSkillId current at that
		// moment. Example with maxSkillsInBattle 3 and activatedSkillId 0: only i = 2 matches, 2
		// is recorded, and PlayShowAnimation(2) animates playerSkills[0].
		Timer.Add (startDelay, delegate {
			if (playerSkills != null)
			{
				for (int i = 0; i < playerSkills.Length; i++)
				{
					if (SkillsMechanicsManager.maxSkillsInBattle - 1 - i == Battle.currentBattle.playersInBattle[playerIndex].activatedSkillId)
					{
						showedSkills.Add (i);
						PlayShowAnimation (i);
					}
				}
			}
		});
	}
	
	/// <summary>
	/// skillIndex is mirrored: the card animated is playerSkills[maxSkillsInBattle - 1 -
	/// skillIndex]. The card is placed at local y -500, grown from 0 to 1.15 over 0.25 s, then
	/// settled from 1.15 to 1 over another 0.25 s.
	/// </summary>
	public void PlayShowAnimation(int skillIndex)
	{
		isShowingAnimationPlayed = true;
		
		Vector3 lastPosition = playerSkills[SkillsMechanicsManager.maxSkillsInBattle - 1 - skillIndex].transform.localPosition;
		lastPosition.y = -500f;
		playerSkills[SkillsMechanicsManager.maxSkillsInBattle - 1 - skillIndex].transform.localPosition = lastPosition;
		
		Timer.Add (0.25f, delegate(float animationTime) {
			float scale = Mathf.SmoothStep(0, 1.15f, animationTime);
			// Bounds and null checks guard against the card array or object being gone by the time
			// a frame callback runs.
			if (playerSkills != null)
			{
				if (SkillsMechanicsManager.maxSkillsInBattle - 1 - skillIndex < playerSkills.Length && playerSkills[SkillsMechanicsManager.maxSkillsInBattle - 1 - skillIndex] != null)
				{
					playerSkills[SkillsMechanicsManager.maxSkillsInBattle - 1 - skillIndex].transform.localScale = new Vector3 (scale, scale, scale);
				}
			}
		}, delegate {
			Timer.Add (0.25f, delegate(float animationTime) {
				float scale = Mathf.Lerp (1.15f, 1, animationTime);
				if (playerSkills != null)
				{
					if (SkillsMechanicsManager.maxSkillsInBattle - 1 - skillIndex < playerSkills.Length && playerSkills[SkillsMechanicsManager.maxSkillsInBattle - 1 - skillIndex] != null)
					{
						playerSkills[SkillsMechanicsManager.maxSkillsInBattle - 1 - skillIndex].transform.localScale = new Vector3 (scale, scale, scale);
					}
				}
			}, delegate {
				// Only here is a deferred IncreaseSlot replayed, 0.2 s after the card settles, and
				// it targets the card that was just shown.
				isShowingAnimationPlayed = false;
				if (isNeedIncreaseSlotAfterShowing)
				{
					Timer.Add (0.2f, delegate {
						IncreaseSlot(SkillsMechanicsManager.maxSkillsInBattle - 1 - skillIndex);
					});
				}
				// Cleared whether or not an increase was queued, so at most one deferred increase
				// survives per show.
				isNeedIncreaseSlotAfterShowing = false;
			});
		});
	}
	
	/// <summary>
	/// Clearing the list means a second HideSkills does nothing until ShowSkills records cards
	/// again.
	/// </summary>
	public void HideSkills()
	{
		if (playerSkills != null)
		{
			for (int i = 0; i < showedSkills.Count; i++)
			{
				PlayHideAnimation(SkillsMechanicsManager.maxSkillsInBattle-1 - showedSkills[i]);
			}
			showedSkills.Clear();
		}
	}
	
	/// <summary>
	/// Unlike PlayShowAnimation, skillIndex here is the real slot index. The card swells from 1 to
	/// 1.15 in 0.15 s, then shrinks to 0 in 0.15 s.
	/// </summary>
	public void PlayHideAnimation(int skillIndex)
	{
		Timer.Add (0.15f, delegate(float animationTime) {
			float scale = Mathf.Lerp (1f, 1.15f, animationTime);
			if (playerSkills != null)
			{
				if (skillIndex < playerSkills.Length && playerSkills[skillIndex] != null)
				{
					playerSkills[skillIndex].transform.localScale = new Vector3 (scale, scale, scale);
				}
			}
		}, delegate {
			Timer.Add (0.15f, delegate(float animationTime) {
				float scale = Mathf.Lerp (1.15f, 0f, animationTime);
				if (playerSkills != null)
				{
					if (skillIndex < playerSkills.Length && playerSkills[skillIndex] != null)
					{
						playerSkills[skillIndex].transform.localScale = new Vector3 (scale, scale, scale);
					}
				}
			}, null);
		});
	}
	
	/// <summary>
	/// Requests made while a card is popping in, or before any card was shown, are not dropped but
	/// remembered through isNeedIncreaseSlotAfterShowing. Otherwise the card grows from 1 to 1.3
	/// over 0.3 s, a skill effect is attached, and DecreaseSlot is scheduled 0.75 s after that.
	/// </summary>
	public void IncreaseSlot(int slotIndex)
	{		
		if (isShowingAnimationPlayed || showedSkills.Count == 0)
		{	
			isNeedIncreaseSlotAfterShowing = true;
		}
		else if (playerSkills[slotIndex] != null)
		{
			isSlotIncreased[slotIndex] = true;
		
			if (playerSkills != null)
			{
				Timer.Add (0.3f, delegate(float animationTime) {
					float scale = Mathf.SmoothStep(1f, 1.3f, animationTime);
					if (playerSkills != null)
					{
						// Uses Unity's object truth test, which is false for destroyed objects as
						// well as null.
						if (playerSkills[slotIndex])
						{
							playerSkills[slotIndex].transform.localScale = new Vector3 (scale, scale, scale);
						}
					}
				}, delegate {
					if (playerSkills[slotIndex] != null)
					{
						// The effect prefab is chosen by the skill id of that slot; e.g. skill id
						// 7 loads Effects/Prefabs/SkillAdditional/SkillEffect_7.
						string prefabName = "SkillEffect_" + Battle.currentBattle.playersInBattle[playerIndex].activeSkills[slotIndex].skillId;
						GameObject showingFX = Instantiate(Resources.Load("Effects/Prefabs/SkillAdditional/" + prefabName)) as GameObject;
						// Passing false keeps local values, so the scale and position set below
						// are relative to the card.
						showingFX.transform.SetParent (playerSkills[slotIndex].transform, false);
						// Dividing by the canvas x scale cancels it; e.g. a canvas scale of 0.5
						// gives the effect a local scale of 2.
						float scaleValue = 1f / BaseLayer.mainCanvas.localScale.x;
						showingFX.transform.localScale = new Vector3 (scaleValue, scaleValue, scaleValue);
						showingFX.transform.localPosition = new Vector3(0, 50, 0);
						// The effect object is destroyed 5 s after spawning, independent of the
						// card shrinking.
						Destroy(showingFX, 5f);
						Timer.Add (0.75f, delegate {
							DecreaseSlot(slotIndex);
						});
					}
				});
			}
		}
	}
	
	/// <summary>
	/// Clears the flag at once, but the card shrinks from 1.3 to 1 over 0.3 s; calling it on a card
	/// that was not enlarged still runs the 1.3 to 1 animation.
	/// </summary>
	public void DecreaseSlot (int slotIndex)
	{
		if (playerSkills[slotIndex] != null)
		{
			isSlotIncreased[slotIndex] = false;
			Timer.Add (0.3f, delegate(float animationTime) {
				float scale = Mathf.SmoothStep(1.3f, 1f, animationTime);
				if (playerSkills[slotIndex] != null)
				{
					playerSkills[slotIndex].transform.localScale = new Vector3 (scale, scale, scale);
				}
			}, null);
		}
	}
	
	/// <summary>
	/// Only flagged slots are shrunk, so untouched cards are not snapped to 1.3 first.
	/// </summary>
	public void ResetAllSlots ()
	{
		for (int i = 0; i < SkillsMechanicsManager.maxSkillsInBattle; i++)
		{
			if (isSlotIncreased[i])
				DecreaseSlot(i);
		}
	}
	
	/// <summary>
	/// Spawns the fail effect over the card right away and moves the card itself 0.3 s later, so
	/// the effect plays at the card's old place.
	/// </summary>
	public void DropDownSlot(int slotIndex)
	{
		if (playerSkills[slotIndex] != null && playerSkills != null)
		{
			GameObject failFXObject = Instantiate(Resources.Load ("SkillEffects/prefab/card_fail")) as GameObject;
			SpriteCreator.MakeInterfaceLayer (failFXObject, "Interface");
			Vector3 cardPosition = playerSkills[slotIndex].transform.position;
			// z -1 and a 0.15 world-unit lift place the effect slightly in front of and above the
			// card.
			cardPosition.z = -1;
			cardPosition.y += 0.15f;
			failFXObject.transform.position = cardPosition;
			
			Timer.Add (0.3f, delegate {
				Vector3 skillPosition = playerSkills[slotIndex].transform.localPosition;
				// Only y changes; -900 is further down than the -500 the show animation uses.
				skillPosition.y = -900f;
				playerSkills[slotIndex].transform.localPosition = skillPosition;
			});
		}
	}
	
	/// <summary>
	/// Any delayTime of zero or below, including the default -1, animates at once. The bar moves
	/// from its current value to health / maxHelth over 0.25 s, and the label shows the rounded
	/// health at each step; e.g. maxHelth 120 going from 0.5 to 0.25 counts the label down from 60
	/// to 30.
	/// </summary>
	public void UpdateHealthBar(float delayTime = -1f)
	{
		if (healthBar != null)
		{
			if (delayTime <= 0)
			{
				float lastValue = healthBar.currentProgressValue;
				float targetValue = (float)Battle.currentBattle.playersInBattle[playerIndex].health / Battle.currentBattle.playersInBattle[playerIndex].maxHelth;
				
				Timer.Add (0.25f, delegate(float animationTime) {
					float progressValue = Mathf.Lerp (lastValue, targetValue, animationTime);
					healthBar.SetProgressValue(progressValue, Mathf.RoundToInt(progressValue * Battle.currentBattle.playersInBattle[playerIndex].maxHelth).ToString());
				}, null);
			}
			else
			{
				// With a delay, start and target are read when the delay ends, so damage applied
				// meanwhile is included.
				Timer.Add (delayTime, delegate {
					float lastValue = healthBar.currentProgressValue;
					float targetValue = (float)Battle.currentBattle.playersInBattle[playerIndex].health / Battle.currentBattle.playersInBattle[playerIndex].maxHelth;
					
					Timer.Add (0.25f, delegate(float animationTime) {
						float progressValue = Mathf.Lerp (lastValue, targetValue, animationTime);
						healthBar.SetProgressValue(progressValue, Mathf.RoundToInt(progressValue * Battle.currentBattle.playersInBattle[playerIndex].maxHelth).ToString());
					}, null);
				});
			}
		}
	}

	public void UpdateRageBar()
	{
		if (rageBar != null)
		{
			rageBar.SetRageValue(Battle.currentBattle.playersInBattle[playerIndex].rageCount);
		}
	}
	
	
	/// <summary>
	/// Copies every flag field from the player and calls UpdateContent last, so the flag redraws
	/// from the complete set.
	/// </summary>
	public void UpdateFlag()
	{
		if (flagComponent != null)
		{
			flagComponent.titleId = Battle.currentBattle.playersInBattle[playerIndex].experienceLevel;
			// A gender value of 1 is treated as male; any other value sets is_male false.
			flagComponent.is_male = Battle.currentBattle.playersInBattle[playerIndex].gender == 1;
			flagComponent.avatarData = Battle.currentBattle.playersInBattle[playerIndex].avatarData;
			flagComponent.isMonsterFlag = Battle.currentBattle.playersInBattle[playerIndex].IsMonster();
			flagComponent.color_rgb = Battle.currentBattle.playersInBattle[playerIndex].flagColor;
			flagComponent.flagFormId = Battle.currentBattle.playersInBattle[playerIndex].flagIndex;
			flagComponent.playerName = Battle.currentBattle.playersInBattle[playerIndex].alias;
			flagComponent.SetNewScoreData(Battle.currentBattle.playersInBattle[playerIndex].leaderBoardScore,
											Battle.currentBattle.playersInBattle[playerIndex].winCount,
											Battle.currentBattle.playersInBattle[playerIndex].loseCount,
											Battle.currentBattle.playersInBattle[playerIndex].leaderBoardScorePerTitle,
											Battle.currentBattle.playersInBattle[playerIndex].winCountPerTitle,
											Battle.currentBattle.playersInBattle[playerIndex].loseCountPerTitle);
			flagComponent.clanFlagComponent.flagData = Battle.currentBattle.playersInBattle[playerIndex].clanFlagData;
			flagComponent.clanNameText.text = Battle.currentBattle.playersInBattle[playerIndex].clanName;
			
			flagComponent.UpdateContent();
		}
	}
	
	/// <summary>
	/// Over 0.3 s the flag slides horizontally to half the canvas width, keeps its y, and grows to
	/// 2.4 times its size, while the bars and icons leave at the same time.
	/// </summary>
	public void PlayFlagWinAnimation()
	{
		RectTransform flagTransform = (RectTransform) flagComponent.transform;
		Vector2 lastPostion = flagTransform.anchoredPosition;
		Vector2 newPosition = new Vector2(((RectTransform)BaseLayer.mainCanvas.transform).sizeDelta.x/2, lastPostion.y);
		
		Timer.Add (0.3f, delegate(float animationTime) {
			flagTransform.anchoredPosition = Vector2.Lerp(lastPostion, newPosition, animationTime);
			flagTransform.localScale = Vector3.Lerp(Vector3.one, Vector3.one * 2.4f, animationTime);
		}, delegate {
		});
		PlayElementsOutAnimation();
	}
	
	public void PlayFlagLoseAnimation()
	{
		Vector3 [] startPositions = new Vector3[1];
		// The start position is captured once so each frame lerps from a fixed point; reading it
		// inside the callback would compound the move.
		startPositions[0] = ((RectTransform)flagComponent.transform).anchoredPosition;
		Timer.Add (0.3f, delegate(float animationTime) {
			((RectTransform)flagComponent.transform).anchoredPosition = Vector2.Lerp(startPositions[0], new Vector2(startPositions[0].x, startPositions[0].y + 350f), animationTime);
		});
		PlayElementsOutAnimation();
	}
	
	/// <summary>
	/// Each of the four elements moves 350 units up from where it was at the call, over 0.3 s.
	/// Start positions are captured before the timer for the same reason as in
	/// PlayFlagLoseAnimation.
	/// </summary>
	void PlayElementsOutAnimation ()
	{
		Vector3 [] startPositions = new Vector3[4];
		startPositions[0] = rageBar.GetComponent<RectTransform>().anchoredPosition;
		startPositions[1] = healthBar.GetComponent<RectTransform>().anchoredPosition;
		startPositions[2] = rageIcon.anchoredPosition;
		startPositions[3] = healthIcon.anchoredPosition;
		
		Timer.Add (0.3f, delegate(float animationTime) {
			rageBar.GetComponent<RectTransform>().anchoredPosition = Vector2.Lerp(startPositions[0], new Vector2(startPositions[0].x, startPositions[0].y + 350f), animationTime);
			healthBar.GetComponent<RectTransform>().anchoredPosition = Vector2.Lerp(startPositions[1], new Vector2(startPositions[1].x, startPositions[1].y + 350f), animationTime);
			rageIcon.anchoredPosition = Vector2.Lerp(startPositions[2], new Vector2(startPositions[2].x, startPositions[2].y + 350f), animationTime);
			healthIcon.anchoredPosition = Vector2.Lerp(startPositions[3], new Vector2(startPositions[3].x, startPositions[3].y + 350f), animationTime);
		});
	}
}

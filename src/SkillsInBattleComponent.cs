/*
 * Builds and animates one player's row of three skill card slots in battle. CreateComponent makes
 * a root object and calls CreateEmptySlots, which lays out the slots at zero scale. ShowSkills
 * pops the slots in after a delay and records them in showedSkills, so HideSkills can shrink the
 * same ones. IncreaseSlot enlarges a slot's card, plays its effect and shrinks it back through
 * DecreaseSlot, but it waits while a show animation runs or while nothing is shown.
 * isSlotIncreased is shared with FirstAnimationStep, whose timer loop keeps running until the flag
 * is cleared.
 */
using UnityEngine;
using System.Collections.Generic;

public class SkillsInBattleComponent : MonoBehaviour
{
	/// <summary>
	/// With 0, slots extend to the right and clicks open the info dialog; with 1, the layout is
	/// mirrored to the left.
	/// </summary>
	public int playerIndex;

	public GameObject mainObject;
	public GameObject[] skillObject;
	public GameObject[] activeSkillPicture;
	public GameObject[] highlight;

	/// <summary>
	/// True while a card is enlarged; FirstAnimationStep polls it, and DecreaseSlot clears it.
	/// </summary>
	public bool[] isSlotIncreased;

	/// <summary>
	/// Scaled sprite size, used for slot spacing both when slots are created and when ShowSkills
	/// moves a slot to the middle.
	/// </summary>
	private Vector2 cardSize;

	/// <summary>
	/// These three fields defer IncreaseSlot: while the show animation runs, only the latest
	/// requested index is kept, and it is replayed 0.2 s after the animation ends.
	/// </summary>
	private bool isShowingAnimationPlayed;
	private bool isNeedIncreaseSlotAfterShowing;
	private int delayedSlotIndex;


	// показанные в предыдущем раунде при ходе в этом скиллы
	private List<int> showedSkills = new List<int>();

	public static SkillsInBattleComponent CreateComponent(int newPlayerIndex)
	{
		GameObject newSkillComponent = new GameObject("SkillsComponentForPlayer" + newPlayerIndex);
		SkillsInBattleComponent newSkillsInBattleComponent = newSkillComponent.AddComponent<SkillsInBattleComponent>();
		newSkillsInBattleComponent.playerIndex = newPlayerIndex;
		newSkillsInBattleComponent.mainObject = newSkillComponent;

		newSkillsInBattleComponent.CreateEmptySlots();

		SpriteCreator.MakeInterfaceLayer(newSkillsInBattleComponent.mainObject, "Interface");


		return newSkillsInBattleComponent;
	}

	public void CreateEmptySlots()
	{
		float cardScale = 0.73f;
		// Narrower screens (for example 4:3, aspect about 1.33) get smaller cards.
		if(SpriteCreator.orthoCamera.aspect < 1.49f)
		{
			cardScale = 0.6f;
		}

		cardSize = SpriteCreator.GetSpriteSize("Atlases/Skills", "card_add.png");
		cardSize *= cardScale;

		// Slots are only built outside training battles, and for the opponent only when its bot
		// algorithm is not one of those listed. Otherwise the arrays stay null, and the methods
		// that check skillObject for null do nothing.
		if (Battle.startBattleType != Battle.StartBattleType.TrainingBattle)
		{
			if (playerIndex == 0 || (
				playerIndex == 1 &&
				Battle.currentBattle.enemy.algorithms.characterAlgorithm != BattlePlayer.CharacterAlgorithm.AnubisBot &&
				Battle.currentBattle.enemy.algorithms.characterAlgorithm != BattlePlayer.CharacterAlgorithm.WoodenBot &&
				Battle.currentBattle.enemy.algorithms.characterAlgorithm != BattlePlayer.CharacterAlgorithm.OrkBot &&
				Battle.currentBattle.enemy.algorithms.characterAlgorithm != BattlePlayer.CharacterAlgorithm.BullBot &&
				Battle.currentBattle.enemy.algorithms.characterAlgorithm != BattlePlayer.CharacterAlgorithm.SkeletonBot &&
				Battle.currentBattle.enemy.algorithms.characterAlgorithm != BattlePlayer.CharacterAlgorithm.WoodenBot &&
				Battle.currentBattle.enemy.algorithms.characterAlgorithm != BattlePlayer.CharacterAlgorithm.TrainingBot))
			{
				skillObject = new GameObject[3];
				activeSkillPicture = new GameObject[3];
				highlight = new GameObject[3];
				isSlotIncreased = new bool[3];
				for (int i = 0; i < 3; i++)
				{
					// OnSlotClick parses the slot index back out of this name, so the format must
					// stay as it is.
					skillObject[i] = new GameObject("EmptySlotInBattle_" + playerIndex + "_" + i);
					// Each slot is offset by one card width plus a small gap; the sign flips for
					// player 1. For example, slot 2 of player 1 sits at -2 times that step.
					ZeroLevelMenu.SetParentAndPosition(mainObject, skillObject[i],
						new Vector3(0 + i * ((cardSize.x + SpriteCreator.getRealSizeX(0.085f)) * (playerIndex == 0 ? 1 : -1)), 0, 0), false);

					GameObject leftSkillInBattlePicture = SpriteCreator.CreateSpriteFromAtlas("NoCardLeft", "Atlases/Skills", "card_add.png", new Vector2(0, 0.5f), cardScale, false);
					ZeroLevelMenu.SetParentAndPosition(skillObject[i], leftSkillInBattlePicture, new Vector3(0, -0.05f, 0), false);
					GameObject rightSkillInBattlePicture = SpriteCreator.CreateSpriteFromAtlas("NoCardRight", "Atlases/Skills", "card_add.png", new Vector2(1, 0.5f), cardScale, false, true);
					ZeroLevelMenu.SetParentAndPosition(skillObject[i], rightSkillInBattlePicture, new Vector3(0, -0.05f, 0), false);

					if (!MainInterface.isNeedApplyNewMechanic)
					{
						MouseInput.MakeButton(skillObject[i], 1f, 1f, OnSlotClick);
					}

					// A card picture is only made for an existing skill with a nonzero id. The id
					// minus one is passed as the card index and the level plus one as the display
					// level.
					if (i < Battle.currentBattle.playersInBattle[playerIndex].activeSkills.Count &&
						Battle.currentBattle.playersInBattle[playerIndex].activeSkills[i].skillId != 0)
					{
						activeSkillPicture[i] = SkillCard.Create("SkillCardInBattle",
							(int)Battle.currentBattle.playersInBattle[playerIndex].activeSkills[i].skillId - 1,
							Battle.currentBattle.playersInBattle[playerIndex].activeSkills[i].cardLevel + 1, cardScale / 2f + 0.02f, true).gameObject;
						ZeroLevelMenu.SetParentAndPosition(skillObject[i], activeSkillPicture[i], new Vector3(0, -0.2f, -0.2f), false);
						activeSkillPicture[i].transform.localScale = Vector3.one;
					}

					// Slots start invisible; PlayShowAnimation scales them up later.
					skillObject[i].transform.localScale = Vector3.zero;
				}
			}
		}
	}

	public void OnSlotClick(GameObject clickedObject, MouseInput.MouseState currentMouseState)
	{
		// Acts on release only, and only for player 0's slots.
		if (currentMouseState == MouseInput.MouseState.ButtonUp)
		{
			if (playerIndex == 0)
			{
#region show_dialog
				if (BattleMenu.skillInfoDialog != null && BattleMenu.skillInfoDialog.gameObject != null)
				{
					// Any previous info dialog is destroyed first, so only one exists at a time.
					MonoBehaviour.DestroyImmediate(BattleMenu.skillInfoDialog.gameObject);
				}
				BattleMenu.skillInfoDialog = DialogWindow.NewDialogWindow("AboutSkills");
				BattleMenu.skillInfoDialog.CreateBackground(6.5f, 2.1f);
				BattleMenu.skillInfoDialog.CreateFader(true,
													   delegate(GameObject clickedObject1, MouseInput.MouseState currentMouseState1)
				{
					if (currentMouseState1 == MouseInput.MouseState.ButtonDown)
					{
						BattleMenu.skillInfoDialog.StartHiddingDialog();
					}
				});
				BattleMenu.skillInfoDialog.onFinishHidingDelegate =
					delegate()
				{
					MonoBehaviour.DestroyImmediate((BattleMenu.skillInfoDialog).gameObject);
				};
				BattleMenu.skillInfoDialog.isCanCloseDialogAfterCreate = true;
				string content = Localizations.GetString("LocalizationEnum.SkillInfoLabel");
				// Cutting the 20-character prefix leaves the slot index; for example,
				// EmptySlotInBattle_0_2 gives 2. This works because only player 0 reaches here.
				int slotIndex = int.Parse(clickedObject.name.Remove(0, "EmptySlotInBattle_0_".Length));
				// An index past the skill list, or a skill id of 0, switches the text to the empty
				// slot message.
				if (Battle.currentBattle.player.activeSkills.Count <= slotIndex ||
					Battle.currentBattle.player.activeSkills[slotIndex].skillId == 0)
				{
					content = Localizations.GetString(LocalizationEnum.EmptySkillSlot, 0);
				}
				BattleMenu.skillInfoDialog.ContentObject = SpriteCreator.createTextLabel("ContentLabel", content, 0.15f, TextAnchor.MiddleCenter, TextAlignment.Center, MainMenu.GetBrownColor());
				ZeroLevelMenu.SetParentAndPosition(BattleMenu.menuObject, BattleMenu.skillInfoDialog.gameObject, new Vector3(0, 0, -5));
				#endregion
			}
		}
	}

	public void ShowSkills(float startDelay)
	{
		Timer.Add(startDelay, delegate()
		{
			if (skillObject != null)
			{
				for (int i = 0; i < skillObject.Length; i++)
				{
					// With the new mechanic, only the slot whose reversed index 2 - i equals
					// activatedSkillId is moved to the middle position and shown. The list records
					// i, not the slot index. Example: activatedSkillId 0 matches at i = 2, so slot
					// 0 moves and 2 is stored.
					if (MainInterface.isNeedApplyNewMechanic)
					{
						if (2 - i == Battle.currentBattle.playersInBattle[playerIndex].activatedSkillId)
						{
							skillObject[2 - i].transform.localPosition =
								new Vector3(0 + 1 * ((cardSize.x + SpriteCreator.getRealSizeX(0.085f)) * (playerIndex == 0 ? 1 : -1)), 0, 0);
							showedSkills.Add(i);
							PlayShowAnimation(i);
						}
					}
					else
					{
						showedSkills.Add(i);
						PlayShowAnimation(i);
					}
				}
			}
		});
	}

	public void HideSkills()
	{
		if (skillObject != null)
		{
			for (int i = 0; i < showedSkills.Count; i++)
			{
				// Stored values are reversed indices, so 2 minus each one gives back the real slot
				// that was shown.
				PlayHideAnimation(2 - showedSkills[i]);
			}

			showedSkills.Clear();
		}
	}
	public void PlayShowAnimation(int skillIndex)
	{
		// Cleared only when the second phase ends, which is what makes IncreaseSlot defer in the
		// meantime.
		isShowingAnimationPlayed = true;

		// The delay is zero, so every slot starts at once. Scale rises from 0 to an overshoot of
		// 1.15 over 0.25 s, then settles to 1 over another 0.25 s. The argument is reversed, so
		// the slot animated is 2 - skillIndex.
		Timer.Add(-0 * skillIndex, 0.25f,
			delegate (float animationTime)
			{
				float dt = Mathf.SmoothStep(0f, 1.15f, animationTime);
				if (skillObject != null && 2 - skillIndex < skillObject.Length && skillObject[2 - skillIndex] != null)
				{
					skillObject[2 - skillIndex].transform.localScale = new Vector3(dt, dt, dt);
				}
			},
			delegate ()
			{
				Timer.Add(0.25f,
				  delegate (float animationTime)
				  {
					  float dt = Mathf.Lerp(1.15f, 1f, animationTime);
					  if (skillObject != null && 2 - skillIndex < skillObject.Length && skillObject[2 - skillIndex] != null)
					  {
						  skillObject[2 - skillIndex].transform.localScale = new Vector3(dt, dt, dt);
					  }
				  },
				  delegate ()
				  {
					  isShowingAnimationPlayed = false;

					  // Runs a single deferred enlargement, then drops the request.
					  if (isNeedIncreaseSlotAfterShowing)
					  {
						  Timer.Add(0.2f, delegate()
						  {
							  IncreaseSlot(delayedSlotIndex);
						  });
					  }

					  isNeedIncreaseSlotAfterShowing = false;
				  });
			});
	}

	public void PlayHideAnimation(int skillIndex)
	{
		// Unlike the show animation, skillIndex here is the real slot index. The slot grows to
		// 1.15 over 0.15 s, then shrinks to 0.
		Timer.Add(-0 * skillIndex, 0.15f,
			delegate (float animationTime)
			{
				float dt = Mathf.Lerp(1f, 1.15f, animationTime);
				if (skillObject != null && skillIndex < skillObject.Length && skillObject[skillIndex] != null)
				{
					skillObject[skillIndex].transform.localScale = new Vector3(dt, dt, dt);
				}
			},
			delegate ()
			{
				Timer.Add(0.15f,
				  delegate (float animationTime)
				  {
					  float dt = Mathf.Lerp(1.15f, 0f, animationTime);
					  if (skillObject != null && skillIndex < skillObject.Length && skillObject[skillIndex] != null)
					  {
						  skillObject[skillIndex].transform.localScale = new Vector3(dt, dt, dt);
					  }
				  });
			});
	}

	public void IncreaseSlot(int slotIndex)
	{
		// A request made before any slot is shown also waits; it runs when a later show animation
		// finishes.
		if (isShowingAnimationPlayed || showedSkills.Count == 0)
		{
			isNeedIncreaseSlotAfterShowing = true;
			delayedSlotIndex = slotIndex;
		}
		else
		{
			if (activeSkillPicture[slotIndex] != null)
			{
				isSlotIncreased[slotIndex] = true;
				if (activeSkillPicture != null)
				{
					// The card grows from 1 to 1.3 over 0.3 s. The effect prefab is then looked up
					// by skill id and destroyed after 5 s, and DecreaseSlot shrinks the card back
					// 0.75 s later.
					Timer.Add(0.3f,
						delegate (float animationTime)
						{
							float dt = Mathf.SmoothStep(1f, 1.3f, animationTime);
							if (activeSkillPicture != null && activeSkillPicture[slotIndex])
							{
								activeSkillPicture[slotIndex].transform.localScale = new Vector3(dt, dt, dt);
							}
						},
						delegate ()
						{
							if (skillObject[slotIndex] != null)
							{
								string skillAnimationName = "SkillEffect_" + Battle.currentBattle.playersInBattle[playerIndex].activeSkills[slotIndex].skillId;
								GameObject skillAnimation =
									Instantiate(Resources.Load("Effects/Prefabs/SkillAdditional/" + skillAnimationName)) as GameObject;
								ZeroLevelMenu.SetParentAndPosition(skillObject[slotIndex], skillAnimation, new Vector3(0, -0.46f, 2), false);
								skillAnimation.transform.localScale = Vector3.one;
								FirstAnimationStep(slotIndex);
								Destroy(skillAnimation, 5);
								Timer.Add(0.75f, delegate()
								{
									DecreaseSlot(slotIndex);
								});
							}
						});
				}
			}
		}
	}

	public void DropDownSlot(int slotIndex)
	{
		if (activeSkillPicture[slotIndex] != null)
		{
			if (activeSkillPicture != null)
			{
				// The fail effect takes the slot's world x, with y and z fixed, and 0.3 s later
				// the slot itself is dropped to local y -3.
				GameObject failEffect = Instantiate(Resources.Load("SkillEffects/prefab/card_fail")) as GameObject;
				SpriteCreator.MakeInterfaceLayer(failEffect, "Interface");
				Vector3 failEffectPosition = skillObject[slotIndex].transform.position;
				failEffectPosition.z = -1;
				failEffectPosition.y = -4.45f;
				failEffect.transform.position = failEffectPosition;

				Timer.Add(0.3f, delegate()
				{
					Vector3 skillPosition = skillObject[slotIndex].transform.localPosition;
					skillPosition.y = -3f;
					skillObject[slotIndex].transform.localPosition = skillPosition;
				});
			}
		}
	}

	public void FirstAnimationStep(int slotIndex)
	{
		// Waits 0.5 s, then, while the slot stays enlarged, waits another 0.5 s and calls itself
		// again. The loop ends once DecreaseSlot clears the flag.
		Timer.Add(0.5f,
			delegate (float animationTime) { return; },
			delegate ()
			{
				if (isSlotIncreased[slotIndex])
				{
					Timer.Add(0.5f,
						delegate (float animationTime) {
							if (isSlotIncreased[slotIndex])
							{

							}
						},
						delegate ()
						{
							if (isSlotIncreased[slotIndex])
							{
								FirstAnimationStep(slotIndex);
							}
						});
				}
			});
	}

	public void DecreaseSlot(int slotIndex)
	{
		if (activeSkillPicture[slotIndex] != null)
		{
			// Clearing the flag first stops the FirstAnimationStep loop at its next check. The
			// card then shrinks from 1.3 to 1 over 0.3 s.
			isSlotIncreased[slotIndex] = false;
			Timer.Add(0.3f,
				delegate (float animationTime)
				{
					float dt = Mathf.SmoothStep(1.3f, 1f, animationTime);
					if (activeSkillPicture[slotIndex] != null)
					{
						activeSkillPicture[slotIndex].transform.localScale = new Vector3(dt, dt, dt);
					}
				});
		}
	}

	public void ResetAllSlots()
	{
		// Only slots still flagged as enlarged are shrunk; the loop assumes the three-slot layout.
		for (int i = 0; i < 3; i++)
		{
			if (isSlotIncreased[i])
			{
				DecreaseSlot(i);
			}
		}
	}

	void Update()
	{
	}
}

/*
 * Heals the owning player once per skill instance. At turn end the check sets a flag if health is
 * low enough, and the next effect pass consumes it. That pass adds repairCount, flags the card for
 * display and, outside calculator mode, refreshes the health bar, triggers the bot reaction and
 * spawns a heal effect.
 */
using UnityEngine;

public class SkillHealthRepair : BaseSkill 
{
	public static int repairCount = 2200;
	private bool isNeedRepairHealth;
	private bool isHealthRepaired;
	public override void InitSkill ()
	{
		skillId = SkillsNames.SkillHealthRepair;
		showCardCondition.Add(ShowingTime.OnTurnEnd);

		skillName = "Health Repair";
		skillDescription = "Simple repair your health";
	}

	public override void CheckSkillConditions (ContitionTime condition, BattlePlayer player, BattlePlayer enemy)
	{
		if (condition == ContitionTime.OnProcessTurnEnd)
		{
			if (!isHealthRepaired)
			{
				// With repairCount 2200 the threshold is 12800: health 12800 heals to exactly
				// 15000, while 12801 is skipped.
				if (player.health <= (15000 - repairCount))
				{
					isNeedRepairHealth = true;
				}
			}
		}
	}
	
	public override void ApplySkillEffect (int priorityLevel, BattlePlayer player, BattlePlayer enemy)
	{
		if (isNeedRepairHealth)
		{
			player.health += repairCount;
			isNeedRepairHealth = false;
			// Once this is set, later turn-end checks never flag again for this instance.
			isHealthRepaired = true;

			int currPlayerNumber = (player.alias == Battle.currentBattle.playersInBattle[0].alias) ? 0:1;
			
			isNeedShowCard = true;
			CardShower.cardShowDelay = 1.5f;

			if (!Battle.CALCULATOR_MODE)
			{
				BattleMenu.RecalcualteHealth(currPlayerNumber);
				BotSmileController.OnHealthSkillShow(currPlayerNumber == 0);

				GameObject healEffectObject = (GameObject)GameObject.Instantiate(Resources.Load("Effects/Prefabs/CharacterHeal"));
				healEffectObject.transform.parent = CharacterAnimation.charactersAnimator[currPlayerNumber].transform;
				healEffectObject.transform.localPosition = Vector3.zero;
				healEffectObject.transform.localEulerAngles = Vector3.zero;
				
				Object.Destroy(healEffectObject, 3.0f);
			}			
		}		
	}
}

/*
 * After the holder blocks the opponent's attack, adds 650 damage on the holder's next turn and
 * shows its card.
 */
using UnityEngine;

public class SkillCounterstroke : BaseSkill
{
	public static int damage_inc = 650;
	
	bool isCounterstrokeSuccess;
	bool isNeedAddDamage;
	
	public override void InitSkill()
	{
		skillId = SkillsNames.SkillCounterstroke;
		showCardCondition.Add(ShowingTime.OnHit);
		showCardCondition.Add(ShowingTime.OnHitBlock);

		skillName = "Counterstroke";
		skillDescription = "Counterstroke description";
	}
	
	public override void CheckSkillConditions(ContitionTime condition, BattlePlayer player, BattlePlayer enemy)
	{
		if(condition == ContitionTime.OnProcessTurnStart)
		{
			// Last turn's block result is carried over before this turn's is computed, so the
			// bonus lands one turn after the block.
			isNeedAddDamage = isCounterstrokeSuccess;
			if((player.defendZones.Count > 0) && (enemy.attackZones.Count > 0))
			{
				// Only the enemy's first attack zone is tested; no defence or no enemy attack
				// counts as no block.
				if(player.IsDefendZoneActive(enemy.attackZones[0]))
				{
					isCounterstrokeSuccess = true;
				}
				else
				{
					isCounterstrokeSuccess = false;
				}
			}
			else
			{
				isCounterstrokeSuccess = false;
			}
		}
	}
	
	public override void ApplySkillEffect(int priorityLevel, BattlePlayer player, BattlePlayer enemy)
	{
		if(priorityLevel == 0)
		{
			if(isNeedAddDamage)
			{
				damageChange = damage_inc;
				// Cleared after use so one block pays out once.
				isNeedAddDamage = false;
				isNeedShowCard = true;
			}
			else
			{
				damageChange = 0;
			}
		}
	}
}

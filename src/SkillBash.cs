/*
 * Rewards an attack on zone 0 that the opponent did not defend by raising the holder's armour and
 * shield defence change by 100 on the following turn.
 */
using UnityEngine;


public class SkillBash : BaseSkill
{
	bool isBashSuccess;
	bool isNeedAddDefenceDamage;
		
	public override void InitSkill()
	{
		skillName = "Bash";
		skillDescription = "Bash description";
		
		isBashSuccess = false;
		isNeedAddDefenceDamage = false;
	}
	public override void CheckSkillConditions(ContitionTime condition, BattlePlayer player, BattlePlayer enemy)
	{
		if(condition == ContitionTime.OnProcessTurnStart)
		{
			// Copies last turn's result before recomputing it, so the bonus applied this turn
			// comes from the previous turn's attack.
			isNeedAddDefenceDamage = isBashSuccess;
			if((player.attackZones.Count > 0) && (enemy.defendZones.Count > 0))
			{
				if((player.attackZones[0] == 0) && (!enemy.IsDefendZoneActive(0)))
				{
					isBashSuccess = true;
				}
				else
				{
					isBashSuccess = false;
				}
			}
			else if((player.attackZones.Count > 0) && (player.attackZones[0] == 0))
			{
				isBashSuccess = true;
			}
			else
			{
				isBashSuccess = false;
			}
		}
	}
	
	public override void ApplySkillEffect(int priorityLevel, BattlePlayer player, BattlePlayer enemy)
	{
		if(priorityLevel == 0)
		{
			if(isNeedAddDefenceDamage)
			{
				armorDefenceChange = 100;
				shieldDefenceChange = 100;
				
				// Cleared after use so the bonus lasts a single application.
				isNeedAddDefenceDamage = false;
			}
			else
			{
				armorDefenceChange = 0;
				shieldDefenceChange = 0;
			}
		}
	}
}

/*
 * During the priority-0 effect pass, sets damageChange to 50 while the battle's turnTimer exceeds
 * 7.0, otherwise to 0.
 */
using UnityEngine;

public class SkillRushStrike : BaseSkill
{
	public override void InitSkill ()
	{
		skillName = "Rush strike";
		skillDescription = "Rush strike description";
	}
	
	public override void ApplySkillEffect (int priorityLevel, BattlePlayer player, BattlePlayer enemy)
	{
		if (priorityLevel == 0)
		{
			if (Battle.currentBattle.turnTimer > 7.0f)
			{
				damageChange = 50;
			}
			else
			{
				damageChange = 0;
			}
		}
	}
}

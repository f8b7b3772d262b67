/*
 * Counts consecutive turns whose first attack zone repeats. On the fourth such turn, the
 * priority-0 effect pass sets the enemy's first defend zone to -1 and resets the count.
 */
using UnityEngine;

public class SkillJuggernaut : BaseSkill
{
	public int lastAttackZone;
	public int countHitOneZone;

	public override void InitSkill ()
	{
		lastAttackZone = -1;
		countHitOneZone = 0;

		skillName = "Juggernout";
		skillDescription = "Cant block each 4 strike";
	}
	
	public override void CheckSkillConditions (ContitionTime conditionTime, BattlePlayer player, BattlePlayer enemy)
	{
		if (conditionTime == ContitionTime.OnProcessTurnStart)
		{
			if (lastAttackZone != player.attackZones[0])
			{
				lastAttackZone = player.attackZones[0];
				countHitOneZone = 1;
			}
			else
			{
				countHitOneZone++;
			}
		}
	}
	
	public override void ApplySkillEffect (int priorityLevel, BattlePlayer player, BattlePlayer enemy)
	{
		if (priorityLevel == 0)
		{
			if (countHitOneZone >= 4)
			{
				// lastAttackZone is kept, so the same zone needs four more turns to trigger again.
				countHitOneZone = 0;

				enemy.defendZones[0] = -1;
			}
		}
	}
}

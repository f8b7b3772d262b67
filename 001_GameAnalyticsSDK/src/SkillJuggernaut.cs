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
	
	public override void CheckSkillConditions (ContitionTime conditionTime, Battle.PlayerData player, Battle.PlayerData enemy)
	{
		if (conditionTime == ContitionTime.OnProcessTurnStart)
		{
			if (lastAttackZone != player.attackZones[0])
			{
				lastAttackZone = player.attackZones[0];
			}
			else
			{
				countHitOneZone++;
			}
		}
	}
	
	public override void ApplySkillEffect (int priorityLevel, Battle.PlayerData player, Battle.PlayerData enemy)
	{
		if (priorityLevel == 0)
		{
			if (countHitOneZone >= 4)
			{
				countHitOneZone = 0;

				enemy.defendZones[0] = -1;
			}
		}
	}
}

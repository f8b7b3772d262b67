/*
 * Records the player's shieldLevel at the first turn start. At a turn end where shieldLevel has
 * risen above that record, it flags a restore, and the next effect pass writes the recorded level
 * back.
 */
using UnityEngine;

public class SkillShieldRepair : BaseSkill 
{
	private bool isNeedRepair;
	private int repairsCount = 1;
	private int lastShieldUpgradeLevel = -1;

	public override void InitSkill ()
	{
		skillName = "Sword repair";
		skillDescription = "First tim sword repair";

		repairsCount = 1;
		lastShieldUpgradeLevel = -1;
	}
	
	public override void CheckSkillConditions (ContitionTime condition, BattlePlayer player, BattlePlayer enemy)
	{
		if (condition == ContitionTime.OnProcessTurnStart)
		{
			if (lastShieldUpgradeLevel == -1)
			{
				lastShieldUpgradeLevel = player.shieldLevel;
			}
		}
		else if (condition == ContitionTime.OnProcessTurnEnd)
		{
			if (repairsCount > 0)
			{
				if (player.shieldLevel > lastShieldUpgradeLevel)
				{
					isNeedRepair = true;
					// Decremented when the flag is set, so only the first rise after InitSkill is
					// restored.
					repairsCount--;
				}
			}
		}
	}
	
	public override void ApplySkillEffect (int priorityLevel, BattlePlayer player, BattlePlayer enemy)
	{
		if (isNeedRepair)
		{
			player.shieldLevel = lastShieldUpgradeLevel;
			isNeedRepair = false;
		}
	}
}

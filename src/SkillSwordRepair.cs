/*
 * Records the player's weaponLevel at the first turn start. At a turn end where weaponLevel has
 * risen above that record, it flags a restore, and the next effect pass writes the recorded level
 * back.
 */
using UnityEngine;

public class SkillSwordRepair : BaseSkill 
{
	private bool isNeedRepair;
	private int repairsCount = 1;
	private int lastWeaponUpgradeLevel = -1;

	public override void InitSkill ()
	{
		skillName = "Sword repair";
		skillDescription = "First tim sword repair";

		repairsCount = 1;
		lastWeaponUpgradeLevel = -1;
	}
	
	public override void CheckSkillConditions (ContitionTime condition, BattlePlayer player, BattlePlayer enemy)
	{
		if (condition == ContitionTime.OnProcessTurnStart)
		{
			if (lastWeaponUpgradeLevel == -1)
			{
				// -1 marks the baseline as unset; InitSkill clears it, so the baseline is taken
				// once per initialisation.
				lastWeaponUpgradeLevel = player.weaponLevel;
			}
		}
		else if (condition == ContitionTime.OnProcessTurnEnd)
		{
			if (repairsCount > 0)
			{
				if (player.weaponLevel > lastWeaponUpgradeLevel)
				{
					isNeedRepair = true;
					repairsCount--;
				}
			}
		}
	}
	
	public override void ApplySkillEffect (int priorityLevel, BattlePlayer player, BattlePlayer enemy)
	{
		if (isNeedRepair)
		{
			player.weaponLevel = lastWeaponUpgradeLevel;
			isNeedRepair = false;
		}
	}
}

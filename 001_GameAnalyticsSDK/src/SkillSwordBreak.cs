using UnityEngine;

public class SkillSwordBreak : BaseSkill 
{
	private bool isNeedBrakeEnemySword;

	public static int swordBrakeValue = 1;

	public override void InitSkill ()
	{
		skillId = SkillsNames.SkillSwordBrake;
		showCardCondition.Add(ShowingTime.OnDamaging);

		skillName = "Sword break";
		skillDescription = "Simple decrease enemy sword durability";
	}

	public override void CheckSkillConditions (ContitionTime condition, Battle.PlayerData player, Battle.PlayerData enemy)
	{
		if (condition == ContitionTime.OnProcessTurnStart)
		{
			if ((enemy.attackZones.Count > 0) && !player.IsDefendZoneActive(enemy.attackZones[0]))
			{
				isNeedBrakeEnemySword = true;
			}
			else
			{
				isNeedBrakeEnemySword = false;
			}
		}
	}

	public override void ApplySkillEffect (int priorityLevel, Battle.PlayerData player, Battle.PlayerData enemy)
	{
		if (isNeedBrakeEnemySword)
		{
			if (enemy.weaponLevel < (Battle.statesInDurabilityLevel * Battle.maxDurabilityLevels))
			{
				enemy.weaponLevel = Mathf.Min(enemy.weaponLevel + swordBrakeValue, (Battle.statesInDurabilityLevel * Battle.maxDurabilityLevels));

				isNeedShowCard = true;
				isNeedBrakeEnemySword = false;

				int currPlayerNumber = (player.alias == Battle.playersInBattle[0].alias) ? 0:1;
				BotSmileController.OnSwordBreakSkillShow(currPlayerNumber == 0);
			}
			else
			{
				isNeedShowCard = false;
				isNeedBrakeEnemySword = false;
			}
		}
	}
}

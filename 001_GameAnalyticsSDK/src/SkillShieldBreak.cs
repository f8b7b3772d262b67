using UnityEngine;

public class SkillShieldBreak : BaseSkill 
{
	private bool isNeedBrakeEnemyShield;

	public override void InitSkill ()
	{
		skillId = SkillsNames.SkillShieldBrake;
		showCardCondition.Add(ShowingTime.OnHitBlock);

		skillName = "Shield break defence";
		skillDescription = "Simple decrease enemy shield defence by 50 points";
	}
	
	public override void CheckSkillConditions (ContitionTime condition, Battle.PlayerData player, Battle.PlayerData enemy)
	{
		if (condition == ContitionTime.OnProcessTurnStart)
		{
			if ((player.attackZones.Count > 0) && enemy.IsDefendZoneActive(player.attackZones[0]))
			{
				isNeedBrakeEnemyShield = true;
			}
			else
			{
				isNeedBrakeEnemyShield = false;
			}
		}
	}
	
	public override void ApplySkillEffect (int priorityLevel, Battle.PlayerData player, Battle.PlayerData enemy)
	{
		if (isNeedBrakeEnemyShield)
		{
			if (enemy.shieldLevel < (Battle.maxDurabilityLevels * Battle.statesInDurabilityLevel))
			{
				enemy.shieldLevel = Mathf.Min(enemy.shieldLevel + 3, (Battle.maxDurabilityLevels * Battle.statesInDurabilityLevel));
				
				isNeedShowCard = true;
				isNeedBrakeEnemyShield = false;

				int currPlayerNumber = (player.alias == Battle.playersInBattle[0].alias) ? 0:1;
				BotSmileController.OnShieldBreakSkillShow(currPlayerNumber == 0);
			}
			else
			{
				isNeedShowCard = false;
				isNeedBrakeEnemyShield = false;
			}
		}
	}
}

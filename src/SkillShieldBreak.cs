/*
 * At turn start, flags when the player's first attack lands on a zone the enemy actively defends.
 * The next effect pass raises the enemy's shieldLevel by 3 up to a cap, shows the card and
 * triggers the bot reaction, then clears the flag.
 */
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
	
	public override void CheckSkillConditions (ContitionTime condition, BattlePlayer player, BattlePlayer enemy)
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
	
	public override void ApplySkillEffect (int priorityLevel, BattlePlayer player, BattlePlayer enemy)
	{
		if (isNeedBrakeEnemyShield)
		{
			// The cap is maxDurabilityLevels times the shield durability states. With a cap of 12,
			// level 10 becomes 12, and a level already at 12 shows no card.
			if (enemy.shieldLevel < (BattleCatalog.maxDurabilityLevels * InventoryHelper.GetShieldDurabilityStates()))
			{
				enemy.shieldLevel = Mathf.Min(enemy.shieldLevel + 3, (BattleCatalog.maxDurabilityLevels * InventoryHelper.GetShieldDurabilityStates()));
				
				isNeedShowCard = true;
				isNeedBrakeEnemyShield = false;

				int currPlayerNumber = (player.alias == Battle.currentBattle.playersInBattle[0].alias) ? 0:1;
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

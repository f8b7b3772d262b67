/*
 * At turn start, flags when the enemy's first attack zone is not actively defended by the player.
 * The next effect pass raises the enemy's weaponLevel by swordBrakeValue up to a cap, shows the
 * card and triggers the bot reaction.
 */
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

	public override void CheckSkillConditions (ContitionTime condition, BattlePlayer player, BattlePlayer enemy)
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

	public override void ApplySkillEffect (int priorityLevel, BattlePlayer player, BattlePlayer enemy)
	{
		if (isNeedBrakeEnemySword)
		{
			if (enemy.weaponLevel < (InventoryHelper.GetWeaponDurabilityStates() * BattleCatalog.maxDurabilityLevels))
			{
				// The cap is the weapon durability states times maxDurabilityLevels; with
				// swordBrakeValue 1 and a cap of 12, level 11 becomes 12, and at 12 the outer
				// check fails so no card shows.
				enemy.weaponLevel = Mathf.Min(enemy.weaponLevel + swordBrakeValue, (InventoryHelper.GetWeaponDurabilityStates() * BattleCatalog.maxDurabilityLevels));

				isNeedShowCard = true;
				isNeedBrakeEnemySword = false;

				int currPlayerNumber = (player.alias == Battle.currentBattle.playersInBattle[0].alias) ? 0:1;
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

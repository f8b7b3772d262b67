/*
 * Gives the holder extra armour defence worth a share of the opponent's weapon damage, and flags
 * its card when the opponent's attack misses the holder's defended zones.
 */
using UnityEngine;

public class SkillArmor : BaseSkill
{
	public static float defence_k = 0.15f;
	
	public override void InitSkill()
	{
		skillId = SkillsNames.SkillArmor;
		showCardCondition.Add(ShowingTime.OnDamaging);
		
		skillName = "Heavy Armor";
		skillDescription = "Simple increase defence by 50 points";
	}
	public override void CheckSkillConditions(ContitionTime condition, BattlePlayer player, BattlePlayer enemy)
	{
		if(condition == ContitionTime.OnProcessTurnStart)
		{
			// Only the first attack zone is checked; with no enemy attack the card stays hidden.
			if((enemy.attackZones.Count > 0) && (!player.IsDefendZoneActive(enemy.attackZones[0])))
			{
				isNeedShowCard = true;
			}
			else
			{
				isNeedShowCard = false;
			}
		}
	}
	public override void ApplySkillEffect(int priorityLevel, BattlePlayer player, BattlePlayer enemy)
	{
		if(priorityLevel == 3)
		{
			// Despite its name, this value is built from the enemy's weapon figures. If it comes
			// to 400, armorDefenceChange = RoundToInt(400 * 0.15) = 60.
			int enemyArmor = InventoryHelper.GetBaseWeaponDamage(enemy.baseDamageLevel) - enemy.weaponLevel / InventoryHelper.GetWeaponDurabilityStates() * Battle.durabilityLevelDifference + enemy.skillsDamageChange;
			armorDefenceChange = Mathf.RoundToInt(enemyArmor * defence_k);
		}
	}
}

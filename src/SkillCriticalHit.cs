/*
 * Gives a chance each turn of a 30 percent damage boost, with a counter that forces one after
 * enough failed draws.
 */
using UnityEngine;

public class SkillCriticalHit : BaseSkill
{
	bool isCritSuccess;
	int critTryCount;
	int critChance = 10;
	
	public override void InitSkill()
	{
		skillName = "Critical hit";
		skillDescription = "Give critical hit";
		
		critTryCount = 0;
		isCritSuccess = false;
	}
		
	public override void CheckSkillConditions(ContitionTime condition, BattlePlayer player, BattlePlayer enemy)
	{
		if(condition == ContitionTime.OnProcessTurnStart)
		{
			// Random.Range with int bounds returns 0 to 100, which is 101 values, so with
			// critChance 10 the draw succeeds on 10 of them.
			if(Random.Range(0, 101) < critChance)
			{
				isCritSuccess = true;
				critTryCount = 0;
			}
			else
			{
				critTryCount++;
			}
			// critChance must stay above zero because it divides 100; at 10, ten failed draws in a
			// row force a crit.
			if(critTryCount >= (100 / critChance))
			{
				isCritSuccess = true;
				critTryCount = 0;
			}
		}
	}
	
	public override void ApplySkillEffect(int priorityLevel, BattlePlayer player, BattlePlayer enemy)
	{
		if(priorityLevel == 2)
		{
			if(isCritSuccess)
			{
				int damage = InventoryHelper.GetBaseWeaponDamage(player.baseDamageLevel) + Battle.weaponUpgradeStep * player.weaponLevel + player.skillsDamageChange;
				// For a damage of 500, RoundToInt(650) - 500 gives a change of 150.
				damageChange = Mathf.RoundToInt(damage * 1.3f) - damage;
				isCritSuccess = false;
			}
			else
			{
				damageChange = 0;
			}
		}
	}
}

/*
 * Counts consecutive unblocked attacks and adds damage that grows with the streak, showing its
 * card once the bonus starts.
 */
using UnityEngine;

public class SkillCombo : BaseSkill
{
	/// <summary>
	/// Bonus per hit beyond the first in a streak.
	/// </summary>
	public static int combo_mul = 150;
		
	private int comboHits;
	private int lastAttackZone = -1;
	
	public override void InitSkill()
	{
		skillId = SkillsNames.SkillCombo;
		showCardCondition.Add(ShowingTime.OnHit);

		skillName = "Combo strike";
		skillDescription = "Combo";
		
		lastAttackZone = -1;
		comboHits = 0;
	}
	
	public override void CheckSkillConditions(ContitionTime condition, BattlePlayer player, BattlePlayer enemy)
	{
		if(condition == ContitionTime.OnProcessTurnStart)
		{
			if(player.attackZones.Count > 0)
			{
				// A blocked attack, or a turn without an attack, resets the streak to zero.
				if(enemy.IsDefendZoneActive(player.attackZones[0]))
				{
					lastAttackZone = player.attackZones[0];
					comboHits = 0;
				}
				else
				{
					comboHits++;
				}
			}
			else
			{
				lastAttackZone = -1;
				comboHits = 0;
			}
		}
	}
	
	public override void ApplySkillEffect(int priorityLevel, BattlePlayer player, BattlePlayer enemy)
	{
		if(priorityLevel == 0)
		{
			if(comboHits > 1)
			{
				isNeedShowCard = true;
				// The first unblocked hit gives nothing, the second 150, and the third (3 - 1) *
				// 150 = 300.
				damageChange = (comboHits - 1) * combo_mul;
			}
			else
			{
				isNeedShowCard = false;
				damageChange = 0;
			}
		}
	}
	
}

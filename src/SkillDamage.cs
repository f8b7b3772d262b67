/*
 * Raises the holder's modified damage by a quarter on processed turns and tints the holder's sword
 * trail while the bonus is active.
 */
using UnityEngine;

public class SkillDamage : BaseSkill
{
	public static float damage_k = 1.25f;
	
	public bool isNeedAddDamege = false;

	public override void InitSkill()
	{
		skillId = SkillsNames.SkillDamage;
		showCardCondition.Add(ShowingTime.OnHit);
		showCardCondition.Add(ShowingTime.OnHitBlock);
		skillName = "Swordsman";
		skillDescription = "Simple increase damage by 50 points";
	}
	
	public override void CheckSkillConditions(ContitionTime condition, BattlePlayer player, BattlePlayer enemy)
	{
		if(condition == ContitionTime.OnProcessTurnStart)
		{
			// The flag reflects only the latest condition check: any condition other than
			// OnProcessTurnStart clears it.
			isNeedAddDamege = true;
		}
		else
		{
			isNeedAddDamege = false;
		}
	}
	
	public override void ApplySkillEffect(int priorityLevel, BattlePlayer player, BattlePlayer enemy)
	{
		if(priorityLevel == 2)
		{
			if(isNeedAddDamege)
			{
				// For a modifiedDamage of 400, RoundToInt(500) - 400 gives 100.
				damageChange = Mathf.RoundToInt(player.modifiedDamage * damage_k) - player.modifiedDamage;
				isNeedShowCard = true;
				if(!Battle.CALCULATOR_MODE)
				{
					// The holder is slot 0 if its alias matches the first player in battle,
					// otherwise slot 1; the tint step is skipped in CALCULATOR_MODE.
					int playerIndex = (player.alias == Battle.currentBattle.playersInBattle[0].alias) ? 0 : 1;
					TrailScript.tintColors[playerIndex] = CharacterAnimation.InnerColors[4];
				}
			}
			else
			{
				isNeedShowCard = false;
				damageChange = 0;
				if(!Battle.CALCULATOR_MODE)
				{
					int playerIndex = (player.alias == Battle.currentBattle.playersInBattle[0].alias) ? 0 : 1;
					TrailScript.tintColors[playerIndex] = CharacterAnimation.InnerColors[0];
				}
			}
		}
	}
}

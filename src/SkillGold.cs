/*
 * Grants extra gold when a battle has a winner: 1500 if the first player won, 500 otherwise.
 */
using UnityEngine;

public class SkillGold : BaseSkill
{ 
	public override void InitSkill()
	{
		skillId = SkillsNames.SkillGold;
		showCardCondition.Add(ShowingTime.OnTurnEnd);
		
		skillName = "Many Gold";
		skillDescription = "Simple increase gold by 50 points";
	}
	public override void CheckSkillConditions(ContitionTime condition, BattlePlayer player, BattlePlayer enemy)
	{
		if(condition == ContitionTime.OnProcessTurnEnd)
		{
			// Nothing changes when neither player has won, or at any condition other than
			// OnProcessTurnEnd, so goldChange keeps its previous value.
			if(CharacterAnimation.isPlayerWin[0] || CharacterAnimation.isPlayerWin[1])
			{
				if(CharacterAnimation.isPlayerWin[0])
				{
					goldChange = 1500;
				}
				else
				{
					goldChange = 500;
				}
				isNeedShowCard = true;
			}
		}
	}
}

/*
 * Sets healthChange to 500 when its conditions are checked at IndependedTime and reacts to no other
 * condition.
 */
using UnityEngine;

public class SkillHealth : BaseSkill
{	 
	public override void InitSkill()
	{
		skillName = "Big health";
		skillDescription = "Simple increase health by 500 points";
	}
	public override void CheckSkillConditions(ContitionTime condition, BattlePlayer player, BattlePlayer enemy)
	{
		if(condition == ContitionTime.IndependedTime)
		{
			healthChange = 500;
		}
	}
}

/*
 * Sets healthChange to 500 when its conditions are checked at OnAwake and reacts to no other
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
	public override void CheckSkillConditions(ContitionTime condition, Battle.PlayerData player, Battle.PlayerData enemy)
	{
		if(condition == ContitionTime.OnAwake)
		{
			healthChange = 500;
		}
	}
}

/*
 * Sets shieldDefenceChange to 50 on every effect pass, whatever the priority level.
 */
using UnityEngine;

public class SkillShield : BaseSkill 
{
	public override void InitSkill ()
	{
		skillName = "Heavy Shield defence";
		skillDescription = "Simple increase shield defence by 50 points";
	}
	
	public override void ApplySkillEffect (int priorityLevel, BattlePlayer player, BattlePlayer enemy)
	{
		shieldDefenceChange = 50;
	}
}

/*
 * Adds 50 to the holder's shield defence change on a turn where its two defence zones are
 * neighbours.
 */
using UnityEngine;

public class SkillBesideDefend : BaseSkill
{
	private bool isDefenceImprove;
	
	public override void InitSkill()
	{
		skillName = "Beside defend zones";
		skillDescription = "Beside defend zones description";
	}
	public override void CheckSkillConditions(ContitionTime condition, BattlePlayer player, BattlePlayer enemy)
	{
		if(condition == ContitionTime.OnProcessTurnStart)
		{
			
			if(player.defendZones.Count == 2)
			{
				// Only ascending neighbour pairs count: (0,1), (1,2) or (2,3) qualify, while (1,0)
				// or (0,2) do not, and a count other than two never qualifies.
				if(((player.defendZones[0] == 0) && (player.defendZones[1] == 1)) || ((player.defendZones[0] == 1) && (player.defendZones[1] == 2)) || ((player.defendZones[0] == 2) && (player.defendZones[1] == 3)))
				{
					isDefenceImprove = true;
				}
				else
				{
					isDefenceImprove = false;
				}
			}
			else 
			{
				isDefenceImprove = false;
			}
		}
	}
	
	public override void ApplySkillEffect(int priorityLevel, BattlePlayer player, BattlePlayer enemy)
	{
		if(priorityLevel == 0)
		{
			if(isDefenceImprove)
			{
				// This is set at priority 0 each turn, so the bonus disappears as soon as the
				// zones stop qualifying.
				shieldDefenceChange = 50;
			}
			else
			{
				shieldDefenceChange = 0;
			}
		}
	}
}

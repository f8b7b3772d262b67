/*
 * Adds 50 to damageChange when the player's first attack hits a zone that is not actively defended
 * and that this instance already recorded as hit. The turn-start check sets isZoneHited, and the
 * priority-0 effect pass turns it into the bonus.
 */
using UnityEngine;

public class SkillOldWounds : BaseSkill
{
	/// <summary>
	/// Indexed by attack zone, which must be 0 to 3; -1 means not yet hit and 1 means hit at least
	/// once.
	/// </summary>
	private int[] successAttakedZones = new int[4];
	private bool isZoneHited;

	public override void InitSkill ()
	{
		skillName = "Old wounds";
		skillDescription = "Old wounds desciption";

		isZoneHited = false;
		successAttakedZones[0] = -1;
		successAttakedZones[1] = -1;
		successAttakedZones[2] = -1;
		successAttakedZones[3] = -1;
	}
	
	public override void CheckSkillConditions (ContitionTime condition, BattlePlayer player, BattlePlayer enemy)
	{
		if (condition == ContitionTime.OnProcessTurnStart)
		{
			if ((player.attackZones.Count > 0) && (player.attackZones[0] != -1))
			{
				if ((enemy.defendZones.Count > 0) && (enemy.defendZones[0] != -1))
				{
					if (enemy.IsDefendZoneActive(player.attackZones[0]))
					{
						isZoneHited = false;
					}
					else
					{
						// The first undefended hit on a zone only records it: hitting zone 2
						// undefended twice gives no bonus, then +50.
						if (successAttakedZones[player.attackZones[0]] == -1)
						{
							isZoneHited = false;
							successAttakedZones[player.attackZones[0]] = 1;
						}
						else
						{
							isZoneHited = true;
						}
					}
				}
				else
				{
					if (successAttakedZones[player.attackZones[0]] == -1)
					{
						isZoneHited = false;
						successAttakedZones[player.attackZones[0]] = 1;
					}
					else
					{
						isZoneHited = true;
					}
				}
			}
			else
			{
				isZoneHited = false;
			}
		}
	}
	
	public override void ApplySkillEffect (int priorityLevel, BattlePlayer player, BattlePlayer enemy)
	{
		if (priorityLevel == 0)
		{
			if (isZoneHited)
			{
				damageChange = 50;
			}
			else
			{
				damageChange = 0;
			}
		}
	}
}

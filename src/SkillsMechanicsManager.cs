/// <summary>
/// Limits of the skill mechanics in a battle.
/// </summary>
public class SkillsMechanicsManager
{
	public const int maxSkillsInBattle = 3;
}

/// <summary>
/// The skill id of an empty skill slot.
/// </summary>
public static class SkillType
{
	public const BaseSkill.SkillsNames NONE = BaseSkill.SkillsNames.BaseSkill;
}

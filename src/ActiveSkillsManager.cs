/// <summary>
/// Names the active skill ids that the battle's skill slots compare against.
/// </summary>
public class ActiveSkillsManager
{
	public static class ActiveSkillId
	{
		public const BaseSkill.SkillsNames none = BaseSkill.SkillsNames.BaseSkill;
	}
}

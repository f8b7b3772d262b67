/// <summary>
/// Active skill ids as the server and the catalog number them, equal to their BaseSkill.SkillsNames
/// values.
/// </summary>
public enum SkillID
{
	HEAL = (int)BaseSkill.SkillsNames.SkillActiveHeal,
	LUNGE = (int)BaseSkill.SkillsNames.SkillActiveThrust,
	FEINT = (int)BaseSkill.SkillsNames.SkillActiveFeint,
	CONTUSION = (int)BaseSkill.SkillsNames.SkillActiveContusion,
	DEFENDER = (int)BaseSkill.SkillsNames.SkillActiveDoubleShield,
	BURN_RAGE = (int)BaseSkill.SkillsNames.SkillActiveBurnRage,
	RAGE_BURST = (int)BaseSkill.SkillsNames.SkillActiveRageBurst,
	BRAKE_DEFENCE = (int)BaseSkill.SkillsNames.SkillActiveBrakeDefence,
	FINAL_HIT = (int)BaseSkill.SkillsNames.SkillActiveFinalHit,
	REFLECTION = (int)BaseSkill.SkillsNames.SkillCounterstroke
}

/*
 * Shows a skill's two icon halves, level and name outside battle, with the same texture table as
 * SkillInBattleComponent and the same clamp of skillId to 13..21 and level to at least 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkillPictureComponent : MonoBehaviour {
	public int skillId;
	public int skillLevel;
	public ImageLoader mainImage;
	public ImageLoader bottomImage;
	public Text skillLeveltext;
	public Text skillNametext;

	public void InitSkill() {
		skillId = Mathf.Max(Mathf.Min(skillId, 21), 13);
		skillLevel = Mathf.Max(skillLevel, 1);

		mainImage.imageName = "skills_" + SkillInBattleComponent.skillTextureNames[skillId - 1].ToString() + "_1";
		mainImage.ShowImage(delegate() {
		});
		bottomImage.imageName = "skills_" + SkillInBattleComponent.skillTextureNames[skillId - 1].ToString() + "_2";
		bottomImage.ShowImage(delegate () {
		});

		skillLeveltext.text = skillLevel.ToString();

		skillNametext.text = BaseSkill.GetSkillName(skillId);
	}
}

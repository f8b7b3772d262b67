/*
 * Fills a skill tab with the two icon halves, name and description, then tints both images and
 * every child Text black and sizes the fonts by screen aspect.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkillTabComponent : MonoBehaviour {
	public ImageLoader mainImage;
	public ImageLoader bottomImage;

	public int skillId;

	public Text Caption;
	public Text Description;

	public void SetSkill(int _skillId) {
		mainImage.SetImageColor(Color.black);
		// The argument is zero-based: 0 becomes skillId 13, the healing entry, and values past 8
		// clamp to 21.
		skillId = Mathf.Max(Mathf.Min(_skillId + 13, 21), 13);
		mainImage.imageName = "skills_" + SkillInBattleComponent.skillTextureNames[skillId-1].ToString() + "_1";
		mainImage.ShowImage(delegate()
		{
		});
		bottomImage.imageName = "skills_" + SkillInBattleComponent.skillTextureNames[skillId - 1].ToString() + "_2";
		bottomImage.ShowImage(delegate ()
		{
		});

		Caption.text = BaseSkill.GetSkillName(skillId);
		Description.text = BaseSkill.GetSkillDescription(skillId);
		mainImage.SetImageColor(Color.black);
		bottomImage.SetImageColor(Color.black);
		foreach (Text tempText in GetComponentsInChildren<Text>())
		{
			tempText.color = Color.black;
		}

		Resize();
	}

	public void Resize() {
		Description.fontSize = DynamicFont.GetFontSizeByAspect(AssetBundleLoaderLayer.DESC_SIZE[0], AssetBundleLoaderLayer.DESC_SIZE[1]);
		Caption.fontSize = DynamicFont.GetFontSizeByAspect(80f, 90f);
	}
}

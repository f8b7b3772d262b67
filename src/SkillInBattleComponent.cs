/*
 * Shows one skill in battle: its two icon halves, level, name and a rage bar sized to the rage
 * cost, plus cooldown and availability looks and a grow and shrink highlight. Outside play mode it
 * uses preview values, a 12-cell bar with 60 rage, shown available and not in cooldown, instead of
 * reading battle and card data.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkillInBattleComponent : MonoBehaviour {

	private static Material sepiaMaterial;
	public int skillId;
	public int skillLevel;

	public ImageLoader mainImage;
	public ImageLoader bottomImage;

	public GameObject timeIconObject;
	public GameObject rageconObject;
	public RectTransform scaleTransform;
	public Text skillLeveltext;
	public Text skillNametext;

	public RageBarComponent rageBarScript;

	public int rageCostInSectors;
	public bool isInCooldown;

	/// <summary>
	/// Indexed by skillId - 1; skillId is clamped to 13..21 before use, so only the entries from
	/// healing to final_hit are read.
	/// </summary>
	public static string[] skillTextureNames = {
	"1_swordsman_attack.png",
	"2_ironclad_defence.png",
	"3_shieldbreak_attack.png",
	"4_husky_defence.png",
	"5_treasurer_economic.png",
	"6_fencer_attack.png",
	"7_swordbreaker_attack.png",
	"8_vampire_defence.png",
	"9_rage_attack.png",
	"10_bonesnapper_attack.png",
	"11_woodcutter_defence.png",
	"12_star_ariadne_defence.png",
	"healing",
	"lunge",
	"feint",
	"contusion",
	"dual_shield",
	"burn_rage",
	"rage_burst",
	"brake_defence",
	"final_hit"
};

	/// <summary>
	/// Outside play mode the material is loaded on each access; in play mode it is loaded once and
	/// kept in the static field.
	/// </summary>
	public static Material SepiaMaterial
	{
		get {
			if (!Application.isPlaying) {
				return Resources.Load("Images/skills/SkillSepia") as Material;
			}
			else
			{
				if (sepiaMaterial == null) {
					sepiaMaterial = Resources.Load("Images/skills/SkillSepia") as Material;
				}
				return sepiaMaterial;
			}
		}
	}

	public void UpdateImages()
	{
		// The clamp keeps skillId within 13..21 and the level at least 1, which the texture and
		// level lookups index by.
		skillId = Mathf.Max(Mathf.Min(skillId, 21), 13);
		skillLevel = Mathf.Max(skillLevel, 1);

		mainImage.imageName = "skills_" + skillTextureNames[skillId-1].ToString() + "_1";

		mainImage.ShowImage(delegate()
		{
		});

		bottomImage.imageName = "skills_" + skillTextureNames[skillId - 1].ToString() + "_2";
		bottomImage.ShowImage(delegate()
		{
		});
		


		skillLeveltext.text = skillLevel.ToString();

		skillNametext.text = BaseSkill.GetSkillName(skillId);
		if (Application.isPlaying)
		{
			// Rage cost is counted in sectors of 10, rounded, so a cost of 60 gives 6 cells; a
			// result of 0 falls back to 12.
			rageCostInSectors = Mathf.RoundToInt(CardsCatalog.cards[skillId].levels[skillLevel - 1].rageCost / 10f);

			if (rageCostInSectors == 0)
			{
				rageCostInSectors = 12;
			}
			rageBarScript.cellCount = rageCostInSectors;
			rageBarScript.CreateCells();
			rageBarScript.currentRageCount = 0f;
			rageBarScript.UpdateRage();
		}
		else
		{
			rageCostInSectors = 12;
			rageBarScript.cellCount = 12;
			rageBarScript.CreateCells();
			rageBarScript.currentRageCount = 60f;
			rageBarScript.UpdateRage();
		}

		if (!Application.isPlaying)
		{
			SetAccesStatus(true, 0);
		}

	}

	/// <summary>
	/// In play mode the cooldown flag comes from the player's active skill at skillIndex before the
	/// look is chosen, and the bar gets the player's rage capped at the cost, at most 60 for 6
	/// sectors.
	/// </summary>
	public void SetAccesStatus(bool isCanBeUsed, int skillIndex)
       {
		if (Application.isPlaying)
		{
			if(Battle.currentBattle.player.activeSkills[skillIndex].isSkillInProgress)
               {
				isInCooldown = true;
               }
               else
               {
				isInCooldown = false;
			}
		}
		SetAvailableState(isCanBeUsed);

		float rageAmount = 0;
		if (Application.isPlaying)
		{
			rageAmount = Mathf.Min(Battle.currentBattle.player.rageCount, rageCostInSectors * 10f);
			rageBarScript.SetRageValue(rageAmount);
		}

	}

	private void SetAvailableState(bool isAvailableForUse)
       {
		// Cooldown wins over availability: it shows the time icon at half alpha without sepia;
		// otherwise alpha is full, with sepia only when the skill cannot be used.
		if(!isInCooldown)
           {
			timeIconObject.SetActive(false);
			mainImage.SetImgeColorAlpha(1f);
			bottomImage.SetImgeColorAlpha(1f);

			if (isAvailableForUse)
			{
				mainImage.ImageComponent.material = null;
				bottomImage.ImageComponent.material = null;
			}
			else
			{
				mainImage.ImageComponent.material = SepiaMaterial;
				bottomImage.ImageComponent.material = SepiaMaterial;
			}


		}
           else
           {
			timeIconObject.SetActive(true);

			mainImage.ImageComponent.material = null;
			bottomImage.ImageComponent.material = null;

			mainImage.SetImgeColorAlpha(0.5f);
			bottomImage.SetImgeColorAlpha(0.5f);
		}
	}

	public void SetScale(float newScale)
       {
		scaleTransform.localScale = new Vector3(newScale, newScale, newScale);
       }

	/// <summary>
	/// In play mode the scale is animated from 1 to 1.2 over 0.25 seconds through Timer; outside
	/// play mode it jumps straight there. DecreaseSkill reverses this.
	/// </summary>
	public void IncreaseSkill()
       {
		if(Application.isPlaying)
           {
			Timer.Add(0.25f, delegate (float animationTime)
			{
				float scale = Mathf.Lerp(1f, 1.2f, animationTime);
				SetScale(scale);
			}, null);
		}
           else
           {
			SetScale(1.2f);
           }

		
	}

	public void DecreaseSkill()
	{
		if (Application.isPlaying)
		{
			Timer.Add(0.25f, delegate (float animationTime)
			{
				float scale = Mathf.Lerp(1.2f, 1f, animationTime);
				SetScale(scale);
			}, null);
		}
		else
		{
			SetScale(1f);
		}
	}

	public void ResetSkillsSize()
       {
		SetScale(1f);
	}
}

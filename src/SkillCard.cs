using UnityEngine;

/// <summary>
/// A skill card of the older screens, built from the skills atlas: the skill's picture, its level
/// and, for cards not bought yet, the price. A card already placed in a slot is shown used (dimmed);
/// Fade turns the card to sepia. The shaders are shared by every card.
/// </summary>
public class SkillCard : MonoBehaviour
{
	public static Shader sepiaShader = null;
	public static Shader normalShader = null;

	/// <summary>
	/// Atlas sprite of each skill, by 0-based skill index.
	/// </summary>
	public static string[] cardTextureNames
	{
		get
		{
			string[] names = new string[CardsCatalog.cards.Length];
			for (int i = 0; i < names.Length; i++)
			{
				names[i] = CardsCatalog.SkillNameById(CardsCatalog.cards[i].id) + ".png";
			}
			return names;
		}
	}

	GameObject picture;
	TextMesh levelLabel;
	TextMesh costLabel;
	int skillIndex;

	public static SkillCard Create(string name, int skillIndex, int level, float scale, bool isSmall = false)
	{
		GameObject cardObject = new GameObject(name);
		SkillCard card = cardObject.AddComponent<SkillCard>();
		card.skillIndex = skillIndex;

		card.picture = SpriteCreator.CreateSpriteFromAtlas("SkillPicture", "Atlases/Skills", cardTextureNames[skillIndex], scale);
		ZeroLevelMenu.SetParentAndPosition(cardObject, card.picture, Vector3.zero, false);

		card.levelLabel = SpriteCreator.createTextLabel("Level", string.Empty, isSmall ? 0.08f : 0.12f, TextAnchor.LowerCenter, TextAlignment.Center, Color.white).GetComponent<TextMesh>();
		ZeroLevelMenu.SetParentAndPosition(cardObject, card.levelLabel.gameObject, new Vector3(0, -0.4f * scale, -0.1f), false);

		card.costLabel = SpriteCreator.createTextLabel("Cost", string.Empty, isSmall ? 0.08f : 0.12f, TextAnchor.MiddleCenter, TextAlignment.Center, Color.yellow).GetComponent<TextMesh>();
		ZeroLevelMenu.SetParentAndPosition(cardObject, card.costLabel.gameObject, new Vector3(0, 0, -0.1f), false);
		card.costLabel.gameObject.SetActive(false);

		card.SetLevelNumber(level);
		return card;
	}

	public void SetLevelNumber(int level)
	{
		levelLabel.text = level > 0 ? level.ToString() : string.Empty;
	}

	public void ShowCost(int cost)
	{
		costLabel.text = cost.ToString();
		costLabel.gameObject.SetActive(true);
	}

	public void HideCost()
	{
		costLabel.gameObject.SetActive(false);
	}

	public void Fade(bool isFaded)
	{
		if (sepiaShader == null)
			sepiaShader = Resources.Load("Shaders/SepiaAlpha") as Shader;
		if (normalShader == null)
			normalShader = Resources.Load("Shaders/SimpleAlpha") as Shader;

		Renderer rend = picture.GetComponent<Renderer>();
		if (rend != null)
		{
			rend.material.shader = isFaded ? sepiaShader : normalShader;
		}
	}

	public void MakeUsed(bool isUsed)
	{
		Renderer rend = picture.GetComponent<Renderer>();
		if (rend != null)
		{
			rend.material.color = isUsed ? new Color(0.5f, 0.5f, 0.5f, 1f) : Color.white;
		}
	}
}

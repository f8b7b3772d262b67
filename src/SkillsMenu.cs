using UnityEngine;

/// <summary>
/// The older skills screen attached under the market: the big card of the skill chosen in the
/// cards slider, the buy button that pulsates while the help asks for it, and the active slots a
/// card can be dropped on.
/// </summary>
public class SkillsMenu : MonoBehaviour
{
	public static GameObject mainSkillsObject = null;
	public static GameObject buySkillButton = null;
	public static GameObject buttonNo = null;

	public static bool isNeedPulsateBuyButton = false;
	public static float scaler = 0.0f;

	static GameObject mainCard = null;

	/// <summary>
	/// Shows the big card of the given 0-based skill index.
	/// </summary>
	public static void RecreateMainCard(int cardId)
	{
		if (mainCard != null)
		{
			GameObject.Destroy(mainCard);
		}
		int level = 0;
		if (PlayerData.preferences.skillsInfo.ContainsKey(cardId + 1))
		{
			level = PlayerData.preferences.skillsInfo[cardId + 1].level;
		}
		mainCard = SkillCard.Create("MainSkillCard", cardId, level, 1.0f).gameObject;
		ZeroLevelMenu.SetParentAndPosition(mainSkillsObject, mainCard, Vector3.zero, false);
	}

	/// <summary>
	/// A card dropped on an active slot ("NewActiveCard" plus the slot index) is placed in that
	/// slot.
	/// </summary>
	public static void OnSkillPressed(GameObject slotObject, MouseInput.MouseState currentMouseState)
	{
		if (currentMouseState == MouseInput.MouseState.ButtonUp)
		{
			int slotIndex;
			if (int.TryParse(slotObject.name.Replace("NewActiveCard", string.Empty), out slotIndex))
			{
				PlayerData.SetSkillInSlot(slotIndex, CardsSlider.draggingCardId + 1);
			}
		}
	}

	void Update()
	{
		if (isNeedPulsateBuyButton && buySkillButton != null)
		{
			scaler += Time.deltaTime * 4f;
			float scale = 1f + 0.1f * Mathf.Sin(scaler);
			buySkillButton.transform.localScale = new Vector3(scale, scale, scale);
		}
	}
}

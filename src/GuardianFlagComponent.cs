/*
 * Drives a guardian flag's UI. SetComponentParameters fills in the name, avatar, prize count and
 * currency icon, stores the main part's colour and loads the border images. The Set…Configuration
 * methods switch the win icon, defeat icon and prize on or off for each state. The animated paths
 * run lerps through Timer.Add. currentColor is shared between the colour methods and the
 * image-load callbacks.
 */
using UnityEngine;
using UnityEngine.UI;

public class GuardianFlagComponent : MonoBehaviour
{
	public GameObject awardObject;
	public GameObject goldIcon;
	public GameObject crystalsIcon;
	public Text playerNameText;
	public Text awardCountText;
	public RectTransform winIconTransform;
	public RectTransform defeatIconTransform;

	public AvatarComponent avatarComponent;

	public Image mainColoredPart;
	public ImageLoader leftBottomBorder;
	public ImageLoader leftBottomBorderColored;
	public ImageLoader rightBottomBorder;
	public ImageLoader rightBottomBorderColored;

	/// <summary>
	/// Win icon anchored positions: up while the prize is still shown, down once it is collected;
	/// AnimateGettingAwardProcess lerps from the first to the second.
	/// </summary>
	public static Vector2 upIconPosition = new Vector2(0.0f, -68.7f);
	public static Vector2 downIconPosition = new Vector2(0.0f, -127.8f);

	/// <summary>
	/// Target colour for the coloured parts, read again when border images finish loading so late
	/// loads still get the latest colour.
	/// </summary>
	private Color32 currentColor;

	public void SetComponentParameters(string guardianName, int titleId, AvatarData avatarData, int flagBorderIndex, int awardCount, bool isAwardInGold)
	{
		playerNameText.text = guardianName;

		avatarComponent.titleId = titleId;
		avatarComponent.avatarData = avatarData;
		avatarComponent.UpdateImages();

		awardCountText.text = awardCount.ToString();

		if (isAwardInGold)
		{
			goldIcon.SetActive(true);
			crystalsIcon.SetActive(false);
		}
		else
		{
			goldIcon.SetActive(false);
			crystalsIcon.SetActive(true);
		}

		// Captured before UpdateFlagForm so its load callbacks tint the coloured borders to match
		// the main part.
		currentColor = mainColoredPart.color;
		UpdateFlagForm(flagBorderIndex);
	}

	/// <summary>
	/// Настраивает вид компонента для появления: иконки победы и поражения скрыты, приз показан.
	/// </summary>
	public void SetToInitialConfiguration()
	{
		winIconTransform.gameObject.SetActive(false);
		defeatIconTransform.gameObject.SetActive(false);
		awardObject.SetActive(true);
	}

	/// <summary>
	/// Параметры поведенческой модели, если победитель получил приз.
	/// </summary>
	public void SetWinGettedAwardConfiguration()
	{
		winIconTransform.gameObject.SetActive(true);
		winIconTransform.anchoredPosition = downIconPosition;
		defeatIconTransform.gameObject.SetActive(false);
		awardObject.SetActive(false);
	}

	/// <summary>
	/// Параметры поведенческой модели, если флаг проигравшего.
	/// </summary>
	public void SetDefeatConfiguration()
	{
		winIconTransform.gameObject.SetActive(false);
		defeatIconTransform.gameObject.SetActive(true);
		awardObject.SetActive(false);
	}

	/// <summary>
	/// Параметры поведенческой модели флага, если над ним есть иконка победы, но приз ещё не получен.
	/// </summary>
	public void SetToWinNonGettedConfiguration()
	{
		winIconTransform.gameObject.SetActive(true);
		winIconTransform.anchoredPosition = upIconPosition;
		// Starts at zero so the timer callback grows it; Mathf.Lerp clamps, so at animationTime
		// 0.5 the scale is 0.55 × 0.5 = 0.275.
		winIconTransform.localScale = Vector2.zero;
		Timer.Add(0.5f, (animationTime) =>
		{
			if (winIconTransform != null)
				winIconTransform.localScale = new Vector3(0.55f, 0.55f, 0.55f) * Mathf.Lerp(0.0f, 1.0f, animationTime);
		}, null);
		defeatIconTransform.gameObject.SetActive(false);
		awardObject.SetActive(true);
	}

	/// <summary>
	/// Анимирует процесс получения приза для победившего игрока. Иконка победы смещается вниз, приз уменьшается и скрывается.
	/// </summary>
	public void AnimateGettingAwardProcess()
	{
		// Assumes the win icon starts at upIconPosition, as SetToWinNonGettedConfiguration leaves
		// it; at animationTime 0.5 the icon sits at y = -98.25 and the prize at half size, and the
		// end callback hides the prize.
		Timer.Add(0.5f, (animationTime) =>
		{
			if (awardObject != null)
			{
				winIconTransform.anchoredPosition = Vector3.Lerp(upIconPosition, downIconPosition, animationTime);
				awardObject.transform.localScale = Vector3.Lerp(Vector3.one, Vector3.zero, animationTime);
			}
		},
		() =>
		{
			if (awardObject != null)
			{
				awardObject.SetActive(false);
			}
		});
	}

	public void UpdateFlagForm(int flagFormId)
	{
		// For flagFormId 3 the plain borders load flag_new_3 and the coloured overlays load
		// flag_new_back_3.
		leftBottomBorder.imageName = "flag_new_" + flagFormId;
		leftBottomBorder.isShowImmediate = true;
		leftBottomBorder.ShowImage(null);

		rightBottomBorder.imageName = "flag_new_" + flagFormId;
		rightBottomBorder.isShowImmediate = true;
		rightBottomBorder.ShowImage(null);

		leftBottomBorderColored.imageName = "flag_new_back_" + flagFormId;
		leftBottomBorderColored.isShowImmediate = true;
		// Colour is applied in the load callback, reading currentColor when loading ends, not when
		// ShowImage is called.
		leftBottomBorderColored.ShowImage(() =>
		{
			leftBottomBorderColored.SetImageColor(currentColor);
		});

		rightBottomBorderColored.imageName = "flag_new_back_" + flagFormId;
		rightBottomBorderColored.isShowImmediate = true;
		rightBottomBorderColored.ShowImage(() =>
		{
			rightBottomBorderColored.SetImageColor(currentColor);
		});
	}

	public void UpdateFlagColor(Color32 newColor, bool isNeedAnimation)
	{
		// Taken before currentColor is overwritten, so the fade starts from the colour on screen.
		Color32 lastColor = mainColoredPart.color;
		currentColor = newColor;

		if (isNeedAnimation)
		{
			Timer.Add(0.3f, (animationTime) =>
			{
				if (awardObject != null)
				{
					// Only the main part fades; the borders jump to the target each tick. From
					// (0,0,0) to (200,100,0) at 0.5 gives (100,50,0).
					Color32 nextColor = Color32.Lerp(lastColor, currentColor, animationTime);
					mainColoredPart.color = nextColor;
					leftBottomBorderColored.SetImageColor(currentColor);
					rightBottomBorderColored.SetImageColor(currentColor);
				}
			}, null);
		}
		else
		{
			mainColoredPart.color = currentColor;
			leftBottomBorderColored.SetImageColor(currentColor);
			rightBottomBorderColored.SetImageColor(currentColor);
		}
	}
}

using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The ribbon under a flag or avatar with the player's title: its picture and the title's name in
/// the player's gender. UpdateImages redraws it after titleId or is_male change.
/// </summary>
public class TitleRibbon : MonoBehaviour
{
	public ImageLoader ribbonImage;
	public Text titleText;

	public int titleId = 1;
	public bool is_male = true;

	public void UpdateImages()
	{
		ribbonImage.imageName = "title_ribbon_" + titleId;
		ribbonImage.ShowImage(null);
		titleText.text = Localizations.GetString(titleId - 1 + (is_male ? LocalizationEnum.Title_Warrior_male : LocalizationEnum.Title_Warrior_female));
	}
}

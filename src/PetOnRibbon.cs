/*
 * Shows the pet image for titleId, tints the flag image from a shared color table indexed by
 * playerFlagColorId, and passes titleId to an optional ribbon so it refreshes too.
 */
using UnityEngine;

public class PetOnRibbon : MonoBehaviour 
{
	public int titleId = 0;
	public int playerFlagColorId = 0;
	public ImageLoader petImage;
	public UnityEngine.UI.Image flagColoredImage;
	public TitleRibbon ribbonScript;

	public void UpdateImages()
	{	
		petImage.imageName = "title_pet_"+titleId;
		petImage.ShowImage(()=>{
			petImage.SetImageSize(1f);
		});

		flagColoredImage.color = AvatarComponent.labelOnFlagColors[playerFlagColorId];

		if(ribbonScript != null)
		{
			ribbonScript.titleId = titleId;
			ribbonScript.UpdateImages();
		}
	}
}

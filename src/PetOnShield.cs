/*
 * Loads the pet, shield and shield-background images for titleId and sizes each once it is shown;
 * the background gets 2.78 times imageSize and a fixed tint made from RGB bytes divided by 255.
 */
using UnityEngine;

public class PetOnShield : MonoBehaviour 
{
	public int titleId = 0;
	public ImageLoader petImage;
	public ImageLoader shieldImage;
	public ImageLoader backgroundImage;
	public float imageSize = 1f;

	public void UpdateImages()
	{	
		petImage.imageName = "title_pet_"+titleId;
		petImage.ShowImage(()=>{
			petImage.SetImageSize(imageSize);
		});

		shieldImage.imageName = "title_shield_"+titleId;
		shieldImage.ShowImage(()=>{
			shieldImage.SetImageSize(imageSize);
		});

		backgroundImage.imageName = "title_shield_"+titleId+"_background";
		backgroundImage.ShowImage(()=>{
			backgroundImage.SetImageSize(imageSize*2.78f);
			backgroundImage.ImageComponent.color = new Color((float)222/(float)255, (float)181/(float)255, (float)122/(float)255);
		});
	}
}

/*
 * Shows the crown sprite "hat_" + (titleId - 1), so titleId 1 loads "hat_0", and sizes it once
 * loaded.
 */
using UnityEngine;

public class CrownComponent : MonoBehaviour
{
  public  int          titleId;
  public ImageLoader crownImage;

  public float imageSizes = 1.0f;

  public void UpdateImages ()
  {
    crownImage.imageName = "hat_" + ( titleId - 1);
    crownImage.assetName = "hat_" + ( titleId - 1);

    crownImage.ShowImage (delegate
    {
      crownImage.SetImageSize (imageSizes);
    });
  }
}

/*
 * Draws a clan flag from a ClanFlagData as a striped main image, left and right images and up to
 * three symbol icons. Striping comes from a shader material loaded once from Resources and copied
 * for each image, with the stripe count and up to seven colors written as material properties. The
 * left and right images first load a sprite. In their load callbacks, their material is swapped
 * for a stripe copy that takes the loaded image's alpha texture and sprite rectangle. The
 * component owns the three copies it creates, destroying the previous one on each update and all
 * of them in OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;
public class ClanFlagComponent : MonoBehaviour
{
    public ClanFlagData flagData;

    public Image mainImage;
    public ImageLoader leftImage;
    public ImageLoader rightImage;

    public float imageSizes = 1.0f;

    public ImageLoader[] icons = new ImageLoader[3];

    /// <summary>
    /// Shared template loaded once; it is only copied and never modified, so each copy can hold its
    /// own colors.
    /// </summary>
    Material stripeMaterial;
    Material mainMaterialInstance;
    Material leftMaterialInstance;
    Material rightMaterialInstance;

    /// <summary>
    /// Only the copies made by this component are destroyed; the template from Resources is left
    /// alone.
    /// </summary>
    void OnDestroy()
    {
        if (mainMaterialInstance != null)
        {
            Destroy(mainMaterialInstance);
        }
        if (leftMaterialInstance != null)
        {
            Destroy(leftMaterialInstance);
        }
        if (rightMaterialInstance != null)
        {
            Destroy(rightMaterialInstance);
        }
    }

    public void UpdateImages()
    {
        if (stripeMaterial == null)
        {
            stripeMaterial = Resources.Load("FlagStripesMaterial") as Material;
        }

        // Every call makes a fresh copy, so the previous one is destroyed first rather than left
        // behind.
        if (mainMaterialInstance != null)
        {
            Destroy(mainMaterialInstance);
        }
        mainMaterialInstance = new Material(stripeMaterial);
        mainImage.material = mainMaterialInstance;


        // With no symbol, all icon objects are hidden; null slots in icons are skipped in both
        // branches.
        if (flagData.symbol == ClanFlagData.SymbolType.none)
        {
            for (int i = 0; i < icons.Length; i++)
            {
                if (icons[i] != null)
                {
                    icons[i].gameObject.SetActive(false);
                }
            }
        }
        else
        {
            for (int i = 0; i < icons.Length; i++)
            {
                if (icons[i] != null)
                {
                    icons[i].gameObject.SetActive(true);
                    // The enum member name forms the sprite name, so star gives
                    // "flag_symbol_star".
                    icons[i].imageName = "flag_symbol_" + flagData.symbol.ToString();
                    icons[i].assetName = "flag_symbol_" + flagData.symbol.ToString();
                    // symbolColorId indexes colorList, which has entries 0 to 9.
                    icons[i].workColor = ClanFlagData.colorList[flagData.symbolColorId];
                    // A per-iteration copy of i, because the for-loop variable is shared by every
                    // closure made in the loop and would equal icons.Length when the callbacks
                    // run.
                    int index = i;
                    icons[i].ShowImage(delegate
                    {
                        icons[index].SetImageSize(imageSizes);
                    });
                }
            }
        }

        // The shader reads _ColorsCount and _Color1 to _Color7; the loop stops at the seventh slot
        // or the array end, whichever comes first.
        mainImage.material.SetFloat("_ColorsCount", flagData.stripeCount);
        for (int i = 0; i < flagData.stripeColorIds.Length && i < 7; ++i)
        {
            mainImage.material.SetColor("_Color" + (i + 1), ClanFlagData.colorList[flagData.stripeColorIds[i]]);
        }
        // The callback runs once the left sprite is shown and reads flagData at that moment, not
        // at the time of the UpdateImages call.
        leftImage.ShowImage(delegate
        {
            Material newMat = new Material(stripeMaterial);

            // The loaded image material's _AlphaTex becomes the new material's _MainTex, with
            // _MaskEnable set to 1.
            Texture texture = leftImage.ImageComponent.material.GetTexture("_AlphaTex");
            Vector4 data = leftImage.ImageComponent.material.GetVector("_SpriteData");
            // Converts the sprite's rect within its texture to 0-1 coordinates and shifts the
            // origin by the existing _SpriteData offset. For example, rect x 256 in a 1024-wide
            // texture with data.x 0 gives 0.25.
            newMat.SetVector("_SpriteData", new Vector4(leftImage.ImageComponent.sprite.textureRect.x / leftImage.ImageComponent.sprite.texture.width + data.x,
                                                           leftImage.ImageComponent.sprite.textureRect.y / leftImage.ImageComponent.sprite.texture.height + data.y,
                                                           leftImage.ImageComponent.sprite.textureRect.width / leftImage.ImageComponent.sprite.texture.width,
                                                           leftImage.ImageComponent.sprite.textureRect.height / leftImage.ImageComponent.sprite.texture.height));
            newMat.SetTexture("_MainTex", texture);
            newMat.SetFloat("_MaskEnable", 1);
            newMat.SetFloat("_Offset", 0.5f);
            // The left and right halves differ only here: _Scale is -0.5 on the left and 0.5 on
            // the right, both around _Offset 0.5.
            newMat.SetFloat("_Scale", -0.5f);

            newMat.SetFloat("_ColorsCount", flagData.stripeCount);
            for (int i = 0; i < flagData.stripeColorIds.Length && i < 7; ++i)
            {
                newMat.SetColor("_Color" + (i + 1), ClanFlagData.colorList[flagData.stripeColorIds[i]]);
            }

            // The sprite is cleared after its texture and rect have been copied into the new
            // material.
            leftImage.ImageComponent.sprite = null;
            // Destroys the previous left copy before the new one replaces it.
            if (leftMaterialInstance != null)
            {
                Destroy(leftMaterialInstance);
            }
            leftMaterialInstance = newMat;
            leftImage.SetImageComponentMaterial(newMat);
        });
        // Same steps as the left image, using rightImage and rightMaterialInstance and a positive
        // _Scale.
        rightImage.ShowImage(delegate
        {
            Material newMat = new Material(stripeMaterial);

            Texture texture = rightImage.ImageComponent.material.GetTexture("_AlphaTex");
            Vector4 data = rightImage.ImageComponent.material.GetVector("_SpriteData");
            newMat.SetVector("_SpriteData", new Vector4(rightImage.ImageComponent.sprite.textureRect.x / rightImage.ImageComponent.sprite.texture.width + data.x,
               rightImage.ImageComponent.sprite.textureRect.y / rightImage.ImageComponent.sprite.texture.height + data.y,
               rightImage.ImageComponent.sprite.textureRect.width / rightImage.ImageComponent.sprite.texture.width,
               rightImage.ImageComponent.sprite.textureRect.height / rightImage.ImageComponent.sprite.texture.height));
            newMat.SetTexture("_MainTex", texture);
            newMat.SetFloat("_MaskEnable", 1);
            newMat.SetFloat("_Offset", 0.5f);
            newMat.SetFloat("_Scale", 0.5f);

            newMat.SetFloat("_ColorsCount", flagData.stripeCount);
            for (int i = 0; i < flagData.stripeColorIds.Length && i < 7; ++i)
            {
                newMat.SetColor("_Color" + (i + 1), ClanFlagData.colorList[flagData.stripeColorIds[i]]);
            }

            rightImage.ImageComponent.sprite = null;
            if (rightMaterialInstance != null)
            {
                Destroy(rightMaterialInstance);
            }
            rightMaterialInstance = newMat;
            rightImage.SetImageComponentMaterial(newMat);
        });
    }
}

/*
 * Builds a row of digit images for `number`, with an optional plus sign before it, an optional
 * percent sign after it and soft shadows, as children of this object. `Create` loads the bundle
 * asynchronously, and its callback leads to `CreateDigitSprites`. That method first destroys any
 * existing glyphs. A first pass adds up the total width and takes a height, and a second pass
 * creates and places each glyph around `anchor`. `SetGrayFlag` and `ClearDigits` act on every
 * child `Image` afterwards, so they are only meaningful after glyphs exist.
 */
using UnityEngine;
using UnityEngine.UI;

public class GoldDigitsComponent : MonoBehaviour
{
    private const string usedBundleName = "newui_gold_digits";
    private const string usedAtlasName = "GoldDigits";
    private const string usedAtlasNameShadows = "GoldDigitsShadows";
    private const string fullPath = "Assets/Resources_assets/NewUI/GoldDigits/High/MainPictures/";

    public Vector2 anchor = new Vector2(0.5f, 0.5f);
    public int number;
    public float size = 1;
    public bool isNeedPlusIcon;
    public bool isNeedPercentIcon;
    public bool isNeedShadows = true;

    public void Create()
    {
        BundleSprite.LoadAtlas(usedBundleName, null, () =>
            {
                OnFinishLoadingAtlas();
            }
        );
    }

    public void OnFinishLoadingAtlas()
    {
        // Unity's overloaded equality makes a destroyed component compare equal to null, so this
        // guard skips building when the component was destroyed before the bundle finished
        // loading.
        if (this != null)
            CreateDigitSprites();
        else
            BaseFunctions.NSlog("THIS == NULL");
    }

    public GameObject CreateSpriteObject(Sprite sourceSprite, float sizeMultiplier = 1, string objectName = "NewSprite")
    {
        GameObject newGO = new GameObject(objectName);
        RectTransform rect = newGO.AddComponent<RectTransform>();
        Image newImage = newGO.AddComponent<Image>();
        newImage.sprite = sourceSprite;
        // Sizes the object from the sprite's native preferred size times the multiplier, so with a
        // multiplier of 2 a 40x60 sprite becomes 80x120.
        rect.sizeDelta = new Vector2(newImage.preferredWidth * sizeMultiplier, newImage.preferredHeight * sizeMultiplier);

        return newGO;
    }

    public Sprite GetDigitSprite(string spriteName)
    {
        Sprite resault = null;

        // Returns null whenever the application is not playing, since the bundle lookup runs only
        // in play mode.
        if (Application.isPlaying)
        {
            resault = BundleSprite.GetSpriteFromAsset(usedAtlasName, spriteName, usedBundleName);
        }

        return resault;
    }

    public Vector2 GetSpriteSize(Sprite sprite)
    {
        // Converts world-unit bounds back to whole pixels. For example, bounds of 0.4 units at 100
        // pixels per unit give 40.
        return new Vector2(Mathf.Round(sprite.bounds.size.x * sprite.pixelsPerUnit), Mathf.Round(sprite.bounds.size.y * sprite.pixelsPerUnit));
    }

    public void CreateDigitSprites()
    {
        float pixelsModifier = 1;
        // On low-RAM devices, every glyph size and the spacing are doubled.
        if (BundleManager.isLowRamDevice)
            pixelsModifier = 2;
        ClearDigits();
        
        float spaceBetweenDigits = 0.1f * size * pixelsModifier;
        string fullText = (isNeedPlusIcon ? "+" : string.Empty) + number.ToString() + (isNeedPercentIcon ? "%" : string.Empty);
        // The width starts with the gaps between glyphs only, one fewer than the character count.
        // For "42" with size 1, that is a single gap of 0.1.
        float fullWidth = (fullText.Length - 1) * spaceBetweenDigits;
        float fullHeight = 0;

        for (int i = 0; i < fullText.Length; i++)
        {
            string resaultCode = string.Empty;

            if (fullText[i] == '+') resaultCode = "plus";
            else if (fullText[i] == '%') resaultCode = "percent";
            else resaultCode = "number_" + fullText[i].ToString() + "_big";
            
            Vector2 digitSize = new Vector2();

            if (Application.isPlaying)
            {
                digitSize = BundleSprite.GetSpriteSize(usedAtlasName, resaultCode, usedBundleName) * size * pixelsModifier;
            }
            else
            {
                digitSize = GetSpriteSize(GetDigitSprite(resaultCode)) * size * pixelsModifier;
            }

            fullWidth += digitSize.x;
            // The height is overwritten each time, so the last glyph's height is the one used for
            // vertical placement.
            fullHeight = digitSize.y;
        }

        float currentOffcet = 0;

        for (int i = 0; i < fullText.Length; i++)
        {
            // No gap goes before the first glyph, which matches the gap count used in the width
            // pass.
            if (i > 0) currentOffcet += spaceBetweenDigits;

            string resaultCode = string.Empty;

            if (fullText[i] == '+') resaultCode = "plus";
            else if (fullText[i] == '%') resaultCode = "percent";
            else resaultCode = "number_" + fullText[i].ToString() + "_big";

            GameObject newDigit = CreateSpriteObject(GetDigitSprite(resaultCode), size * pixelsModifier, "number_" + i.ToString());
            newDigit.transform.SetParent(this.gameObject.transform, false);
            RectTransform rect = newDigit.GetComponent<RectTransform>();
            Image image = newDigit.GetComponent<Image>();
            image.material = BundleSprite.SetSeparateMaterial(image.sprite, GetDigitSprite(resaultCode + "_alpha8"), true);
            float shiftByDigit = image.preferredWidth * size * pixelsModifier;
            // The position is the glyph's centre. With anchor.x 0.5 and "42", the first centre is
            // -fullWidth/2 + w4/2, so the row is centred. With anchor.y 0.5, y becomes 0.
            rect.anchoredPosition = new Vector2(-fullWidth * anchor.x + currentOffcet + shiftByDigit / 2 , fullHeight / 2 - fullHeight * anchor.y);

            // Plus and percent glyphs never get a shadow.
            if (isNeedShadows && fullText[i] != '+' && fullText[i] != '%')
            {
                newDigit = CreateSpriteObject(GetDigitSprite(resaultCode), size * pixelsModifier, "number_" + i.ToString());
                Image imageShadow = newDigit.GetComponent<Image>();
                imageShadow.material = BundleSprite.SetSeparateMaterial(imageShadow.sprite, GetDigitSprite(resaultCode + "_alpha8"), true);
                imageShadow.color = new Color32(0, 0, 0, 102);
                newDigit.transform.SetParent(this.gameObject.transform, false);
                rect = newDigit.GetComponent<RectTransform>();
                // The shadow is offset 5 right and 8 down from its digit.
                rect.anchoredPosition = new Vector2(-fullWidth * anchor.x + currentOffcet + shiftByDigit / 2 + 5, fullHeight / 2 - fullHeight * anchor.y - 8);
                // The shadow is moved to index i. This places it ahead of the current digit and of
                // the digits after it, so it renders beneath them.
                rect.SetSiblingIndex(i);
            }

            currentOffcet += shiftByDigit;
        }
    }

    public void SetGrayFlag(bool isGray)
    {
        Image[] images = this.GetComponentsInChildren<Image>();

        if (images != null)
        {
            for (int i = 0; i < images.Length; i++)
            {
                // Sets the gray flag on each image's material, which is the per-image material
                // assigned when the glyph was built.
                images[i].material.SetFloat("_IsNeedGray", isGray ? 1 : 0);
            }
        }
    }

    public void ClearDigits()
    {
        Image[] images = this.GetComponentsInChildren<Image>();

        if (images != null)
        {
            for (int i = 0; i < images.Length; i++)
            {
                // The images are destroyed immediately rather than deferred, so the rebuild that
                // follows in `CreateDigitSprites` starts with no stale children.
                DestroyImmediate(images[i].gameObject);
            }
        }
    }
}

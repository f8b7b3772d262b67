/*
 * Resizes the equipped-item caption and description for the screen aspect, using aspect-based
 * helpers for font sizes and text widths.
 */
using UnityEngine.UI;
using JetBrains.Annotations;

public class ItemDetailsEquippedComponent : BaseComponent {
    public UnityEngine.RectTransform rtransform;

    public ImageLoader imageLoader_main;
    public Text text_caption;
    public Text text_description;

    /// <summary>
    /// Both widths use the aspect pair 226 and 386; the heights stay fixed at 100 and 150.
    /// </summary>
    public override void Resize()
    {
        text_caption.fontSize = DynamicFont.GetFontSizeByAspect(30, 40);
        text_description.fontSize = DynamicFont.GetFontSizeByAspect(25, 35);

        text_caption.GetComponent<UnityEngine.RectTransform>().sizeDelta = new UnityEngine.Vector2(BaseLayer.GetValByAspect(226, 386), 100);
        text_description.GetComponent<UnityEngine.RectTransform>().sizeDelta = new UnityEngine.Vector2(BaseLayer.GetValByAspect(226, 386), 150);
    }
}

/*
 * Fills the knight mission publish dialog: the caption comes from the post description and the
 * background is tinted with the map point's icon color.
 */
using UnityEngine;
using UnityEngine.UI;

public class DialogKnightMissionPublishContent : BaseComponent
{
	public Text text_caption;
	public Button button;
	public Image Background;

	public void SetKnightType(MapCatalog.MapPoint point, MapCatalog.FbPost post)
	{
		this.text_caption.text = post.LocalizedDescription();
		this.Background.color = point.iconColor;
	}

    public override void Resize()
    {
        text_caption.fontSize = DynamicFont.GetFontSizeByAspect(55.0f, 60.0f);
    }
};

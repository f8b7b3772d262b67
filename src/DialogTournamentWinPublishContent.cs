/*
 * Shows a tournament-win post: the caption comes from the post's localized description, the
 * background takes the map point's icon color, and Resize scales the caption font by screen
 * aspect.
 */
using UnityEngine;
using UnityEngine.UI;

public class DialogTournamentWinPublishContent : BaseComponent
{
	public Text				text_caption;
	public Button			button;

	public Image			Background;

	//---------------------------------------------------------------------

	public void SetTournamentType(MapCatalog.MapPoint point, MapCatalog.FbPost post)
	{
		text_caption.text	= post.LocalizedDescription ();
		Background.color 	= point.iconColor;
	}

	public override void Resize ()
	{
		text_caption.fontSize	= DynamicFont.GetFontSizeByAspect (55.0f, 60.0f);
	}
}

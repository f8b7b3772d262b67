/*
 * Fills a title-gained panel from a level id. The caption reads a tier string at index level_id -
 * 2, and the description falls back to the level-2 text when no key exists for this level. The
 * image and ribbon are refreshed only after their ids are set, and Resize scales both texts by
 * screen aspect.
 */
using UnityEngine;
using UnityEngine.UI;

public class DialogTitleGainedPublishContent : BaseComponent
{
	public Text				text_caption;
	public ImageLoader		image_title;
	public TitleRibbon		ribbon_component;
	public Text				text_description;
	public Button			button;

	//---------------------------------------------------------------------

	public void SetTitle (int level_id)
	{
		text_caption.text = Localizations.GetString (LocalizationEnum.GAMED_TIER_TYPE, (level_id - 2));
		text_description.text = Localizations.GetStringOrDefault ("gainedDescriptionTitle" + level_id, "gainedDescriptionTitle2");

		int title_id = level_id;
		// Image names run one below the title id, so level 3 loads "title_2".
		image_title.imageName = "title_" + (title_id - 1);
		image_title.ShowImage (null);

		ribbon_component.titleId = title_id;
		ribbon_component.UpdateImages ();
	}

	public override void Resize ()
	{
		text_caption.fontSize	= DynamicFont.GetFontSizeByAspect (75.0f, 80.0f);
		text_description.fontSize = DynamicFont.GetFontSizeByAspect (40.0f, 45.0f);
	}
}

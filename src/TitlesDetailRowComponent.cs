/*
 * Fills one row describing a player title: its image, its ribbon, and the award of the map point
 * tied to it. Before that point has been won, the row shows the award and a text about the right
 * to take the picture away. After a win, the award is hidden and a text about higher status
 * replaces it. Resize scales the fonts and the gold icon by aspect, then realigns the graphics.
 */
using UnityEngine;
using UnityEngine.UI;

public class TitlesDetailRowComponent : MonoBehaviour
{
	public ImageLoader titleImage;
	public TitleRibbon ribbonComponent;
	public Text description;
	public Text award_text;
	public Text awardCountText;
	public RectTransform gold_rect;
	public GraphicAligner alignScript;
	
	public GameObject awardObject;
	public GameObject awardLabelObject;
	
	public int titleId;
	
	public void UpdateRow()
	{
		// The image name uses titleId-1 while the map point key uses titleId-2; for example
		// titleId 5 loads title_4 and reads Master_3.
		titleImage.imageName = "title_" + (titleId - 1);
		titleImage.ShowImage(() => { titleImage.SetImageSize(1f); });
		
		ribbonComponent.titleId = titleId;
		ribbonComponent.UpdateImages();
		
		MapCatalog.MapPoint map = MapCatalog.GetPoint("Master_" + (titleId - 2));
		awardCountText.text = map.awardCount.ToString();
		// No progress entry counts the same as zero wins, so the award stays visible until the
		// first win.
		if(!PlayerData.preferences.mapProgress.ContainsKey("Master_" + (titleId - 2)) || PlayerData.preferences.mapProgress["Master_" + (titleId - 2)].winCount == 0)
		{
			awardObject.SetActive(true);
			awardLabelObject.SetActive(true);
			description.text = Localizations.GetString(LocalizationEnum.privilege_of_right_to_take_picture_away, (titleId - 2));
		}
		else
		{
			awardObject.SetActive(false);
			awardLabelObject.SetActive(false);
			description.text = Localizations.GetString(LocalizationEnum.represents_higher_status_of_player_added, (titleId - 2));
		}
		
		Resize();
	}
	
	public void Resize()
	{
		description.fontSize = DynamicFont.GetFontSizeByAspect(30, 35);
		award_text.fontSize = DynamicFont.GetFontSizeByAspect(28, 32);
		awardCountText.fontSize = DynamicFont.GetFontSizeByAspect(38, 42);
        // The gold icon scales between 0.55 and 0.6 by aspect before the aligner repositions the
        // graphics around it.
        gold_rect.localScale = Vector3.one * BaseLayer.GetValByAspect(0.55f, 0.6f);
        alignScript.Align();
	}
}

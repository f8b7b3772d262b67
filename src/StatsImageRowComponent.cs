/*
 * Builds one statistics row from a prefab with a two-layer icon: a front image and a tinted
 * colored image under it, picked by map icon type. Both images load asynchronously and take their
 * native size once loaded. Counters show "-" until SetStats fills them, and Resize sets all labels
 * to a size between 38 and 42 chosen by screen aspect.
 */
using UnityEngine;
using UnityEngine.UI;

public class StatsImageRowComponent : ScrollElement
{
	[HideInInspector]
    public RectTransform rtransform;
	
	public Text rowNameText;
	public Text battlesCountText;
	public Text winCountText;
	
	public RectTransform icon_obj;
	public ImageLoader image_colored;
	public ImageLoader image_front;
	
	public static StatsImageRowComponent Create(MapCatalog.IconType icon_type, Color icon_color, string title, float scale = 1)
    {
        StatsImageRowComponent row = ((GameObject)Object.Instantiate(Resources.Load("Prefabs/Components/StatsImageRowComponent"))).GetComponent<StatsImageRowComponent>();
		row.rtransform = row.GetComponent<RectTransform>();
		
		if(icon_type == MapCatalog.IconType.Knight)
		{
			// Knight and GuardianBattle rows use the caller's scale (default 1).
			row.icon_obj.localScale = Vector3.one * scale;
			row.image_front.imageName = "battle_icon";
			row.image_front.ShowImage(() => { row.image_front.SetImageComponentNativeSize(); });
			
			row.image_colored.imageName = "battle_icon_color_50";
			row.image_colored.ShowImage(() => { row.image_colored.SetImageComponentNativeSize(); });
		}
		else if(icon_type == MapCatalog.IconType.Tournament)
		{
			// Tournament rows ignore the scale parameter and always use 0.85.
			row.icon_obj.localScale = Vector3.one * 0.85f;
			row.image_front.imageName = "tournament";
			row.image_front.ShowImage(() => { row.image_front.SetImageComponentNativeSize(); });
			
			row.image_colored.imageName = "tournament_back_50";
			row.image_colored.ShowImage(() => { row.image_colored.SetImageComponentNativeSize(); });
		}
		else if(icon_type == MapCatalog.IconType.GuardianBattle)
		{
			row.icon_obj.localScale = Vector3.one * scale;
			row.image_front.imageName = "battle_icon_guardian";
			row.image_front.ShowImage(() => { row.image_front.SetImageComponentNativeSize(); });
			
			// Guardian rows show only the front image, so the tint below has no visible effect for
			// them.
			row.image_colored.gameObject.SetActive(false);
		}
		else
		{
			// Any other icon type gets no icon at all; only the texts remain.
			row.image_colored.gameObject.SetActive(false);
			row.image_front.gameObject.SetActive(false);
		}
		
		// The color is applied in every branch, even when the colored layer was hidden above.
		row.image_colored.SetImageColor(icon_color);
		
		row.rowNameText.text = title;
		
		row.battlesCountText.text = "-";
		row.winCountText.text = "-";
		
		row.Resize();
		return row;
	}
	
	public void SetStats(int battlesCount, int winCount)
	{
		battlesCountText.text = battlesCount.ToString();
		winCountText.text = winCount.ToString();
	}
	
	public override void Resize()
	{
		rowNameText.fontSize = DynamicFont.GetFontSizeByAspect(38, 42);
		battlesCountText.fontSize = DynamicFont.GetFontSizeByAspect(38, 42);
		winCountText.fontSize = DynamicFont.GetFontSizeByAspect(38, 42);
	}
}

/*
 * Builds one statistics row from a prefab. For monster entries the avatar shows a monster
 * AvatarData for the given level and icon; for other types the avatar is hidden. Both counters
 * show "-" until SetStats writes real battle and win counts. Resize sets all three labels to a
 * size between 38 and 42 chosen by screen aspect.
 */
using UnityEngine;
using UnityEngine.UI;

public class StatsAvatarRowComponent : ScrollElement
{
	[HideInInspector]
    public RectTransform rtransform;
	
	public Text rowNameText;
	public Text battlesCountText;
	public Text winCountText;
	
	public AvatarComponent avatar;
	
	public static StatsAvatarRowComponent Create(MapCatalog.IconType icon_type, int level, int icon_num, string title)
    {
        StatsAvatarRowComponent row = ((GameObject)Object.Instantiate(Resources.Load("Prefabs/Components/StatsAvatarRowComponent"))).GetComponent<StatsAvatarRowComponent>();
		row.rtransform = row.GetComponent<RectTransform>();
		
		if(icon_type == MapCatalog.IconType.Monster)
		{
			// The level doubles as the avatar's title id, so the title and the monster level
			// always match.
			row.avatar.titleId = level;
			row.avatar.avatarData = new AvatarData(AvatarData.Type.Monster, level, icon_num);
			row.avatar.isNeedUseMonsterShields = true;
			row.avatar.isLeftSide = false;
		}
		else
		{
			row.avatar.gameObject.SetActive(false);
		}
		
		// Runs for both branches, including when the avatar was just hidden.
		row.avatar.UpdateImages();
		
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

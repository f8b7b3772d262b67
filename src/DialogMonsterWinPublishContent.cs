/*
 * Fills the monster win publish dialog with the post caption and a monster avatar.
 */
using UnityEngine;
using UnityEngine.UI;

public class DialogMonsterWinPublishContent : BaseComponent
{
	public Text text_caption;
	public AvatarComponent avatar_component;
	public Button button;

	public void SetMonster(MapCatalog.MapPoint point, MapCatalog.FbPost post)
	{
		this.text_caption.text = post.LocalizedDescription();
		avatar_component.titleId = point.level;
		// The monster avatar is built from the map point's level and sublevel, with monster
		// shields and right-side placement.
		avatar_component.avatarData = new AvatarData(AvatarData.Type.Monster, point.level, point.sublevel);
		avatar_component.isNeedUseMonsterShields = true;
		avatar_component.isLeftSide = false;
		avatar_component.UpdateImages();
	}

    public override void Resize()
    {
        text_caption.fontSize = DynamicFont.GetFontSizeByAspect(55.0f, 60.0f);
    }
};

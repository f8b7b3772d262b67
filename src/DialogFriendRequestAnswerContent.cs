/*
 * Fills the friend request answer dialog with the friend's avatar and nickname, and sizes its text
 * from the shared DialogContent font pairs.
 */
using UnityEngine;
using UnityEngine.UI;

public class DialogFriendRequestAnswerContent : BaseComponent
{
	public AvatarComponent avatar_component;
	public Text text_desc;
	public Text text_name;

	public Text text_ok;
	public Text text_cancel;

	public Button button_accept;
	public Button button_reject;

	public void SetFriend(FriendData friend)
	{
		// The avatar title is taken from the friend's level.
		avatar_component.titleId = friend.level;
		avatar_component.avatarData = friend.avatarData;
		avatar_component.UpdateImages();

		text_name.text = friend.gameNickname;
	}

    public override void Resize()
    {
        text_desc.fontSize = DynamicFont.GetFontSizeByAspect(DialogContent.FONTSIZE_TEXTS[0], DialogContent.FONTSIZE_TEXTS[1]);
        text_name.fontSize = DynamicFont.GetFontSizeByAspect(DialogContent.FONTSIZE_TEXTS[0], DialogContent.FONTSIZE_TEXTS[1]);

        text_ok.fontSize = DynamicFont.GetFontSizeByAspect(DialogContent.FONTSIZE_BUTTONS[0], DialogContent.FONTSIZE_BUTTONS[1]);
        text_cancel.fontSize = DynamicFont.GetFontSizeByAspect(DialogContent.FONTSIZE_BUTTONS[0], DialogContent.FONTSIZE_BUTTONS[1]);
    }
};

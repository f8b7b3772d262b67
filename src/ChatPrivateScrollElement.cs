/*
 * Scroll list element that shows either a collapsible header for a private conversation or an
 * ordinary chat message. SetDataObject picks the mode by the type of the data. A SenderData or
 * Channel fills the header with the other person's name, avatar, unread badge, online state and
 * arrow direction. Any other data hides the header and goes to the base message rendering.
 * OnDDSwitch passes the toggle back to ChatPrivateControlLayer, which decides which conversation
 * is expanded.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChatPrivateScrollElement : ChatScrollElement
{
    public GameObject dropdown_obj;
    public Text dropdown_text_name;
    public Button dropdown_buttonDrop;
    public GameObject dropdown_up;
    public GameObject dropdown_down;
    public BadgeLabel dropdown_inflow_badge;
    public GameObject dropdown_online;
    public ImageLoader dropdown_imgOnline;
    public Text dropdown_textOnline;
    public ChatManager.SenderData abonent;
    public ChatManager.Channel channel;
    public bool is_switched = false;

    public static new ChatPrivateScrollElement Create()
    {
        // Builds the element from the prefab with this name and casts it, so the prefab must carry
        // this component.
        ChatPrivateScrollElement el = ScrollElement.Create("ChatPrivateScrollElement") as ChatPrivateScrollElement;
        el.SetClanInfoPriority(false, true);
        return el;
    }

    public override void SetDataObject(object _data)
    {
        if (_data is ChatManager.SenderData || _data is ChatManager.Channel)
        {
            message_obj.SetActive(false);
            dropdown_obj.SetActive(true);
            message = null;
            if (_data is ChatManager.Channel)
            {
                channel = _data as ChatManager.Channel;
                // For a channel, the person shown is taken from the channel itself.
                abonent = channel.GetPrivateAbonent();
            }
            else
            {
                channel = null;
                abonent = _data as ChatManager.SenderData;
            }
            t_clan_info.gameObject.SetActive(false);
            t_user_labels.gameObject.SetActive(false);
            t_user_stats.gameObject.SetActive(false);
            text_time.gameObject.SetActive(false);
            image_back_crop.raw_image.material = ChatScrollElement.GetChatMaterial("ChatVioletMaterial");
            dropdown_text_name.text = Localizations.GetString(LocalizationEnum.chat_23) + " " + abonent.name;
            // User id 1 shows the support icon in place of an avatar.
            avatar.gameObject.SetActive(abonent.user_id != 1);
            supportIcon.SetActive(abonent.user_id == 1);
            avatar.titleId = abonent.title;
            avatar.avatarData = abonent.avatar_data;
            avatar.UpdateImages();
            // Only a channel carries an unread count, so a bare sender shows 0.
            dropdown_inflow_badge.SetNumber(channel != null ? channel.inflow : 0);
            SetOnlineStatus(ChatPrivateControlLayer.CurrentUserOnlineStatus(abonent.user_id));
            // The header is expanded only when this person is the one currently focused in the
            // private chat layer.
            SetSwitched(ChatPrivateControlLayer.focused_abonent != null && ChatPrivateControlLayer.focused_abonent.user_id == abonent.user_id);
            // Headers use a fixed 160-unit height, whatever size a message element had before
            // reuse.
            current_size = new Vector2(-10, 160);
            rtransform.sizeDelta = current_size;
        }
        else
        {
            dropdown_obj.SetActive(false);
            // Cleared so that a reused element no longer refers to the person from an earlier
            // header.
            abonent = null;
            t_user_labels.gameObject.SetActive(true);
            text_time.gameObject.SetActive(true);
            base.SetDataObject(_data);
        }
    }

    public void SetSwitched(bool _switch)
    {
        is_switched = _switch;
        // The arrows flip when the newest messages are listed on top. Example: switched with
        // newest on top gives last_down false, so the down arrow shows.
        bool last_down = ChatManager.IsLastMessagesOnTop() ? !is_switched : is_switched;
        dropdown_up.SetActive(last_down);
        dropdown_down.SetActive(!last_down);
    }

    public void SetOnlineStatus(int status)
    {
        // A negative status hides the indicator, zero shows red "offline" and a positive value
        // shows green "online".
        if (status < 0)
        {
            dropdown_online.SetActive(false);
        }
        else if (status == 0)
        {
            dropdown_online.SetActive(true);
            dropdown_imgOnline.SetImageColor(new Color32(0xFF, 0x00, 0x00, 0xFF));
            dropdown_textOnline.text = "offline";
        }
        else if (status > 0)
        {
            dropdown_online.SetActive(true);
            dropdown_imgOnline.SetImageColor(new Color32(0x30, 0xFF, 0x00, 0xFF));
            dropdown_textOnline.text = "online";
        }
    }

    public void OnDDSwitch()
    {
        // Passing null asks the layer to collapse an expanded header, and passing the person asks
        // it to expand this one.
        ChatPrivateControlLayer.OnDropdownSwitch(is_switched ? null : abonent);
    }
}

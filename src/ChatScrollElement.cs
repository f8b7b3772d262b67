/*
 * Renders one chat list row for any of four kinds of data: a chat message, a clan gifted life, a
 * clan join request or a clan life request. SetDataObject is the entry point: it clears the fields
 * of the other kinds, toggles the matching sub-object, calls the setter for the data's kind and
 * ends with Resize. For messages, SetMessage picks material and colors by sender kind, then hands
 * layout to Expand, which sizes the row from the measured text height and shows the action
 * buttons. The three clan setters use a fixed 170-unit height instead. The button handlers act on
 * whichever data field is currently set.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class ChatScrollElement : ScrollElement
{
	/// <summary>
	/// Shared by all rows. GetChatMaterial fills it lazily, so each material name is loaded from
	/// Resources only once.
	/// </summary>
	public static Dictionary<string, Material> chat_materials = new Dictionary<string, Material>();

	public GameObject message_obj;
	public GameObject gifted_life_obj;
	public GameObject adjunction_obj;
	public GameObject life_request_obj;

	public RawImageCrop image_back_crop;
	public GameObject obj_clan_back;
	public RectTransform image_clan_back_shadow;

	public AvatarComponent avatar;
	public GameObject supportIcon;

	public Text text_name;
	public Text text_title;
	public Text text_time;
	public Text text_text;

	public Text text_stat_1;
	public Text text_stat_2;

	public Text text_private_btn;
	public Text text_profile_btn;
	public Text text_block_btn;
	public Text text_claim_btn;

	public RectTransform t_user_info;
    public RectTransform t_user_labels;
    public RectTransform t_user_stats;

    public ImageLoader image_stat_1;
    public ImageLoader image_stat_2;

    public RectTransform t_clan_info;
    public ClanFlagNLeagueComponent flag_n_league;
    public Text text_clan_name;

    public GameObject obj_button_private;
    public GameObject obj_button_profile;
    public GameObject obj_button_block;
    public GameObject obj_button_claim;

    public GameObject obj_stat_1;
    public GameObject obj_stat_2;

    public GameObject obj_button_take_life;
    public GameObject obj_button_accept;
    public GameObject obj_button_decline;

    public Text text_lifes_request;
    public GameObject obj_button_lifes_request;
    public GameObject obj_button_lrequest_profile;

    public GameObject inviteMainObject;
    public GameObject fightButtonObject;
    public Text inviteStatusLabel;

    /// <summary>
    /// Starts true, but SetMessage calls Expand(false), so new message rows begin collapsed. Update
    /// also reads it to decide whether to poll invite status.
    /// </summary>
    public bool is_expanded = true;
    /// <summary>
    /// Last measured preferredHeight of text_text. Expand adds 200 (expanded) or 30 (collapsed) to
    /// it to get the row height.
    /// </summary>
    public float text_height = 100;
	/// <summary>
	/// Left offset of the message text: 440 normally, 880 when clan info has priority and user info
	/// is shown. Expand compares against it to decide whether the text rect must be rebuilt.
	/// </summary>
	public float text_left = 440;
    /// <summary>
    /// Whether the clan block uses its full-size layout. Change it only through SetClanInfoPriority
    /// so the transforms stay in step.
    /// </summary>
    public bool is_claninfo_priority = false;
    /// <summary>
    /// Mirrors clan_data.clan_id, or -1 when no clan block is shown.
    /// </summary>
    public int current_clan_data_id = -1;

	public ChatManager.Message message;
    public ClanGiftedLife gifted_life;
    public ClanInviteRequest adjunction_request;
    public ClanLiveRequest life_request;
    public ChatManager.SenderClanData clan_data;

    public static ChatScrollElement Create()
    {
		var instance = ScrollElement.Create("ChatScrollElement") as ChatScrollElement;
        // Forced, because is_claninfo_priority already starts false. An unforced call would return
        // early and never apply the non-priority clan layout.
        instance.SetClanInfoPriority (false, true);
		return instance;
	}

	static public Material GetChatMaterial(string mat_name)
	{
		// Resources.Load returns null for a missing asset, and that null is cached too, so a bad
		// name is not retried.
		if (!chat_materials.ContainsKey (mat_name))
			chat_materials.Add (mat_name, Resources.Load<Material> ("Images/patterns/Chat/" + mat_name));
		return chat_materials [mat_name];
	}

    static public string TimeFormatedString(DateTime _time)
    {
        string result = string.Empty;
        // Only the calendar dates are compared, so a message sent at 23:59 yesterday and read at
        // 00:01 counts as 1 day, not 0.
        TimeSpan delta_time = DateTime.Now.Date - _time.Date;
        if (delta_time.Days == 0)
        {
            // Same calendar day: show the clock time, e.g. 14:05.
            result = _time.ToString("HH:mm");
        }
        else
        {
            // Earlier day: show the day count followed by the localized day suffix.
            result = string.Empty + delta_time.Days + Localizations.GetString(LocalizationEnum.Number_generic_day);
        }

        return result;
    }

    public void MakeLite()
    {
        // Destroys the three clan sub-objects. A destroyed Unity object compares equal to null, so
        // SetDataObject stops toggling them afterwards.
        if (gifted_life_obj != null)
        {
            GameObject.Destroy(gifted_life_obj);
            GameObject.Destroy(adjunction_obj);
            GameObject.Destroy(life_request_obj);
        }
    }

    public virtual void SetDataObject(object _data)
    {
        bool is_message = _data is ChatManager.Message;
        bool is_gift = _data is ClanGiftedLife;
        bool is_adjunction = _data is ClanInviteRequest;
        bool is_life_request = _data is ClanLiveRequest;

        // Fields of the other kinds are cleared. This keeps the id checks in SetMessage and
        // SetAdjunctionRequest, and the field order in OnButtonProfile, from acting on data the
        // row no longer shows.
        if (!is_message)
            this.message = null;

        if (!is_gift)
            gifted_life = null;

        if (!is_adjunction)
            adjunction_request = null;

        if (!is_life_request)
            life_request = null;

        // message_obj is always toggled; the other three may have been removed by MakeLite.
        message_obj.SetActive(is_message);
        if (gifted_life_obj != null)
        {
            gifted_life_obj.SetActive(is_gift);
            adjunction_obj.SetActive(is_adjunction);
            life_request_obj.SetActive(is_life_request);
        }

        if (is_message)
        {
            SetMessage(_data as ChatManager.Message);
        }
        if (is_gift)
        {
            SetGiftedLife(_data as ClanGiftedLife);
        }
        if (is_adjunction)
        {
            SetAdjunctionRequest(_data as ClanInviteRequest);
        }
        if (is_life_request)
        {
            SetLifeRequest(_data as ClanLiveRequest);
        }

        // Runs even when a setter returned early for an unchanged id.
        Resize();
    }
    
    protected void SetMessage(ChatManager.Message _message)
    {
        // Same message id as already shown: nothing is rebuilt, which spares avatar image updates
        // when the list refreshes.
        if (this.message != null && this.message.message_id == _message.message_id)
            return;

		this.message = _message;
        message_obj.SetActive(true);
        image_back_crop.gameObject.SetActive(true);
        
        if (obj_clan_back != null)
            obj_clan_back.SetActive(false);

        // Clan posts switch the clan block to its full-size layout; every other message type uses
        // the compact one.
        SetClanInfoPriority(_message.type == ChatManager.MessageType.ClanPost, false);

        Color text_color = Color.black;
        Color stat_color = Color.black;

        // Default look is the normal material with black text and stats. The moderator and Premium
        // branches override it.
        string chat_message_material = "ChatNormalMaterial";
        bool is_stats_enabled = true;

        // Moderator messages show the support icon instead of the avatar, use a red background
        // with white text, and hide the win and battle stats.
        if (message.from_moderator > 0)
        {
            t_user_info.gameObject.SetActive(true);
            supportIcon.SetActive(true);
            avatar.gameObject.SetActive(false);
            text_title.gameObject.SetActive(false);
            is_stats_enabled = false;

            chat_message_material = "ChatRedMaterial";
            text_color = Color.white;
        }
        else
        if (message.type == ChatManager.MessageType.ClanPost)
        {
            supportIcon.SetActive(false);

            t_user_info.gameObject.SetActive(false);

            // The avatar and title are switched on only when the sender user_id is above 1.
            // Otherwise their visibility stays as it was.
            if (message.sender.user_id > 1)
            {
                avatar.gameObject.SetActive(true);
                text_title.gameObject.SetActive(true);

                // Avatar images are rebuilt only when the title or the avatar data differ from
                // what is displayed.
                if (avatar.titleId != message.sender.title || !avatar.avatarData.IsEqual(message.sender.avatar_data))
                {
                    avatar.titleId = message.sender.title;
                    avatar.avatarData = message.sender.avatar_data;
                    avatar.UpdateImages();
                }

                // Titles are numbered from 1: title 1 maps to Title_Warrior_male or
                // Title_Warrior_female, title 2 to the next enum entry, and so on.
                if (message.sender.is_male)
                    text_title.text = Localizations.GetString(message.sender.title - 1 + LocalizationEnum.Title_Warrior_male);
                else
                    text_title.text = Localizations.GetString(message.sender.title - 1 + LocalizationEnum.Title_Warrior_female);
            }
        }
        else
        {
            // Premium messages use a green background, and the same gold color for text, title and
            // stats.
            if (message.type == ChatManager.MessageType.Premium)
            {
                chat_message_material = "ChatGreenMaterial";
                text_color = new Color(1.0f, 0.8f, 0f, 1f);
                stat_color = text_color;
            }

            t_user_info.gameObject.SetActive(true);
            supportIcon.SetActive(false);

            avatar.gameObject.SetActive(true);

            text_title.gameObject.SetActive(true);
            if (avatar.titleId != message.sender.title || !avatar.avatarData.IsEqual(message.sender.avatar_data))
            {
                avatar.titleId = message.sender.title;
                avatar.avatarData = message.sender.avatar_data;
                avatar.UpdateImages();
            }

            if (message.sender.is_male)
                text_title.text = Localizations.GetString(message.sender.title - 1 + LocalizationEnum.Title_Warrior_male);
            else
                text_title.text = Localizations.GetString(message.sender.title - 1 + LocalizationEnum.Title_Warrior_female);

            // The first stat is total battles, e.g. 12 wins and 8 losses show 20. The second stat
            // is wins only.
            text_stat_1.text = "" + (message.sender.win_count + message.sender.lose_count);
            text_stat_2.text = "" + message.sender.win_count;
        }

        text_name.text = message.sender.name;
        text_time.gameObject.SetActive(true);
        text_stat_1.gameObject.SetActive(is_stats_enabled);
        text_stat_2.gameObject.SetActive(is_stats_enabled);

        text_time.color = text_color;
        text_text.color = text_color;
        // Title and stats take stat_color, which differs from text_color only for moderator
        // messages (black against white).
        text_title.color = stat_color;

        text_stat_1.color = stat_color;
        image_stat_1.SetImageColor(stat_color);

        text_stat_2.color = stat_color;
		image_stat_2.SetImageColor (stat_color);

		text_clan_name.color = text_color;

        image_back_crop.raw_image.material = GetChatMaterial(chat_message_material);

        text_time.text = TimeFormatedString(message.send_time);
		// Clan posts hide the user info block, so the sender name is prefixed to the text instead.
		if (message.type == ChatManager.MessageType.ClanPost && message.sender.name.Length > 0)
			text_text.text = message.sender.name + " " + message.text;
		else
	        text_text.text = message.text;
	
		// The height is measured before Expand so the row fits the new text. Expand(false) always
		// collapses a newly set message.
		text_height = text_text.preferredHeight;
		Expand (false);
        SetFightButtonState();

        // Unregistering first keeps repeated SetMessage calls from stacking the same callback.
        text_text.UnregisterDirtyLayoutCallback(OnTextDirtyLayout);
        text_text.RegisterDirtyLayoutCallback(OnTextDirtyLayout);

        // The block follows the sender's clan. A null result hides it through SetClanData.
        SetClanData(ChatManager.GetClanData(message.sender.clan_id));
	}

    private void OnTextDirtyLayout()
    {
        // When the text's preferred height changes after layout, e.g. after Resize changes the
        // font size, the row is re-laid out while keeping its current expansion.
        if (text_height != text_text.preferredHeight)
        {
            text_height = text_text.preferredHeight;
            Expand (is_expanded);
        }
    }

    protected void SetGiftedLife(ClanGiftedLife life)
    {
        gifted_life = life;

        // Clan rows swap the message background for obj_clan_back and use white text.
        image_back_crop.gameObject.SetActive(false);
        obj_clan_back.SetActive(true);

        SetClanInfoPriority(false, false);

        t_user_info.gameObject.SetActive(true);
        supportIcon.SetActive(false);

        avatar.gameObject.SetActive(true);

        text_time.gameObject.SetActive(false);

        Color c = Color.white;
        text_time.color = c;
        text_text.color = c;
        text_title.color = c;
        text_clan_name.color = c;

        avatar.titleId = gifted_life.titleId;
        avatar.avatarData = gifted_life.avatarData;
        avatar.UpdateImages();

        text_name.text = gifted_life.userName;

        if (gifted_life.is_male)
            text_title.text = Localizations.GetString(gifted_life.titleId - 1 + LocalizationEnum.Title_Warrior_male);
        else
            text_title.text = Localizations.GetString(gifted_life.titleId - 1 + LocalizationEnum.Title_Warrior_female);

        // The take-life button stays visible until the gift is accepted.
        obj_button_take_life.SetActive(!gifted_life.is_accepted);

        // Gift and life-request rows show the player's own clan.
        SetClanData(ChatManager.GetSelfClanData());

        // Fixed height of 170 with a 10-unit inset. Expand does nothing for this row because
        // message is null here.
        current_size = new Vector2(-10, 170);
        rtransform.sizeDelta = current_size;
    }

    protected void SetAdjunctionRequest(ClanInviteRequest _request)
    {
        // Same request id as already shown: nothing is rebuilt.
        if (adjunction_request != null && adjunction_request.inviteRequestId == _request.inviteRequestId)
            return;

        adjunction_request = _request;

        image_back_crop.gameObject.SetActive(false);
        obj_clan_back.SetActive(true);

        SetClanInfoPriority(false, false);

        t_user_info.gameObject.SetActive(true);
        supportIcon.SetActive(false);

        avatar.gameObject.SetActive(true);

        text_time.gameObject.SetActive(false);

        Color c = Color.white;
        text_title.color = c;
        text_clan_name.color = c;

        // Only the clan leader gets accept and decline buttons. Other members see the request
        // without actions.
        bool is_leader = PlayerData.preferences.clan.IsPlayerClanLeader(ConnectionManager.ClientToken);
        obj_button_accept.SetActive(is_leader);
        obj_button_decline.SetActive(is_leader);

        avatar.titleId = adjunction_request.titleId;
        avatar.avatarData = adjunction_request.avatarData;
        avatar.UpdateImages();

        text_name.text = adjunction_request.userName;

        if (adjunction_request.is_male)
            text_title.text = Localizations.GetString(adjunction_request.titleId - 1 + LocalizationEnum.Title_Warrior_male);
        else
            text_title.text = Localizations.GetString(adjunction_request.titleId - 1 + LocalizationEnum.Title_Warrior_female);

        // Join requests show no clan block.
        SetClanData(null);

        current_size = new Vector2(-10, 170);
        rtransform.sizeDelta = current_size;
    }

    protected void SetLifeRequest(ClanLiveRequest _request)
    {
        this.life_request = _request;

        image_back_crop.gameObject.SetActive(false);
        obj_clan_back.SetActive(true);

        SetClanInfoPriority(false, false);

        t_user_info.gameObject.SetActive(true);
        supportIcon.SetActive(false);

        avatar.gameObject.SetActive(true);

        text_time.gameObject.SetActive(true);

        Color c = Color.white;
        text_time.color = c;
        text_text.color = c;
        text_title.color = c;
        text_clan_name.color = c;

        text_time.text = TimeFormatedString(life_request.send_time);

        avatar.titleId = life_request.titleId;
        avatar.avatarData = life_request.avatarData;
        avatar.UpdateImages();

        text_name.text = life_request.userName;

        if (life_request.is_male)
            text_title.text = Localizations.GetString(life_request.titleId - 1 + LocalizationEnum.Title_Warrior_male);
        else
            text_title.text = Localizations.GetString(life_request.titleId - 1 + LocalizationEnum.Title_Warrior_female);

        // The label tells whether this player has already answered this request.
        if (life_request.IsPlayerAlreadyAcceptRequest(ConnectionManager.ClientToken))
            text_lifes_request.text = Localizations.GetString(LocalizationEnum.ChatLifesAccepted);
        else
            text_lifes_request.text = Localizations.GetString(LocalizationEnum.ChatLifeRequest);


        obj_button_lifes_request.SetActive(life_request.IsCanGiftLive());
        // The profile button is hidden on the player's own request.
        obj_button_lrequest_profile.SetActive(life_request.userId != ConnectionManager.ClientToken);

        SetClanData(ChatManager.GetSelfClanData());

        current_size = new Vector2(-10, 170);
        rtransform.sizeDelta = current_size;

    }

	public void Expand(bool _is_expand)
	{
        // Only message rows are laid out here; for the other kinds the call has no effect.
        if (message == null)
            return;

        // Expanding is refused for own messages, clan posts and messages with from_moderator equal
        // to 1. Collapsing is always applied.
        if (_is_expand)
        {
            if (message.sender.user_id == ConnectionManager.ClientToken)
                return;

            if (message.type == ChatManager.MessageType.ClanPost)
                return;            

            if (message.from_moderator == 1)
                return;
        }

        is_expanded = _is_expand;

        // Per-user actions appear only on other players' non-moderator messages.
        bool is_button_user_active = message.sender.user_id != ConnectionManager.ClientToken && message.from_moderator == 0;

        // The private-chat button is hidden in ChatPrivateScrollElement rows.
        obj_button_private.SetActive(is_expanded && !(this is ChatPrivateScrollElement) && is_button_user_active);
        obj_button_profile.SetActive(is_expanded && is_button_user_active);
        obj_button_block.SetActive(is_expanded && is_button_user_active);
        // The claim button also shows when moderator_mode is above 0, but never on private
        // messages.
        obj_button_claim.SetActive(is_expanded && (is_button_user_active || ChatManager.moderator_mode > 0) && message.is_private == false);

        inviteMainObject.SetActive(is_expanded && is_button_user_active);
        t_user_stats.gameObject.SetActive(is_expanded && is_button_user_active);

        // Horizontal inset: 20 in private chat rows, 10 elsewhere. It is applied as a negative
        // width delta.
        float delta_h = this is ChatPrivateScrollElement ? 20 : 10;
        float base_h = this.is_expanded ? 340 : 160;

        float base_size = this.is_claninfo_priority && t_user_info.gameObject.activeSelf ? 880 : 440;
        // Example: collapsed with text height 100 gives 130, raised to the 160 minimum. Expanded
        // with text height 250 gives 450, which stays above the 340 minimum.
        float expand_h = this.text_height + (this.is_expanded ? 200 : 30);

        if (expand_h < base_h)
            expand_h = base_h;
        float prev_h = current_size.y;
        current_size = new Vector2(-delta_h, expand_h);

        rtransform.sizeDelta = current_size;

		// Runs when the row height, the text height or the text left offset changes; only then
		// are text rect, crop and owner content size rebuilt.
		if (prev_h != expand_h || text_left != base_size || text_text.rectTransform.sizeDelta.y != text_height)
        {
			text_left = base_size;
			text_text.rectTransform.anchoredPosition = new Vector2 (text_left, -10f);
			// Width delta is -(left + 110 + inset). For example, 440 + 110 + 10 gives -560.
			text_text.rectTransform.sizeDelta = new Vector2 (-text_left - 110 - delta_h, text_height);
            
			image_back_crop.ApplyCrop ();

			if (owner != null)
				owner.UpdatecontentSize ();
		}
        
        // Called on every pass, even when nothing was rebuilt.
        OnContentUpdate();
	}

    public void SetClanData(ChatManager.SenderClanData _data)
    {
        this.clan_data = _data;
        if (_data != null)
        {
            this.current_clan_data_id = _data.clan_id;
            t_clan_info.gameObject.SetActive(true);

            text_clan_name.text = _data.name;
            flag_n_league.SetClanData(_data);
        }
        else
        {
            // With no clan, the block is hidden and the id reset to -1.
            this.current_clan_data_id = -1;
            t_clan_info.gameObject.SetActive(false);
        }
    }

    public void SetClanInfoPriority(bool priority, bool forced = false)
    {
        // Skips the work when the priority is unchanged, unless forced.
        if (this.is_claninfo_priority != priority || forced)
        {
            this.is_claninfo_priority = priority;
            
            if (priority)
            {
                // Priority layout: full scale at the left edge, with the clan name at x 180.
                t_clan_info.anchoredPosition = new Vector2(0, 0);
                t_clan_info.localScale = Vector3.one * 1.0f;
                text_clan_name.rectTransform.anchoredPosition = new Vector2(180f, 0);
            }
            else
            {
                // Compact layout: scaled to 0.8 and shifted to x 130, with the name at x 160 and
                // the flag and league drawn minimal.
                t_clan_info.anchoredPosition = new Vector2(130, 0);
                t_clan_info.localScale = Vector3.one * 0.8f;
                text_clan_name.rectTransform.anchoredPosition = new Vector2(160f, 0);
            }         

            flag_n_league.SetMinimal(!priority);
        }
    }

    void SetFightButtonState()
    {
        // A recent invite to this sender hides the fight button and shows its status text instead.
        if (!InviteVault.IsLastInviteOld(message.sender.user_id))
        {
            fightButtonObject.SetActive(false);
            inviteStatusLabel.text = InviteVault.GetInviteStatus(message.sender.user_id);
            inviteStatusLabel.gameObject.SetActive(true);
        }
        else
        {
            fightButtonObject.SetActive(true);
            inviteStatusLabel.gameObject.SetActive(false);
        }
    }

    //обновление состояния кнопки фаертлайна
    void Update()
    {
        // Polls every frame, but only for an expanded message row whose sender InviteVault flags
        // for a status check.
        if (message != null && is_expanded && InviteVault.IsNeedCheckStatus(message.sender.user_id))
        {
            SetFightButtonState();
        }
    }

    public void OnFightButtonClick()
    {
        // The button stays visible only if TrySendInvite returns true. SetFightButtonState is
        // passed as the callback that refreshes the row later.
        fightButtonObject.SetActive(InviteVault.TrySendInvite(message.sender.user_id, SetFightButtonState));
    }

    public void OnButtonPrivate()
    {
        // Banned players get the ban dialog instead of the private chat menu.
        if (ChatManager.IsBanned())
        {
            ChatManager.ShowBanDialog();
            return;
        }

        ChatPrivateMenu.Show(message.sender);
    }

    public void OnButtonProfile()
    {
        // The user id comes from the message sender first, then the join request, then the life
        // request. -1 means none is set.
        int user_id = -1;
        if (message != null && message.sender != null)
            user_id = message.sender.user_id;
        else
        if (adjunction_request != null)
            user_id = adjunction_request.user_id;
        else
        if (life_request != null)
            user_id = life_request.userId;

        // The player's own id opens their own profile. Any other id of 0 or more opens that
        // player's profile.
        if(user_id == ConnectionManager.ClientToken)
        {
            BaseMenu.Show<ProfileEntryMenu>();
        }
        else if (user_id > -1)
        {
            OtherPlayerProfileMenu.ShowOtherPlayerInfo(user_id);
        }
    }

    public void OnButtonBlock()
    {
        // Blocking happens only inside the confirm delegate, which reads message at the moment it
        // runs.
        DialogLayer.ShowWithText2Buttons(Localizations.GetString(LocalizationEnum.ChatBlockMessage) + "\n" + message.sender.name,
                delegate
                {
                    ChatManager.BlockUser(message.sender.user_id, true, null);
                }
               , null, string.Empty, string.Empty);
    }

    public void OnButtonClaim()
    {
        ChatManager.ClaimMessage(this.message);
    }

    public void OnButtonAcceptAdjunction()
    {
        ClanManager.ProcessInviteRequest(this.adjunction_request, true);
    }

    public void OnButtonDeclineAdjunction()
    {
        ClanManager.ProcessInviteRequest(this.adjunction_request, false);
    }

    public void OnButtonShareLives()
    {
        ClanManager.ProcessShareLifes(this.life_request);
    }

    public void OnButtonTakeGiftedLife()
    {
        ClanManager.ProcessTakeLife(this.gifted_life, null);
    }

    public override void Resize()
    {
        // Font sizes are recomputed from the screen aspect; text size affects preferredHeight and
        // so triggers OnTextDirtyLayout.
        text_name.fontSize = DynamicFont.GetFontSizeByAspect(38.0f, 42.0f);
        text_title.fontSize = DynamicFont.GetFontSizeByAspect(30.0f, 32.0f);
		// Clan posts use a fixed text size of 42 instead of the aspect-based one.
		if (message != null && message.type == ChatManager.MessageType.ClanPost)
			text_text.fontSize = 42;
		else
	        text_text.fontSize = DynamicFont.GetFontSizeByAspect(30.0f, 35.0f);
        text_time.fontSize = DynamicFont.GetFontSizeByAspect(28.0f, 33.0f);

        text_clan_name.fontSize = DynamicFont.GetFontSizeByAspect(38.0f, 42.0f);

        // The crop is reapplied after the font changes.
        image_back_crop.ApplyCrop();
    }
}

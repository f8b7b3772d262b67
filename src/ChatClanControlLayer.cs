/*
 * Runs the clan chat screen. Init builds a virtualized scroll list over a pool of eight chat
 * elements, links its data and height callbacks to the static records list and messages_sizes
 * cache, and routes the input's send button and end-of-edit event to SendClanMessage.
 * UpdateUIContent rebuilds records from clan messages and clan life and invite items, orders some
 * of them by date, and then resets the virtual row count. Elements report their measured heights
 * back into messages_sizes, which marks the scroll for a virtual refresh. All state is static, so
 * the static entry points reach it without a layer reference.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

public class ChatClanControlLayer : BaseLayer
{
    public static ScrollComponent scroll_component = null;
    public static ChatMessageInputComponent message_input;
    public static ChatClanLifesInfoComponent lifes_info;

    /// <summary>
    /// Number of pooled ChatScrollElement objects recycled across all virtual rows.
    /// </summary>
    public static int real_objects_count = 8;

    /// <summary>
    /// Mixes ChatManager.Message, ClanGiftedLife, ClanLiveRequest and ClanInviteRequest objects in
    /// display order; a row's virtual index is its index here.
    /// </summary>
    public static List<object> records = new List<object>();
    /// <summary>
    /// Measured row heights keyed by message_id, read by the height callback.
    /// </summary>
    public static Dictionary<int, float> messages_sizes = new Dictionary<int, float>();

    protected override void Init()
    {
        //chat messages
        scroll_component = LoadComponent<ScrollComponent>();
        scroll_component.Init(-1);
        scroll_component.SetColumnCount(1);
        scroll_component.columns_span = 10;
        scroll_component.select_action = OnElementSelected;
        scroll_component.SetModeAuto(false);

        // With newest messages on top the list gets a ceiling shadow. Otherwise it gets a bottom
        // indent of 80 and a RectMask2D clip.
        if (ChatManager.IsLastMessagesOnTop())
        {
            scroll_component.SetIndent(new Vector4(130, 370, 10, 0));
            scroll_component.SetCeilShadow(10, 365);
        }
        else
        {
            scroll_component.SetIndent(new Vector4(130, 300, 10, 80));
            scroll_component.scroll.gameObject.AddComponent<RectMask2D>();
        }

        // Binds a pooled element to the record at its virtual index. Indices past the end of
        // records are ignored, which can happen when the pool outnumbers the rows.
        scroll_component.get_vdata_action = delegate(ScrollElement element)
        {
            int virtualIndex = element.virtual_idx;
            if (element is ChatScrollElement && virtualIndex < records.Count)
            {
                ChatScrollElement chat_element = (element as ChatScrollElement);
                chat_element.SetDataObject(records[virtualIndex]);
            }
        };

        // Messages use their cached measured height, or 160 until they have been measured.
        // Non-message records use 170, and out-of-range indices use 160.
        scroll_component.get_vhieght_action = delegate(int _v_idx)
        {
            float size = 160;
            if (_v_idx < records.Count)
            {
                if (records[_v_idx] is ChatManager.Message)
                {
                    int message_id = (records[_v_idx] as ChatManager.Message).message_id;

                    if (messages_sizes.ContainsKey(message_id))
                        size = messages_sizes[message_id];
                }
                else
                    size = 170;
            }
            return size;
        };

        for (int i = 0; i < real_objects_count; i++)
        {
            ChatScrollElement element = ChatScrollElement.Create();
            // Only a new or changed height sets need_update_virtual_content, so an unchanged size
            // doesn't trigger another refresh.
            element.onContentUpdate += delegate(ScrollElement _element)
            {
                ChatScrollElement chat_element = (_element as ChatScrollElement);

                if (chat_element.message != null)
                {
                    int m_id = chat_element.message.message_id;
                    float s_y = chat_element.current_size.y;

                    if (!messages_sizes.ContainsKey(m_id))
                    {
                        messages_sizes.Add(m_id, s_y);
                        scroll_component.need_update_virtual_content = true;
                    }

                    else if (messages_sizes[m_id] != s_y)
                    {
                        messages_sizes[m_id] = s_y;
                        scroll_component.need_update_virtual_content = true;
                    }
                }
            };

            scroll_component.AddElement(element);
        }

        scroll_component.UpdatePositionsOf();

        // Starts empty; rows appear once UpdateUIContent sets the count.
        scroll_component.SetVirtualRowsCount(0, false);

        //clan life presents info
        lifes_info = LoadComponent<ChatClanLifesInfoComponent>();

        //init inputs
        message_input = LoadComponent<ChatMessageInputComponent>();
        message_input.SetPositionRelativeToChatMessages(ChatManager.IsLastMessagesOnTop());
        message_input.MakePrivate(false);

        // Both send paths read and clear the input before sending, so the same text is not sent
        // twice.
        message_input.buttonSend.onClick.AddListener(delegate
        {
            string text = message_input.inputMessage.text;
            message_input.inputMessage.text = string.Empty;
            SendClanMessage(text);
        });

        message_input.inputMessage.onEndEdit.AddListener(delegate(string text)
        {
            string text1 = message_input.inputMessage.text;
            message_input.inputMessage.text = string.Empty;
            SendClanMessage(text1);
        });
    }

    protected override void OnShow()
    {
        // Refreshes the content, collapses every element, jumps to the newest end and re-lays out
        // the pooled elements.
        UpdateUIContent();

        SwitchElementExpanded();

        if (ChatManager.IsLastMessagesOnTop())
            scroll_component.MoveToCeil();
        else
            scroll_component.MoveToBottom();

        OnResize();
    }

    protected override void OnResize()
    {
        // Resizing resets layout, so each element's expanded state is reapplied before the content
        // size is recalculated.
        for (int s = 0; s < scroll_component.elements.Count; s++)
            if (scroll_component.elements[s] is ChatScrollElement)
            {
                ChatScrollElement element = (scroll_component.elements[s] as ChatScrollElement);
                element.Resize();
                element.Expand(element.is_expanded);
            }

        scroll_component.UpdatecontentSize();
    }

    public static void UpdateUIContent()
    {
        // Skipped while the layer is hidden; message_input and lifes_info exist only after Init.
        if (!BaseLayer.IsDisplayed<ChatClanControlLayer>())
            return;

        message_input.gameObject.SetActive(ChatManager.is_active);
        lifes_info.UpdateUIContent();
        ChatManager.ShowAlertIfNeed();

        ChatManager.GetClanMessages(delegate(List<ChatManager.Message> clan_messages)
        {
            int rec_count = records.Count;
            List<ClanInviteRequest> inviteRequests = ClanManager.inviteRequests;
            List<ClanGiftedLife> giftedLifes = ClanManager.giftedLifes;
            List<ClanGiftedLife> acceptedGiftedLifes = ClanManager.acceptedGiftedLifes;
            List<ClanLiveRequest> liveRequests = ClanManager.liveRequests.FindAll(delegate(ClanLiveRequest item)
            {
                return !item.IsRequestComplete();
            });

            // Messages are appended in their received order. Incomplete live requests and accepted
            // gifts are merged by date. Pending gifts are pushed to the front one by one, so the
            // last one ends up first. Invite requests go to the front for the clan leader and are
            // merged by date for anyone else.
            records.Clear(); //удаляется всё, т.к. все записи перечитываются при перезаходе

            for (int i = 0; i < clan_messages.Count; i++)
                records.Add(clan_messages[i]);

            ArrangeIntoRecords(liveRequests, ref records);
            ArrangeIntoRecords(acceptedGiftedLifes, ref records);

            for (int i = 0; i < giftedLifes.Count; i++)
                records.Insert(0, giftedLifes[i] as object);

            if (PlayerData.preferences.clan.IsPlayerClanLeader(ConnectionManager.ClientToken))
                for (int i = 0; i < inviteRequests.Count; i++)
                    records.Insert(0, inviteRequests[i] as object);
            else
                ArrangeIntoRecords(inviteRequests, ref records);

            // Records are built newest-first and reversed when the newest should sit at the
            // bottom.
            if (!ChatManager.IsLastMessagesOnTop())
                records.Reverse();

            // When rows were removed, element positions are refreshed before the row count
            // shrinks.
            if (records.Count < rec_count)
            {
                //things were removed
                scroll_component.UpdatePositionsOf();
            }

            scroll_component.SetVirtualRowsCount(records.Count);
        });
    }

    /// <summary>
    /// Walks back from the end while the item is newer than the record before the insertion point,
    /// then inserts. Example: dates [10, 7, 3] and item 8 give [10, 8, 7, 3]. The index is not
    /// reset between items, so each later item lands at or before the previous item's position.
    /// </summary>
    private static void ArrangeIntoRecords<T>(List<T> source, ref List<object> records)
    {
        int record_index = records.Count;
        DateTime current_rec_time = (record_index > 0) ? DateOfObject(records[record_index - 1]) : DateTime.Now;

        for (int i = 0; i < source.Count; i++)
        {
            while (record_index > 0 && DateOfObject(source[i]) > current_rec_time)
            {
                record_index--;
                current_rec_time = (record_index > 0) ? DateOfObject(records[record_index - 1]) : DateTime.Now;
            }

            records.Insert(record_index, source[i]);
        }
    }

    /// <summary>
    /// Unaccepted gifts and unknown types get DateTime.Now, so they sort as newest.
    /// </summary>
    private static DateTime DateOfObject(object _obj)
    {
        DateTime result = DateTime.Now;

        if (_obj is ChatManager.Message)
            result = (_obj as ChatManager.Message).send_time;

        else if (_obj is ClanGiftedLife)
        {
            ClanGiftedLife request = (_obj as ClanGiftedLife);
            result = request.is_accepted ? request.accept_time : DateTime.Now;
        }

        else if (_obj is ClanLiveRequest)
            result = (_obj as ClanLiveRequest).send_time;

        else if (_obj is ClanInviteRequest)
            result = (_obj as ClanInviteRequest).send_time;

        return result;
    }

    /// <summary>
    /// Updates the clan data of each pooled element whose message sender belongs to one of the
    /// given clans.
    /// </summary>
    public static void UpdateUIClansContent(List<int> clans_ids)
    {
        if (registered_layers.ContainsKey(typeof(ChatClanControlLayer)))
            for (int i = 0; i < scroll_component.elements.Count; i++)
            {
                ChatScrollElement element = scroll_component.elements[i] as ChatScrollElement;
                if (element.message != null)
                {
                    int _clan_id = element.message.sender.clan_id;
                    if (clans_ids.Contains(_clan_id))
                        element.SetClanData(ChatManager.GetClanData(_clan_id));
                }
            }
    }

    public static void ClearUI()
    {
        // Empties the list only if Init has created the scroll component.
        if (scroll_component != null)
        {
            scroll_component.SetVirtualRowsCount(0, false);
            records.Clear();
        }
    }

    private static void SendClanMessage(string message_text)
    {
        ChatManager.MessageType msg_type = ChatManager.MessageType.Simple;

        // Trims spaces, tabs and newlines; text that is empty after trimming sends nothing.
        message_text = message_text.Trim(new char[] { ' ', '\t', '\n' });

        if (message_text.Length > 0)
        {
            // Banned users get the ban dialog instead of sending.
            if (ChatManager.IsBanned())
            {
                ChatManager.ShowBanDialog();
            }
            else
            {
                ChatManager.SendClanMessage(message_text, msg_type);

                // Scrolls to the newest end so the user's sent message comes into view.
                if (ChatManager.IsLastMessagesOnTop())
                    scroll_component.ScrollToCeil();
                else
                    scroll_component.ScrollToBottom();
            }
        }
    }

    public static void OnElementSelected(ScrollElement _element)
    {
        SwitchElementExpanded(_element as ChatScrollElement);
    }

    /// <summary>
    /// Collapses every other expanded element, then toggles the given one. Passing null just
    /// collapses everything, as OnShow does.
    /// </summary>
    public static void SwitchElementExpanded(ChatScrollElement element = null)
    {
        //close all others elements
        for (int s = 0; s < scroll_component.elements.Count; s++)
            if (scroll_component.elements[s] is ChatScrollElement && element != (scroll_component.elements[s] as ChatScrollElement) &&
                (scroll_component.elements[s] as ChatScrollElement).is_expanded == true)
                (scroll_component.elements[s] as ChatScrollElement).Expand(false);

        //switch element expand state
        if (element != null)
            element.Expand(!element.is_expanded);
    }
}

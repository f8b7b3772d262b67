/*
 * Builds the private chat as one flat list of records shown by a virtual scroll with a fixed pool
 * of row elements. UpdateUIContent collects a header per non-blacklisted private channel, adds the
 * chosen abonent while no channel with them exists, and inserts the focused abonent's messages
 * under that header. Each element reports its measured height, which is cached by message id and
 * returned as that row's height. Typed text goes to the focused abonent through
 * SendPrivateMessage. Online states are fetched once per user and pushed to the matching rows.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// Private chat layer: one dropdown header per private conversation, with the messages of the
/// focused one listed under its header. Its state is held in static fields, so the static methods
/// work only after Init has run.
/// </summary>
public class ChatPrivateControlLayer : BaseLayer
{
    public static ScrollComponent scroll_component = null;
    public static ChatMessageInputComponent message_input;

    /// <summary>
    /// Size of the pool of reused row objects; records may hold many more rows than this.
    /// </summary>
    public static int real_objects_count = 8;

    /// <summary>
    /// Mixed rows: ChatManager.Channel or SenderData for headers and ChatManager.Message for
    /// conversation lines; a row's virtual index is its index here.
    /// </summary>
    public static List<object> records = new List<object>();
    /// <summary>
    /// Filled from each element's onContentUpdate and read by get_vhieght_action.
    /// </summary>
    public static Dictionary<int, float> messages_sizes = new Dictionary<int, float>();

    /// <summary>
    /// The abonent the menu was opened for; shown as a header even before a channel with it exists.
    /// </summary>
    public static ChatManager.SenderData chosen_abonent = null;
    /// <summary>
    /// The abonent whose conversation is open and who receives the typed messages.
    /// </summary>
    public static ChatManager.SenderData focused_abonent = null;
    /// <summary>
    /// Set by OnDropdownSwitch and cleared by ApplyRecords after one scroll to the focused header.
    /// </summary>
    public static bool need_scroll_to_focus = false;

    /// <summary>
    /// Online states by user id as the server last answered them: 0 offline, 1 online.
    /// </summary>
    static Dictionary<int, int> online_statuses = new Dictionary<int, int>();

    protected override void Init()
    {
        scroll_component = LoadComponent<ScrollComponent>();
        scroll_component.Init(-1);
        scroll_component.SetColumnCount(1);
        scroll_component.columns_span = 10;
        scroll_component.select_action = OnElementSelected;
        scroll_component.SetModeAuto(false);

        // Message order picks the layout: newest on top adds a ceiling shadow, otherwise the
        // scroll gets a RectMask2D to clip its rows.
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

        scroll_component.get_vdata_action = delegate(ScrollElement element)
        {
            int virtualIndex = element.virtual_idx;
            // An index past the end of records leaves the element's data unchanged.
            if (element is ChatScrollElement && virtualIndex < records.Count)
            {
                (element as ChatScrollElement).SetDataObject(records[virtualIndex]);
            }
        };

        scroll_component.get_vhieght_action = delegate(int _v_idx)
        {
            // Rows default to 160: headers always, and messages until their element has been
            // measured once.
            float size = 160;
            if (_v_idx < records.Count && records[_v_idx] is ChatManager.Message)
            {
                int message_id = (records[_v_idx] as ChatManager.Message).message_id;
                if (messages_sizes.ContainsKey(message_id))
                    size = messages_sizes[message_id];
            }
            return size;
        };

        for (int i = 0; i < real_objects_count; i++)
        {
            ChatPrivateScrollElement element = ChatPrivateScrollElement.Create();
            element.onContentUpdate += delegate(ScrollElement _element)
            {
                ChatScrollElement chat_element = (_element as ChatScrollElement);

                if (chat_element.message != null)
                {
                    int m_id = chat_element.message.message_id;
                    float s_y = chat_element.current_size.y;

                    // Only a new or changed height asks for a virtual content update, so repeated
                    // reports of the same height trigger nothing.
                    if (!messages_sizes.ContainsKey(m_id) || messages_sizes[m_id] != s_y)
                    {
                        messages_sizes[m_id] = s_y;
                        scroll_component.need_update_virtual_content = true;
                    }
                }
            };

            scroll_component.AddElement(element);
        }

        scroll_component.UpdatePositionsOf();
        scroll_component.SetVirtualRowsCount(0, false);

        message_input = LoadComponent<ChatMessageInputComponent>();
        message_input.SetPositionRelativeToChatMessages(ChatManager.IsLastMessagesOnTop());
        message_input.MakePrivate(true);

        // The field is cleared before sending; SendPrivateMessage drops empty text, so an end of
        // editing on an empty field sends nothing.
        message_input.buttonSend.onClick.AddListener(delegate
        {
            string text = message_input.inputMessage.text;
            message_input.inputMessage.text = string.Empty;
            SendPrivateMessage(text);
        });

        message_input.inputMessage.onEndEdit.AddListener(delegate(string text)
        {
            string text1 = message_input.inputMessage.text;
            message_input.inputMessage.text = string.Empty;
            SendPrivateMessage(text1);
        });
    }

    protected override void OnShow()
    {
        UpdateUIContent();

        if (ChatManager.IsLastMessagesOnTop())
            scroll_component.MoveToCeil();
        else
            scroll_component.MoveToBottom();

        OnResize();
    }

    protected override void OnFinishHiding()
    {
        // Cleared on hiding so the next opening shows no header for an abonent who still has no
        // channel.
        chosen_abonent = null;
    }

    protected override void OnResize()
    {
        for (int s = 0; s < scroll_component.elements.Count; s++)
            if (scroll_component.elements[s] is ChatScrollElement)
            {
                ChatScrollElement element = (scroll_component.elements[s] as ChatScrollElement);
                element.Resize();
                // Expand is applied again with the element's current state so its content follows
                // the new size.
                element.Expand(element.is_expanded);
            }

        scroll_component.UpdatecontentSize();
    }

    public static void UpdateUIContent()
    {
        if (!BaseLayer.IsDisplayed<ChatPrivateControlLayer>())
            return;

        ChatManager.ShowAlertIfNeed();

        // The old row count lets ApplyRecords tell when the list has become shorter.
        int rec_count = records.Count;
        List<object> headers = new List<object>();

        foreach (KeyValuePair<string, ChatManager.Channel> kv in ChatManager.channels)
        {
            ChatManager.Channel chan = kv.Value;
            if (chan.bank == ChatManager.ChannelBank.Private)
            {
                ChatManager.SenderData abonent = chan.GetPrivateAbonent();
                if (abonent != null && !ChatManager.IsUserInBlackList(abonent.user_id))
                    headers.Add(chan);
            }
        }

        // The chosen abonent gets a header of their own only while no channel with them exists;
        // once one does, the loop above adds it.
        if (chosen_abonent != null && ChatManager.AbonentChannel(chosen_abonent.user_id) == null)
            headers.Insert(0, chosen_abonent);

        int focus_index = -1;
        if (focused_abonent != null)
        {
            for (int i = 0; i < headers.Count; i++)
            {
                // Headers are either channels or the bare SenderData inserted above, so the
                // abonent is read from whichever it is.
                ChatManager.SenderData abonent = headers[i] is ChatManager.Channel ? (headers[i] as ChatManager.Channel).GetPrivateAbonent() : headers[i] as ChatManager.SenderData;
                if (abonent.user_id == focused_abonent.user_id)
                {
                    focus_index = i;
                    break;
                }
            }
        }

        // A focused abonent without a header, for instance a blacklisted one, gets no input field
        // and no messages.
        message_input.gameObject.SetActive(ChatManager.is_active && focus_index >= 0);
        message_input.text_nochats.gameObject.SetActive(headers.Count == 0);

        if (focus_index < 0)
        {
            ApplyRecords(headers, rec_count, -1);
        }
        else
        {
            // Records are replaced only when the messages arrive. Example: headers A, B, C with B
            // focused (index 1) and three messages give A, B, m1, m2, m3, C, and the scroll may
            // then go to row 1.
            ChatManager.GetPrivateMessages(focused_abonent.user_id, delegate(List<ChatManager.Message> messages)
            {
                List<object> conversation = new List<object>(messages.ToArray());
                // Messages come newest first; with the newest at the bottom they are read from the
                // header downwards.
                if (!ChatManager.IsLastMessagesOnTop())
                    conversation.Reverse();
                headers.InsertRange(focus_index + 1, conversation);
                ApplyRecords(headers, rec_count, focus_index);
            });
        }
    }

    static void ApplyRecords(List<object> new_records, int rec_count, int focus_index)
    {
        records.Clear();
        records.AddRange(new_records);

        // When the list shrinks, the element positions are recomputed before the new row count is
        // set.
        if (records.Count < rec_count)
            scroll_component.UpdatePositionsOf();

        scroll_component.SetVirtualRowsCount(records.Count);

        // The scroll happens once per OnDropdownSwitch; later refreshes keep the user's position.
        if (need_scroll_to_focus && focus_index >= 0)
        {
            need_scroll_to_focus = false;
            scroll_component.ScrollToRow(focus_index);
        }
    }

    public static void UpdateUIClansContent(List<int> clans_ids)
    {
        // Only pool elements that show a message are touched; those whose sender's clan id is in
        // clans_ids get that clan's current data.
        if (registered_layers.ContainsKey(typeof(ChatPrivateControlLayer)))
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
        // ClearUI can run before Init; then only the two abonents are reset.
        if (scroll_component != null)
        {
            scroll_component.SetVirtualRowsCount(0, false);
            records.Clear();
        }
        focused_abonent = null;
        chosen_abonent = null;
    }

    /// <summary>
    /// A null abonent closes the open conversation; otherwise that abonent's conversation opens.
    /// </summary>
    public static void OnDropdownSwitch(ChatManager.SenderData abonent)
    {
        focused_abonent = abonent;
        need_scroll_to_focus = abonent != null;
        UpdateUIContent();
    }

    /// <summary>
    /// -1 while unknown (the server is asked then), 0 offline, 1 online.
    /// </summary>
    public static int CurrentUserOnlineStatus(int user_id)
    {
        // The first call for a user stores -1 and asks the server. Calls made before the answer
        // also get -1 without another request, and the answer updates every row that shows that
        // user.
        if (online_statuses.ContainsKey(user_id))
            return online_statuses[user_id];

        online_statuses.Add(user_id, -1);
        ServerOperations.CallUniversallCommand("get_player_online_status", new string[] { "player_id" }, new string[] { user_id.ToString() }, delegate (string serverResponse) {
            // Any answer other than "online" is stored as offline.
            online_statuses[user_id] = (serverResponse == "online") ? 1 : 0;
            if (scroll_component != null)
            {
                for (int i = 0; i < scroll_component.elements.Count; i++)
                {
                    ChatPrivateScrollElement element = scroll_component.elements[i] as ChatPrivateScrollElement;
                    if (element != null && element.abonent != null && element.abonent.user_id == user_id)
                        element.SetOnlineStatus(online_statuses[user_id]);
                }
            }
        });
        return -1;
    }

    private static void SendPrivateMessage(string message_text)
    {
        // Only spaces, tabs and newlines are trimmed; text made only of them is not sent.
        message_text = message_text.Trim(new char[] { ' ', '\t', '\n' });

        if (message_text.Length > 0 && focused_abonent != null)
        {
            if (ChatManager.IsBanned())
            {
                ChatManager.ShowBanDialog();
            }
            else
            {
                ChatManager.SendPrivateMessage(message_text, focused_abonent.user_id);

                // After sending, the list moves to the end where the newest message appears.
                if (ChatManager.IsLastMessagesOnTop())
                    scroll_component.ScrollToCeil();
                else
                    scroll_component.ScrollToBottom();
            }
        }
    }

    public static void OnElementSelected(ScrollElement _element)
    {
        ChatScrollElement element = _element as ChatScrollElement;
        // Header rows carry no message, so only message rows toggle their expansion.
        if (element != null && element.message != null)
            element.Expand(!element.is_expanded);
    }
}

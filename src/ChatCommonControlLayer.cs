/*
 * Shows the public chat through a scroll component that reuses a fixed set of element objects over
 * a virtual list. records holds the messages in display order: get_vdata_action fills an element
 * from its virtual index, and get_vhieght_action gives each row's height from messages_sizes,
 * which the elements update as they lay out their content. UpdateUIContent rebuilds records from
 * ChatManager and sets the row count; the send paths, the type buttons and the moderator toggle
 * pass their input to ChatManager. Init must run before the static methods, since they use the
 * components it loads.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// Common chat layer: the public channel's messages, the message type buttons with the moderator
/// switch, and the input. Its state is held in static fields, so the static methods work only after
/// Init has run.
/// </summary>
public class ChatCommonControlLayer : BaseLayer
{
    public static ScrollComponent scroll_component = null;
    public static ChatMessageInputComponent message_input;
    public static ChatMessageTypeButtonsComponent type_buttons;

    /// <summary>
    /// Element objects created in Init; the scroll reuses them for any number of records.
    /// </summary>
    public static int real_objects_count = 8;

    /// <summary>
    /// Entries are passed to elements through SetDataObject; only ChatManager.Message entries can
    /// have a measured height.
    /// </summary>
    public static List<object> records = new List<object>();
    /// <summary>
    /// Heights are keyed by message id, so a measured height stays with its message when it moves
    /// to another row or element.
    /// </summary>
    public static Dictionary<int, float> messages_sizes = new Dictionary<int, float>();

    /// <summary>
    /// Type of the next public message; the type buttons set it and each showing resets it to
    /// Simple.
    /// </summary>
    static ChatManager.MessageType message_type = ChatManager.MessageType.Simple;

    protected override void Init()
    {
        scroll_component = LoadComponent<ScrollComponent>();
        scroll_component.Init(-1);
        scroll_component.SetColumnCount(1);
        scroll_component.columns_span = 10;
        scroll_component.select_action = OnElementSelected;
        scroll_component.SetModeAuto(false);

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
            // Elements that are not ChatScrollElement, and indices past the end of records, are
            // left unfilled.
            if (element is ChatScrollElement && virtualIndex < records.Count)
            {
                (element as ChatScrollElement).SetDataObject(records[virtualIndex]);
            }
        };

        scroll_component.get_vhieght_action = delegate(int _v_idx)
        {
            // 160 is the height of a row that has not been measured yet; for example, a new
            // message gets 160 until its element reports its real size.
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
            ChatScrollElement element = ChatScrollElement.Create();
            // After an element lays out its message, a changed height is stored and the scroll is
            // told to recompute its virtual content, so row positions follow the real sizes. An
            // unchanged height triggers no recompute.
            element.onContentUpdate += delegate(ScrollElement _element)
            {
                ChatScrollElement chat_element = (_element as ChatScrollElement);

                if (chat_element.message != null)
                {
                    int m_id = chat_element.message.message_id;
                    float s_y = chat_element.current_size.y;

                    if (!messages_sizes.ContainsKey(m_id) || messages_sizes[m_id] != s_y)
                    {
                        messages_sizes[m_id] = s_y;
                        scroll_component.need_update_virtual_content = true;
                    }
                }
            };

            scroll_component.AddElement(element);
        }

        // The new elements are positioned and the list starts with no rows; OnShow fills records.
        scroll_component.UpdatePositionsOf();
        scroll_component.SetVirtualRowsCount(0, false);

        //message type and moderator mode
        type_buttons = LoadComponent<ChatMessageTypeButtonsComponent>();
        type_buttons.buttonNormal.onClick.AddListener(delegate
        {
            message_type = ChatManager.MessageType.Simple;
        });
        type_buttons.buttonPremium.onClick.AddListener(delegate
        {
            message_type = ChatManager.MessageType.Premium;
        });
        type_buttons.moderator_mode_Toggle.onValueChanged.AddListener(delegate(bool is_on)
        {
            // Only a real change is sent, so setting isOn from the current mode in
            // UpdateUIModeratorMode does not send the same mode back.
            if (is_on != (ChatManager.moderator_mode != 0))
                ChatManager.SetModeratorMode(is_on ? 1 : 0);
        });

        //init inputs
        message_input = LoadComponent<ChatMessageInputComponent>();
        message_input.SetPositionRelativeToChatMessages(ChatManager.IsLastMessagesOnTop());
        message_input.MakePrivate(false);

        // Both send paths empty the field before sending, and SendPublicMessage ignores blank
        // text, so when the click and the end of editing both fire for one message, only the first
        // one sends it.
        message_input.buttonSend.onClick.AddListener(delegate
        {
            string text = message_input.inputMessage.text;
            message_input.inputMessage.text = string.Empty;
            SendPublicMessage(text);
        });

        message_input.inputMessage.onEndEdit.AddListener(delegate(string text)
        {
            string text1 = message_input.inputMessage.text;
            message_input.inputMessage.text = string.Empty;
            SendPublicMessage(text1);
        });
    }

    protected override void OnShow()
    {
        message_type = ChatManager.MessageType.Simple;
        type_buttons.SetShadows(0);
        type_buttons.text_normal_count.text = string.Empty + MainCatalog.simple_message_cost;
        type_buttons.text_premium_count.text = string.Empty + MainCatalog.advanced_message_cost;

        UpdateUIModeratorMode();
        UpdateUIContent();

        // Collapses any message left expanded from an earlier showing.
        OnElementSelected(null);

        if (ChatManager.IsLastMessagesOnTop())
            scroll_component.MoveToCeil();
        else
            scroll_component.MoveToBottom();

        OnResize();
    }

    protected override void OnResize()
    {
        // Each element is resized and re-expanded in its current state so its height is recomputed
        // for the new screen; the content size is updated afterwards.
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
        if (!BaseLayer.IsDisplayed<ChatCommonControlLayer>())
            return;

        message_input.gameObject.SetActive(ChatManager.is_active);
        ChatManager.ShowAlertIfNeed();

        // The old count is kept so that when the list shrinks, element positions are reset before
        // the smaller row count is set.
        int rec_count = records.Count;
        records.Clear();

        records.AddRange(ChatManager.GetPublicMessages().ToArray());

        // ChatManager's order is kept for the top-first layout and reversed otherwise; for
        // example, messages [A, B, C] fill rows 0 to 2 as C, B, A.
        if (!ChatManager.IsLastMessagesOnTop())
            records.Reverse();

        if (records.Count < rec_count)
            scroll_component.UpdatePositionsOf();

        scroll_component.SetVirtualRowsCount(records.Count);
    }

    public static void UpdateUIModeratorMode()
    {
        if (!BaseLayer.IsDisplayed<ChatCommonControlLayer>())
            return;

        type_buttons.moderator_mode.SetActive(ChatManager.is_moderator);
        type_buttons.moderator_mode_Toggle.isOn = ChatManager.moderator_mode != 0;
    }

    public static void UpdateUIClansContent(List<int> clans_ids)
    {
        // This checks only that the layer has been loaded, not that it is displayed. Only elements
        // now bound to a message from one of the listed clans get the new clan data.
        if (registered_layers.ContainsKey(typeof(ChatCommonControlLayer)))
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
        // A null scroll_component means Init has not run, and then there is nothing to clear.
        if (scroll_component != null)
        {
            scroll_component.SetVirtualRowsCount(0, false);
            records.Clear();
        }
    }

    private static void SendPublicMessage(string message_text)
    {
        // Spaces, tabs and newlines at both ends are dropped; for example, "  hi\n" is sent as
        // "hi", and text made only of those characters is not sent.
        message_text = message_text.Trim(new char[] { ' ', '\t', '\n' });

        if (message_text.Length > 0)
        {
            // The ban is checked before the money. With too little money, the dialog follows the
            // chosen type: crystals for Premium, gold for Simple.
            if (ChatManager.IsBanned())
            {
                ChatManager.ShowBanDialog();
            }
            else if (!ChatManager.IsEnoughMoneyToSend(message_type))
            {
                if (message_type == ChatManager.MessageType.Premium)
                    NotEnoughCrystalsDialogLayer.ShowDialog(null);
                else
                    NotEnoughGoldDialogLayer.ShowDialog(null);
            }
            else
            {
                ChatManager.SendPublicMessage(message_text, message_type);

                // After a send, the list scrolls to the end that the current layout fills first.
                if (ChatManager.IsLastMessagesOnTop())
                    scroll_component.ScrollToCeil();
                else
                    scroll_component.ScrollToBottom();
            }
        }
    }

    /// <summary>
    /// Every other expanded element collapses and the selected one toggles, so at most one message
    /// stays expanded; passing null collapses them all.
    /// </summary>
    public static void OnElementSelected(ScrollElement _element)
    {
        ChatScrollElement element = _element as ChatScrollElement;
        for (int s = 0; s < scroll_component.elements.Count; s++)
        {
            ChatScrollElement other = scroll_component.elements[s] as ChatScrollElement;
            if (other != null && other != element && other.is_expanded)
                other.Expand(false);
        }
        if (element != null)
            element.Expand(!element.is_expanded);
    }
}

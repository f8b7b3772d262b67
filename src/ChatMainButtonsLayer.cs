/*
 * Switches the chat between its common, private and clan menus and keeps the tab bar in step with
 * the chat state. UpdateUIContent, which OnShow also runs, hides the clan tab when the player has
 * no clan, sets both unread badges from ChatManager and redraws the active tab's border. The
 * active index is static, so SetActiveBorder can be called before the layer exists and takes
 * effect on the next UpdateUIContent.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The chat tabs: common (0), private (1) and clan (2). The active tab gets its border, the private
/// and clan tabs carry the count of unread items.
/// </summary>
public class ChatMainButtonsLayer : BaseLayer
{
    static ChatMainButtonsLayer instance = null;

    public Button button_common;
    public Button button_private;
    public Button button_clan;
    public GameObject[] borders;
    public BadgeLabel badge_private;
    public BadgeLabel badge_clan;

    /// <summary>
    /// Index into borders; a value outside the array, such as -1, leaves every border hidden.
    /// </summary>
    static int active_border = 0;

    protected override void Init()
    {
        instance = this;

        button_common.onClick.AddListener(OnButtonCommon);
        button_private.onClick.AddListener(OnButtonPrivate);
        button_clan.onClick.AddListener(OnButtonClan);
    }

    protected override void OnShow()
    {
        UpdateUIContent();
    }

    public static void SetActiveBorder(int border_id)
    {
        active_border = border_id;
        if (instance != null)
        {
            for (int i = 0; i < instance.borders.Length; i++)
            {
                instance.borders[i].SetActive(i == border_id);
            }
        }
    }

    public static void UpdateUIContent()
    {
        if (!IsDisplayed(instance))
            return;

        instance.button_clan.gameObject.SetActive(PlayerData.preferences.clan != null);
        instance.badge_private.SetNumber(ChatManager.InflowPrivateChannelsCount());
        instance.badge_clan.SetNumber(ChatManager.InflowClanChannelCount());
        SetActiveBorder(active_border);
    }

    public void OnButtonCommon()
    {
        // Tapping the tab of the menu already shown does nothing, so that menu is not opened
        // again.
        if (!(BaseMenu.current_menu is ChatCommonMenu))
            BaseMenu.ShowGround<ChatCommonMenu>();
    }

    public void OnButtonPrivate()
    {
        if (!(BaseMenu.current_menu is ChatPrivateMenu))
            BaseMenu.ShowGround<ChatPrivateMenu>();
    }

    public void OnButtonClan()
    {
        // The clan check repeats the tab's visibility rule, so the clan menu cannot open without a
        // clan.
        if (!(BaseMenu.current_menu is ChatClanMenu) && PlayerData.preferences.clan != null)
            BaseMenu.ShowGround<ChatClanMenu>();
    }
}

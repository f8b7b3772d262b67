/*
 * Shows an incoming battle invitation as a panel that slides in from the right; on accept, it
 * queues the player and sends the answer to the server. ShowFor sets static fields that OnShow and
 * OnButtonAccept read later. When userParameters is present it fills an opponent flag; otherwise a
 * plain description is shown. The fader sits behind the panel and darkens while waiting; after a
 * failed invite it is raised above the panel, so a click on it or the back action closes the panel
 * through Disappear.
 */
using System;
using System.Collections;

using UnityEngine.UI;

public class IncomingBattleRequestLayer : BaseLayer
{
    private const float tm0_show = 0.37f;
    private const float tm0_hide = 0.37f;
    /// <summary>
    /// Horizontal slide distance in UI units. The panel moves from x = 520 to 0 on show, and from
    /// its current x to x + 520 on hide.
    /// </summary>
    private const float pmove_distance = 520;

    public UnityEngine.RectTransform rtransform;
    public Image image_bg;
    public Image image_border;
    public Text text_caption;
    public Text text_description;
    public FlagComponent flag;
    public Button button_accept;
    public Button button_discard;
    public QuadProcessBar processBar;
    public Text inviteResultText;
    public Image fader;

    /// <summary>
    /// Static so the ShowFor overloads can set them before the layer instance shows. The int
    /// overload clears userParameters and makes it a direct invite from caused_id.
    /// </summary>
    public static FriendData caused_user;
    public static int caused_id;
    public static IDictionary userParameters;
    public static InviteManager.InviteType inviteType;

    TimerUnit show_timer, hide_timer;
    /// <summary>
    /// The panel's x when Disappear began, so the hide slide continues from wherever the show slide
    /// had reached.
    /// </summary>
    private float remove_position;
    /// <summary>
    /// True from accept until the server answers. While set, it blocks closing through the fader.
    /// </summary>
    private bool isOperationInProgress;

    public static void ShowFor(IDictionary _userParameters = null, InviteManager.InviteType _inviteType = InviteManager.InviteType.QuickInvite)
    {
        inviteType = _inviteType;
        userParameters = _userParameters;

        Show<IncomingBattleRequestLayer>();
    }

    public static void ShowFor(int user_id = -1)
    {
        caused_user = null;
        caused_id = user_id;
        userParameters = null;
        inviteType = InviteManager.InviteType.DirectInvite;

        Show<IncomingBattleRequestLayer>();
    }

    protected override void Init()
    {
        depth_level = 30;
    }

    protected override void OnShow()
    {
        isOperationInProgress = false;

        // The fader is placed behind the panel and stays off until accept.
        fader.rectTransform.SetAsFirstSibling();
        rtransform.anchoredPosition = new UnityEngine.Vector2(remove_position + pmove_distance, 0);
        processBar.gameObject.SetActive(false);
        inviteResultText.gameObject.SetActive(false);
        button_accept.gameObject.SetActive(true);
        button_discard.gameObject.SetActive(true);
        fader.gameObject.SetActive(false);

        if (userParameters != null)
        {
            flag.gameObject.SetActive(true);

            flag.isFlagClickable = false;
            // Numbers are unboxed as double before the int conversion, so each value must be
            // stored as a double. A missing key or a value of another type makes the cast throw.
            flag.titleId = (int)(double)userParameters["title_id"];
            flag.is_male = (int)(double)userParameters["sex"] == 1;
            flag.avatarData = new AvatarData((IDictionary)userParameters["avatar_data"]);
            flag.isMonsterFlag = false;
            flag.colorId = (int)(double)userParameters["flag_color_id"];
            flag.playerName = (string)userParameters["name"];
            flag.SetNewScoreData((int)(double)userParameters["leader_boards_score"],
                (int)(double)userParameters["win_count"],
                (int)(double)userParameters["defeat_count"],
                (int)(double)userParameters["main_leader_board_score_per_title"],
                (int)(double)userParameters["win_count_per_title"],
                (int)(double)userParameters["defeat_count_per_title"]);

            // clan_name is the only key that is checked for before it is read.
            if(userParameters.Contains("clan_name"))
            {
                flag.clanNameText.text = (string)userParameters["clan_name"];
            }

            flag.UpdateContent();
            flag.Expand();

            text_description.gameObject.SetActive(false);
        }
        else
        {
            flag.gameObject.SetActive(false);

            text_description.gameObject.SetActive(true);
        }

        // Slides from x = 520 to 0 over 0.37 s; at t = 0.5, for example, the panel is at 260.
        show_timer = Timer.Add(tm0_show, animationTime => rtransform.anchoredPosition = new UnityEngine.Vector2(pmove_distance * (1 - animationTime), 0), () => { });

        HandleBackAction();
    }

    public override bool OnBackActionApply()
    {
        // Back behaves like a fader click, so it does nothing while a request is pending or the
        // player is ready to fight.
        OnFaderClick();

        return true;
    }

    protected override void OnFinishHiding()
    {
        // Stops both slide timers once the layer has finished hiding.
        Timer.Stop(ref show_timer);
        Timer.Stop(ref hide_timer);
    }

    public void OnButtonAccept()
    {
        isOperationInProgress = true;

        processBar.gameObject.SetActive(true);
        processBar.StartAnimation();

        button_accept.gameObject.SetActive(false);
        button_discard.gameObject.SetActive(false);

        fader.gameObject.SetActive(true);
        fader.color = new UnityEngine.Color(0, 0, 0, 0);
        // Fades the fader to alpha 102/255 (0.4) over 0.3 s.
        Timer.Add(0.3f, animationTime => fader.color = new UnityEngine.Color(0, 0, 0, 102 / 255f * animationTime));

        // Set before any server call, so it also blocks OnFaderClick. Only the failure answers
        // below clear it.
        Battle.isReadyToFight = true;

        ServerOperations.ChangeAvailabilityStatus(AvailabilityStatus.InQueue);

        if(inviteType == InviteManager.InviteType.QuickInvite)
        {
            ServerOperations.CallUniversallCommand("change_ready_status", new string[] { "new_status", "is_quickInvite" }, new string[] { "1", "true" }, serverResponse =>
            {
                processBar.gameObject.SetActive(false);

                IDictionary result = (IDictionary)MiniJSON_dortador.jsonDecode(serverResponse);

                if(result.Contains("result"))
                {
                    isOperationInProgress = false;

                    // Only this result is handled. Any other answer leaves the player ready and in
                    // the queue.
                    if((string)result["result"] == "opponent_not_finded")
                    {
                        Battle.isReadyToFight = false;
                        ServerOperations.ChangeAvailabilityStatus(AvailabilityStatus.Online);

                        inviteResultText.gameObject.SetActive(true);
                        inviteResultText.text = Localizations.GetString(LocalizationEnum.no_proposal_leader);
                        // Raising the fader over the panel lets a click on it close the panel
                        // through OnFaderClick, which now passes its guard.
                        fader.rectTransform.SetAsLastSibling();
                    }
                }
            });
        }
        else if(inviteType == InviteManager.InviteType.DirectInvite)
        {
            // The target id comes from userParameters when present; otherwise it is caused_id from
            // the int ShowFor overload.
            ServerOperations.SendBattleNotificationConfirm(userParameters != null ? (int) (double) userParameters["id"] : caused_id, true, jsonString =>
            {
                processBar.gameObject.SetActive(false);
                isOperationInProgress = false;

                if (jsonString == "InviteSuccess")
                {

                }
                else if (jsonString == "PlayerOffline" || jsonString == "InviteTimeIsUp")
                {
                    Battle.isReadyToFight = false;
                    ServerOperations.ChangeAvailabilityStatus(AvailabilityStatus.Online);
                    
                    inviteResultText.gameObject.SetActive(true);
                    inviteResultText.text = Localizations.GetString(LocalizationEnum.no_proposal_leader);
                    fader.rectTransform.SetAsLastSibling();
                }
            });
        }
    }

    public void OnButtonDiscard()
    {
        Disappear();
    }

    public void OnFaderClick()
    {
        // Closing is refused while a request is pending or after the player has committed to
        // fighting.
        if(isOperationInProgress || Battle.isReadyToFight)
        {
            return;
        }

        Timer.Add(0.3f, animationTime => fader.color = new UnityEngine.Color(0, 0, 0, (1 - animationTime) * 102 / 255f), () =>
        {
            Disappear();
        });
    }

    public void Disappear()
    {
        remove_position = rtransform.anchoredPosition.x;
        Timer.Stop(ref show_timer);
        Timer.Stop(ref hide_timer);

        // From remove_position the panel moves right by 520 over 0.37 s, and then the layer hides.
        hide_timer = Timer.Add(tm0_hide, animationTime => rtransform.anchoredPosition = new UnityEngine.Vector2(remove_position + pmove_distance * animationTime, 0), () => Hide());
    }
}

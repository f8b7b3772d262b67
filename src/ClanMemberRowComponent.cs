/*
 * Shows one clan member in a list row and acts on it. SetRowValues stores the member, fills the
 * labels and avatar, and gives the player's own row the alternate background. Both buttons use the
 * stored member, so SetRowValues must run before either is tapped. Kicking asks for confirmation
 * first, then sends the clan id, the member and the player as executive to the server.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One row of a clan's member list; filled by SetRowValues. A tap on the profile button opens the
/// member's profile, and a clan leader can kick other members out.
/// </summary>
public class ClanMemberRowComponent: ScrollElement {

    public Text positionLabel;
    public Text nicknameLabel;
    public Text gloryLabel;
    public Text winsLabel;
    public AvatarComponent avatar;
    public GameObject leaderIcon;
    public GameObject kickButtonObject;
    public GameObject profileButtonObject;
    public GameObject baseBackground;
    public GameObject alterBackground;

    private ClanMember member;

    public void SetRowValues(int position, ClanMember rowMember, bool isPlayerClanLeader) {
        member = rowMember;
        positionLabel.text = position.ToString();
        nicknameLabel.text = member.nickname;
        gloryLabel.text = member.clanGlory.ToString();
        winsLabel.text = member.winCount.ToString();

        avatar.titleId = member.titleId;
        avatar.avatarData = member.avatar;
        avatar.UpdateImages();

        // The player's own row is found by comparing the member's user id with the client token.
        bool isPlayerRow = member.userId == ConnectionManager.ClientToken;
        baseBackground.SetActive(!isPlayerRow);
        alterBackground.SetActive(isPlayerRow);

        leaderIcon.SetActive(member.role == ClanMember.Role.leader);
        // Only the leader may kick, and never himself.
        kickButtonObject.SetActive(isPlayerClanLeader && !isPlayerRow);
        profileButtonObject.SetActive(!isPlayerRow);
    }

    public void OnProfileButtonClick () {
        OtherPlayerProfileMenu.ShowOtherPlayerInfo(member.userId);
    }

    public void OnKickButtonClick () {
        // KickMember runs only on confirmation; the null second action makes cancelling do
        // nothing.
        DialogLayer.ShowWithText2Buttons(Localizations.GetString(LocalizationEnum.KickOutQuestionLabel, 0) + "\n" + member.nickname, KickMember, null, string.Empty, string.Empty, false);
    }

    void KickMember () {
        ServerOperations.CallUniversallCommand("process_kick_player", new string[] { "clan_id", "user_id", "executive_user_id" }, new string[] { PlayerData.preferences.clanId.ToString(), member.userId.ToString(), ConnectionManager.ClientToken.ToString() }, (string response) =>
        {
            // The answer is only logged; this row and the list are left as they are.
            UnityEngine.Debug.Log(response);
        });
    }
}

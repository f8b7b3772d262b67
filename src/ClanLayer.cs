/*
 * Shows one clan's profile. SetClan copies the Clan's fields into the widgets and shows or hides
 * the action buttons depending on whether the local player belongs to this clan and leads it.
 * Click handlers open other menus or send server commands. Join requests are recorded in a static
 * dictionary from clan id to an expiry five minutes ahead, which hides the request button for that
 * window. Update re-checks the bonus countdown and the request button every frame, and expired
 * entries are dropped lazily when checked.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;
using System.Collections.Generic;

public class ClanLayer : BaseLayer
{
    public static ClanLayer instance = null;

    public Text clanName;
    public GoldDigitsComponent clanPoints;
    public Text clanLeaderNickname;
    public Text clanLeaderTitle;
    public AvatarComponent leaderAvatar;
    public CrownComponent leaderCrown;
    public ClanLeagueComponent leagueIcon;
    public ClanFlagComponent clanFlag;
    public Text clanCountryLabel;
    public Text clanCountry;
    public Text clanDescription;

    public Text bonusTime;
    public GoldDigitsComponent attackBonus;
    public GoldDigitsComponent defenceBonus;
    public GoldDigitsComponent battlesBonus;

    public Button clanSettings;
    public Button requestToClan;
    public Button exitFromClan;

    public Button livesRequest;
    public Button livesRequestLeader;
    public Text requestSendedToClanText;

    public Text clanMembersLabel;

    /// <summary>
    /// True only when the shown clan is the player's own; it gates the daily quest button.
    /// </summary>
    private bool isPlayerInClan = false;

    public Clan clanInfo = null;


    public RawImageUV[] resizedImagesScript;

    void Awake()
    {
        instance = this;
    }
    
    protected override void OnResize()
    {
		// Image sizes are recomputed only while the layer is displayed.
		if (IsDisplayed(this) && resizedImagesScript != null)
		{
			for (int i = 0; i < resizedImagesScript.Length; i++)
			{
				resizedImagesScript[i].GetImageSize();
			}
		}
    }

    protected override void Init()
    {
    }

    protected override void OnShow()
    {
    }


    public void SetClan(Clan clan)
    {
        if (clan == null)
        {
            return;
        }
        this.clanInfo = clan;

        clanName.text = clanInfo.name;
        clanDescription.text = clanInfo.description;
        clanPoints.number = clan.gloryPoints;
        clanPoints.Create();

        
        clanCountry.text = clanInfo.country;
        // The label hides only when the country is exactly an empty string.
        clanCountryLabel.gameObject.SetActive(clanInfo.country != string.Empty);
        
        leagueIcon.clanLeague = (int)clanInfo.league;
        leagueIcon.clanRank = clanInfo.rank;
        leagueIcon.UpdateImages();


        // The localized label is followed by members over the catalog maximum, for example
        // "12/30".
        clanMembersLabel.text = Localizations.GetString((LocalizationEnum)175, 0) + " " + clanInfo.members.Count.ToString() + "/" + ClanCatalog.maxMembersCount.ToString();


        ClanMember clanLeader = clanInfo.ClanLeader;
        if (clanLeader != null)
        {
            clanLeaderNickname.text = clanLeader.nickname;
            // The title key is the male or female base id plus titleId - 1, so titleId 1 uses the
            // base key and titleId 3 uses base + 2.
            clanLeaderTitle.text = Localizations.GetString((clanLeader.is_male ? LocalizationEnum.id_titleMale1 : LocalizationEnum.id_titleFemale1) + clanLeader.titleId - 1, 0);
            leaderAvatar.titleId = clanLeader.titleId;
            leaderAvatar.avatarData = clanLeader.avatar;
            leaderAvatar.UpdateImages();
            leaderCrown.titleId = clanLeader.titleId;
            leaderCrown.UpdateImages();
        }

        clanFlag.flagData = clanInfo.flag;
        clanFlag.UpdateImages();

        attackBonus.number = clanInfo.attackBonus;
        attackBonus.Create();

        defenceBonus.number = clanInfo.defenceBonus;
        defenceBonus.Create();

        battlesBonus.number = clanInfo.battlesBonus;
        battlesBonus.Create();

        UpdateClanStatistics();


        isPlayerInClan = PlayerData.preferences.clanId == clanInfo.id;

        UpdateRequestClanButton();

        // For another clan, every member-only button hides. For the player's own clan, settings
        // show only to the leader. The lives request uses the leader or member button depending on
        // leadership, and both require ClanManager.CanMakeLifesRequest.
        if (PlayerData.preferences.clanId != clanInfo.id)
        {
            clanSettings.gameObject.SetActive(false);
            exitFromClan.gameObject.SetActive(false);

            livesRequest.gameObject.SetActive(false);
            livesRequestLeader.gameObject.SetActive(false);
        }
        else
        {
            clanSettings.gameObject.SetActive(clanInfo.IsPlayerClanLeader(ConnectionManager.ClientToken));
            exitFromClan.gameObject.SetActive(clanInfo.IsPlayerInClan(ConnectionManager.ClientToken));


            livesRequest.gameObject.SetActive(ClanManager.CanMakeLifesRequest() && clanInfo.IsPlayerInClan(ConnectionManager.ClientToken) && !clanInfo.IsPlayerClanLeader(ConnectionManager.ClientToken));
            livesRequestLeader.gameObject.SetActive(ClanManager.CanMakeLifesRequest() && clanInfo.IsPlayerInClan(ConnectionManager.ClientToken) && clanInfo.IsPlayerClanLeader(ConnectionManager.ClientToken));
        }
    }

    public void OnClanLeaderboardClick()
    {
        BaseMenu.Show<ClanLeaderboardsMenu>();
    }

    public void OnLeagueInfoClick()
    {
        UnityEngine.Debug.Log("OnLeagueInfoClick");
    }

    public void OnClanMembersClick()
    {
        BaseMenu.Show<ClanMembersMenu>();
    }

    public void OnClanStatisticsClick()
    {
        ClanBattleDetailMenu.ShowForClan(clanInfo.id);
    }

    public void OnClanDailyQuestClick()
    {
        // Players outside the shown clan get a localized message instead of the quest menu.
        if (isPlayerInClan)
        {
            BaseMenu.Show<ClanDailyQuestMenu>();
        }
        else
        {
            DialogLayer.ShowWithText(Localizations.GetString((LocalizationEnum)810, 0), 0.8f);
        }
    }

    public void OnClanSettingsClick()
    {
        CreateClanMenu.ChangeClanSettings();
    }
    /// <summary>
    /// Static, so pending requests survive the layer being recreated. Maps clan id to the time when
    /// the request stops counting as pending.
    /// </summary>
    private static Dictionary<int, DateTime> requestsToClan;

    public void OnClanRequestClick()
    {
        // Recorded locally before the server answers, so the button hides at once whatever the
        // result. Only a Success result sets isRequestInviteExist.
        AddRequestToClan(ClanMenu.currentClan.id);
        UpdateRequestClanButton();
        ServerOperations.CallUniversallCommand("add_clan_invite_request", new string[] { "clan_id", "user_id" }, new string[] { ClanMenu.currentClan.id.ToString(), ConnectionManager.ClientToken.ToString() }, (string response) =>
        {
            System.Collections.IDictionary dic = (System.Collections.IDictionary)MiniJSON_dortador.jsonDecode(response);
            if (dic.Contains("result") && (string)dic["result"] == "Success")
            {
                ClanMenu.currentClan.isRequestInviteExist = true;
            }
        });
    }

    public void OnClanLeaveClick()
    {
        // Leader and member see different confirmation texts, but confirming runs the same
        // LeaveClan.
        if (clanInfo.IsPlayerClanLeader(ConnectionManager.ClientToken))
        {
            DialogLayer.ShowWithText2Buttons(Localizations.GetString(LocalizationEnum.id_were_youSureYouWantDisbandClan, 0).Replace("#clan", clanInfo.name), LeaveClan, null, string.Empty, string.Empty, false);
        }
        else
        {
            DialogLayer.ShowWithText2Buttons(Localizations.GetString(LocalizationEnum.id_were_youSureYouWantLeaveClan, 0), LeaveClan, null, string.Empty, string.Empty, false);
        }
    }

    public void LeaveClan()
    {
        // The player is sent both as the removed user and as the executing user. The response is
        // only logged.
        ServerOperations.CallUniversallCommand("process_kick_player", new string[] { "clan_id", "user_id", "executive_user_id" }, new string[] { PlayerData.preferences.clanId.ToString(), ConnectionManager.ClientToken.ToString(), ConnectionManager.ClientToken.ToString() }, (string response) =>
        {
            UnityEngine.Debug.Log(response);
        });
    }

    public void OnClanAskBattleClick()
    {
        // Both buttons hide at once so they cannot be tapped again while waiting. The callback
        // shows the matching button again only when the result is false.
        livesRequest.gameObject.SetActive(false);
        livesRequestLeader.gameObject.SetActive(false);
        ClanManager.ProcessAskLifes(result => {
            if (!clanInfo.IsPlayerClanLeader(ConnectionManager.ClientToken))
            {
                livesRequest.gameObject.SetActive(!result);
            }
            else
            {
                livesRequestLeader.gameObject.SetActive(!result);
            }
        });
    }

    private void UpdateRequestClanButton()
    {
        // The request button is considered only when the player's clanId is -1. It checks
        // ClanMenu.currentClan, not clanInfo.
        if (PlayerData.preferences.clanId == -1)
        {
            requestToClan.gameObject.SetActive(!IsHaveRequestToClan(ClanMenu.currentClan.id));
            requestSendedToClanText.gameObject.SetActive(IsHaveRequestToClan(ClanMenu.currentClan.id));
        }
        else
        {
            requestToClan.gameObject.SetActive(false);
            requestSendedToClanText.gameObject.SetActive(false);
        }
    }

    private bool IsHaveRequestToClan(int clanId)
    {
        if (requestsToClan == null)
        {
            return false;
        }
        if (requestsToClan.ContainsKey(clanId))
        {
            // For a request recorded at time T, checks before T + 5 minutes return true. The first
            // check at or after that time removes the entry and returns false.
            if (requestsToClan[clanId] <= DateTime.Now)
            {
                requestsToClan.Remove(clanId);
                return false;
            }
            return true;
        }
        else
        {
            return false;
        }
    }

    private void AddRequestToClan(int clanId)
    {
        if (requestsToClan == null)
        {
            requestsToClan = new Dictionary<int, DateTime>();
        }
        // если запрос уже был отправлен - то удаляем его
        if (requestsToClan.ContainsKey(clanId))
        {
            // Dictionary.Add throws on an existing key, so a repeat request removes the old entry
            // first, which restarts the five-minute window.
            requestsToClan.Remove(clanId);
        }
        requestsToClan.Add(clanId, DateTime.Now.Add(new TimeSpan(0, 5, 0)));
    }

    private void UpdateClanStatistics()
    {
        if (clanInfo != null)
        {
            // A bonus of 0 blanks the countdown text.
            if (clanInfo.bonus == 0)
            {
                bonusTime.text = string.Empty;
            }
            else
            {
                bonusTime.text = clanInfo.TimeToBonusEnd;
            }
        }
    }

    void Update()
    {
        // Polled every frame so the countdown stays current and the request button reappears once
        // its window expires.
        UpdateClanStatistics();
        UpdateRequestClanButton();
    }
}

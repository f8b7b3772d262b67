/*
 * Turns server dictionaries, decoded from JSON, into clan model objects: members, the clan
 * profile, its daily quest, invite requests, life requests and gifted lives. Numbers arrive as
 * doubles, so most fields are read with an (int)(double) cast or through the Catalogs helpers with
 * a fallback. Countdowns the server sends as seconds remaining become absolute local DateTime
 * values when parsed, and the time-left properties measure them against DateTime.Now. ClanManager
 * keeps static request lists that MessageListener rebuilds from pushed messages; it also routes
 * clan id and clan data changes into PlayerData.preferences.clan and refreshes UI layers. Outgoing
 * actions go through ServerOperations.CallUniversallCommand with index-matched key and value
 * arrays and a response callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;


/// <summary>
/// It is clan user information
/// </summary>
public class ClanMember
{
    /// <summary>
    /// The numeric values match the integer read from "clan_role" in the constructor.
    /// </summary>
    public enum Role : int
    {
        leader = 0,
        member = 1
    }

    /// <summary>
    /// -1 stays in place when the member is built without a dictionary.
    /// </summary>
    public int userId = -1;
    public string nickname = string.Empty;
    public AvatarData avatar;
    public int titleId = 0;
    public bool is_male = true;
    public int clanGlory = 0;
    public Role role = Role.member;
    public int winCount = 0;
    public int loseCount = 0;
    public int boardPositionChange = 0;
    public int currentQuestScore = 0;

    /// <summary>
    /// With a null dictionary every field keeps its default. Fields read through Catalogs get a
    /// fallback. sex, win_count, lose_count and position_change are unboxed straight from double,
    /// so those keys must be present and numeric.
    /// </summary>
    public ClanMember(IDictionary member = null)
    {
        if (member != null)
        {
            userId = Catalogs.GetIntField(member, "user_id", -1);
            nickname = Catalogs.GetStringField(member, "user_nickname", string.Empty);
            clanGlory = Catalogs.GetIntField(member, "clan_points", 0);
            titleId = Catalogs.GetIntField(member, "title_id", 1);
            // Only a sex value of 1 counts as male. For example, 2.0 becomes 2 and gives false.
            is_male = ((int)((double)member["sex"])) == 1;
            // When avatar_data is absent, avatar stays null.
            if (member.Contains("avatar_data"))
            {
                avatar = new AvatarData((IDictionary)member["avatar_data"]);
            }
            role = (Role)Catalogs.GetIntField(member, "clan_role", (int)Role.member);
            winCount = (int)((double)member["win_count"]);
            loseCount = (int)((double)member["lose_count"]);
            boardPositionChange = (int)((double)member["position_change"]);
        }
    }
}

public class Clan
{
    /// <summary>
    /// The values match the integer in the profile's "league_id" field.
    /// </summary>
    [Serializable]
    public enum League : int
    {
        NotInLeague = 0, // no league before
        Bronze = 1,
        Silver = 2,
        Gold = 3
    };

    /// <summary>
    /// The values match the integer in the profile's "bonus_id" field.
    /// </summary>
    [Serializable]
    public enum DailyClanBonus : int
    {
        NoBonus = 0,
        Bonus1 = 1,
        Bonus2 = 2,
        Bonus3 = 3,
        Bonus4 = 4,
        Bonus5 = 5
    }

    /// <summary>
    /// Stays -1 until ParseParams reads "clan_id".
    /// </summary>
    public int id = -1;
    public string name = string.Empty;
    public string description = string.Empty;
    public bool isRequestInviteExist = false;
    public string country = string.Empty;
    public ClanFlagData flag = new ClanFlagData();
    public int gloryPoints = 0;
    public League league = League.NotInLeague;
    public int rank = 0;
    public DailyClanBonus bonus = DailyClanBonus.NoBonus;
    public int attackBonus = 0;
    public int defenceBonus = 0;
    public int battlesBonus = 0;
    /// <summary>
    /// ParseMembers clears and refills this same list, so any reference held elsewhere sees the new
    /// contents.
    /// </summary>
    public List<ClanMember> members = new List<ClanMember>();
    /// <summary>
    /// Stays null until SetInfo gets a non-null daily_quest_info. A later update without it keeps
    /// the previous quest.
    /// </summary>
    public ClanDailyQuest quest = null;
    /// <summary>
    /// -1 is the fallback when "leader_board_position" is not read.
    /// </summary>
    public int leaderboardPosition = -1;
    /// <summary>
    /// An absolute local time, set in ParseParams to now plus the seconds the server reported.
    /// </summary>
    private DateTime bonusEndTime;
    /// <summary>
    /// Set the same way from "lives_restore_time". TimeToRestoreGiftBattles counts down to it.
    /// </summary>
    private DateTime livesRestoreTime;

    // last quest result
    public bool isLastQuestDataExist = false;
    public float lastQuestCompletePercent = 0.0f;
    public int lastQuestBonusIndex = 0;
    public int lastQuestGainedClanPoints = 0;

    /// <summary>
    /// Returns the first member whose role is leader. Returns null when the list is null or holds
    /// no leader.
    /// </summary>
    public ClanMember ClanLeader
    {
        get
        {
            if (members == null)
                return null;

            for (int i = 0; i < members.Count; i++)
            {
                if (members[i].role == ClanMember.Role.leader)
                    return members[i];
            }
            return null;
        }
    }

    /// <summary>
    /// Shows hours and zero-padded minutes in parentheses. For example, 2 h 5 min 30 s left gives
    /// "(2:05)". With no bonus, or once the end time has passed, it shows "(0:00)".
    /// </summary>
    public string TimeToBonusEnd
    {
        get
        {
            TimeSpan diff = bonusEndTime - DateTime.Now;
            if (bonus != DailyClanBonus.NoBonus && diff.TotalSeconds > 0)
            {
                return string.Format("({0}:{1})", diff.Hours, diff.Minutes.ToString("00"));
            }
            else
            {
                return "(0:00)";
            }
        }
    }

    /// <summary>
    /// Same format as TimeToBonusEnd but without parentheses. For example, 45 min left gives
    /// "0:45", and a passed time gives "0:00".
    /// </summary>
    public string TimeToRestoreGiftBattles
    {
        get
        {
            TimeSpan diff = livesRestoreTime - DateTime.Now;
            if (diff.TotalSeconds > 0)
            {
                return string.Empty + diff.Hours + ":" + diff.Minutes.ToString("00");
            }
            else
            {
                return "0:00";
            }
        }
    }

    /// <summary>
    /// Each section is optional and overwrites only the fields it covers, so calling this on an
    /// existing Clan merges a partial update. It returns this so callers can chain.
    /// </summary>
    public Clan SetInfo(IDictionary clanParams)
    {
        if (clanParams.Contains("profile_info"))
        {
            ParseParams((IDictionary)clanParams["profile_info"]);
        }
        if (clanParams.Contains("clan_members"))
        {
            ParseMembers((IList)clanParams["clan_members"]);
        }
        if (clanParams.Contains("is_invite_exist"))
        {
            // Cast straight to bool, so the value must be a JSON boolean.
            isRequestInviteExist = (bool)clanParams["is_invite_exist"];
        }
        // A null daily_quest_info is skipped, which leaves any earlier quest in place.
        if (clanParams.Contains("daily_quest_info") && clanParams["daily_quest_info"] != null)
        {
            quest = new ClanDailyQuest((IDictionary)clanParams["daily_quest_info"]);
        }
        // The presence of this key sets isLastQuestDataExist. Nothing here sets it back to false.
        if (clanParams.Contains("last_quest_data"))
        {
            IDictionary lastQuestData = (IDictionary)clanParams["last_quest_data"];
            isLastQuestDataExist = true;
            lastQuestCompletePercent = (float)((double)lastQuestData["complete_percent"]);
            lastQuestBonusIndex = (int)((double)lastQuestData["bonus_index"]);
            lastQuestGainedClanPoints = (int)((double)lastQuestData["gained_clan_points"]);
        }

        return this;
    }

    /// <summary>
    /// Reads the profile with fallbacks, so missing keys reset those fields to their defaults
    /// instead of keeping old values.
    /// </summary>
    private void ParseParams(IDictionary clanProfileParams)
    {
        id = Catalogs.GetIntField(clanProfileParams, "clan_id", -1);
        name = Catalogs.GetStringField(clanProfileParams, "clan_name", string.Empty);
        description = Catalogs.GetStringField(clanProfileParams, "description", string.Empty);
        country = Catalogs.GetStringField(clanProfileParams, "country", string.Empty);
        league = (Clan.League)Catalogs.GetIntField(clanProfileParams, "league_id", (int)Clan.League.NotInLeague);
        rank = Catalogs.GetIntField(clanProfileParams, "rank", 0);
        bonus = (Clan.DailyClanBonus)Catalogs.GetIntField(clanProfileParams, "bonus_id", (int)Clan.DailyClanBonus.NoBonus);
        // The server sends seconds remaining. For example, 3600 makes bonusEndTime one hour from
        // now, and a missing value (0) makes it now, so TimeToBonusEnd shows "(0:00)".
        int bonusEndTimeInt = Catalogs.GetIntField(clanProfileParams, "bonus_end_time", 0);
        bonusEndTime = DateTime.Now.Add(new TimeSpan(0, 0, bonusEndTimeInt));
        int livesRestoreInt = Catalogs.GetIntField(clanProfileParams, "lives_restore_time", 0);
        livesRestoreTime = DateTime.Now.Add(new TimeSpan(0, 0, livesRestoreInt));
        attackBonus = Catalogs.GetIntField(clanProfileParams, "attack_bonus", 0);
        defenceBonus = Catalogs.GetIntField(clanProfileParams, "defence_bonus", 0);
        battlesBonus = Catalogs.GetIntField(clanProfileParams, "battles_bonus", 0);
        // The flag is replaced only when the profile carries one. Otherwise the previous flag
        // remains.
        if (clanProfileParams.Contains("flag"))
        {
            flag = ParseFlag((IDictionary)clanProfileParams["flag"]);
        }
        leaderboardPosition = Catalogs.GetIntField(clanProfileParams, "leader_board_position", -1);
        gloryPoints = Catalogs.GetIntField(clanProfileParams, "clan_points", 0);
    }

    /// <summary>
    /// Builds a fresh ClanFlagData. A null input returns it with its defaults.
    /// </summary>
    public ClanFlagData ParseFlag(IDictionary flagParams)
    {
        ClanFlagData data = new ClanFlagData();
        if (flagParams != null)
        {
            data.stripeCount = Catalogs.GetIntField(flagParams, "stripes", 1);
            data.symbol = (ClanFlagData.SymbolType)Catalogs.GetIntField(flagParams, "symbol", 0);
            data.symbolColorId = Catalogs.GetIntField(flagParams, "symbol_color_id", 1);
            // Always allocates 7 slots. color_ids fill them from index 0, and unfilled slots stay
            // 0.
            data.stripeColorIds = new int[7];
            if (flagParams.Contains("color_ids"))
            {
                IList stripeColorIdsList = (IList)flagParams["color_ids"];
                for (int i = 0; i < stripeColorIdsList.Count; i++)
                {
                    data.stripeColorIds[i] = (int)((double)stripeColorIdsList[i]);
                }
            }
        }

        return data;
    }

    /// <summary>
    /// Rebuilds members in server order. Every entry must be a dictionary.
    /// </summary>
    private void ParseMembers(IList memberListParams)
    {
        members.Clear();
        for (int i = 0; i < memberListParams.Count; i++)
        {
            members.Add(new ClanMember((IDictionary)memberListParams[i]));
        }
    }

    /// <summary>
    /// The first member with a matching id decides the result. A user not in the list gives false.
    /// </summary>
    public bool IsPlayerClanLeader(int userId)
    {
        for (int i = 0; i < members.Count; i++)
        {
            if (members[i].userId == userId)
                return members[i].role == ClanMember.Role.leader;
        }
        return false;
    }

    /// <summary>
    /// Linear scan by userId. It is true as soon as any member matches.
    /// </summary>
    public bool IsPlayerInClan(int userId)
    {
        for (int i = 0; i < members.Count; i++)
        {
            if (members[i].userId == userId)
                return true;
        }
        return false;
    }
}

/// <summary>
/// Holds a clan daily quest parsed from "daily_quest_info": its overall completion, the individual
/// quests, the "top" table and an end time computed from seconds remaining.
/// </summary>
public class ClanDailyQuest
{
    public int completePercentage = 0;

    /// <summary>
    /// One quest goal with its current and target progress. pointId and localizationKey are kept as
    /// strings.
    /// </summary>
    public class QuestData
    {
        public string pointId;
        public int currentProgress;
        public int targetProgress;
        public string localizationKey;

        /// <summary>
        /// All four keys are required. The progress values are unboxed from double.
        /// </summary>
        public QuestData(IDictionary data)
        {
            pointId = (string)data["pointId"];
            currentProgress = (int)((double)data["current_progress"]);
            targetProgress = (int)((double)data["target_progress"]);
            localizationKey = (string)data["localization_key"];
        }

        /// <summary>
        /// True once progress reaches the target. For example, 5 of 5 or 6 of 5 is complete, and a
        /// target of 0 is always complete.
        /// </summary>
        public bool IsCompleted { get { return currentProgress >= targetProgress; } }
    }
    
    public QuestData[] questInfo;
    /// <summary>
    /// Keyed by the integer parsed from each key of the "top" dictionary, with its numeric value.
    /// </summary>
    public Dictionary<int, int> topUsers = new Dictionary<int, int>();

    private DateTime questEndTime;
    
    /// <summary>
    /// "date_end", "complete" and "quests" are required. "top" is optional.
    /// </summary>
    public ClanDailyQuest(IDictionary questData)
    {
        // Seconds remaining. For example, 7200 puts questEndTime two hours ahead of now.
        int secondsToEnd = (int)((double)questData["date_end"]);
        questEndTime = DateTime.Now.Add(new TimeSpan(0, 0, secondsToEnd));
        
        completePercentage = (int)((double)questData["complete"]);
        
        IList list = (IList)questData["quests"];
        questInfo = new QuestData[list.Count];
        for(int i = 0; i < list.Count; i++)
        {
            questInfo[i] = new QuestData((IDictionary)list[i]);
        }

        topUsers.Clear();
        if (questData.Contains("top"))
        {
            IDictionary topDict = (IDictionary)questData["top"];
            // int.Parse throws on a non-numeric key. Dictionary.Add throws if two keys parse to
            // the same int, such as "7" and "07".
            foreach (string key in topDict.Keys)
            {
                topUsers.Add(int.Parse(key), (int)((double)topDict[key]));
            }
        }
    }

    /// <summary>
    /// Turns negative once the end time has passed, for example -30 half a minute after the end.
    /// </summary>
    public int SecondsToEnd { get { return (int)((questEndTime - DateTime.Now).TotalSeconds); } }
    /// <summary>
    /// Always shows two digits per field. For example, 1 h 2 min 3 s gives "01:02:03", and a passed
    /// end gives "00:00:00".
    /// </summary>
    public string TimeToEnd
    {
        get
        {
            TimeSpan diff = questEndTime - DateTime.Now;
            if (diff.TotalSeconds > 0)
            {
                return string.Format("{0}:{1}:{2}", diff.Hours.ToString("00"), diff.Minutes.ToString("00"), diff.Seconds.ToString("00"));
            }
            else
            {
                return "00:00:00";
            }
        }
    }
}

/// <summary>
/// A request to join the player's clan, built from one entry of the pushed "invite_list".
/// </summary>
public class ClanInviteRequest
{
    public bool is_male = true;
    public int user_id;
    public int inviteRequestId;
    public int titleId;

    public string userName;
    public AvatarData avatarData;
    public DateTime send_time;

    /// <summary>
    /// "time_has_passed" is optional here and counts as 0, which makes send_time now. Every other
    /// key is required.
    /// </summary>
    public ClanInviteRequest(IDictionary sourceData)
    {
        user_id = (int)((double)sourceData["user_id"]);
        inviteRequestId = (int)((double)sourceData["invite_request_id"]);
        userName = (string)sourceData["user_name"];
        titleId = (int)((double)sourceData["title_id"]);
        is_male = ((int)((double)sourceData["sex"]) == 1);
        avatarData = new AvatarData((IDictionary)sourceData["avatar_data"]);
        // Subtracting the elapsed seconds from now gives the approximate send time. For example,
        // 90 puts it 1.5 minutes ago.
        send_time = DateTime.Now - TimeSpan.FromSeconds(sourceData.Contains("time_has_passed") ? (double)sourceData["time_has_passed"] : 0.0);
    }
}

/// <summary>
/// A clan member's request for lives. It holds the ids of members who already answered it and the
/// ids of gifts the requester has not yet viewed.
/// </summary>
public class ClanLiveRequest
{
    public bool is_male = true;
    public int userId;
    public int liveRequestId;
    public int titleId;

    public string userName;
    public AvatarData avatarData;
    public int[] playersWhoHasAcceptRequest;
    public int currentReceivedLives;
    public int targetLives;
    public DateTime send_time;
    public int[] notViewedGifts;

    /// <summary>
    /// Every key, including "time_has_passed", is required here, unlike ClanInviteRequest.
    /// </summary>
    public ClanLiveRequest(IDictionary sourceData)
    {
        userId = (int)((double)sourceData["user_id"]);
        liveRequestId = (int)((double)sourceData["live_request_id"]);
        userName = (string)sourceData["user_name"];
        titleId = (int)((double)sourceData["title_id"]);
        is_male = ((int)((double)sourceData["sex"]) == 1);
        avatarData = new AvatarData((IDictionary)sourceData["avatar_data"]);
        currentReceivedLives = (int)((double)sourceData["current_received_lives"]);
        targetLives = (int)((double)sourceData["target_lives"]);

        // Copies the accepted ids into an array. IsPlayerAlreadyAcceptRequest searches it.
        IList acceptedIdList = (IList)sourceData["accepted_players_id"];
        playersWhoHasAcceptRequest = new int[acceptedIdList.Count];
        for (int i = 0; i < acceptedIdList.Count; ++i)
        {
            playersWhoHasAcceptRequest[i] = (int)((double)acceptedIdList[i]);
        }

        double timePassedAfterSend = (double)sourceData["time_has_passed"];
        send_time = DateTime.Now - TimeSpan.FromSeconds(timePassedAfterSend);

        // Ids of gifts not yet viewed. MessageListener pairs them by index with "gifters_data" to
        // get each gifter's id.
        IList tmpList = (IList)sourceData["not_viewed_gifts"];
        notViewedGifts = new int[tmpList.Count];
        for (int i = 0; i < tmpList.Count; ++i)
        {
            notViewedGifts[i] = (int)((double)tmpList[i]);
        }
    }

    /// <summary>
    /// A linear search of playersWhoHasAcceptRequest. It is true when gifterId appears anywhere in
    /// it.
    /// </summary>
    public bool IsPlayerAlreadyAcceptRequest(int gifterId)
    {
        // if user accept (ask for) given life request, he could not accept (ask for) again and again
        for (int i = 0; i < playersWhoHasAcceptRequest.Length; ++i)
        {
            if (playersWhoHasAcceptRequest[i] == gifterId)
            {
                return true;
            }
        }
        
        return false;
    }

    /// <summary>
    /// ConnectionManager.ClientToken is compared with user ids here, so it serves as the player's
    /// user id.
    /// </summary>
    public bool IsCanGiftLive()
    {
        int currentClientToken = ConnectionManager.ClientToken;

        // All four must hold: the player has lives to give, has not answered this request, the
        // request still needs lives, and it is not the player's own request.
        if (PlayerData.preferences.livesForGift > 0
        && this.IsPlayerAlreadyAcceptRequest(currentClientToken) == false
        && this.IsRequestComplete() == false
        && currentClientToken != userId)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// True once the received lives reach the target. For example, 3 of 3 is complete.
    /// </summary>
    public bool IsRequestComplete()
    {
        return currentReceivedLives >= targetLives;
    }
}

/// <summary>
/// A life gifted to one of the player's own requests. ProcessTakeLife marks it accepted.
/// </summary>
public class ClanGiftedLife
{
    public ClanLiveRequest lifeRequest;
    public int gifterId;
    public int titleId;

    public string userName;
    public AvatarData avatarData;
    public bool is_accepted;
    public DateTime accept_time;
    public bool is_male = true;
    
    /// <summary>
    /// gifter_id comes from the caller, not from data. Only the gifter_* keys are read, and all of
    /// them are required.
    /// </summary>
    public ClanGiftedLife(ClanLiveRequest request, int gifter_id, IDictionary data)
    {
        lifeRequest = request;
        gifterId = gifter_id;
        userName = (string)data["gifter_user_name"];
        titleId = (int)((double)data["gifter_title_id"]);
        avatarData = new AvatarData((IDictionary)data["gifter_avatar_data"]);
        is_male = ((int)((double)data["gifter_gender"]) == 1);
        // Stays false, and accept_time stays default, until ProcessTakeLife succeeds.
        is_accepted = false;
    }
}

public class ClanManager
{
    /// <summary>
    /// The command name sent by GetClanInfo.
    /// </summary>
    private const string GET_CLAN_INFO = "get_clan_info";

    /// <summary>
    /// Static and shared. MessageListener clears and rebuilds this list whenever a message carries
    /// "invite_list".
    /// </summary>
    public static List<ClanInviteRequest> inviteRequests = new List<ClanInviteRequest>();
    /// <summary>
    /// Rebuilt together with giftedLifes, because each gifted life refers to one of these requests.
    /// </summary>
    public static List<ClanLiveRequest> liveRequests = new List<ClanLiveRequest>();
	public static List<ClanGiftedLife> giftedLifes = new List<ClanGiftedLife>();
    /// <summary>
    /// ProcessTakeLife moves entries here from giftedLifes once the server confirms them.
    /// </summary>
    public static List<ClanGiftedLife> acceptedGiftedLifes = new List<ClanGiftedLife>();

    // SERVER MESSAGE then request updated for clan data (in ClanLayer)
    public static void MessageListener(IDictionary messageData)
    {
        // Acts only on "message_data". Its four sections are independent and can arrive in any
        // combination, and they are handled in the order shown.
        if (messageData.Contains("message_data"))
        {
            IDictionary message = (IDictionary)messageData["message_data"];
            if (message.Contains("invite_list"))
            {
                // The list is replaced wholesale, not merged, and the three layers are refreshed
                // after the rebuild.
                inviteRequests.Clear();
                IList inviteRequestList = (IList)message["invite_list"];
                for(int i = 0; i < inviteRequestList.Count; i++)
                {
                    inviteRequests.Add(new ClanInviteRequest((IDictionary)inviteRequestList[i]));
                }
                
                ChatMainButtonsLayer.UpdateUIContent();
                ChatClanControlLayer.UpdateUIContent();
                NavigationLayer.UpdateUIContent();
                
                if (PluginParameters.pluginParameters.isDebugBuild)
                {
                    Debug.Log("Invite list cnt: " + inviteRequests.Count);
                }
            }
            if (message.Contains("live_request_list"))
            {
                // Both lists are cleared together, so gifted lives never point at request objects
                // from an older message.
                liveRequests.Clear();
                giftedLifes.Clear();

                IList liveRequestList = (IList)message["live_request_list"];
                for (int i = 0; i < liveRequestList.Count; ++i)
                {
                    IDictionary liveRequestObject = (IDictionary)liveRequestList[i];
                    ClanLiveRequest liveRequest = new ClanLiveRequest(liveRequestObject);
                    liveRequests.Add(liveRequest);

                    // Gifted lives are built only for the player's own requests. Entry g of
                    // gifters_data is paired with notViewedGifts[g], which supplies the gifter id.
                    if (liveRequest.userId == ConnectionManager.ClientToken && liveRequestObject.Contains("gifters_data"))
                    {
                        IList giftedLifesList = (IList)liveRequestObject["gifters_data"];
                        for (int g = 0; g < giftedLifesList.Count; ++g)
                        {
                            ClanGiftedLife gifted_life = new ClanGiftedLife(liveRequest, liveRequest.notViewedGifts[g], (IDictionary)giftedLifesList[g]);
                            giftedLifes.Add(gifted_life);
                        }
                    }
                }

                ChatMainButtonsLayer.UpdateUIContent();
                ChatClanControlLayer.UpdateUIContent();
                NavigationLayer.UpdateUIContent();

                if (PluginParameters.pluginParameters.isDebugBuild)
                {
                    Debug.Log("Lives requests updated cnt: " + liveRequests.Count + ";  gifted cnt: " + giftedLifes.Count);
                }
            }
            // Handed to OnClanIdChange, which updates the stored clan id.
            if (message.Contains("on_clan_id_changed"))
            {
                // may be when player accepted user invity (from request list)
                OnClanIdChange((IDictionary)message["on_clan_id_changed"]);
            }
            // Handed to OnClanDataChanged, which updates the stored clan data.
            if (message.Contains("on_clan_data_changed"))
            {
                // for refresh panel when change state
                OnClanDataChanged((IDictionary)message["on_clan_data_changed"]);
            }
        }
    }

    /// <summary>
    /// A clan_id of -1 means no clan. The clan object is cleared even when the stored id is already
    /// -1.
    /// </summary>
    private static void OnClanIdChange(IDictionary data)
    {
        int newId = Catalogs.GetIntField(data, "clan_id", -1);
        if (newId == -1)
        {
            PlayerData.preferences.clan = null;
        }
		
        // Example: stored -1, new 42 fetches live data, stores 42 and shows the change dialog.
        // Stored 42, new -1 stores -1, leaves any open clan screen for StartMenu, then shows the
        // dialog. "cause" is required whenever the id differs.
        if (PlayerData.preferences.clanId != newId)
        {
            if (PlayerData.preferences.clanId == -1)
            {
                PlayerData.preferences.GetLiveDataFromServer();
            }

            PlayerData.preferences.clanId = newId;
            
            if (PlayerData.preferences.clanId == -1)
            {
                if (BaseLayer.IsDisplayed<ClanLayer>() || BaseLayer.IsDisplayed<ClanLeaderboardsLayer>() || BaseLayer.IsDisplayed<ClanMembersLayer>() || BaseLayer.IsDisplayed<ClanDailyQuestLayer>())
                {
                    BaseMenu.Show<StartMenu>();
                }
            }
            ClanChangeDialogLayer.ProcessChangeClanId((int)((double)data["cause"]));
        }
    }

    /// <summary>
    /// Refetches live data when asked, clears the clan object for a -1 id, merges non-null
    /// clan_info, then switches the clan chat to clanId, which may be -1.
    /// </summary>
    private static void OnClanDataChanged(IDictionary data)
    {
        if (data.Contains("need_update_gift_lives") && ((bool)data["need_update_gift_lives"]))
        {
            PlayerData.preferences.GetLiveDataFromServer();
        }

        int clanId = Catalogs.GetIntField(data, "clan_id", -1);

        if (clanId == -1)
        {
            PlayerData.preferences.clan = null;
        }

        if (data.Contains("clan_info"))
        {
            if (data["clan_info"] != null)
            {
                // Passes true, which allows SetPlayerClanData to show the quest result dialog.
                SetPlayerClanData((IDictionary)data["clan_info"], true);
            }
        }

        ChatManager.SetClanChat(clanId);
        ChatMainButtonsLayer.UpdateUIContent();
    }

    //it is this player clan (on send message change clan data)
    public static void SetPlayerClanData(IDictionary clan_idict, bool isUpdateFromReceiver = false)
    {
        // Null clears the player's clan. Otherwise the clan is created if needed, and SetInfo
        // merges into the existing object, so sections the dictionary lacks keep their old values.
        if (clan_idict == null)
        {
            PlayerData.preferences.clan = null;
        }
        else 
        {
            if (PlayerData.preferences.clan == null)
            {
                PlayerData.preferences.clan = new Clan();
            }

            PlayerData.preferences.clan.SetInfo(clan_idict);
            // ClanLayer is refreshed only when it shows the player's own clan and not another clan
            // being viewed. Both branches read ClanLayer.instance.
            if(BaseLayer.IsDisplayed<ClanLayer>() || BaseLayer.IsDisplayed<ClanDailyQuestLayer>())
            {
                if (ClanLayer.instance.clanInfo.id == PlayerData.preferences.clan.id)
                {
                    ClanLayer.instance.SetClan(PlayerData.preferences.clan);
                }
                // The quest data is pushed to the menu first, then the layer rebuilds its content
                // state.
                if (BaseLayer.IsDisplayed<ClanDailyQuestLayer>())
                {
                    ClanDailyQuestMenu.SetQuest(PlayerData.preferences.clan);
                    ClanDailyQuestLayer.instance.SetContentState();
                }
            }

            // special - on end contests to show contests result
            if (!(BaseMenu.current_menu is LoginMenuUI) 
                && !(BaseMenu.current_menu is BattleMenuUI) 
                && !(BaseMenu.current_menu is BattleResultMenu) 
                && !(BaseMenu.current_menu is DailyQuestMenu && DailyQuestMenu.IsAllQuestsComplete(DailyQuestMenu.questInfo)) 
                && !(BaseMenu.current_menu is StartAwardsMenu) 
                && !GuideManager.is_guide_in_process
                && clan_idict.Contains("last_quest_data")
                && isUpdateFromReceiver)
            {
                // The result dialog appears only for server-pushed updates that carry
                // last_quest_data. It is held back on the login, battle and battle result menus,
                // the start awards menu, a daily quest menu with every quest complete, and while
                // the guide runs.
                ClanQuestResultDialogLayer.Show(null);
            }
        }
    }

    /// <summary>
    /// Keys and values are index-matched. The three section keys are sent with empty values next to
    /// the clan id, and the response goes to newDelegate.
    /// </summary>
    public static void GetClanInfo(int clanId, ServerResponseDelegate newDelegate)
    {
        ServerOperations.CallUniversallCommand(GET_CLAN_INFO, new string[]{"clan_id", "profile_info", "members_info", "daily_quest_info"}, new string[]{ clanId.ToString(), string.Empty, string.Empty, string.Empty }, newDelegate);
    }

    /// <summary>
    /// Accepting is refused locally when the clan already has ClanCatalog.maxMembersCount members,
    /// and that check needs preferences.clan to be set. Declining is never blocked. The response is
    /// only logged, so inviteRequests changes only when a later message brings a new invite_list.
    /// </summary>
    public static void ProcessInviteRequest(ClanInviteRequest request, bool is_accepted)
    {
        if (is_accepted && PlayerData.preferences.clan.members.Count >= ClanCatalog.maxMembersCount)
        {
            DialogLayer.ShowWithText(Localizations.GetString(LocalizationEnum.k1243), 0.8f);
            return;
        }
        string action = is_accepted ? "accept" : "decline";
        ServerOperations.CallUniversallCommand("process_invite_request", new string[]{"clan_id", "invite_id", "action"}, new string[]{PlayerData.preferences.clanId.ToString(), request.inviteRequestId.ToString(), action}, delegate(string response) 
        {
            if(PluginParameters.pluginParameters.isDebugBuild)
            {
                Debug.Log("ProcessInviteRequest response: " + response);
            }
        });        
    }

    /// <summary>
    /// The requester's id is copied before the asynchronous call. Live data is refetched whatever
    /// the result.
    /// </summary>
    public static void ProcessShareLifes(ClanLiveRequest request)
    {
        int rq_user_id = request.userId;
        ServerOperations.CallUniversallCommand("process_live_request", new string[]{"clan_id", "live_request_id"}, new string[]{PlayerData.preferences.clanId.ToString(), request.liveRequestId.ToString()}, delegate (string response) 
        {
            // retry update player live data
            PlayerData.preferences.GetLiveDataFromServer();

            IDictionary response_json = (IDictionary)MiniJSON_dortador.jsonDecode(response);
            // On "Success", the requester's language codes are fetched, and the first one
            // localizes the push message sent to them. The code indexes lang_codes[0], so it needs
            // at least one code.
            if (response_json.Contains("result") && (string)response_json["result"] == "Success")
            {
                ServerOperations.GetLocaleCodes(rq_user_id.ToString(),
                    delegate(string[] lang_codes) 
                    {
                        string user_code = lang_codes[0];
                        string msg = PlayerData.preferences.playerName + " " + Localizations.GetStringForLang("GaveYouFight", user_code);

                        if (PluginParameters.pluginParameters.isDebugBuild)
                            Debug.Log("Send push (give life) to: " + rq_user_id + ", " + user_code + " - " + msg);

                        ParsePushNotifications.Send(rq_user_id + string.Empty, msg, 209, ConnectionManager.ClientToken.ToString());
                    }); //get lang codes of asking player
            }
        });
    }

    /// <summary>
    /// The request counts as sent unless the response's result is exactly "Failed". A response with
    /// no result also counts as sent.
    /// </summary>
    public static void ProcessAskLifes(System.Action<bool> callback = null)
    {
        ServerOperations.CallUniversallCommand("add_clan_live_request", new string[]{"clan_id"}, new string[]{PlayerData.preferences.clanId.ToString()}, 
            delegate(string response) 
            {
                IDictionary response_json = (IDictionary)MiniJSON_dortador.jsonDecode(response);
                bool is_request_sent = !response_json.Contains("result") || (string)response_json["result"] != "Failed";

                if (callback != null)
                {
                    callback(is_request_sent);
                }
            });
    }

    /// <summary>
    /// Reports the gift as viewed. On "Success", it applies any returned live_data, moves the gift
    /// from giftedLifes to acceptedGiftedLifes with its accept time, and refreshes the chat control
    /// layer. Any other result leaves everything unchanged.
    /// </summary>
    public static void ProcessTakeLife(ClanGiftedLife gifted_life, System.Action<bool> callback = null)
    {
        ServerOperations.CallUniversallCommand("on_gift_live_viewed", new string[] { "clan_id", "live_request_id", "gift_user_id" }, new string[] { PlayerData.preferences.clanId.ToString(), gifted_life.lifeRequest.liveRequestId.ToString(), gifted_life.gifterId.ToString() }, delegate(string response)
        {
            IDictionary response_json = (IDictionary)MiniJSON_dortador.jsonDecode(response);
            if (response_json.Contains("result") && (string)response_json["result"] == "Success")
            {
                if (response_json.Contains("live_data"))
                {
                    PlayerData.preferences.ParseLiveData((IDictionary)response_json["live_data"]);
                }
                giftedLifes.Remove(gifted_life);
                gifted_life.is_accepted = true;
                gifted_life.accept_time = DateTime.Now;
                acceptedGiftedLifes.Add(gifted_life);

                ChatClanControlLayer.UpdateUIContent();
            }
        });
    }

    /// <summary>
    /// A request is allowed only when the player has no lives and no health subscription, has no
    /// unviewed gifts, and has no own request younger than ClanCatalog.lifeRequestDelay seconds.
    /// </summary>
    public static bool CanMakeLifesRequest()
    {
        if (PlayerData.preferences.LivesCount > 0 || PlayerData.preferences.healthSubscription > 0)
        {
            return false;
        }

        if (giftedLifes.Count > 0)
        {
            return false;
        }

        for (int i = 0; i < liveRequests.Count; ++i)
        {
            if (liveRequests[i].userId == ConnectionManager.ClientToken)
            {
                // check time before show allow
                if ((DateTime.Now - liveRequests[i].send_time).TotalSeconds < ClanCatalog.lifeRequestDelay)
                {
                    return false;
                }
            }
        }

        return true;
    }
}

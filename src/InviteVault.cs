/*
 * Remembers, per server id, the localized outcome text and the time of the last battle invite sent
 * to that player, and sends new invites. TrySendInvite stores each server answer through
 * AddInviteStatus. Callers read it with GetInviteStatus and use IsLastInviteOld to let a result
 * expire after one minute. Within this class the two static dictionaries are written and removed
 * together, so they hold the same keys.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class InviteVault
{
    public static Dictionary<int, string> lastInviteResult = new Dictionary<int, string>();
    public static Dictionary<int, DateTime> lastInviteDate = new Dictionary<int, DateTime>();

    public static void AddInviteStatus(int serverId, string inviteResult)
    {
        if (lastInviteResult.ContainsKey(serverId))
        {
            lastInviteDate[serverId] = DateTime.Now;
            lastInviteResult[serverId] = inviteResult;
        }
        else
        {
            lastInviteDate.Add(serverId, DateTime.Now);
            lastInviteResult.Add(serverId, inviteResult);
        }
    }

    /// <summary>
    /// Returns true whenever a date is stored for the id, however old; expiry is handled only by
    /// IsLastInviteOld.
    /// </summary>
    public static bool IsNeedCheckStatus(int serverId)
    {
        if (lastInviteDate.ContainsKey(serverId))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Returns false for an invite under one minute old; otherwise drops both entries and returns
    /// true, as it also does when no entry exists. An invite sent 45 seconds ago gives 0.75
    /// minutes, so false; one sent 70 seconds ago is cleared and gives true.
    /// </summary>
    public static bool IsLastInviteOld(int serverId)
    {
        if (lastInviteDate.ContainsKey(serverId))
        {
            TimeSpan timeDifference = DateTime.Now - lastInviteDate[serverId];
            if (timeDifference.TotalMinutes < 1)
            {
                return false;
            }
            else
            {
                lastInviteResult.Remove(serverId);
                lastInviteDate.Remove(serverId);
            }
        }
        return true;
    }

    public static string GetInviteStatus(int serverId)
    {
        if (lastInviteResult.ContainsKey(serverId))
        {
            return lastInviteResult[serverId];
        }
        return string.Empty;
    }

    /// <summary>
    /// Returns true once the request is sent, not when it succeeds; the answer arrives later in the
    /// callback. With no lives and no subscription nothing is sent, the no-battles dialog is shown
    /// and false is returned.
    /// </summary>
    public static bool TrySendInvite(int serverId, Action onServerResponse)
    {
        if (PlayerData.preferences.LivesCount > 0 || PlayerData.preferences.healthSubscription > 0)
        {
            ServerOperations.SendBattleInviteNotification(serverId.ToString(), delegate(string jsonString)
            {
                string parsedResponse = jsonString;
                // The reply is split on '#' with the status first; PlayerOffline and WrongId
                // replies also read the second part, which goes into the push text.
                string[] split = parsedResponse.Split('#');
                string answerStatus = string.Empty;
                if (split[0] == "InviteSuccess")
                {
                    answerStatus = Localizations.GetString(LocalizationEnum.FAF_TEXT_REQUEST_SEND);
                }
                else if (split[0] == "PlayerBusy")
                {
                    answerStatus = Localizations.GetString(LocalizationEnum.TOST_TEXT_HERO_IN_BATTLE);
                }
                else if (split[0] == "PlayerOffline" || split[0] == "WrongId")
                {
                    // An offline or unknown player gets the same sent text as a success, and a
                    // social battle request is tried first; a push is sent only when that returns
                    // false.
                    answerStatus = Localizations.GetString(LocalizationEnum.FAF_TEXT_REQUEST_SEND);
                    if (!FriendsManager.TrySendSocialRequestToBattle(serverId))
                    {
                        ParsePushNotifications.Send(serverId.ToString(), PlayerData.preferences.playerName + " " + split[1], 208, ConnectionManager.ClientToken.ToString());
                    }
                }

                // Any unrecognized status stores an empty string, and stored text is lowercased.
                InviteVault.AddInviteStatus(serverId, answerStatus.ToLower());

                if (onServerResponse != null)
                {
                    onServerResponse.Invoke();
                }
            });

            return true;
        }
        else
        {
            NotEnoughBattlesDialogLayer.ShowDialog(null);
            ServerOperations.SendStatisticsEvent(ServerOperations.ServerStatEvents.ShowNoLives, 7);
            return false;
        }
    }
}

/*
 * Routes map points to their dialogs and server calls and keeps the player's per-point progress in
 * sync with the server. ProcessInterface picks a dialog state from the player's level, point
 * cooldowns and point type. It then either opens a dialog through OpenInterace or starts the point
 * on the server with ProcessMapPoint. Server replies update gold, crystals and cooldown timers in
 * PlayerData.preferences, and a short lock keeps gold and crystal points from being requested
 * twice at once. OnUpdateMapPointsFromServerReceived and ParseMapProgress turn server progress
 * data into Progress values, and the former queues mission notifications when a win count first
 * reaches a requirement.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using static MiniJSON_dortador;

public class MapInfo
{
    /// <summary>
    /// CustomBattle is pinned to 10 and GuardianBattle is 11.
    /// </summary>
    public enum MapPointsType
    {
        RandomBattle,
        MonsterBattle,
        TournamentBattle,
        LordBattle,
        Gold,
        Crystals,
        Chest,
        Wheel,
        GuideBattle,
        RandomDuel,
        CustomBattle = 10,
        GuardianBattle
    }

    /// <summary>
    /// Gives the prefix for each type up to GuideBattle, with LordBattle mapping to "Master_".
    /// RandomDuel, CustomBattle and GuardianBattle fall through to an empty string.
    /// </summary>
    public static string MapPointsTypeString(MapPointsType type)
    {
        switch (type)
        {
            case MapPointsType.RandomBattle:
                return "Random_";
            case MapPointsType.MonsterBattle:
                return "Monster_";
            case MapPointsType.TournamentBattle:
                return "Tournament_";
            case MapPointsType.LordBattle:
                return "Master_";
            case MapPointsType.Gold:
                return "Gold_";
            case MapPointsType.Crystals:
                return "Crystal_";
            case MapPointsType.Chest:
                return "Chest_";
            case MapPointsType.Wheel:
                return "Wheel_";
            case MapPointsType.GuideBattle:
                return "Guide_";
        }
        return string.Empty;
    }

    /// <summary>
    /// Wins and losses the server reports for one map point.
    /// </summary>
    public struct Progress
    {
        public int winCount;
        public int loseCount;
    }

    /// <summary>
    /// Together these lock gold and crystal requests: the lock is set when a request starts and
    /// cleared by its successful response or, at the latest, by the 5-second timer.
    /// </summary>
    static TimerUnit resourceTimer = null;
    static bool isResourceOperationInProcess = false;

    /// <summary>
    /// The Crixus guide check comes first and cannot be skipped, while the equipment guide is
    /// bypassed when isCanIgnoreEquipment is true. Each layer is shown before SetMapPoint fills it.
    /// Gold and crystal points open without a click sound. Every type not named here, such as
    /// MonsterBattle, Chest or CustomBattle, uses CustomDialogLayer.
    /// </summary>
    public static void OpenInterace(MapCatalog.MapPoint point, BaseMapDialog.DialogState dialogState, bool isCanIgnoreEquipment = false)
    {
        if (GuideNeedEquipToKillCrixusLayer.IsNeedShow(point))
        {
            GuideNeedEquipToKillCrixusLayer.Show();
            return;
        }
        if (GuideNeedEquipToKillMapPointLayer.IsNeedShow(point, dialogState) && !isCanIgnoreEquipment)
        {
            BaseLayer.Show<GuideNeedEquipToKillMapPointLayer>();
            return;
        }

        if (point.type == MapPointsType.Gold)
        {
            BaseLayer.Show<MapGoldDialoglayer>();
            MapGoldDialoglayer.SetMapPoint(point, dialogState);
        }
        else if (point.type == MapPointsType.Crystals)
        {
            BaseLayer.Show<MapCrystalsDialogLayer>();
            MapCrystalsDialogLayer.SetMapPoint(point, dialogState);
        }
        else if (point.type == MapPointsType.RandomBattle)
        {
            PlaySound.playSound("menu/ButtonClick", 1f, false, 1f);
            BaseLayer.Show<MapRandomDialogLayer>();
            MapRandomDialogLayer.SetMapPoint(point, dialogState);
        }
        else if (point.type == MapPointsType.GuardianBattle)
        {
            PlaySound.playSound("menu/ButtonClick", 1f, false, 1f);
            BaseLayer.Show<MapGuardianDialogLayer>();
            MapGuardianDialogLayer.SetMapPoint(point, dialogState);
        }
        else
        {
            PlaySound.playSound("menu/ButtonClick", 1f, false, 1f);
            BaseLayer.Show<CustomDialogLayer>();
            CustomDialogLayer.SetMapPoint(point, dialogState);
        }
    }

    /// <summary>
    /// Checks run in priority order. A level below titleNeeded wins over everything, then any
    /// stored map timer for the point, which counts by key presence alone, whatever its time.
    /// Chest, tournament, custom, guardian and random points ask the player to choose, and the rest
    /// go to the server. A MonsterBattle point with no timer opens the processing dialog and runs
    /// ProcessMapPoint. A Gold or Crystals point skips both the cooldown check and the dialog and
    /// goes straight to the server.
    /// </summary>
    public static void ProcessInterface(string pointId)
    {
        MapCatalog.MapPoint point = MapCatalog.GetPoint(pointId);

        if (point.titleNeeded > PlayerData.preferences.level)
        {
            OpenInterace(point, BaseMapDialog.DialogState.TitleMismatch);
        }
        else if (point.type != MapPointsType.Gold && point.type != MapPointsType.Crystals && PlayerData.preferences.mapTimers.ContainsKey(pointId))
        {
            OpenInterace(point, BaseMapDialog.DialogState.AwardInCooldown);
        }
        else if (point.type == MapPointsType.Chest || point.type == MapPointsType.TournamentBattle || point.type == MapPointsType.CustomBattle || point.type == MapPointsType.GuardianBattle || point.type == MapPointsType.RandomBattle)
        {
            OpenInterace(point, BaseMapDialog.DialogState.ChooseAction);
        }
        else
        {
            if (point.type != MapPointsType.Gold && point.type != MapPointsType.Crystals)
            {
                OpenInterace(point, BaseMapDialog.DialogState.ProcessingOnServer);
            }

            ProcessMapPoint(point.id);
        }
    }

    /// <summary>
    /// Gold and crystal requests are dropped while the lock is held, so double taps send one
    /// request. The callback treats any result other than Failed as success and clears the lock. On
    /// failure or a missing result, the lock stays until its timer fires and the start menu is
    /// shown.
    /// </summary>
    public static void ProcessMapPoint(string pointId, ResultAction action = null)
    {
        MapCatalog.MapPoint processedPoint = MapCatalog.GetPoint(pointId);
        if (processedPoint.type == MapPointsType.Gold || processedPoint.type == MapPointsType.Crystals)
        {
            if (isResourceOperationInProcess)
            {
                return;
            }
            StartResourceLockTimer();
        }

        ServerOperations.CallUniversallCommand("start_map_point", new string[] { "point_id" }, new string[] { pointId },
            delegate(string response)
            {
                IDictionary serverData = (IDictionary)MiniJSON_dortador.jsonDecode(response);

                if (serverData.Contains("result") && (string)serverData["result"] != "Failed")
                {
                    StopResourceLockTimer();

                    string result = (string)(serverData["result"]);

                    if (result == "NextStage")
                    {
                        Debug.Log("Answer received");
                    }

                    if (result == "AddGold")
                    {
                        AddGoldOnMap(pointId, (int)(double)(serverData["new_gold_count"]));
                    }

                    if (result == "AddCrystals")
                    {
                        AddCrystalsOnMap(pointId, (int)(double)(serverData["new_crystal_count"]));
                    }

                    // TimerData is a number of seconds from now: 90 stores a cooldown ending 90
                    // seconds later, and the dialog is then reopened in the cooldown state.
                    if (result == "UpdateTimer")
                    {
                        float newTime = (float)(double)serverData["TimerData"];
                        PlayerData.preferences.mapTimers[pointId] = DateTime.Now.AddSeconds(newTime);

                        OpenInterace(processedPoint, BaseMapDialog.DialogState.AwardInCooldown);
                    }
                }
                else
                {
                    Debug.Log("Process map point failed");
                    BaseMenu.Show<StartMenu>();
                }

                // Timing ends in the callback on both success and failure; it is started right
                // after the request is issued.
                GoogleAnalytics.EndTimingEvent("server", "process_point_on_server", string.Empty);
            }
            );
        GoogleAnalytics.StartTimingEvent("server", "process_point_on_server");
        GooglePlayServiceEvents.OnStartBattle(processedPoint);
    }

    /// <summary>
    /// The delta is taken before SetGoldWithAnimation, so it compares against the count held before
    /// this reply: holding 500 with a new count of 650 gives a firework for 150. The cooldown and
    /// the local push both use the point's delay, which the push truncates to whole seconds.
    /// </summary>
    private static void AddGoldOnMap(string pointId, int newGoldCount)
    {
        int goldDelta = newGoldCount - PlayerData.preferences.goldCount;
        PlayerData.preferences.SetGoldWithAnimation(newGoldCount);
        PlayerData.preferences.mapTimers[pointId] = DateTime.Now.AddSeconds(MapCatalog.GetPoint(pointId).delay);
        MapController.GetMarkerObject(pointId).GetComponent<MapMarker>().MakeFirework(goldDelta);

        if (ParsePushNotifications.IsCanSendPushes())
        {
            ParsePushNotifications.SendLocalPush(Localizations.GetString(LocalizationEnum.FP_TEXT_GOLD_AVAILABLE), 204, (int)MapCatalog.GetPoint(pointId).delay);
        }

        CustomAnalytics.GetTreasureOnMap("gold", pointId, "gold", goldDelta);
    }

    /// <summary>
    /// Mirrors AddGoldOnMap for crystals, with its own push text and id.
    /// </summary>
    private static void AddCrystalsOnMap(string pointId, int newCrystalCount)
    {
        int crystalDelta = newCrystalCount - PlayerData.preferences.crystallsCount;
        PlayerData.preferences.SetCrystalWithAnimation(newCrystalCount);
        PlayerData.preferences.mapTimers[pointId] = DateTime.Now.AddSeconds(MapCatalog.GetPoint(pointId).delay);
        MapController.GetMarkerObject(pointId).GetComponent<MapMarker>().MakeFirework(crystalDelta);


        if (ParsePushNotifications.IsCanSendPushes())
        {
            ParsePushNotifications.SendLocalPush(Localizations.GetString(LocalizationEnum.FP_TEXT_CRYSTAL_AVAILABLE), 205, (int)MapCatalog.GetPoint(pointId).delay);
        }

        CustomAnalytics.GetTreasureOnMap("crystals", pointId, "crystal", crystalDelta);
    }

    /// <summary>
    /// Stopping any running timer before adding the new one keeps a single 5-second expiry.
    /// </summary>
    private static void StartResourceLockTimer()
    {
        isResourceOperationInProcess = true;
        Timer.Stop(ref resourceTimer);

        resourceTimer = Timer.Add(5, () =>
        {
            isResourceOperationInProcess = false;
        });
    }

    private static void StopResourceLockTimer()
    {
        isResourceOperationInProcess = false;
        Timer.Stop(ref resourceTimer);
    }

    /// <summary>
    /// Does nothing when points_data is absent. For each updated point, missing win or lose counts
    /// default to 0, and the stored progress is compared with the new wins before it is
    /// overwritten. Preferences are saved and content refreshed once per point, inside the loop.
    /// </summary>
    public static void OnUpdateMapPointsFromServerReceived(IDictionary commandDictionary)
    {
        if (commandDictionary.Contains("points_data"))
        {
            IDictionary pointsData = (IDictionary)commandDictionary["points_data"];
            IList updatedPoints = (IList)pointsData["updated_points"];
            for (int i = 0; i < updatedPoints.Count; ++i)
            {
                IDictionary point = (IDictionary)updatedPoints[i];
                string pointId = (string)point["id"];
                IDictionary data = (IDictionary)point["data"];
                int battlesWin = 0;
                int battlesLoose = 0;

                if (data.Contains("win"))
                {
                    battlesWin = (int)(double)data["win"];
                }
                if (data.Contains("lose"))
                {
                    battlesLoose = (int)(double)data["lose"];
                }

                MapInfo.Progress pointProgress = PlayerData.preferences.MapPointProgress(pointId);
                MapCatalog.MapPoint p = MapCatalog.GetPoint(pointId);
                // Every point that lists this one among its conditions is checked, so a point
                // required by several others can queue several notifications. One fires only when
                // the stored wins were below the requirement and the new wins reach it, the main
                // guide is over, and the point is not Knight_0_0 or Monster_0_0. For example,
                // stored 2, needed 3 and new 3 queues one; stored 3 queues none.
                foreach (MapCatalog.MapPoint point1 in MapCatalog.points)
                {
                    if (point1.conditions != null && point1.conditions.ContainsKey(p.id))
                    {
                        if (pointProgress.winCount < point1.conditions[pointId].needWinCount)
                        {
                            if (battlesWin >= point1.conditions[pointId].needWinCount && GuideManager.IsMainGuideEnded() && p.id != "Knight_0_0" && p.id != "Monster_0_0")
                            {
                                // Only Knight, Tournament and Monster icons produce a
                                // notification.
                                switch (p.icon)
                                {
                                    case MapCatalog.IconType.Knight:
                                        InGameNotifications.AddToQueue(InGameNotifications.Type.KnightMissionCompeted, pointId, p.level);
                                        break;
                                    case MapCatalog.IconType.Tournament:
                                        InGameNotifications.AddToQueue(InGameNotifications.Type.TournamentMissionCompleted, pointId, p.level);
                                        break;
                                    case MapCatalog.IconType.Monster:
                                        InGameNotifications.AddToQueue(InGameNotifications.Type.MonsterMissionCompleted, pointId, p.level);
                                        break;
                                }
                            }
                        }
                    }
                }

                // True when the server reports more wins than are stored, for example 2 stored and
                // 3 received. Equal or fewer wins select OnLoseBattle.
                bool isFirstWin = pointProgress.winCount < battlesWin;
                // Progress is a struct, so this changed copy must be written back into mapProgress
                // below.
                pointProgress.winCount = battlesWin;
                pointProgress.loseCount = battlesLoose;
                if (PlayerData.preferences.mapProgress.ContainsKey(pointId))
                {
                    PlayerData.preferences.mapProgress[pointId] = pointProgress;
                }
                else
                {
                    PlayerData.preferences.mapProgress.Add(pointId, pointProgress);
                }

                GamePreferences.UpdateAvailableContent();
                GamePreferences.SavePreferences();
                GamePreferences.UpdateNewContentUIBadges();

                if (isFirstWin)
                {
                    GooglePlayServiceEvents.OnWinBattle();
                }
                else
                {
                    GooglePlayServiceEvents.OnLoseBattle();
                }
            }
        }
    }

    /// <summary>
    /// Null input yields an empty dictionary. Each entry's win and lose counts default to 0 when
    /// absent, and numbers are unboxed as double before being truncated to int.
    /// </summary>
    public static Dictionary<string, MapInfo.Progress> ParseMapProgress(IDictionary data)
    {
        Dictionary<string, MapInfo.Progress> parsedData = new Dictionary<string, MapInfo.Progress>();
        if (data != null)
        {
            foreach (string key in data.Keys)
            {
                int winCount = 0;
                if (((IDictionary)(data[key])).Contains("win"))
                {
                    winCount = (int)(double)((IDictionary)(data[key]))["win"];
                }
                int loseCount = 0;
                if (((IDictionary)(data[key])).Contains("lose"))
                {
                    loseCount = (int)(double)((IDictionary)(data[key]))["lose"];
                }

                parsedData.Add(key, new MapInfo.Progress() { winCount = winCount, loseCount = loseCount });
            }
        }
        return parsedData;
    }
}

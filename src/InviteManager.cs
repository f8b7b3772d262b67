/*
 * Handles quick-battle invites on the client. ProcessInviteCommand turns an incoming server
 * command into the incoming-request layer. A sliding on-screen shortcut lets the player queue for
 * a quick invite. CreateQuickBattleShortcut builds the shortcut object that ShowShortcut,
 * HideShortcut and SyncronizeWithChatShortcut then move, so it must run before any of them.
 * Clicking the shortcut opens a waiting dialog, marks the player ready and InQueue, and sends
 * change_ready_status; the response either swaps the dialog to a no-inviters message or hides it,
 * and in both cases hides the shortcut.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using System;
using static MiniJSON_dortador;
using System.Text;

public class InviteManager
{
    /// <summary>
    /// Static, so each shortcut click overwrites it; the fader and hide delegates read this field
    /// when they run, not the dialog that existed when they were created.
    /// </summary>
    public static DialogWindow dialog = null;

    /// <summary>
    /// True from the ready-status request until its response arrives; while it is set, a fader
    /// click does not close the waiting dialog.
    /// </summary>
    public static bool isOperationInProgress = false;

    public enum InviteType
    {
        QuickInvite,
        DirectInvite
    }

    public static GameObject shortcutObject = null;
    public static TimerUnit shortcutTimer = null;
    public static bool isShortcutShowed = false;

    /// <summary>
    /// Drops the invite while the player is in a game or in the queue, or while any of the listed
    /// layers is on screen. Otherwise the invite is shown only if at least one life or a health
    /// subscription remains. Nothing is queued, so a dropped invite is lost.
    /// </summary>
    public static void ProcessInviteCommand(IDictionary commandData)
    {
        if (PlayerData.preferences.onlineStatus == AvailabilityStatus.InGame || PlayerData.preferences.onlineStatus == AvailabilityStatus.InQueue)
        {
            return;
        }

        if (BaseLayer.IsDisplayed<BattleResultLayer>() || BaseLayer.IsDisplayed<IncomingBattleRequestLayer>() || BaseLayer.IsDisplayed<ChestLayer>() || BaseLayer.IsDisplayed<TournamentGridLayer>() || BaseLayer.IsDisplayed<DailyRewardDialogLayer>() || BaseLayer.IsDisplayed<DailyQuestLayer>())
        {
            return;
        }

        if (PlayerData.preferences.LivesCount >= 1 || PlayerData.preferences.healthSubscription > 0)
        {
            // invite_type is unboxed as a double, as JSON numbers arrive, then truncated to int
            // and cast, so 0 gives QuickInvite and 1 gives DirectInvite.
            IncomingBattleRequestLayer.ShowFor((IDictionary)(commandData["player_data"]), (InviteType)(int)((double)commandData["invite_type"]));
            PlaySound.playSound("Horn", 1, false, 1);
            ServerOperations.SendStatisticsEvent(ServerOperations.ServerStatEvents.QuickInviteReceived, 1);
        }
    }

    public static void CreateQuickBattleShortcut()
    {
        shortcutObject = SpriteCreator.CreateSpriteFromAtlas("QuickInviteAccept", "Atlases/Interface2", "battle_blue.png", new Vector2(0, 0.5f), 1.0f);
        shortcutObject.AddComponent<ScaleScript>().Initialize(0.75f, 1.0f, 1.2f, ScaleScript.ScaleType.PinPong);
        MouseInput.MakeButton(shortcutObject, 1.0f, 1.0f, OnQuickIviteClick);
        SpriteCreator.MakeInterfaceLayer(shortcutObject, "Interface");
    }

    private static float GetYPosition()
    {
        return 1.2f;
    }

    public static void ShowShortcut()
    {
        isShortcutShowed = true;

        // Slides the shortcut in from x = -2 to x = 0 over 0.3 seconds; with Unity's SmoothStep an
        // animationTime of 0.5 places it at x = -1.
        Timer.Add(0.3f, (animationTime) =>
        {
            float animationStep = Mathf.SmoothStep(-2f, 0f, animationTime);
            shortcutObject.transform.localPosition = new Vector3(animationStep, GetYPosition(), -0.5f);
        }
        );

        // Cancelling the previous auto-hide timer means a repeated show restarts the full 7-second
        // window instead of hiding early.
        Timer.Stop(ref shortcutTimer);

        shortcutTimer = Timer.Add(7.0f, () =>
        {
            // The flag check stops the timer from sliding the shortcut out a second time if it was
            // already hidden.
            if (isShortcutShowed)
            {
                HideShortcut();
            }
        });
    }

    public static void HideShortcut()
    {
        isShortcutShowed = false;
        Timer.Add(0.3f, (animationTime) =>
        {
            float animationStep = Mathf.SmoothStep(0f, -2f, animationTime);
            shortcutObject.transform.localPosition = new Vector3(animationStep, GetYPosition(), -0.5f);
        }
        );
    }

    /// <summary>
    /// When the chat shortcut state is false the quick shortcut slides from x = 0 to x = 2, and
    /// when it is true it slides back to 0; nothing moves while the shortcut is hidden.
    /// </summary>
    public static void SyncronizeWithChatShortcut(bool chatShortcutState)
    {
        if (isShortcutShowed)
        {
            Timer.Add(0.3f, (animationTime) =>
            {
                if (!chatShortcutState)
                {
                    float animationStep = Mathf.SmoothStep(0f, 2f, animationTime);
                    shortcutObject.transform.localPosition = new Vector3(animationStep, GetYPosition(), -0.5f);
                }
                else
                {
                    float animationStep = Mathf.SmoothStep(2f, 0f, animationTime);
                    shortcutObject.transform.localPosition = new Vector3(animationStep, GetYPosition(), -0.5f);
                }
            }
            );
        }
    }

    public static void OnQuickIviteClick(GameObject clickedObject, MouseInput.MouseState currentMouseState)
    {
        // Acts only on ButtonUp, so one press-and-release builds one dialog.
        if (currentMouseState == MouseInput.MouseState.ButtonUp)
        {
            dialog = DialogWindow.NewDialogWindow("QuickInviteInProgress");
            dialog.CreateBackground(6, 2);
            dialog.CreateFader(true, delegate(GameObject clickedObject2, MouseInput.MouseState currentMouseState2)
            {
                if (currentMouseState2 == MouseInput.MouseState.ButtonUp && !isOperationInProgress)
                {
                    dialog.StartHiddingDialog(null);
                }
            });
            dialog.onFinishHidingDelegate = delegate()
            {
                UnityEngine.Object.Destroy(dialog.gameObject);
            };

            GameObject contentObject = new GameObject("ContentObject");

            GameObject waitingContent = WaitingPoints.CreateWaitingPoints("WaitingPoints", true, 0f);
            ZeroLevelMenu.SetParentAndPosition(contentObject, waitingContent, Vector3.zero, false);

            dialog.ContentObject = contentObject;
            dialog.transform.localPosition = new Vector3(0, 0, -40f);
            // INviteni開始         
            isOperationInProgress = true;
            Battle.isReadyToFight = true;
            ServerOperations.ChangeAvailabilityStatus(AvailabilityStatus.InQueue);

            // Sends new_status 1 and is_quickInvite true, with names and values given in parallel
            // arrays.
            ServerOperations.CallUniversallCommand("change_ready_status", new string[] { "new_status", "is_quickInvite" }, new string[] { "1", "true" },
                delegate(string serverResponse)
                {
                    isOperationInProgress = false;

                    IDictionary deserializedData = (IDictionary)MiniJSON_dortador.jsonDecode(serverResponse);

                    // A response without a result key leaves the dialog open. Because
                    // isOperationInProgress is already cleared, the player can still dismiss it
                    // with the fader.
                    if (deserializedData.Contains("result"))
                    {
                        string result = (string)deserializedData["result"];

                        // No opponent was found, so the ready flag and InQueue status set before
                        // the request are rolled back. The waiting points are then replaced by a
                        // no-inviters label inside the same dialog.
                        if (result == "opponent_not_finded")
                        {
                            Battle.isReadyToFight = false;
                            ServerOperations.ChangeAvailabilityStatus(AvailabilityStatus.Online);

                            UnityEngine.Object.DestroyImmediate(dialog.ContentObject);

                            contentObject = new GameObject("ContentObject");

                            GameObject text = SpriteCreator.createTextLabel("Label", Localizations.GetString(LocalizationEnum.FAF_TEXT_NO_INVITERS), 0.12f, TextAnchor.MiddleCenter, TextAlignment.Center, MainMenu.GetBrownColor(1f));
                            ZeroLevelMenu.SetParentAndPosition(contentObject, text, Vector3.zero, false);

                            dialog.ContentObject = contentObject;
                        }
                        else
                        {
                            dialog.StartHiddingDialog(null);
                        }
                    }

                    // Runs for every response, whatever the result.
                    HideShortcut();
                });
        }
    }
}

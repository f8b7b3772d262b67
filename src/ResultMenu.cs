/*
 * Shows the post-battle screen with win and loss totals and a column of result rows that appear
 * one after another. OpenMenu, behind the loading screen, parses the server result list into
 * ResultRowData, builds the menu once and attaches it with the menus beside it. When the menu is
 * shown, OnResultBattleMenuShowing rebuilds the rows from the parsed data, hides them and starts a
 * chain in which each row's show animation calls ShowNextRow for the following one. A tap on the
 * large invisible button calls ForceShowResultRows, which reveals the rest at once. OnMenuHidding
 * tears everything down, so the next OpenMenu builds it afresh.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

/// <summary>
/// Меню информации результата завершения сражения
/// </summary>
public class ResultMenu : MonoBehaviour
{
    /// <summary>
    /// Главный объект меню
    /// </summary>
    static GameObject resultMenu;

    /// <summary>
    /// Объект, в котором находяться объекты отображений результатов
    /// </summary>
    static GameObject resultRowsParentObject;

    /// <summary>
    /// Static handles to the count labels and their panels, assigned while CreateBattleResultMenu
    /// builds the menu.
    /// </summary>
    public static TextMesh losesLabelTextMesh;
    public static TextMesh winsLabelTextMesh;
    public static GameObject winMainObject;
    public static GameObject loseMainObject;

    /// <summary>
    /// True from the showing callback until the hiding callback.
    /// </summary>
    public static bool isMenuShowing = false;

    /// <summary>
    /// The same name is used to build, attach, detach and unregister the menu, so all of these stay
    /// in step.
    /// </summary>
    static string interfaceName = "ResultMenu";

    /// <summary>
    /// Список с данными для отображения
    /// </summary>
    static List<ResultRowData> results = new List<ResultRowData>();

    /// <summary>
    /// Список строк с данными, видимыми пользователю
    /// </summary>
    static List<ResultRow> resultRows = new List<ResultRow>();

    /// <summary>
    /// Index of the next row to animate. It keeps counting past the last row, and every check
    /// compares it against resultRows.Count.
    /// </summary>
    static int showedRowCount = 0;

    /// <summary>
    /// Set again on every showing. When true, hiding unloads the skills atlas and unused assets.
    /// </summary>
    public static bool isNeedUnloadAtlases = true;

    /// <summary>
    /// Открывает меню статистики сражения
    /// </summary>
    public static void OpenMenu(IDictionary resultList = null)
    {
        // The work runs as a callback of the loading screen: parse first, build the menu only if
        // none exists, attach the zero-level menu, player model and this menu at levels 0, 1 and
        // 2, then hide the loading screen.
        LoadingMenu.OpenMenu(
            () =>
            {
                ParseResults(resultList);
                if (resultMenu == null)
                {
                    CreateBattleResultMenu(interfaceName);
                }
                MenuProcessor.AttachInterface(0, "ZeroLevelMenu", false);
                MenuProcessor.AttachInterface(1, "PlayerModel", false);
                MenuProcessor.AttachInterface(2, interfaceName, false);
                LoadingMenu.Hide();
            }
        );
    }

    /// <summary>
    /// Rebuilds results from the "result_list" entry. If the argument is null or has no such key,
    /// the list stays empty and no rows appear.
    /// </summary>
    static void ParseResults(IDictionary resultList)
    {
        // Default row colour: green, from the byte values 37, 152, 0.
        Color defaultColor = new Color(37f / 255f, 152f / 255f, 0);
        results.Clear();
        if (resultList != null && resultList.Contains("result_list"))
        {
            foreach (IDictionary r in (IList)resultList["result_list"])
            {
                ResultRowData rd;
                rd = new ResultRowData();
                if (r.Contains("name"))
                {
                    rd.name = (string)r["name"];
                }
                if (r.Contains("loc"))
                {
                    // When both "name" and "loc" are present, the localized string wins because it
                    // is assigned second.
                    rd.name = Localizations.GetString((string)r["loc"]);
                }
                if (r.Contains("val"))
                {
                    // The value must arrive boxed as a double for this unboxing cast. It is
                    // truncated toward zero, so 12.7 becomes 12.
                    rd.count = (int)(double)r["val"];
                }
                rd.color = defaultColor;
                if (r.Contains("color"))
                {
                    IDictionary color = (IDictionary)r["color"];
                    // A custom colour is used only if all three channels are present. The
                    // three-argument Color constructor leaves alpha at 1.
                    if (color.Contains("r") && color.Contains("g") && color.Contains("b"))
                    {
                        rd.color = new Color((float)(double)color["r"],
                            (float)(double)color["g"], (float)(double)color["b"]);
                    }

                }
                results.Add(rd);
            }
        }
    }

    /// <summary>
    /// Создает меню статистики сражения
    /// </summary>
    public static GameObject CreateBattleResultMenu(string menuName)
    {
        // Reuses an interface already registered under this name, and builds a new one only when
        // none is found.
        resultMenu = MenuProcessor.GetInterface(menuName);

        if (resultMenu == null)
        {
            resultMenu = new GameObject(menuName);
            GameObject back_wins = SpriteCreator.CreateSpriteFromAtlas("WinsBackground", "Atlases/Interface2", "back_skin.png", 1);
            back_wins.transform.parent = resultMenu.transform;
            back_wins.transform.localScale = new Vector3(0.8f, 1, 1);
            // Both the background and the wins group are placed at one quarter of the first third
            // of the screen width. They are re-placed on every screen resize through the
            // tracked-object callback.
            OnResize.AddTrackedObject(back_wins.transform,
                delegate (Transform objectTransform)
                {
                    objectTransform.localPosition = new Vector3(SpriteCreator.getRealXCoordinate(0) + SpriteCreator.getRealSizeX(0.3333f) / 4f * 1, -4.3f, -0.1f);
                });
            
            winMainObject = new GameObject("WinMainObject");
            ZeroLevelMenu.SetParentAndPosition(resultMenu, winMainObject, delegate(Transform obj)
            {
                obj.localPosition = new Vector3(SpriteCreator.getRealXCoordinate(0) + SpriteCreator.getRealSizeX(0.3333f) / 4f * 1, -4.3f, -0.1f);
            });
            
            GameObject win_icon = SpriteCreator.CreateSpriteFromAtlas("WinIcon", "Atlases/Interface2", "statistics_win.png",
                new Vector2(0.0f, 0.5f));
            // The icon's left edge sits 0.4 units inside the left edge of the background sprite,
            // and the count label starts half an icon width to its right.
            ZeroLevelMenu.SetParentAndPosition(winMainObject, win_icon, new Vector3(-SpriteCreator.GetSpriteSize("Atlases/Interface2", "back_skin.png").x / 2f + 0.1f + 0.3f, 0f, -0.1f), false);
            GameObject winCountObject = SpriteCreator.createTextLabel("WinsCount",
                PlayerData.preferences.countWins.ToString(), 0.175f, TextAnchor.MiddleLeft,
                TextAlignment.Left, Color.yellow);
            ZeroLevelMenu.SetParentAndPosition(winMainObject, winCountObject, new Vector3(0f + SpriteCreator.GetSpriteSize("Atlases/Interface2", "statistics_win.png").x / 2f, -0.05f, -0.1f), false);
            winsLabelTextMesh = winCountObject.GetComponent<TextMesh>();

            GameObject back_loses = SpriteCreator.CreateSpriteFromAtlas("LosesBackground", "Atlases/Interface2", "back_skin.png", 1);
            back_loses.transform.parent = resultMenu.transform;
            back_loses.transform.localScale = new Vector3(0.8f, 1, 1);
            OnResize.AddTrackedObject(back_loses.transform,
                delegate(Transform objectTransform)
                {
                    // The loss panel uses three quarters of the same third, so the two panels sit
                    // side by side within it.
                    objectTransform.localPosition = new Vector3(SpriteCreator.getRealXCoordinate(0) + SpriteCreator.getRealSizeX(0.3333f) / 4f * 3, -4.3f, -0.1f);
                });

            loseMainObject = new GameObject("LoseMainObject");
            ZeroLevelMenu.SetParentAndPosition(resultMenu, loseMainObject, delegate(Transform obj)
            {
                obj.localPosition = new Vector3(SpriteCreator.getRealXCoordinate(0) + SpriteCreator.getRealSizeX(0.3333f) / 4f * 3, -4.3f, -0.1f);
            });

            GameObject lose_icon = SpriteCreator.CreateSpriteFromAtlas("LoseIcon", "Atlases/Interface2", "statistics_lose.png",
                new Vector2(0.0f, 0.5f));
            ZeroLevelMenu.SetParentAndPosition(loseMainObject, lose_icon, new Vector3(-SpriteCreator.GetSpriteSize("Atlases/Interface2", "back_skin.png").x / 2f + 0.1f + 0.3f, 0f, -0.1f), false);
            GameObject loseCountObject = SpriteCreator.createTextLabel("LosesCount",
               PlayerData.preferences.countLoses.ToString(), 0.175f, TextAnchor.MiddleLeft,
               TextAlignment.Left, Color.yellow);
            ZeroLevelMenu.SetParentAndPosition(loseMainObject, loseCountObject, new Vector3(0f + SpriteCreator.GetSpriteSize("Atlases/Interface2", "statistics_lose.png").x / 2f, -0.05f, -0.1f), false);
            losesLabelTextMesh = loseCountObject.GetComponent<TextMesh>();

            // This parent is replaced in OnResultBattleMenuShowing each time the menu appears, so
            // rows from an earlier showing never linger.
            resultRowsParentObject = new GameObject("ParentRowsObject");
            resultRowsParentObject.transform.parent = resultMenu.transform;
            resultRowsParentObject.transform.localPosition = new Vector3(0, -2.3f, 0);

            GameObject back = SpriteCreator.CreateSpriteFromAtlas("player_info_back", "Atlases/Interface3",
              "back_drawing.png", 2);

            ZeroLevelMenu.SetParentAndPosition(resultMenu, back, delegate (Transform trackedObj)
            {
                trackedObj.localPosition = new Vector3(ZeroLevelMenu.GetObjectPositionInGroup(0.333f, 0.02f, 1f, 3), -1, 0);
            });

            GameObject clickableColliderObject = new GameObject("ForceShowingCollider");
            // A full-screen-wide, 6.5-unit-tall button that reveals all remaining rows when the
            // press is released.
            MouseInput.MakeButton(clickableColliderObject, SpriteCreator.getRealSizeX(1), 6.5f,
                delegate (GameObject clickedObject, MouseInput.MouseState mouseState)
                {
                    if (mouseState == MouseInput.MouseState.ButtonUp)
                    {
                        ForceShowResultRows();
                    }
                });
            ZeroLevelMenu.SetParentAndPosition(resultMenu, clickableColliderObject, new Vector3(0, -1.8f, 0), false);

            // Registers the showing and hiding callbacks and a close callback. The close callback
            // passes ButtonUp so the state check in CloseResultMenu lets it through.
            MenuProcessor.RegisterInterface(resultMenu,
                OnResultBattleMenuShowing, OnMenuHidding,
                delegate()
                {
                    CloseResultMenu(null, MouseInput.MouseState.ButtonUp);
                });
            // Kept inactive until MenuProcessor attaches it.
            resultMenu.SetActive(false);
        }
        
        return resultMenu;
    }

    public static void OnResultBattleMenuShowing()
    {
        isNeedUnloadAtlases = true;

        isMenuShowing = true;
        //Ставим визуальное представление статуса кнопок в соответствии с общим статусом кнопок (доступны/недоступны)
        ZeroLevelMenu.SetButtonStates(true, true, true, true, true, true);
        ZeroLevelMenu.SetBigStoneVisibleState(false, false, true, false, false);
        ZeroLevelMenu.CreatePlayerAvatarFromPreferences();
        // The final two flags are passed as true and false to the player model menu as they stand.
        PlayerModelMenu.InstantiatePlayerModel(PlayerData.preferences.skins, PlayerData.preferences.weaponDurabilityLevel, PlayerData.preferences.shieldDurabilityLevel, true, false);

        int index = 0;
        float stepHeight = 0.6f;

        if (resultRowsParentObject != null)
        {
            GameObject.Destroy(resultRowsParentObject);
        }

        resultRowsParentObject = new GameObject("ParentRowsObject");
        resultRowsParentObject.transform.parent = resultMenu.transform;
        resultRowsParentObject.transform.localPosition = new Vector3(0, -2.3f, 0);

        resultRows.Clear();
        foreach (ResultRowData rd in results)
        {
            // Rows are built from the parsed data, hidden at once, and parented under the fresh
            // container so that destroying the container removes them all.
            resultRows.Add(ResultRow.CreateResultRow(rd.name, "" + rd.count, rd.color, index));
            resultRows[resultRows.Count - 1].HideLabels();
            GameObject newRow = resultRows[resultRows.Count - 1].gameObject;
            newRow.transform.parent = resultRowsParentObject.transform;
            int rowNumber = index;
            OnResize.AddTrackedObject(newRow.transform,
               delegate (Transform objectTransform)
               {
                   // Uses the row index captured for this row when it was created.
                   int rowIndex = rowNumber;
                   // Centres the column vertically. With 3 rows and a step of 0.6, the rows land
                   // at y = 0.6, 0 and -0.6.
                   objectTransform.localPosition = new Vector3(SpriteCreator.getRealXCoordinate(0.675f),
                       (float)(results.Count - 1) * stepHeight / 2.0f - stepHeight * rowIndex, -0.1f);
               });
            index++;
        }

        // Starts the chain from the first row. Each row's finished animation calls ShowNextRow for
        // the next one.
        showedRowCount = 0;
        ShowNextRow();
    }

    public static void OnMenuHidding()
    {
        ZeroLevelMenu.SetBigStoneVisibleState(true, false, true, true, false);
        isMenuShowing = false;
        ZeroLevelMenu.CreatePlayerAvatarFromPreferences();

        // The skills atlas is unloaded only while the flag is set. It is set on every showing.
        if (isNeedUnloadAtlases)
        {
            SpriteCreator.UnloadAtlasInfo("Atlases/Skills");
            Resources.UnloadUnusedAssets();
        }

        // A pending interstitial is shown at most once here. It is then cleared even if no show
        // callback was supplied.
        if (BannerManager.is_interstitial_need_show)
        {
            if(BannerManager.show_interstitial != null)
            {
                BannerManager.show_interstitial();
                ServerOperations.SendStatisticsEvent(ServerOperations.ServerStatEvents.ShowInterstitional);
            }

            BannerManager.is_interstitial_need_show = false;
            BannerManager.show_interstitial = null;
        }

        // Destroying the menu and unregistering it means the next OpenMenu finds nothing and
        // builds everything again.
        GameObject.Destroy(resultMenu);
        MenuProcessor.UnregisterInterface(interfaceName);
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Закрывает меню результата сражения по клику и переходит в главное меню
    /// </summary>
    /// <param name="clickedObject"> Объект, по которому совершен клик для запуска метода </param>
    /// <param name="currentMouseState"> Текущее состояние мыши </param>
    public static void CloseResultMenu(GameObject clickedObject, MouseInput.MouseState currentMouseState)
    {
        // Only a released press closes the menu. It then swaps this menu for the main menu at
        // level 2 and sets the promo counter to wins.
        if (currentMouseState == MouseInput.MouseState.ButtonUp)
        {
            ZeroLevelMenu.SetBigStoneVisibleState(true, false, true, true, false);
            MenuProcessor.DetachInterface(interfaceName);
            MenuProcessor.AttachInterface(2, "MainMenu", false);
            MainMenu.fb_counter_check = FacebookPromoMenu.CounterType.Wins;
        }
    }

    /// <summary>
    /// Показывает все строки статистики
    /// </summary>
    public static void ForceShowResultRows()
    {
        // Starts every remaining hidden row with no callback and pushes the index to the end. A
        // row still animating from the chain then calls ShowNextRow, which finds nothing left and
        // only increments.
        while (showedRowCount < resultRows.Count)
        {
            if (resultRows[showedRowCount].isLabelHidden)
            {
                resultRows[showedRowCount].StartShowAnimation(null);
            }
            showedRowCount++;
        }
    }

    /// <summary>
    /// Показывает следующую строку резальтата сражения
    /// </summary>
    public static void ShowNextRow()
    {
        // After OnMenuHidding destroys the menu, Unity's overloaded comparison reports it as null,
        // so late animation callbacks stop here.
        if (resultMenu == null)
        {
            return;
        }

        if (showedRowCount < resultRows.Count)
        {
            // The index is advanced after the animation starts, so the callback fired when it ends
            // picks the following row.
            resultRows[showedRowCount].StartShowAnimation(() => ShowNextRow());
        }
        showedRowCount++;
    }

    private void Update()
    {

    }

    /// <summary>
    /// One parsed result entry holding the display name, the whole-number count and the row colour,
    /// copied by value into the results list.
    /// </summary>
    public struct ResultRowData
    {
        public string name;
        public int count;
        public Color color;
    }
}

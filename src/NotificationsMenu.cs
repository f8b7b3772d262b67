/*
 * Builds a notifications menu once and caches it through MenuProcessor, then turns drags on the
 * menu's slider into a scroll offset. OnMouseClick is registered on the slider and only sets
 * flags. Update reads those flags each frame, turns the drag distance into a smoothed offset and
 * calls RepaintRows. All state is static, so every instance of the component shares it. The show
 * callback sets isMenuShowing, which CreateNotificationsRows needs before it touches the row list,
 * and the hide callback clears it.
 */
using UnityEngine;
using System.Collections.Generic;

public class NotificationsMenu : MonoBehaviour
{
    /// <summary>
    /// Row objects that CreateNotificationsRows destroys each time the menu is shown.
    /// </summary>
    public static List<GameObject> createdNotificanions = new List<GameObject>();
    public static bool isMenuShowing = false;
    public static int visibleRowsCount = 4;

    public static GameObject menuObject;
    public static GameObject mainNotificationsRowsObject;

    public static bool isNeedMoveSlider = false;

    /// <summary>
    /// startPosition and endPosition are the drag's start point and current point in world space,
    /// taken from the orthographic camera at its near clip plane.
    /// </summary>
    public static Vector3 startPosition, endPosition;
    /// <summary>
    /// currentSliderOffset is the smoothed offset of the drag in progress, lastOffset is the
    /// smoothing state behind it, and allSliderOffset is the sum of finished drags.
    /// </summary>
    public static Vector2 allSliderOffset, currentSliderOffset, lastOffset;
    /// <summary>
    /// Smoothing weights that sum to 1: each step keeps 75% of the previous offset and adds 25% of
    /// the raw drag distance.
    /// </summary>
    public static float value1 = 0.75f, value2 = 0.25f;

    /// <summary>
    /// Set when the pointer is released or loses focus, so Update keeps easing the offset toward
    /// the last drag positions until it settles.
    /// </summary>
    public static bool isNeedContinue = false;

    public static GameObject CreateNotificationsListMenu(string menuName)
    {
        // Reuses the menu if MenuProcessor already holds one under this name, so everything below
        // runs only when none exists yet.
        menuObject = MenuProcessor.GetInterface(menuName);
        if (menuObject == null)
        {
            menuObject = new GameObject(menuName);

            mainNotificationsRowsObject = new GameObject("MainFriendsObject");
            mainNotificationsRowsObject.transform.parent = menuObject.transform;
            // Row layout is redone whenever OnResize invokes this callback for the rows object.
            OnResize.AddTrackedObject(mainNotificationsRowsObject.transform, (Transform objectTransform) =>
            {
                RepaintRows();
            });
            mainNotificationsRowsObject.transform.localPosition = new Vector3(0, 0, 19);
            //button Close
            GameObject backButton = MainMenu.CreateSmallButton("BackFromNotifications", "close.png", (GameObject clickedObject, MouseInput.MouseState currentMouseState) =>
            {
                // Acts on release only and attaches MainMenu with the same arguments the back
                // callback uses.
                if (currentMouseState == MouseInput.MouseState.ButtonUp)
                {
                    MenuProcessor.AttachInterface(2, "MainMenu", false);
                }
                
            },true);
            backButton.transform.parent = menuObject.transform;
            OnResize.AddTrackedObject(backButton.transform, (Transform objectTransform) =>
            {
                // Keeps the button at the right edge of the screen, inset by
                // getTrueRealSizeX(0.045f), each time OnResize invokes the callback.
                objectTransform.localPosition = new Vector3(SpriteCreator.getRealXCoordinate(1) - SpriteCreator.getTrueRealSizeX(0.045f), 3.5f+0.6f, -0.1f);
            });
            GameObject panel = SpriteCreator.CreateSpriteFromAtlas("TitleBackgroundLeft", "Atlases/Interface2", "back_skin_title.png", new Vector2(1f, 0.5f), 1f, false, false);
            panel.transform.parent = menuObject.transform;
            OnResize.AddTrackedObject(panel.transform, (Transform objectTransform) =>
            {
                objectTransform.localPosition = new Vector3(MainMenu.GetSameCardPosition(1), 3.5f+0.6f, 0f);
            });
            // The same title sprite again, with the opposite horizontal pivot and the last flag
            // set, placed at the same point so the two halves meet there; the title label is
            // parented to this second half.
            panel = SpriteCreator.CreateSpriteFromAtlas("TitleBackgroundRight", "Atlases/Interface2", "back_skin_title.png", new Vector2(0f, 0.5f), 1f, false, true);
            panel.transform.parent = menuObject.transform;
            OnResize.AddTrackedObject(panel.transform, (Transform objectTransform) =>
            {
                objectTransform.localPosition = new Vector3(MainMenu.GetSameCardPosition(1), 3.5f+0.6f, 0f);                
            });

            GameObject menuTitle = SpriteCreator.createTextLabel("MenuTitle", Localizations.GetString(Localizations.StringsEnum.NotificationsTitle), 0.2f, TextAnchor.MiddleCenter, TextAlignment.Center, Color.yellow);
            menuTitle.transform.parent = panel.transform;
            menuTitle.transform.localPosition = new Vector3(0,0 - 0.05f, -0.1f);

            GameObject slider = new GameObject("NotificationsSliderObject");
            slider.transform.parent = menuObject.transform;
            slider.transform.localPosition = new Vector3(MainMenu.GetSameCardPosition(1), -1, 0);
            MouseInput.MakeButton(slider, SpriteCreator.getRealSizeX(0.675f), 8f, OnMouseClick);
            // Moves the collider's center to depth 19, the same local depth as the rows object, so
            // the drag area lines up with the rows.
            slider.GetComponent<BoxCollider>().center = new Vector3(0f, 0.0f, 19f);

            // The callbacks are passed in the same order QuestionaryMenu uses for its showing,
            // hiding and back handlers.
            MenuProcessor.RegisterInterface(menuObject, () =>
                {
                    isMenuShowing = true;
                    ZeroLevelMenu.SetBigStoneVisibleState(false, false, true);
                    CreateNotificationsRows();
                },
                () =>
                {
                    OnMenuClose();
                },
                () =>
                {
                    MenuProcessor.AttachInterface(2, "MainMenu", false);
                });
            // The menu is built hidden and appears only when MenuProcessor attaches it.
            menuObject.SetActive(false);
        }

        return menuObject;
    }

    public static void OnMenuClose()
    {
        isMenuShowing = false;
        ZeroLevelMenu.SetBigStoneVisibleState(true, false, true);
    }

    public static void CreateNotificationsRows()
    {
        // Does nothing until the show callback has set isMenuShowing.
        if (!isMenuShowing)
        {
            return;
        }

        for (int i = 0; i < createdNotificanions.Count; i++)
        {
            Destroy(createdNotificanions[i]);
        }
    }

    void Start()
    {
    }

    void Update()
    {
        if (isNeedMoveSlider)
        {
            // While the drag is live, both points are sampled again from the first clickInfo
            // entry; after release they stay at the last drag positions.
            if (!isNeedContinue)
            {
                startPosition = SpriteCreator.orthoCamera.ScreenToWorldPoint(new Vector3(MouseInput.clickInfo[0].startMousePositionX, MouseInput.clickInfo[0].startMousePositionY, SpriteCreator.orthoCamera.nearClipPlane));
                endPosition = SpriteCreator.orthoCamera.ScreenToWorldPoint(new Vector3(MouseInput.clickInfo[0].curentMousePositionX, MouseInput.clickInfo[0].curentMousePositionY, SpriteCreator.orthoCamera.nearClipPlane));
            }
            // The easing steps only while the raw vertical drag differs from the current offset by
            // more than 0.01. Example: with a drag of 1.0 and both offsets at 0,
            // currentSliderOffset.y becomes 0.25, then 0.4375, then about 0.578, and keeps moving
            // toward 1.0.
            if (startPosition.y - endPosition.y > currentSliderOffset.y + 0.01f || startPosition.y - endPosition.y < currentSliderOffset.y - 0.01f)
            {
                currentSliderOffset.x = lastOffset.x * value1 + (startPosition.x - endPosition.x) * value2;
                currentSliderOffset.y = lastOffset.y * value1 + (startPosition.y - endPosition.y) * value2;

                lastOffset.x = lastOffset.x * value1 + (startPosition.x - endPosition.x) * value2;
                lastOffset.y = lastOffset.y * value1 + (startPosition.y - endPosition.y) * value2;
                RepaintRows();
            }
            else
            {
                // Once the offset has settled after release, the drag is added to allSliderOffset
                // and the per-drag state resets, so the next drag starts from zero.
                if (isNeedContinue)
                {
                    isNeedContinue = false;
                    isNeedMoveSlider = false;
                    allSliderOffset += currentSliderOffset;
                    currentSliderOffset = Vector2.zero;
                    lastOffset = Vector2.zero;
                    RepaintRows();
                }
            }
        }
    }

    public static void OnMouseClick(GameObject clickedObject, MouseInput.MouseState currentMouseState)
    {
        if (currentMouseState == MouseInput.MouseState.ButtonDown)
        {
            // A new press first commits any offset still easing from the previous drag and stops
            // the motion.
            allSliderOffset += currentSliderOffset;
            currentSliderOffset = Vector2.zero;
            lastOffset = Vector2.zero;
            isNeedContinue = false;

            isNeedMoveSlider = false;
        }
        else if (currentMouseState == MouseInput.MouseState.Moved)
        {
            isNeedMoveSlider = true;
        }
        else if ((currentMouseState == MouseInput.MouseState.ButtonUp)||(currentMouseState == MouseInput.MouseState.Blured))
        {
            
            isNeedContinue = true;
        }
    }

    public static void RepaintRows()
    {
       
    }
}

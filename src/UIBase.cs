/*
 * Converts normalized layout values into screen pixels and wraps strings in rich-text size and
 * color tags. Screen size, the font multiplier and the main camera are cached by
 * inicializeNormalizeData, which every conversion runs lazily on first use. It reads instance,
 * which MainInterface.Awake sets, and expects a Camera on that object. X positions take 0 as the
 * screen centre, and widths scale with screen height rather than width.
 */
using UnityEngine;

public class UIBase : MonoBehaviour
{
    public static UIBase instance = null;

    //  current main camera
    public static Camera mainCameraComponent = null;

    // current width in pixel coordinates
    public static float screenWidth = 0;

    // current height in pixel coordinates
    public static float screenHeight = 0;

    // do we need to calculate our screen width in screen coordinates
    public static bool isNormalizeDataReady = false;

    // for font substitution
    public static float screenSizeMultiplier = 1f;
    /// <summary>
    /// Reference height for font scaling: at a screen height of 800 the multiplier is 2, so
    /// ApplyFontSize turns the default 17 into &lt;size=34&gt;; before initialization the
    /// multiplier stays 1.
    /// </summary>
    public static float etalonHeight = 400;

    public static string ApplyFontSize(string sourceString, int fontSize = 17)
    {
        return "<size=" + ((int)(fontSize * screenSizeMultiplier)) + ">" + sourceString + "</size>";
    }

    public static string ApplyFontColor(string sourceString, Color fontColor)
    {
        // Each channel is scaled to 0–255, cast to byte and written as two hex digits, and alpha
        // is dropped; Color(1, 0.5, 0) gives #FF7F00, as 127.5 truncates to 127.
        return "<color=#" + ((byte)(fontColor.r * 255)).ToString("X2") + ((byte)(fontColor.g * 255)).ToString("X2") + ((byte)(fontColor.b * 255)).ToString("X2") + ">" + sourceString + "</color>";
    }

    public static void inicializeNormalizeData()
    {
        screenSizeMultiplier = Screen.height / etalonHeight;
        mainCameraComponent = instance.gameObject.GetComponent<Camera>();
        screenWidth = Screen.width;
        screenHeight = Screen.height;
        isNormalizeDataReady = true;
    }

    public static float getRealXCoordinate(float normalizedX, bool isNeedGUICoordinates = true)
    {
        if (!isNormalizeDataReady)
        {
            inicializeNormalizeData();
        }
        if (!isNeedGUICoordinates)
        {
            return (-screenWidth / 2) + (screenWidth * normalizedX);
        }
        // For GUI use, 0 is the screen centre: with width 1280, normalizedX -0.25 gives 640 - 320
        // = 320.
        return (screenWidth / 2) + (screenWidth * normalizedX);
    }

    /// <summary>
    /// In GUI mode, Y grows upward from the centre: height 720 and 0.25 give 360 - 180 = 180 pixels
    /// from the top.
    /// </summary>
    public static float getRealYCoordinate(float normalizedY, bool isNeedGUICoordinates = true)
    {
        if (!isNormalizeDataReady)
        {
            inicializeNormalizeData();
        }
        if (!isNeedGUICoordinates) //если центрировать на OpenGl координатах
        {
            return (-screenHeight / 2) + screenHeight * normalizedY; //тогда от минимального Y до минимального Y + экран
        }
        return (screenHeight / 2) - (screenHeight * normalizedY); // тогда от максимального Y до максимального Y - экран
    }

    public static float getRealSizeX(float normalizedSize)
    {
        if (!isNormalizeDataReady)
        {
            inicializeNormalizeData();
        }
        return screenWidth * normalizedSize;
    }

    public static float getTrueRealSizeX(float normalizedSize)
    {
        if (!isNormalizeDataReady)
        {
            inicializeNormalizeData();
        }
        // Width follows screen height times 1.3333, so proportions hold on any screen width;
        // height 720 and size 0.5 give about 480.
        return screenHeight * normalizedSize * 1.3333f;
    }

    public static float getRealSizeY(float normalizedSize)
    {
        if (!isNormalizeDataReady)
        {
            inicializeNormalizeData();
        }
        return screenHeight * normalizedSize;
    }

    static public Rect tempRect;

    /// <summary>
    /// Высчитывает реальные координаты и размеры относительно текущего экрана
    /// </summary>
    public static Rect GetRectRelative(float xCoord, float yCoord, float width, float height, float xAnchor = 0.5f, float yAnchor = 0.5f)
    {
        if (!isNormalizeDataReady)
        {
            inicializeNormalizeData();
        }

        // Anchors shift the rect by a fraction of its own size, so 0.5 centres it on the point and
        // 0 puts its left or top edge there; Rect is a struct, so callers get a copy of tempRect.
        tempRect.x = getRealXCoordinate(xCoord) - getTrueRealSizeX(width) * xAnchor;
        tempRect.y = getRealYCoordinate(yCoord) - getRealSizeY(height) * yAnchor;
        tempRect.width = getTrueRealSizeX(width);
        tempRect.height = getRealSizeY(height);

        return tempRect;
    }

    public static Rect GetRectAbsolute(float xCoord, float yCoord, float width, float height, float xAnchor = 0.5f, float yAnchor = 0.5f)
    {
        if (!isNormalizeDataReady)
        {
            inicializeNormalizeData();
        }

        // Here xCoord is a height-based offset from the horizontal centre rather than a screen
        // fraction; Y is handled as in GetRectRelative.
        tempRect.x = getRealXCoordinate(0) + getTrueRealSizeX(xCoord) - getTrueRealSizeX(width) * xAnchor;
        tempRect.y = getRealYCoordinate(yCoord) - getRealSizeY(height) * yAnchor;
        tempRect.width = getTrueRealSizeX(width);
        tempRect.height = getRealSizeY(height);

        return tempRect;
    }
}

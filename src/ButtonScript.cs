/*
 * Builds clickable menu buttons on GameObjects and swaps their look when pressed. MakeButton
 * attaches a ButtonScript holding the normal and pressed part lists and a caller delegate, then
 * passes its own ClickDelegateOverride to MouseInput.MakeButton, so mouse events reach this script
 * first. The override toggles the part sets, plays a click sound, optionally shrinks the object,
 * and forwards every event to the caller's delegate. MakeLongButton lays out a horizontal strip of
 * atlas sprites and wraps it with MakeButton.
 */
using UnityEngine;

public class ButtonScript : MonoBehaviour
{
    /// <summary>
    /// Stays false until Start runs, and OnEnable does nothing while it is false.
    /// </summary>
    public bool isButtonStarted  = false;
    public bool isNeedScale = false;
    public GameObject[] normalStateParts = null;
    public GameObject[] activeStateParts = null;
    /// <summary>
    /// Caller's handler, invoked after the visual change for every mouse state, with this button's
    /// GameObject as sender rather than clickedObject.
    /// </summary>
    public MouseInput.ButtonClickDelegate ckickDelegate = null;

    public static void MakeButton(GameObject parentObject, GameObject[] normalParts, GameObject[] activeParts, MouseInput.ButtonClickDelegate newDelegate, float widthScale, float heightScale, bool isNeedUseScale = false)
    {
        ButtonScript newScript = parentObject.AddComponent<ButtonScript>();
        newScript.normalStateParts = normalParts;
        newScript.activeStateParts = activeParts;
        newScript.ckickDelegate = newDelegate;
        newScript.isNeedScale = isNeedUseScale;
        MouseInput.MakeButton(parentObject, widthScale, heightScale, new MouseInput.ButtonClickDelegate(newScript.ClickDelegateOverride));
    }
        
    public static GameObject MakeLongButton(string buttonName, GameObject contentObject = null, MouseInput.ButtonClickDelegate newDelegate = null, int fragmentsCount = 2, string color = "brown", float size = 1.0f)
    {
        GameObject buttonObject = new GameObject(buttonName);

        string colorButton = color;
        string leftSprite = "button_" + colorButton + "_1.png";
        string centralSprite = "button_" + colorButton + "_2.png";

        Vector2 spriteSize = SpriteCreator.GetSpriteSize("Atlases/Interface2", centralSprite) * size;
        
        GameObject leftObject = SpriteCreator.CreateSpriteFromAtlas("LeftPart", "Atlases/Interface2", leftSprite, new Vector2(1, 0.5f), size);

        // Pieces are centred on the origin: with fragmentsCount 2 and piece width w, the left cap
        // sits at -w, the tiles at -w/2 and w/2, and the right cap at w.
        ZeroLevelMenu.SetParentAndPosition(buttonObject, leftObject, new Vector3(-spriteSize.x/2 - spriteSize.x/2 * (fragmentsCount-1), 0, 0), false);

        for (int i = 0; i < fragmentsCount; i++)
        {
            GameObject tileObject = SpriteCreator.CreateSpriteFromAtlas("TilePart" + i.ToString(), "Atlases/Interface2", centralSprite, size);
            ZeroLevelMenu.SetParentAndPosition(buttonObject, tileObject, new Vector3(-spriteSize.x/2 * (fragmentsCount - 1) + spriteSize.x * i, 0, 0), false);
        }

        GameObject rightObject = SpriteCreator.CreateSpriteFromAtlas("LeftPart", "Atlases/Interface2", leftSprite, new Vector2(0, 0.5f), size, false, true);
        ZeroLevelMenu.SetParentAndPosition(buttonObject, rightObject, new Vector3(spriteSize.x/2 + spriteSize.x/2 * (fragmentsCount-1), 0, 0), false);

        if (contentObject != null)
        {
           ZeroLevelMenu.SetParentAndPosition(buttonObject, contentObject, new Vector3(0.0f, 0.04f * size, -0.5f), false);
        }

        // Empty part arrays mean nothing is swapped on press. The width covers both caps plus all
        // tiles, 4w in the example above, and shrink-on-press is on.
        MakeButton(buttonObject, new GameObject[0], new GameObject[0], newDelegate, (fragmentsCount + 2) * spriteSize.x, 1.3f, true);

        return buttonObject;
    }

    public void ClickDelegateOverride(GameObject clickedObject, MouseInput.MouseState currentMouseState)
    {
        // A press shows the pressed parts and, when isNeedScale is set, shrinks the object to 0.9.
        // A release or the mouse leaving restores both.
        if (currentMouseState == MouseInput.MouseState.ButtonDown) {
            SetNormalStateActive(false);
            SetActiveStatesActive(true);
            PlaySound.playSound("menu/ButtonClick", 1.0f);
            if (isNeedScale) {
                transform.localScale = new Vector3 (0.9f, 0.9f, 0.9f);
            }
        } 

        if ((currentMouseState == MouseInput.MouseState.MouseOut) || (currentMouseState == MouseInput.MouseState.ButtonUp)) {
            SetNormalStateActive(true);
            SetActiveStatesActive(false);
            if (isNeedScale) {
                transform.localScale = Vector3.one;
            }
        }

        if (ckickDelegate != null)
        {
          ckickDelegate(gameObject, currentMouseState);
        }
    }

    public void SetNormalStateActive(bool newState)
    {
        if (normalStateParts != null)
        {
            for(int i = 0; i < normalStateParts.Length; i++)
            {
                normalStateParts[i].SetActive(newState);
            }
        }
    }

    public void SetActiveStatesActive(bool newState)
    {
        if (activeStateParts != null)
        {
            for(int i = 0; i < activeStateParts.Length; i++)
            {
                activeStateParts[i].SetActive(newState);
            }
        }
    }

    // Use this for initialization
    void Start () 
    {
        isButtonStarted = true;
        OnEnable();
    }
    
    // Update is called once per frame
    void Update () 
    {
    }

    /// <summary>
    /// Unity calls OnEnable before Start, so the flag skips that first call. Start then calls it so
    /// pressed parts begin hidden, and each later re-enable hides them again.
    /// </summary>
    void OnEnable()
    {
        if ((isButtonStarted) && (activeStateParts != null))
        {
            for(int i = 0; i < activeStateParts.Length; i++)
            {
                activeStateParts[i].SetActive(false);
            }
        }
    }
}

/*
 * Builds a rage bar from sprites and keeps its fill in step with a value from 0 to 1.
 * CreateRageBar makes the object and calls CreateBarSprites, which lays out frame, background,
 * fill and sector marks in one group and an alternate "in progress" frame in a second, hidden
 * group. SetBarValue animates the fill from its current shown value to the new one by scrolling
 * the fill material's texture offset. SetInProgressMode shows one group and hides the other.
 */
using UnityEngine;

public class RageBarScript : MonoBehaviour
{
    private const float maxTileSCale = 300f;
    public GameObject mainObject = null;
    private GameObject tileObject = null;
    private float currentBarValue = 0f;
    private float oldBarValue = 0f;
    /// <summary>
    /// Last value drawn by the running animation; SetBarValue starts from it when it interrupts an
    /// animation.
    /// </summary>
    private float tempBarValue = 0f;
    private float size = 1f;
    /// <summary>
    /// Handle of the running fill animation, or null when none runs.
    /// </summary>
    private TimerUnit currentTimer = null;
    private GameObject normalBarElements = null;
    private GameObject inProgressObject = null;
    private GameObject middleObject = null;
    private GameObject middleObject2 = null;
    private Material rageBarMaterial = null;
    private int sectorsCount = 12;

    public static RageBarScript CreateRageBar(float size = 1f, int sectorsCount = 12)
    {
        GameObject barObject = new GameObject("RageBarObject");
        RageBarScript rageBar = barObject.AddComponent<RageBarScript>();

        rageBar.mainObject = barObject;
        rageBar.size = size;
        rageBar.sectorsCount = sectorsCount;

        rageBar.currentBarValue = 0;
        rageBar.oldBarValue = 0;

        rageBar.currentTimer = null;

        // Must run after size and sectorsCount are set, because every sprite is built from them.
        rageBar.CreateBarSprites();

        return rageBar;
    }

    public void CreateBarSprites()
    {
        normalBarElements = new GameObject("NormalBarElements");
        ZeroLevelMenu.SetParentAndPosition(mainObject, normalBarElements, Vector3.zero);
        // Each part is built as two sprites with pivots (1, 0.5) and (0, 0.5), so the left and
        // right halves meet at the bar's origin.
        GameObject view = SpriteCreator.CreateSpriteFromAtlas("RageBarFrontLeft", "Atlases/Interface3", "rage_bar_front.png", new Vector2(1f, 0.5f), size);
        ZeroLevelMenu.SetParentAndPosition(normalBarElements, view, Vector3.zero);
        view = SpriteCreator.CreateSpriteFromAtlas("RageBarFrontRight", "Atlases/Interface3", "rage_bar_front.png", new Vector2(0f, 0.5f), size, false, true);
        ZeroLevelMenu.SetParentAndPosition(normalBarElements, view, Vector3.zero);

        GameObject background = SpriteCreator.CreateSpriteFromAtlas("RageBarBackLeft", "Atlases/Interface3", "rage_bar_background.png", new Vector2(1f, 0.5f), size);
        // Layers are ordered by local z: background 0.3, fill 0.2, sector marks 0.1, front frame
        // 0.
        ZeroLevelMenu.SetParentAndPosition(normalBarElements, background, new Vector3(0f, 0f, 0.3f));
        background = SpriteCreator.CreateSpriteFromAtlas("RageBartBackRigth", "Atlases/Interface3", "rage_bar_background.png", new Vector2(0f, 0.5f), size, false, true);
        ZeroLevelMenu.SetParentAndPosition(normalBarElements, background, new Vector3(0f, 0f, 0.3f));

        middleObject = Instantiate(Resources.Load("Interface/Prefabs/RageBar")) as GameObject;
        middleObject.transform.localScale = new Vector3(size, size, size);
        ZeroLevelMenu.SetParentAndPosition(normalBarElements, middleObject, new Vector3(0f, 0f, 0.2f));
        // Holds the fill material; SetBarValue shows the bar level by changing its
        // mainTextureOffset.
        rageBarMaterial = middleObject.GetComponent<Renderer>().material;

        if (sectorsCount > 0)
        {
            // Creates sectorsCount + 1 marks, at most 12, each turned a further 30 degrees. For
            // example, sectorsCount 5 gives 6 marks from 0 to -150 degrees; 12 or more gives 12
            // marks round the full circle.
            for (int i = 0; i < Mathf.Min(sectorsCount + 1, 12); i++)
            {
                GameObject outbackLeft = SpriteCreator.CreateSpriteFromAtlas("Sector" + i,
                    "Atlases/Interface3",
                    "empty_rage_sector.png",
                    new Vector2(0.5f, 0f),
                    size);
                ZeroLevelMenu.SetParentAndPosition(normalBarElements, outbackLeft, new Vector3(0, 0, 0.1f));
                outbackLeft.transform.localEulerAngles = new Vector3(0f, 0f, -30f * i);
            }
        }

        inProgressObject = new GameObject("InProgressObject");
        ZeroLevelMenu.SetParentAndPosition(mainObject, inProgressObject, new Vector3(0f, 0f, 0f));
        GameObject inProgressLeft = SpriteCreator.CreateSpriteFromAtlas("RageBarInProgressLeft", "Atlases/Interface3", "rage_bar_front_time.png", new Vector2(1f, 0.5f), size);
        ZeroLevelMenu.SetParentAndPosition(inProgressObject, inProgressLeft, Vector3.zero);
        inProgressLeft = SpriteCreator.CreateSpriteFromAtlas("RageBarInProgressRight", "Atlases/Interface3", "rage_bar_front_time.png", new Vector2(0f, 0.5f), size, false, true);
        ZeroLevelMenu.SetParentAndPosition(inProgressObject, inProgressLeft, Vector3.zero);
        // The in-progress frame starts hidden; SetInProgressMode switches between the two groups.
        inProgressObject.SetActive(false);
    }

    public void SetBarValue(float newValue)
    {
        // Compares against the clamped value, so asking for 1.5 while already full causes no
        // effect or animation.
        if (currentBarValue == Mathf.Clamp01(newValue))
        {
            return;
        }

        // If an animation is still running it is stopped and the new one starts from the value
        // last drawn, so the fill does not jump back.
        if (currentTimer != null)
        {
            Timer.Stop(ref currentTimer);
            oldBarValue = tempBarValue;
        }
        else
        {
            oldBarValue = currentBarValue;
        }

        if (newValue > 1)
        {
            currentBarValue = 1;
        }
        else if (newValue < 0)
        {
            currentBarValue = 0;
        }
        else
        {
            currentBarValue = newValue;
        }

        // Every change spawns a sparkle effect, the "Small" prefab when size is below 1, destroyed
        // after 1 second.
        GameObject glitter = Instantiate(Resources.Load("SkillEffects/prefab/RageChange" + (size < 1 ? "Small" : string.Empty))) as GameObject;
        ZeroLevelMenu.SetParentAndPosition(mainObject, glitter, new Vector3(0f, 0f, 0.2f));
        Destroy(glitter, 1f);

        currentTimer = Timer.Add(1,
            (float animationTime) =>
            {
                // Eases the fill between the old and new values. For example, from 0.2 to 0.6 at
                // progress 0.5, SmoothStep gives 0.4, and the offset is Lerp(0.5, 0, 0.4) = 0.3;
                // an empty bar has offset 0.5 and a full one 0.
                tempBarValue = Mathf.SmoothStep(oldBarValue, currentBarValue, animationTime);
                rageBarMaterial.mainTextureOffset = new Vector2(0f, Mathf.Lerp(0.5f, 0f, tempBarValue));
            },
            () =>
            {
                // Clearing the handle at the end tells the next SetBarValue to start from
                // currentBarValue.
                currentTimer = null;
            });
    }

    public void SetInProgressMode(bool isNeedApplyInProgressMode)
    {
        inProgressObject.SetActive(isNeedApplyInProgressMode);
        normalBarElements.SetActive(!isNeedApplyInProgressMode);
    }

    void Update()
    {
    }
}

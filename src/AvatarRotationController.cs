/*
 * One live instance turns a player model around its local Y axis while the mouse drags across its
 * hit area, then eases it back to the saved pose once released. AddDummyRotationController builds
 * that instance and records the model and shadow. Start registers the mouse callback that sets the
 * touched flag. Update applies the drag or the easing each frame. The shadow's world position and
 * rotation are rewritten after every change, so it never turns with the model.
 */
using UnityEngine;

public class AvatarRotationController : MonoBehaviour
{
    public static AvatarRotationController instance;
    private float modelRotationAgle;
    private bool touched;
    private Transform playerModel;
    private GameObject shadow;

    public static float Angle
    {
        get
        {
            if (instance != null)
            {
                return instance.playerModel.localEulerAngles.y;
            }
            return 0;
        }
        set
        {
            if (instance != null)
            {
                Vector3 euler = instance.playerModel.localEulerAngles;
                instance.playerModel.localEulerAngles = new Vector3(euler.x, value, euler.z);
                // The shadow is restored at once rather than waiting for Update.
                if (instance.shadow != null)
                {
                    instance.shadow.transform.eulerAngles = instance.shadowEuler;
                    instance.shadow.transform.position = instance.shadowPos;
                }
               
            }
        }
    }

    Vector3 shadowEuler;
    Vector3 shadowPos;

    public static void AddDummyRotationController(Transform playerModel, GameObject shadow)
    {
        if (instance != null)
        {
            // Only one controller exists at a time: the previous object is destroyed and the
            // static reference is replaced.
            Destroy(instance.gameObject);
        }
        GameObject modelController = new GameObject("ModelRotationController");
        modelController.layer = 8;
        instance = modelController.AddComponent<AvatarRotationController>();
        instance.playerModel = playerModel;
        if (shadow != null)
        {
            instance.shadow = shadow;
            instance.shadowPos = shadow.transform.position;
            instance.shadowEuler = shadow.transform.eulerAngles;
        }
        modelController.transform.parent = PlayerModelMenu.menuObject.transform;
        modelController.transform.localPosition = new Vector3(SpriteCreator.getRealXCoordinate(0.3333f) - 4, 0, 6);
        // The static default pose comes from whichever model was registered last, and is the
        // target of the easing after release.
        defaultRotation = playerModel.localRotation;
    }

    void Start()
    {
        MouseInput.MakeButton(instance.gameObject, 8, 6, delegate(GameObject clickedObject, MouseInput.MouseState currentMouseState)
        {
            if (currentMouseState == MouseInput.MouseState.ButtonDown)
            {
                // This field holds the last cursor X, not an angle; Update measures each drag step
                // against it.
                modelRotationAgle = MouseInput.clickInfo[0].curentMousePositionX;
                touched = true;
            }

            if (currentMouseState == MouseInput.MouseState.MouseOut)
            {
                touched = false;
            }
            if (currentMouseState == MouseInput.MouseState.ButtonUp)
            {
                touched = false;
            }
        }
        );
        if (shadow != null)
        {
            // The shadow pose is read again here, so its pose at the first frame is the one held
            // in place.
            shadowEuler = shadow.transform.eulerAngles;
            shadowPos = shadow.transform.position;
        }
    }
    static Quaternion defaultRotation;

    Quaternion currentRotation;

    float rotationTime;

    void Update()
    {
        if (touched)
        {
            Vector3 euler = playerModel.localEulerAngles;
            // With a screen width of 2000 and the cursor 10 px further right, 10 × 2 × 0.75 = 15
            // degrees is subtracted from Y, so the turn per pixel grows with screen width.
            playerModel.localEulerAngles = new Vector3(euler.x, euler.y - (MouseInput.clickInfo[0].curentMousePositionX - modelRotationAgle) * (Screen.width / 1000.0f) * 0.75f, euler.z);
            modelRotationAgle = MouseInput.clickInfo[0].curentMousePositionX;
            rotationTime = 0;
            // This pose is the start of the easing after release; rotationTime is reset so the
            // easing begins from zero.
            currentRotation = playerModel.localRotation;
        }
        else if(playerModel != null)
        {
            if (playerModel.localRotation != defaultRotation)
            {
                rotationTime += Time.deltaTime;
                // Lerp clamps t at 1, so the return takes one second; at 0.5 s the model is
                // halfway back.
                playerModel.localRotation = Quaternion.Lerp(currentRotation, defaultRotation, rotationTime);
            }
        }
        if (shadow != null)
        {
            // Reapplied every frame in every state, so the shadow stays fixed in world space.
            shadow.transform.eulerAngles = shadowEuler;
            shadow.transform.position = shadowPos;
        }
    }
}

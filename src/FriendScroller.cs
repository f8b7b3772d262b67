/*
 * Builds a vertical slider from two track sprites and a draggable pin, and keeps the pin in step
 * with an outside float through a getter and a setter delegate. create makes the container, stores
 * the delegates and calls init, which must run before the first Update because Update reads the
 * pin and both delegates. Each frame the pin either follows the pointer during a drag, writing the
 * mapped value back through the setter, or is placed from the getter's value.
 */
using UnityEngine;

public class FriendScroller : MonoBehaviour
{
    public delegate float valGetterDelegate();
    public delegate void valSetterDelegate(float val);

    public GameObject sp_line_top;
    public GameObject sp_line_down;
    public GameObject sp_pin;
    public bool isScrolling;
    private valGetterDelegate valGetter;
    private valSetterDelegate valSetter;
    /// <summary>
    /// Half the pin's travel: its y ranges from 2.8 down to -2.8.
    /// </summary>
    private float line_len = 2.8f;

    public static FriendScroller create(Transform _parent, valSetterDelegate setterDelegate = null, valGetterDelegate getterDelegate = null)
    {
        GameObject container = new GameObject("FriendScroller");
        container.transform.parent = _parent;
        container.transform.localPosition = new Vector3(0, 0, 0);
        container.transform.localEulerAngles = new Vector3(0, 0, 0);
        container.transform.localScale = new Vector3(1, 1, 1);

        // Default delegates keep Update from calling null: a getter returning 0 parks the pin at
        // the top, and the empty setter discards drag results.
        if (getterDelegate == null) getterDelegate = delegate() { return 0; };
        if (setterDelegate == null) setterDelegate = delegate(float val) { return; };

        FriendScroller script = (FriendScroller) container.AddComponent<FriendScroller>();
        script.valGetter = getterDelegate;
        script.valSetter = setterDelegate;
        script.init();
        return (script);
    }

    private void init()
    {
        this.isScrolling = false;
        // On each resize the container is placed at the right screen edge less a small inset; the
        // parent's world x is subtracted because the value is assigned as a local position.
        OnResize.AddTrackedObject(this.transform, delegate(Transform objectTransform)
            {
                objectTransform.localPosition = new Vector3(
                    SpriteCreator.getRealXCoordinate(1f) - objectTransform.parent.position.x - SpriteCreator.getTrueRealSizeX(0.02f),
                    0f,
                    -0.6f);
            });

        this.sp_line_top =
            SpriteCreator.createTexturedSprite("FriendScroller_line_top",
            new Vector2(0.22f, 2.961f),
            Resources.Load("Interface/Materials/NameScroll/SliderBack") as Material,
            false,
            new Vector2(0.5f, 0f),
            false,
            false);
        this.sp_line_top.transform.parent = this.transform;
        this.sp_line_top.transform.localPosition = new Vector3(0f, 0f, 0.5f);
        this.sp_line_top.layer = LayerMask.NameToLayer("Interface");

        this.sp_line_down =
            SpriteCreator.createTexturedSprite("FriendScroller_line_down",
            new Vector2(0.22f, 2.961f),
            Resources.Load("Interface/Materials/NameScroll/SliderBack") as Material,
            false,
            new Vector2(0.5f, 1f),
            true,
            true);
        this.sp_line_down.transform.parent = this.transform;
        this.sp_line_down.transform.localPosition = new Vector3(0f, 0f, 0.5f);
        this.sp_line_down.layer = LayerMask.NameToLayer("Interface");

        this.sp_pin =
            SpriteCreator.createTexturedSprite("FriendScroller_pin",
            new Vector2(0.39f, 0.4f),
            Resources.Load("Interface/Materials/NameScroll/Slider") as Material,
            true,
            new Vector2(0.5f, 0.5f),
            false,
            false);
        this.sp_pin.transform.parent = this.transform;
        this.sp_pin.transform.localPosition = new Vector3(0, line_len, -0.1f);
        this.sp_pin.layer = LayerMask.NameToLayer("Interface");
        // The pin's click area is 1.3 by 1.3, and pressing it starts a drag through touch_pin.
        MouseInput.MakeButton(this.sp_pin, 1.3f, 1.3f, this.touch_pin);
    }

    public void touch_pin(GameObject clickedObject, MouseInput.MouseState currentMouseState)
    {
        if (currentMouseState == MouseInput.MouseState.ButtonDown) this.isScrolling = true;
    }

    private void Update()
    {
        Vector3 pin_pos = this.sp_pin.transform.position;
        float new_y = this.line_len;

        if (this.isScrolling)
        {
            // While dragging, the pin's y is the pointer's world y from the orthographic camera;
            // releasing clears isScrolling here, so the setter is skipped on the release frame.
            new_y = SpriteCreator.orthoCamera.ScreenToWorldPoint(new Vector3(MouseInput.clickInfo[0].curentMousePositionX, MouseInput.clickInfo[0].curentMousePositionY, 0)).y;
            if (MouseInput.clickInfo[0].isMouseButtonUp == true) this.isScrolling = false;
        }
        else
        {
            // Maps the value to y: 0 gives 2.8, 0.5 gives 0, 1 gives -2.8; values outside 0 to 1
            // are caught by the clamps below.
            new_y = this.line_len - (valGetter() * 2.0f * this.line_len);
        }
        if (new_y < -this.line_len) new_y = -this.line_len;
        if (new_y > this.line_len) new_y = this.line_len;

        // Only y changes; the pin's world x and z are kept.
        this.sp_pin.transform.position = new Vector3(pin_pos.x, new_y, pin_pos.z);
        if (this.isScrolling)
        {
            // Inverse of the mapping above: y 2.8 sends 0, y 0 sends 0.5, y -2.8 sends 1.
            this.valSetter((this.line_len - new_y) / this.line_len * 0.5f);
        }
    }

    void OnEnable()
    {

    }

    void OnDisable()
    {
        // Clearing the flag keeps a drag that was active at disable time from resuming when the
        // object is enabled again.
        this.isScrolling = false;
    }
}

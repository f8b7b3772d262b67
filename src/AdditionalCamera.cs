/*
 * Drives a second camera that plays cinematic shots over the battle scene. The static calls
 * ShowMoment, FocusFromMain and ResetToMain work on a singleton that is created when first needed.
 * Each call either starts a shot at once or appends a MomentQueue entry to a shared static list.
 * Update runs one countdown per frame, in the order show, reset, focus, and moves the camera pose;
 * for an animated shot it waits for the animator to leave its default state and return to it. When
 * a shot ends, it disables the camera, brings the menus back and starts the head of the queue.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AdditionalCamera : MonoBehaviour
{
    /// <summary>
    /// Stores the arguments of a deferred ShowMoment call, so that Update can replay them later
    /// with yield turned off.
    /// </summary>
    public class MomentQueue
    {
        public float _time;
        public string _animation;
        public Vector3 _pos;
        public Vector3 _rot;
        public Transform _parent;
        public Vector3 _moove;
        public Vector3 _rotate;
        public bool _showInterface;
        public float _fieldOfView;
        public AdditionalCamera _camera;
        public Action _getEndDynamic;
        public bool _reset;
        public bool _focus;

        /// <summary>
        /// The defaults match those of ShowMoment: the animation "default", a field of view of 16
        /// and the interface shown. A zero vector for moove or rotate later means "stay at the
        /// start pose".
        /// </summary>
        public MomentQueue (string animation = "default", Vector3 localPos = new Vector3(), Vector3 localRot = new Vector3(), float time = 0, Transform parent = null, Vector3 moove = new Vector3(), Vector3 rotate = new Vector3(), bool showInterface = true, float fieldOfView = 16, Action getEndDynamic = null, bool focus = false, bool reset = false)
        {
            _animation = animation;
            _pos = localPos;
            _rot = localRot;
            _time = time;
            _moove = moove;
            _rotate = rotate;
            _parent = parent;
            _fieldOfView = fieldOfView;
            _showInterface = showInterface;
            _getEndDynamic = getEndDynamic;
            _reset = reset;
            _focus = focus;
        }
    }

    /// <summary>
    /// The queue is first in, first out, with its head at index 0. It is static, so it outlives any
    /// single camera instance, and OnDestroy clears it.
    /// </summary>
    public static List<MomentQueue> moments = new List<MomentQueue>();

    public Animator animator;
    public AnimatorScript animatorScript;
    /// <summary>
    /// FocusFromMain and ShowMoment create this instance when it is missing. ResetToMain does
    /// nothing while it is null.
    /// </summary>
    public static AdditionalCamera instance;
    public string anim;
    public Camera cam;
    public float fieldOfView;
    public Vector3 pos;
    public Vector3 endPos;
    public Vector3 rot;
    public Vector3 endRot;
    /// <summary>
    /// Each shot kind has a total duration and a countdown. Update derives progress as vp = 1 -
    /// countdown / total. For example, with showTime 2, after 0.5 s tm_show is 1.5, so vp is 0.25.
    /// </summary>
    public float showTime;
    public float tm_show;
    public float resetTime;
    public float tm_reset;
    public float focusTime;
    public float tm_focus;
    public Action getEndDynamic;
    /// <summary>
    /// Set to true once the animator has left its "default" state. When the animator is back in
    /// "default" while this is true, the animated shot is treated as finished.
    /// </summary>
    public static bool is_animator_mode = false;
    public static bool isHidingInterface = false;

    /// <summary>
    /// The object is built from a bare GameObject, so the camera, animator and AnimatorScript are
    /// all added here. The camera and animator start disabled until a shot turns them on.
    /// </summary>
    private void Awake()
    {
        cam = gameObject.AddComponent<Camera>();
        animator = gameObject.AddComponent<Animator>();
        animator.runtimeAnimatorController = Resources.Load<RuntimeAnimatorController>("Camera/Additional/AddCamAnimator");
        animatorScript = gameObject.AddComponent<AnimatorScript>();
        cam.depth = 0;
        cam.cullingMask = 513;
        cam.enabled = false;
        animator.enabled = false;
        // Gives AnimatorScript each animator state path together with its short name.
        animatorScript.AddAnimationInfo("Moments.Death_FallBack", "death_back");
        animatorScript.AddAnimationInfo("Moments.Death_FallFront", "death_front");
        animatorScript.AddAnimationInfo("Moments.default", "default");
        animatorScript.AddTrackedFlagToAnimation("PlayDeath", new string[] { "death_back", "death_front" });
    }
    void Start ()
    {
    }

    /// <summary>
    /// Starts a move from the main camera's current pose to the world pose given by moove and
    /// rotate, with the field of view blending from the main camera's value to fow. When yield is
    /// true, the move is queued instead.
    /// </summary>
    public static void FocusFromMain(float focusTime, Vector3 moove = new Vector3(), Vector3 rotate = new Vector3(), float fow = 16, bool yield = true, bool showInterface = true)
    {
        if (instance == null)
        {
            instance = new GameObject("AdditionalCamera", typeof(AdditionalCamera)).GetComponent<AdditionalCamera>();
        }

        if (yield)
        {
            Debug.Log("yield focus");
            moments.Add(new MomentQueue(focus: true, time: focusTime, moove: moove, rotate: rotate, reset: false, showInterface: showInterface, fieldOfView: fow, parent: null));
        }
        else
        {
            Debug.Log("focusing");

            // Switches off any animated or default show, so that the focus branch in Update is
            // reached; that branch only runs when tm_show is 0.
            instance.anim = "default";
            instance.animator.enabled = false;
            instance.tm_show = 0;
            hideInterface(!showInterface);

            instance.focusTime = focusTime;
            instance.tm_focus = instance.focusTime;

            // The start pose is copied from the main camera, so the cut to this camera shows no
            // jump.
            instance.transform.parent = null;
            instance.pos = Camera.main.transform.position;
            instance.rot = Camera.main.transform.eulerAngles;
            instance.transform.position = instance.pos;
            instance.transform.eulerAngles = instance.rot;
            instance.fieldOfView = fow;
            instance.cam.fieldOfView = Camera.main.fieldOfView;
            instance.endPos = moove;
            instance.endRot = rotate;

            instance.cam.enabled = true;
        }
    }

    /// <summary>
    /// Blends from the current pose back to the main camera's pose. The immediate path clears the
    /// whole queue, so any moments queued after a reset are dropped when it starts.
    /// </summary>
    public static void ResetToMain(float resetTime, bool yield = true, bool showInterface = true)
    {
        if (instance != null)
        {
            if (yield)
            {
                Debug.Log("yield reset");
                moments.Add(new MomentQueue("default", time: resetTime, showInterface: showInterface, reset: true));
            }
            else
            {
                Debug.Log("reseting");
                instance.anim = "default";
                instance.animator.enabled = false;
                instance.tm_show = 0;
                moments.Clear();
                hideInterface(!showInterface);
                
                instance.resetTime = resetTime;
                instance.tm_reset = instance.resetTime;

                // Only the start pose matters here. Update blends toward the main camera's live
                // transform each frame, not toward endPos or endRot.
                instance.transform.parent = null;
                instance.pos = instance.transform.position;
                instance.rot = instance.transform.eulerAngles;
                instance.endPos = Camera.main.transform.position;
                instance.endRot = Camera.main.transform.eulerAngles;

                instance.cam.enabled = true;
            }
        }
    }
    /// <summary>
    /// Reset is checked before focus, and focus before animation. The reset path always runs at
    /// once and ignores yield, while the focus path passes yield on.
    /// </summary>
    public static void ShowMoment(Vector3 LocalPos = new Vector3(), Vector3 LocalRot = new Vector3(),
        float time = 0, Vector3 moove = new Vector3(), Vector3 rotate = new Vector3(),
        Transform parent = null, bool showInterface = true, float FieldOfView = 16,
        Action getEndDynamic = null, string animation = "default", bool yield = true, bool focus = false,
        bool reset = false)
    {
        if (instance == null)
        {
            instance = new GameObject("AdditionalCamera", typeof(AdditionalCamera)).GetComponent<AdditionalCamera>();
        }

        if (reset)
        {
            ResetToMain(time, false, showInterface);
            return;
        }

        if (focus)
        {
            FocusFromMain(time, moove, rotate, FieldOfView, yield, showInterface);
            return;
        }

        // A moment with a named animation is queued whenever yield is true. A default moment is
        // queued only while a default or animated show is running.
        if (!animation.Equals("default"))
        {
            if (yield)
            {
                Debug.Log("yield ANIM");
                moments.Add(new MomentQueue(animation: animation, showInterface: showInterface, time: 0f,
                    fieldOfView: FieldOfView));
            }
            else
            {
                Debug.Log("SHOWING ANIM");
                instance.animator.enabled = true;
                instance.anim = animation;
                is_animator_mode = false;
                instance.cam.enabled = true;
                instance.animator.Play("Moments." + animation);
                // Here tm_show only marks that a show is active and is never counted down. The
                // shot ends when the animator returns to its "default" state.
                instance.tm_show = 1f;
            }
        }
        else
        {
            if (instance.tm_show > 0 && yield)
            {
                moments.Add(new MomentQueue(animation: "default", localPos: LocalPos, localRot: LocalRot,
                    time: time, parent: parent, moove: moove, rotate: rotate, showInterface: showInterface,
                    fieldOfView: FieldOfView, getEndDynamic: getEndDynamic, focus: false));
            }
            else
            {
                instance.anim = animation;
                instance.animator.enabled = false;
                instance.getEndDynamic = getEndDynamic;
                hideInterface(!showInterface);
                instance.fieldOfView = FieldOfView;
                instance.cam.fieldOfView = instance.fieldOfView;
                // With a null parent, the local pose below is a world pose. pos and rot are stored
                // as local values, to match the localPosition interpolation done in Update.
                instance.gameObject.transform.parent = parent;
                instance.transform.localPosition = LocalPos;
                instance.transform.localEulerAngles = LocalRot;
                instance.pos = LocalPos;
                instance.rot = LocalRot;
                // A zero vector can't be told apart from "not given", so a real target at the
                // origin also holds the camera still.
                if (moove == new Vector3()) moove = instance.pos;
                if (rotate == new Vector3()) rotate = instance.rot;
                instance.endPos = moove;
                instance.endRot = rotate;
                instance.cam.enabled = true;
                instance.showTime = time;
                instance.tm_show = instance.showTime;
            }
        }
    }
    /// <summary>
    /// Only one branch runs per frame. A running show blocks reset and focus, and reset blocks
    /// focus.
    /// </summary>
    void Update ()
    {
        if (tm_show > 0)
        {
            if (anim.Equals("default"))
            {
                if (animator.enabled) animator.enabled = false;
                if (!cam.enabled) cam.enabled = true;
                tm_show -= Time.deltaTime;

                var vp = 1 - tm_show / showTime;

                // The callback runs before the pose is set in every frame of a default show.
                if (instance.getEndDynamic != null) instance.getEndDynamic();
                // For example, when tm_show goes below 0 in the last frame, vp goes slightly past
                // 1.
                transform.localPosition = Vector3.Slerp(pos, endPos, vp);
                transform.localEulerAngles = Vector3.Slerp(rot, endRot, vp);
            }
            else
            {
                if (!animator.enabled) animator.enabled = true;

                // The state must first leave "default", which sets is_animator_mode, before a
                // return to "default" can end the shot. Otherwise the first frame, still in
                // "default", would end it at once.
                if (!animator.GetCurrentAnimatorStateInfo(0).IsName("default"))
                {
                    if (!is_animator_mode)
                    {
                        Debug.Log("Set is_animator_mode:true");
                        is_animator_mode = true;
                    }
                }
                else
                {
                    if (is_animator_mode)
                    {
                        Debug.Log("Set is_animator_mode:false");
                        is_animator_mode = false;
                        tm_show = 0;
                        if (cam.enabled)
                        {
                            if (isHidingInterface) hideInterface(false);
                            cam.enabled = false;

                            if (moments.Count > 0)
                            {
                                ShowMoment(moments[0]._pos, moments[0]._rot, moments[0]._time, moments[0]._moove, moments[0]._rotate, moments[0]._parent, moments[0]._showInterface, moments[0]._fieldOfView, moments[0]._getEndDynamic, moments[0]._animation, yield: false, moments[0]._focus, moments[0]._reset);
                                // The Count check guards the removal, because a reset moment
                                // replayed through ShowMoment clears the queue itself.
                                if (moments.Count > 0) moments.Remove(moments[0]);
                            }
                        }
                    }
                }
            }
        }
        else
        {
            if (tm_reset > 0)
            {
                if (animator.enabled) animator.enabled = false;
                tm_reset -= Time.deltaTime;

                var vp = 1 - tm_reset / resetTime;
                
                // The target is read from the main camera every frame, so the blend follows the
                // main camera if it moves. LerpAngle takes the short way around the 360 degree
                // wrap.
                transform.position = Vector3.Slerp(pos, Camera.main.transform.position, vp);
                transform.eulerAngles = new Vector3(
                    Mathf.LerpAngle(rot.x, Camera.main.transform.eulerAngles.x, vp), 
                    Mathf.LerpAngle(rot.y, Camera.main.transform.eulerAngles.y, vp), 
                    Mathf.LerpAngle(rot.z, Camera.main.transform.eulerAngles.z, vp));

                endPos = Camera.main.transform.position;
                endRot = Camera.main.transform.eulerAngles;
                instance.cam.fieldOfView = Mathf.Lerp(instance.fieldOfView, Camera.main.fieldOfView, vp);
            }
            else
            {
                if (tm_focus > 0)
                {
                    if (animator.enabled) animator.enabled = false;
                    tm_focus -= Time.deltaTime;

                    var vp = 1 - tm_focus / focusTime;
                    transform.position = Vector3.Slerp(pos, endPos, vp);
                    transform.eulerAngles = new Vector3(Mathf.LerpAngle(rot.x, endRot.x, vp), Mathf.LerpAngle(rot.y, endRot.y, vp), Mathf.LerpAngle(rot.z, endRot.z, vp));
                    // The blend stops once the camera's field of view equals the target.
                    if (instance.cam.fieldOfView != instance.fieldOfView)
                    {
                        instance.cam.fieldOfView = Mathf.Lerp(Camera.main.fieldOfView, instance.fieldOfView, vp);
                    }
                }
                else
                {
                    // A queued focus moment can start here even when the camera is already off,
                    // which lets the first focus in the queue start on its own.
                    if (cam.enabled || (moments.Count > 0 && moments[0]._focus == true))
                    {
                        if (isHidingInterface) hideInterface(false);
                        cam.enabled = false;

                        // Snaps to the end pose, so a shot whose last frame stopped short of vp =
                        // 1 ends exactly on its target.
                        transform.localPosition = endPos;
                        transform.localEulerAngles = endRot;

                        if (moments.Count > 0)
                        {
                            Debug.Log("SHOW Next " + moments.Count);
                            ShowMoment(moments[0]._pos, moments[0]._rot, moments[0]._time, moments[0]._moove,
                                moments[0]._rotate, moments[0]._parent, moments[0]._showInterface,
                                moments[0]._fieldOfView, moments[0]._getEndDynamic, moments[0]._animation,
                                yield: false, moments[0]._focus, moments[0]._reset);
                            if (moments.Count > 0) moments.Remove(moments[0]);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// An argument of true hides the menus by moving them to a local offset of 15 on y, and false
    /// moves them back to zero. The flag makes repeated calls with the same argument do nothing.
    /// </summary>
    public static void hideInterface(bool action)
    {
        if (action)
        {
            if (!isHidingInterface)
            {
                if (BattleMenu.menuObject != null) BattleMenu.menuObject.transform.localPosition = new Vector3(0, 15, 0);
                if (FinishBattleMenu.finishBattleMenuObject != null) FinishBattleMenu.finishBattleMenuObject.transform.localPosition = new Vector3(0, 15, 0);

                isHidingInterface = action;
            }
        }
        else
        {
            if (isHidingInterface)
            {
                if (BattleMenu.menuObject != null) BattleMenu.menuObject.transform.localPosition = Vector3.zero;
                if (FinishBattleMenu.finishBattleMenuObject != null) FinishBattleMenu.finishBattleMenuObject.transform.localPosition = Vector3.zero;

                isHidingInterface = action;
            }
        }
    }

    /// <summary>
    /// The queue and the hidden flag are static, so they are reset here; otherwise a later battle
    /// would start with old moments and hidden menus.
    /// </summary>
    void OnDestroy()
    {
        moments.Clear();
        hideInterface(false);
    }

    public static void ShowOpponentWin(int winIndex, int dieIndex, int attackIndex)
    {
    }

    public static void ShowOpponentBlocking(int blockIndex, int hitIndex)
    {
    }

    public static void ShowPlayerBlocking(int blockindex, int hitIndex)
    {
    }

    public static void ShowOpponentHitting(int hitIndex, int recieveIndex)
    {
    }

    public static void ShowPlayerHitting(int hitIndex, int recieveIndex)
    {
    }
}

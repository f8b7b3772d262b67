/*
 * Drives a guide hand pointer through timed animation sequences. A Start method picks a sequence
 * function, resets animationState to 0 and calls that function to set up the first step: a delay,
 * a duration and a per-frame function. Update counts the delay down, then passes that function a
 * progress value from 0 to 1. When a step completes, Update increments animationState and calls
 * the sequence function again for the next step. Nothing runs until the hand image has loaded.
 */
using UnityEngine;
using UnityEngine.UI;

public class GuideHandComponent : MonoBehaviour {
    public delegate void AnimationDelegate(float animationTime);

    [SerializeField]
    Image image;

    /// <summary>
    /// Duration of the current step in seconds; each sequence step rewrites it.
    /// </summary>
    float animationTime = .2f;

    Vector3 startMovePosition = new Vector3(0, 0, 0);
    Vector3 endMovePosition = new Vector3(0, 0, 0);

    Transform handTransform;
    float startAlpha = 1f;

    bool isInitialized = false;
    float timer = 0;
    /// <summary>
    /// Wait in seconds before the current step's progress starts to advance.
    /// </summary>
    float delayBetweenAnimation = 0;

    int animationState = 0;
    /// <summary>
    /// When true, a click sequence fades out after one pass instead of repeating.
    /// </summary>
    bool isOnceClick = false;

    AnimationDelegate currentAnimation;
    AnimationDelegate swipeAnimation;


    /// <summary>
    /// Called after each step to set up the next one, so it decides what the hand does next.
    /// </summary>
    ResultAction animationTypeDelegate;
    ResultAction endAnimationDelegate;
    ResultAction clickAnimationDelegate;

    private ImageLoader loader;
    private bool isLoaded = false;

	// Use this for initialization
    void Awake()
    {
        handTransform = transform;
        loader = GetComponent<ImageLoader>();
        // With an ImageLoader, the hand stays transparent and Update stays idle until the load
        // callback sets isLoaded. Without one, the hand is ready at once.
        if (loader != null)
        {
            image.color = new Color(1, 1, 1, 0);
            loader.ShowImage(() => {
                isLoaded = true;
            });
        }
        else
        {
            isLoaded = true;
        }
    }

    /// <summary>
    /// The click runs fade in, press, release, then repeats from the press without fading in again.
    /// </summary>
    public GuideHandComponent StartUsualClickAnimation(bool isOnce = false, ResultAction onEndAnimationDelegate = null, ResultAction onClickAnimationDelegate = null)
    {
        isOnceClick = isOnce;
        isInitialized = true;
        animationState = 0;
       gameObject.SetActive(true);
        timer = 0;

        animationTypeDelegate = ClickAnimation;
        endAnimationDelegate = onEndAnimationDelegate;
        clickAnimationDelegate = onClickAnimationDelegate;
        ClickAnimation();
        return this;
    }

    public GuideHandComponent StartSwipeAnimation(Vector3 startPosition, Vector3 endPosition, AnimationDelegate animationDelegate = null, ResultAction onEndAnimationDelegate = null)
    {
        isOnceClick = false;
        isInitialized = true;
        animationState = 0;
        gameObject.SetActive(true);
        timer = 0;

        startMovePosition = startPosition;
        endMovePosition = endPosition;

        animationTypeDelegate = SwipeAnimation;
        swipeAnimation = animationDelegate;
        endAnimationDelegate = onEndAnimationDelegate;
        SwipeAnimation();
        return this;
    }

    public GuideHandComponent StartHideClickAnimation(bool isOnce = false, ResultAction onEndAnimationDelegate = null, ResultAction onClickAnimationDelegate = null)
    {
        isOnceClick = isOnce;
        isInitialized = true;
        animationState = 0;
        gameObject.SetActive(true);
        timer = 0;

        animationTypeDelegate = ClickWithHideAnimation;
        endAnimationDelegate = onEndAnimationDelegate;
        clickAnimationDelegate = onClickAnimationDelegate;
        ClickWithHideAnimation();
        return this;
    }

    /// <summary>
    /// Runs one caller-defined step after delay seconds. When it finishes, nextAnimation is called
    /// with animationState at 1 and must set the next step itself, or the hand stays idle.
    /// </summary>
    public GuideHandComponent StartCustomAnimation(float delay, float time, AnimationDelegate current, ResultAction nextAnimation)
    {
        isInitialized = true;
        animationState = 0;
        gameObject.SetActive(true);
        timer = 0;

        delayBetweenAnimation = delay;
        animationTime = time;
        currentAnimation = current;
        animationTypeDelegate = nextAnimation;

        return this;
    }

    /// <summary>
    /// Progress maps straight to alpha, so these fades are linear. Both do nothing before the image
    /// has loaded.
    /// </summary>
    public void ShowHand(float animationTime = 1)
    {
        if (isLoaded) { 
            image.color = new Color(1, 1, 1, animationTime);
        }
    }

    public void HideHand(float animationTime = 1)
    {
        if (isLoaded)
        {
            image.color = new Color(1, 1, 1, 1 - animationTime);
        }
    }

    public void DecreaseHand(float animationTime)
    {
        float value = Mathf.Lerp(1, .9f, animationTime);
        handTransform.localScale = Vector3.one * value;
    }

    public void IncreaseHand(float animationTime)
    {
        float value = Mathf.Lerp(.9f, 1, animationTime);
        handTransform.localScale = Vector3.one * value;
    }

    /// <summary>
    /// Fades from the alpha captured when hiding started: HideHand receives 1 - startAlpha +
    /// startAlpha * t, which gives alpha startAlpha * (1 - t). With startAlpha 0.6 and t 0.5 the
    /// alpha is 0.3.
    /// </summary>
    void HideHandRelativeCurrentAlpha(float animationTime)
    {
        HideHand(1 - startAlpha + startAlpha *animationTime);
    }

    /// <summary>
    /// The cast requires a RectTransform. The optional swipe callback receives the same progress on
    /// every frame.
    /// </summary>
    void MoveHand(float animationTime)
    {
        ((RectTransform)handTransform).anchoredPosition = Vector3.Lerp(startMovePosition, endMovePosition, animationTime);
        if (swipeAnimation != null)
        {
            swipeAnimation(animationTime);
        }
    }

    void ClickAnimation()
    {
		if (animationState == 0) {
			delayBetweenAnimation = .5f;
			animationTime = .5f;
			currentAnimation = ShowHand;
		} else if (animationState == 1) {
			delayBetweenAnimation = .5f;
			animationTime = .2f;
			currentAnimation = DecreaseHand;
            
        } else if (animationState == 2)
        {
            delayBetweenAnimation = 0;
            animationTime = .2f;
            currentAnimation = IncreaseHand;
            // The click callback fires when the release step starts, not when it ends.
            if (clickAnimationDelegate != null)
            {
                clickAnimationDelegate();
            }
        }
        else
        {
            if (endAnimationDelegate != null)
            {
                endAnimationDelegate();
            }
            // Jumps back to the press step; the direct call sets that step up at once.
            animationState = 1;
            if (!isOnceClick)
            {
                ClickAnimation();
            }
            else
            {
                // StartHidingAnimation clears endAnimationDelegate, so the end callback that just
                // fired runs only once.
                StartHidingAnimation();
            }
        }
    }

    void ClickWithHideAnimation()
    {
        if (animationState == 0) {
            delayBetweenAnimation = .5f;
            animationTime = .5f;
            currentAnimation = ShowHand;
        } else if (animationState == 1) {
            delayBetweenAnimation = .5f;
            animationTime = .2f;
            currentAnimation = DecreaseHand;
        } else if (animationState == 2)
        {
            delayBetweenAnimation = 0;
            animationTime = .2f;
            currentAnimation = IncreaseHand;
            if (clickAnimationDelegate != null)
            {
                clickAnimationDelegate();
            }
        }
        else if (animationState == 3)
        {

            delayBetweenAnimation = 0f;
            animationTime = .5f;
            currentAnimation = HideHand;
        }
        else
        {
            if (endAnimationDelegate != null)
            {
                endAnimationDelegate();
            }
            // ClickAnimation sets up step 0 the same way as this sequence does, and later steps
            // still come from ClickWithHideAnimation.
            animationState = 0;
            if (!isOnceClick)
            {
                ClickAnimation();
            }
            else
            {
                StartHidingAnimation();
            }
        }
    }

    void SwipeAnimation()
    {
        if (animationState == 0)
        {
            // The hand is placed at the start point before it fades in, so every loop begins from
            // the same spot.
            if (handTransform != null)
            {
                ((RectTransform)handTransform).anchoredPosition = startMovePosition;
            }
            delayBetweenAnimation = .4f;
            animationTime = .5f;

            currentAnimation = ShowHand;

        }
        else if (animationState == 1)
        {
            delayBetweenAnimation = .2f;
            animationTime = .2f;
            currentAnimation = DecreaseHand;
        }
        else if (animationState == 2)
        {
            delayBetweenAnimation = 0f;
            animationTime = .5f;
            currentAnimation = MoveHand;
        }
        else if (animationState == 3)
        {
            currentAnimation = IncreaseHand;
            delayBetweenAnimation = 0f;
            animationTime = .2f;
        }
        else if (animationState == 4)
        {
            delayBetweenAnimation = 0f;
            animationTime = .5f;
            currentAnimation = HideHand;
        }
        else
        {
            animationState = 0;
            if (endAnimationDelegate != null)
            {
                endAnimationDelegate();
            }
            if (!isOnceClick)
            {
                SwipeAnimation();
            }
            else
            {
                Destroy(gameObject);
            }
           
        }
    }

    public void StartHidingAnimation(ResultAction onEndAnimationDelegate = null)
    {
        gameObject.SetActive(true);
        if (image != null)
        {
            startAlpha = image.color.a;
        }
        animationTypeDelegate = HidingAnimation;
        timer = 0;
        animationState = 0;

        endAnimationDelegate = onEndAnimationDelegate;
        HidingAnimation();
    }

     void HidingAnimation()
    {
        if (animationState == 0)
        {
            delayBetweenAnimation = 0;
            animationTime = .25f;
            currentAnimation = HideHandRelativeCurrentAlpha;
        }
        else
        {
            currentAnimation = null;
            if (endAnimationDelegate != null)
            {
                endAnimationDelegate();
            }
            // Deactivating the object stops Update; any Start method reactivates it.
            gameObject.SetActive(false);
        }
    }

    // Update is called once per frame
    void Update () {
        if (isInitialized && isLoaded)
        {
            if (currentAnimation != null)
            {
                // A step finishes one frame after timer is clamped, so the function always gets a
                // final call at 1. With 0.2 s steps and 0.15 s frames it receives 0.75, then 1,
                // and the next frame moves on.
                if (timer < animationTime)
                {
                    if (delayBetweenAnimation <= 0)
                    {
                        timer += Time.deltaTime;
                        if (timer > animationTime)
                        {
                            timer = animationTime;
                        }
                        currentAnimation(timer / animationTime);
                    }
                    else
                    {
                        delayBetweenAnimation -= Time.deltaTime;
                    }
                }
                else
                {
                    timer = 0;
                    // Cleared before the sequence function runs, so a sequence that sets no new
                    // function leaves the hand idle.
                    currentAnimation = null;
                    animationState += 1;
                    animationTypeDelegate();
                }
            }
        }
    }

    void OnEnable()
    {
        // Makes the hand transparent each time it is enabled (once loaded), so the first fade-in
        // starts from zero.
        ShowHand(0);
    }
}

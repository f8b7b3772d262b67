/*
 * Shows an animated sprite that grows and fades in, waits for its animator to return to Idle, then
 * fades out and either replays or stops. SetParameters sets the size range, looping, growth and
 * auto-disable, and gives the object its starting look. Play starts the named state and the grow
 * phase, and Update drives both phases from size.
 */
using System;
using UnityEngine;

public class SmileController : MonoBehaviour
{
    Animator animator;
    private float maximalSize = 1f;
    public AudioClip sound;
    public AudioSource source;
    private bool isPlaying;
    /// <summary>
    /// This static scratch vector is shared by all instances; Update sets all three components
    /// before each use.
    /// </summary>
    public static Vector3 forScale = new Vector3();
    public string animationName = String.Empty;
    private float size = 0f;
    private bool isNeedChangeSize = true;
    private SpriteRenderer[] sprites;    

    private float minimalSize;

    private bool isNeedLoopAnimation;
    
    /// <summary>
    /// Awake must have run first, since SetAlpha walks the sprites gathered there.
    /// </summary>
    public void SetParameters(bool isNeedLoop = false, bool isNeedApplyGrowing = true, float minSize = 0f, float maxSize = 1f, bool autoDisable = false)
    {
        minimalSize = minSize;
        maximalSize = maxSize;
        isNeedLoopAnimation = isNeedLoop;
        isNeedChangeSize = isNeedApplyGrowing;
        isNeedAutoDisable = autoDisable;

        if (!isNeedApplyGrowing)
        {
            transform.localScale = new Vector3(maxSize, maxSize, maxSize);
            SetAlpha(1f);
        }
        else
        {
            transform.localScale = new Vector3(minSize, minSize, minSize);
            SetAlpha(0f);
        }
    }

    void Awake()
    {
        animator = GetComponent<Animator>();
        // Inactive children are included, so they get alpha too.
        sprites = gameObject.GetComponentsInChildren<SpriteRenderer>(true);
    }

    bool isCanStartPlaying = false;
    bool isShowingSmile = false;
    bool isNeedAutoDisable = false;
    
    public void Play()
    {
        if(animationName == String.Empty)
        {
            Debug.LogWarning("Need to set animation state name");
            return;
        }

        animator.Play(animationName);
        isPlaying = true;
        isCanStartPlaying = true;
        isShowingSmile = true;
        size = 0f;
    }

    private void PlaySound()
    {
        if(sound != null && source != null)
        {
            source.PlayOneShot(sound);
        }
    }
        
    private void SetAlpha(float alpha)
    {
        Color value = Color.white;
        value.a = alpha;
        foreach (SpriteRenderer sr in sprites)
            sr.color = value;
    }

    void Update()
    {
        if (animator != null)
        {
            // isPlaying is cleared in Idle, but the grow step sets it again. Fade-out therefore
            // begins only after growth ends and Idle is reached.
            if (animator.GetCurrentAnimatorStateInfo(0).IsName("Idle"))
            {
                isPlaying = false;
            }
        }
                       
        if (!isCanStartPlaying)
            return;

        if (isNeedChangeSize)
        {
            if (isShowingSmile)
            {
                if (size < 1f)
                {
                    // Growth takes 0.25 s. Alpha is size*1.5-0.5, which stays below zero until
                    // size passes 1/3 and reaches 1 at size 1.
                    size += Time.deltaTime * 4f;

                    if (size > 1f)
                    {
                        size = 1f;
                        isShowingSmile = false;                
                    }
    
                    forScale.x = Mathf.Lerp(minimalSize, maximalSize, size);
                    forScale.y = Mathf.Lerp(minimalSize, maximalSize, size);
                    forScale.z = Mathf.Lerp(minimalSize, maximalSize, size);

                    transform.localScale = forScale;
                    isPlaying = true;
                    SetAlpha(size * 1.5f - 0.5f);
                  
                }
            }
            else
            {
                if (!isPlaying)
                {
                    if (size > 0f)
                    {
                        // Fade-out keeps the scale. Alpha (size-0.75)*4 drops from 1 to 0 in the
                        // first 0.25 s, while size keeps counting to 0 for another 0.75 s.
                        size -= Time.deltaTime;

                        if (size < 0)
                            size = 0;
                        SetAlpha((size - 0.75f) * 4);
                    }
                    else
                    {
                        // Looping restarts from size 0. Otherwise Update idles until the next
                        // Play, hiding the object if auto-disable was set.
                        if (isNeedLoopAnimation)
                            Play();
                        else
                        {
                            isCanStartPlaying = false;
                            if (isNeedAutoDisable)
                                gameObject.SetActive(false);
                        }  
                    }
                }
            }
        }
        else
        {
            // Without growth, looping simply replays each time the animator reaches Idle.
            if (!isPlaying && isNeedLoopAnimation)
                Play();
        }
    }
}

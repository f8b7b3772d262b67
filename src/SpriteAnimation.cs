/*
 * Plays a frame loop either by shifting the material's texture offset (material mode) or by
 * activating one object of objectFrames at a time. Switching is turned on by an Initialize
 * overload, or by the editor flag isCustomizeFromEditor. Start shows frame 0. Update counts
 * switchTimer up, advances a frame each time it exceeds switchOffseTime, and adds a pause after
 * each full cycle.
 */
using UnityEngine;

public class SpriteAnimation : MonoBehaviour
{
	private Renderer objectRenderer;
    public float switchOffseTime = 0.15f;
    public float switchTimer;
    public float pauseTime;
    public bool isNeedSwitching;
    public Vector2[] offsetFrames;
    public int currentOffsetIndex;
    public float randomPauseRange = 0f;
    public GameObject[] objectFrames;
    public bool isCustomizeFromEditor = false;
    public bool isMaterialMode = true;

    /// <summary>
    /// Subtracting up to 1.5 s of random time delays the first switch, so copies started together
    /// fall out of step.
    /// </summary>
    public void Initialize(float switchTime, float pauseBetweenCycles, Vector2[] frames, float randomPause = 0)
    {
        switchOffseTime = switchTime;
        offsetFrames = frames;
        pauseTime = pauseBetweenCycles;
        isNeedSwitching = true;
        switchTimer -= Random.value * 1.5f;
        randomPauseRange = randomPause;
        isMaterialMode = true;
    }

    public void Initialize(float switchTime, float pauseBetweenCycles, GameObject[] frames, float randomPause = 0)
    {
        switchOffseTime = switchTime;
        pauseTime = pauseBetweenCycles;
        isNeedSwitching = true;
        switchTimer -= Random.value * 1.5f;
        randomPauseRange = randomPause;
        objectFrames = frames;
        isMaterialMode = false;
    }
    
    void Awake()
    {
        // Frames set in the editor bypass Initialize, so the random delay and the switching flag
        // are applied here instead.
        if (isCustomizeFromEditor)
        {
            switchTimer -= Random.value * 1.5f;
            isNeedSwitching = true;
        }        
    }

	// Use this for initialization
	void Start () 
	{
        currentOffsetIndex = 0;
        if (!isMaterialMode)
        {
            SetFrameActive(currentOffsetIndex);
        }
        else
        {
            objectRenderer = GetComponent<Renderer>();            
            // Material mode reads offsetFrames[0], so the array must be set and non-empty before
            // Start.
            objectRenderer.material.mainTextureOffset = offsetFrames[currentOffsetIndex];
        }
	}

    private void SetFrameActive(int frameIndex)
    {
        if (!isMaterialMode)
        {
            // All frames are turned off first, so exactly one is left active.
            for (int i = 0; i < objectFrames.Length; i++)
                objectFrames[i].SetActive(false);
            objectFrames[frameIndex].SetActive(true);
        }
    }

	// Update is called once per frame
	void Update () 
	{
        if (isNeedSwitching)
        {
            if (switchTimer > switchOffseTime)
            {
                currentOffsetIndex++;
                // The timer is reset rather than reduced, so any leftover time from a long frame
                // is dropped.
                switchTimer = 0;

                if (!isMaterialMode)
                {
                    if (currentOffsetIndex >= objectFrames.Length)
                    {
                        currentOffsetIndex = 0;
                        // With pauseTime 1 and randomPauseRange 0.4, the timer drops to between
                        // -1.2 and -0.8. With switchOffseTime 0.15, the next switch then comes
                        // 0.95 to 1.35 s later.
                        switchTimer -= pauseTime + (Random.value - 0.5f) * randomPauseRange;
                    }
                    SetFrameActive(currentOffsetIndex);
                }
                else
                {
                    if (currentOffsetIndex >= offsetFrames.Length)
                    {
                        currentOffsetIndex = 0;
                        switchTimer -= pauseTime + (Random.value - 0.5f) * randomPauseRange;
                    }
                    objectRenderer.material.mainTextureOffset = offsetFrames[currentOffsetIndex];
                }
            }
            else
                switchTimer += Time.deltaTime; 
        }
	}   
}

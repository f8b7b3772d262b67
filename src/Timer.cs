/*
 * Runs TimerUnit objects every frame from one global component. Static Add creates a unit and
 * stores it in the first free slot of a pool array, and Update calls Update on each stored unit
 * every frame. On the first Add, the instance is taken from the scene or created as a
 * "GlobalTimer" object kept across scene loads. Stop and Remove clear pool slots, so a removed
 * unit is no longer updated.
 */
using UnityEngine;


public class Timer : MonoBehaviour
{
    public static Timer instance = null;
    public int active_cnt;
    TimerUnit[] timers_pool = new TimerUnit[10];
    /// <summary>
    /// Delay-only form with no per-frame action and a start time of 0.
    /// </summary>
    public static TimerUnit Add(float time, System.Action resultAction)
    {
        return Add(0, time, null, resultAction);
    }
    public static TimerUnit Add(float fullTime, System.Action<float> animateAction, System.Action resultAction = null)
    {
        return Add(0, fullTime, animateAction, resultAction);
    }

    public static TimerUnit Add(float startTime, float fullTime, System.Action<float> animateAction, System.Action resultAction = null)
    {
        if (instance == null)
        {
            // search GlobalTimer in scene
            Timer scene_gt = FindObjectOfType<Timer>();
            if (scene_gt != null)
            {
                instance = scene_gt;
            }
            else
            {
                GameObject go = new GameObject("GlobalTimer");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<Timer>();

            }

        }

        return instance.AddTimer(startTime, fullTime, animateAction, resultAction);
    }

    /// <summary>
    /// Also sets the caller's variable to null, so a second Stop with the same variable does
    /// nothing.
    /// </summary>
    public static void Stop(ref TimerUnit timer)
    {
        if (timer != null)
        {
            Remove(timer);
            timer = null;
        }
    }
    /// <summary>
    /// Clears every slot holding this reference, and does nothing before the first Add has created
    /// the instance.
    /// </summary>
    public static void Remove(TimerUnit timer)
    {
        if (instance != null)
        {
            for (int t = 0; t < instance.timers_pool.Length; t++)
            {
                if (instance.timers_pool[t] == timer)
                {
                    instance.timers_pool[t] = null;
                }
            }
        }
    }

    private TimerUnit AddTimer(float startTime, float actionTime, System.Action<float> animAction, System.Action resultAction)
    {
        TimerUnit unit = new TimerUnit(startTime, actionTime, animAction, resultAction);

        int index = -1;

        for (int t = 0; t < timers_pool.Length; t++)
        {
            if (timers_pool[t] == null)
            {
                timers_pool[t] = unit;
                index = t;
                break;
            }
        }

        // With no free slot, the pool grows by five; for example, ten full slots become fifteen,
        // with the new unit at index 10.
        if (index < 0)
        {
            int sz = timers_pool.Length;
            TimerUnit[] tempTimers = new TimerUnit[sz + 5];
            for (int t = 0; t < sz; t++)
            {
                tempTimers[t] = timers_pool[t];
            }
            timers_pool = tempTimers;
            timers_pool[sz] = unit;
        }

        return unit;
    }

    /// <summary>
    /// Slots cleared by Remove are null and are skipped.
    /// </summary>
    void Update()
    {

        for (int t = 0; t < timers_pool.Length; t++)
        {
            if (timers_pool[t] != null)
            {
                timers_pool[t].Update();
            }
        }
    }

}

/*
 * A countdown driven by Update: each frame subtracts the frame delta, reports progress from 0 to 1
 * to animation_act, and at zero removes itself from Timer and then calls finish_act. ForceComplete
 * zeroes the time and runs one Update, so progress 1 and the finish both happen at once.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System;
using System.Collections.Generic;

/* Класс таймера */
public class TimerUnit
{
    public float time = 0.0f;
    public float duration = 0.0f;

    public System.Action<float> animation_act;
    public System.Action finish_act;

    public bool is_active = false;

    /* Конструктор таймера - установка базовых параметров */
    public TimerUnit(float start_time, float action_time, System.Action<float> animation_act, System.Action finish_act)
    {
        // A positive start_time starts the timer partly elapsed: start 0.2 with action 0.5 leaves
        // 0.3, and the first progress is about 0.4.
        time = action_time - start_time;
        duration = action_time;
        this.animation_act = animation_act;
        this.finish_act = finish_act;
        is_active = true;
    }

    /* Метод удаления таймера */
    public void Stop()
    {
        is_active = false;
        Timer.Remove(this);
    }

    /* Метод изменения таймера */
    public void Update()
    {
        time -= Time.deltaTime;
        if(time <= 0.0f)
            time = 0.0f;

        // A duration of zero reports progress 1 instead of dividing by zero.
        if(time <= duration && animation_act != null)
            animation_act(duration > 0.0f ? 1.0f - time / duration : 1.0f);

        if(time <= 0.0f)
        {
            Stop();
            if(finish_act != null)
                finish_act();
        }
    }

    public void ForceComplete()
    {
        time = 0.0f;
        Update();
    }
}

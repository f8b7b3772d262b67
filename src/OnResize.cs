////////////////////////////////////////////////////////////////////////
//
// OnResize class.
// Makes tracking of screen size and calls delegate methods if screen
// size changed.
//
////////////////////////////////////////////////////////////////////////

using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Static registry that watches the screen size and reapplies layout callbacks when it changes;
/// CheckScreenSize has to be called repeatedly (polled) for any of it to fire.
/// </summary>
public class OnResize
{
    public delegate void OnChangeScreenSize(Transform objectTransform);
    /// <summary>
    /// Parallel lists: the callback at index i belongs to the transform at index i, so every add or
    /// remove touches both.
    /// </summary>
    private static List<Transform> trackedTransforms = new List<Transform>();
    private static List<OnChangeScreenSize> trackedDelegats = new List<OnChangeScreenSize>();

    /// <summary>
    /// Zero for both means no size has been recorded yet.
    /// </summary>
    private static float lastScreenWidth = 0;
    private static float lastScreenHeight = 0;
    public static event Action OnScreenResize;

    /// <summary>
    /// Registers a transform, or replaces the callback of one already listed, and prunes destroyed
    /// entries, then calls the given callback at once so the object is laid out for the current
    /// size.
    /// </summary>
    public static void AddTrackedObject(Transform objectTransform, OnChangeScreenSize changeDelegate)
    {
        bool isExist = false;
        for (int i = 0; i < trackedTransforms.Count; i++)
        {
            // A destroyed Unity object compares equal to null; its entry is removed from both
            // lists and i is stepped back so the next entry is not skipped.
            if (trackedTransforms[i] != null)
            {
                // Matching is by instance ID, so registering the same transform again replaces its
                // callback rather than adding a duplicate.
                if(trackedTransforms[i].GetInstanceID() == objectTransform.GetInstanceID())
                {
                    trackedTransforms[i] = objectTransform;
                    trackedDelegats[i] = changeDelegate;
                    isExist = true;
                    break;
                }
            }
            else
            {
                trackedDelegats.RemoveAt(i);
                trackedTransforms.RemoveAt(i);
                i--;
            }
        }
        
        if (!isExist)
        {
            trackedTransforms.Add(objectTransform);
            trackedDelegats.Add(changeDelegate);
        }
        changeDelegate.Invoke(objectTransform);
    }

    public static void CheckScreenSize()
    {
        // The first call only records the size and runs no callbacks; registered objects were
        // already laid out when they were added.
        if (lastScreenWidth == 0 && lastScreenHeight == 0)
        {
            lastScreenWidth = Screen.width;
            lastScreenHeight = Screen.height;
        }
        else if (lastScreenWidth != Screen.width ||
            lastScreenHeight != Screen.height)
        {
            // Each change, such as 1024x768 becoming 1280x720, refreshes SpriteCreator's data and
            // BaseLayer, then the tracked callbacks, then the OnScreenResize event, in that order.
            SpriteCreator.InicializeNormalizeData();

            lastScreenWidth = Screen.width;
            lastScreenHeight = Screen.height;

            BaseLayer.OnWindowResize();

            for (int i = 0; i < trackedDelegats.Count; i++)
            {
                if (trackedTransforms[i] != null)
                {
                    trackedDelegats[i].Invoke(trackedTransforms[i]);
                }
                else
                {
                    // Entries whose transform was destroyed are pruned during the walk, as in
                    // AddTrackedObject.
                    trackedDelegats.RemoveAt(i);
                    trackedTransforms.RemoveAt(i);
                    i--;
                }
            }

            if (OnScreenResize != null)
            {
                OnScreenResize();
            }
        }
    }
}

/*
 * Resets Animator bool parameters automatically once the animator reaches chosen states.
 * AddAnimationInfo registers a short name for a full state name and stores its hash.
 * AddTrackedFlagToAnimation then links a bool parameter to one or more registered names. Every
 * frame, Update compares the current state on layers 0 and 1 with each flag's hashes and sets a
 * matching flag back to false.
 */
using UnityEngine;
using System.Collections.Generic;

public class AnimatorScript : MonoBehaviour
{
    public class AnimationInfo
    {
        public int animationHash;
        public string fullName;
    }

    public Animator animatorLink;
    public Dictionary<string, AnimationInfo> addedAnimations = new Dictionary<string, AnimationInfo>();

    public Dictionary<string, List<int>> trackedFlags = new Dictionary<string, List<int>>();
    
    /// <summary>
    /// If the short name is already registered, the call is ignored and the first full name stays.
    /// </summary>
    public void AddAnimationInfo(string animationFullName, string newAnimationInfoName)
    {
        if (!addedAnimations.ContainsKey(newAnimationInfoName))
        {
            AnimationInfo newInfo = new AnimationInfo();
            newInfo.fullName = animationFullName;
            newInfo.animationHash = Animator.StringToHash(animationFullName);
            addedAnimations.Add(newAnimationInfoName, newInfo);
        }
    }
    /// <summary>
    /// Only names already registered through AddAnimationInfo are linked; unknown names are skipped
    /// without error, so registration must come first. When a flag already exists, hashes already
    /// in its list are not added again.
    /// </summary>
    public void AddTrackedFlagToAnimation(string flagName, string[] animationNames)
    {
        if (trackedFlags.ContainsKey(flagName))
        {
            for (int i = 0; i < animationNames.Length; i++)
            {
                if (addedAnimations.ContainsKey(animationNames[i]) && trackedFlags[flagName].Contains(addedAnimations[animationNames[i]].animationHash) == false)
                {
                    trackedFlags[flagName].Add(addedAnimations[animationNames[i]].animationHash);
                }
            }
        }
        else
        {
            trackedFlags.Add(flagName, new List<int>());
            for (int i = 0; i < animationNames.Length; i++)
            {
                if (addedAnimations.ContainsKey(animationNames[i]))
                {
                    trackedFlags[flagName].Add(addedAnimations[animationNames[i]].animationHash);
                }
            }
        }
    }
    
    /// <summary>
    /// Checks only layer 0. It returns false for an unregistered name as well as for a state that
    /// is not current.
    /// </summary>
    public bool IsAnimationPlaying(string animationName)
    {
        AnimationInfo findedInfo;
        addedAnimations.TryGetValue(animationName, out findedInfo);
        if (findedInfo != null)
        {
            if (animatorLink.GetCurrentAnimatorStateInfo(0).nameHash == findedInfo.animationHash)
            {
                return true;
            }
            return false;
        }
        return false;
    }
    public bool IsAnimationPlaying(int animationHash)
    {
        if (animatorLink.GetCurrentAnimatorStateInfo(0).nameHash == animationHash)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Sets every tracked bool to the same value, for example to true so that each one fires until
    /// its state is reached.
    /// </summary>
    public void ResetAllTrackedFlags(bool newValueForSet)
    {
        foreach (var pair in trackedFlags)
        {
            animatorLink.SetBool(pair.Key, newValueForSet);
        }
    }

    #region unity_callbacks + private

    void Awake()
    {
        animatorLink = gameObject.GetComponent<Animator>();
    }

    void Start()
    {
        if (animatorLink == null)
        {
            animatorLink = gameObject.GetComponent<Animator>();
        }
    }

    /// <summary>
    /// Layer 1 is read only when the animator has more than one layer. Otherwise nameHash2 stays -1
    /// and the extra check is skipped.
    /// </summary>
    void Update()
    {
        if (animatorLink != null)
        {
            int nameHash = animatorLink.GetCurrentAnimatorStateInfo(0).nameHash;
            int nameHash2 = -1;
            if (animatorLink.layerCount > 1)
            {
                nameHash2 = animatorLink.GetCurrentAnimatorStateInfo(1).nameHash;
            }

            foreach (var pair in trackedFlags)
            {
                for (int i = 0; i < pair.Value.Count; i++)
                {
                    // One matching hash is enough to clear the flag. The break stops checking that
                    // flag's remaining states for this frame.
                    if (nameHash == pair.Value[i] || (animatorLink.layerCount > 1 && nameHash2 == pair.Value[i]))
                    {
                        animatorLink.SetBool(pair.Key, false);
                        break;
                    }
                }
            }
        }
    }

    #endregion
}

/*
 * Keeps one ItemUpgradeTimer component per scene lifetime and holds helpers that, given an item
 * category and id, ask the matching item record in the player's preferences to check its upgrade
 * timer.
 */
using UnityEngine;

public class ItemUpgradeTimer : MonoBehaviour
{
    private static ItemUpgradeTimer instance = null;

    private bool isPushCanceled = false;
    private float timeLeft;

    private int itemType;
    private int itemId;

    /// <summary>
    /// Returns the existing instance when there is one; otherwise adds the component to the given
    /// object, or to a new object when toObject is null. AddComponent runs Awake, which stores the
    /// instance, so later calls return this same component.
    /// </summary>
    public static ItemUpgradeTimer Create(GameObject toObject = null)
    {
        if (instance != null)
        {
            return instance;
        }

        if (toObject == null)
        {
            toObject = new GameObject("ItemUpgradeTimer");
        }

        ItemUpgradeTimer timer = toObject.AddComponent<ItemUpgradeTimer>();
        return timer;
    }

    private void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Categories 0 to 4 map to weapons, shields, armors, skills and skins; other values, and ids
    /// missing from the matching dictionary, do nothing. Skills are looked up at itemId + 1, so
    /// itemId 0 checks skillsInfo[1].
    /// </summary>
    private void OnItemTimerEnd(int itemType, int itemId = 0)
    {
        switch (itemType)
        {
            case 0:
                if (PlayerData.preferences.weaponsInfo.ContainsKey(itemId))
                {
                    PlayerData.preferences.weaponsInfo[itemId].CheckTimer();
                }
                break;
            case 1:
                if (PlayerData.preferences.shieldsInfo.ContainsKey(itemId))
                {
                    PlayerData.preferences.shieldsInfo[itemId].CheckTimer();
                }
                break;
            case 2:
                if (PlayerData.preferences.armorsInfo.ContainsKey(itemId))
                {
                    PlayerData.preferences.armorsInfo[itemId].CheckTimer();
                }
                break;
            case 3:
                if (PlayerData.preferences.skillsInfo.ContainsKey(itemId + 1))
                {
                    PlayerData.preferences.skillsInfo[itemId + 1].CheckTimer();
                }
                break;
            case 4:
                if (PlayerData.preferences.skinsInfo.ContainsKey(itemId))
                {
                    PlayerData.preferences.skinsInfo[itemId].CheckTimer();
                }
                break;
        }
    }

    /// <summary>
    /// Treats zero as absent: (0, 3) gives 3, (2, 3) gives 2, and (0, 0) gives 0.
    /// </summary>
    private static float MinimalNonZero(float a, float b)
    {
        if (a == 0f)
        {
            return b;
        }

        if (b == 0f)
        {
            return a;
        }

        if (a > b)
        {
            return b;
        }
        return a;
    }
}

/*
 * Keeps weapon and shield prefab lists and hit and destroy effect assets in static fields, so they
 * are reached without an instance. Both lists are flat, with three entries per player. Lookups
 * compute the slot from the player index and damage state. ReleaseInventoryPrefabs empties both
 * lists, and the effect assets are loaded from Resources on demand.
 */
using UnityEngine;
using System.Collections.Generic;

public class PrefabLoader : MonoBehaviour
{

    /// <summary>
    /// Static, so the contents persist across scene loads until ReleaseInventoryPrefabs clears
    /// them; each player owns three consecutive slots.
    /// </summary>
    public static List<GameObject> weaponPrefabs = new List<GameObject>();
    public static List<GameObject> shieldPrefabs = new List<GameObject>();

    public static Material shieldSplashMaterial;
    public static GameObject shieldSplashParticlePrefab;
    public static GameObject destroySwordParticlePrefab;
    public static GameObject destroyShieldParticlePrefab;

    public static void LoadInventoryPrefabs(int firstPlayerSkin, int firstPlayerMale, int secondPlayerSkin, int secondPlayerMale)
    {
    }

    public static GameObject GetWeaponPrefab(int playerIndex, int damageState)
    {
        // The slot is damageState + 3 * playerIndex: player 1 at damage state 2 reads index 5, so
        // the list needs at least six entries; otherwise an error is logged and null is returned.
        if (weaponPrefabs.Count > (damageState + (3 * playerIndex)))
        {
            return weaponPrefabs[damageState + (3 * playerIndex)];
        }
        Debug.LogError("weaponPrefabs out of range");
        return null;
    }

    public static GameObject GetShieldPrefab(int playerIndex, int damageState)
    {
        if (shieldPrefabs.Count > (damageState + (3 * playerIndex)))
        {
            return shieldPrefabs[damageState + (3 * playerIndex)];
        }
        Debug.LogError("shield prefab out of range");
        return null;
    }

    public static void ReleaseInventoryPrefabs()
    {
        weaponPrefabs.Clear();
        shieldPrefabs.Clear();
    }

    //Loads hit and destroy effects for weapon and shield.
    public static void LoadHitsAndDestroyParticles()
    {
        // Only the splash prefab is checked, so if it failed to load, the next call reloads all
        // four assets.
        if (shieldSplashParticlePrefab == null)
        {
            shieldSplashMaterial = Resources.Load("Character_new/Materials/ShieldSplash") as Material;
            shieldSplashParticlePrefab = Resources.Load("Character_new/EffectModels/hitEffect4Base_new") as GameObject;
            destroySwordParticlePrefab = Resources.Load("Effects/Prefabs/SwordDegrade") as GameObject;
            destroyShieldParticlePrefab = Resources.Load("Effects/Prefabs/ShieldDegrade") as GameObject;
        }
    }
    private void Start()
    {

    }

    private void Update()
    {

    }
}

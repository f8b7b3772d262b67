/*
 * Runs the battle emoticon picker. A smile button slides in, and opening it slides up a panel of
 * small looping smiles. Choosing one plays a large animated smile with its sound and sends the
 * choice to the online opponent or to the bot. There are 20 smiles in both lists: the Boy set at
 * indices 0–9 and the Girl set at 10–19, each in enum order. Slide animations go through Timer and
 * are gated by the two visibility flags. CreateBigSmiles and CreateSmilesSet must run before
 * SetActive, OnChooseSmileClick or DrawBigSmile index into their lists, and ReleaseResources
 * destroys everything both created.
 */
using System.Collections.Generic;
using UnityEngine;

public class SmileComponent : MonoBehaviour
{
	/// <summary>
	/// Member order matches the prefab and sound file names, since the enum value is turned into
	/// its name when paths are built; SmilesCount (10) is the size of one set, not a smile.
	/// </summary>
	public enum AnimationNames
	{
		amaze,
		anger,
		cry,
		fear,
		kiss,
		language,
		laughter,
		sadness,
		smile,
		wink,
		SmilesCount
	}
	public RectTransform smileButtonTransform;
	public RectTransform smilePanelTransform;
	public GameObject cancelCollider;
    /// <summary>
    /// Becomes true as soon as the show slide starts, so a repeated ShowSmileButton call does
    /// nothing.
    /// </summary>
    private bool isSmileButtonShowed = false;
	/// <summary>
	/// Set true only in the completion callback of the opening slide, but set false at once when
	/// hiding starts.
	/// </summary>
	private bool isSmilesSetShowed = false;
    
    /// <summary>
    /// Picks which half of both lists is used: true means indices 0–9, false means 10–19.
    /// </summary>
    private bool isManSet = true;
    /// <summary>
    /// Large smiles shown on a player's side, indexed 0–19 as in the enum plus 10 for the Girl set.
    /// </summary>
    List<SmileController> bigSmilesControllers = new List<SmileController>();
    /// <summary>
    /// Small looping smiles on the picker panel, filled in the same 0–19 order as
    /// bigSmilesControllers.
    /// </summary>
    private List<GameObject> bigSmilesObjects = new List<GameObject>();
    /// <summary>
    /// Opens the panel first, then hides the button; HideSmileButton acts only while the button is
    /// marked shown.
    /// </summary>
    public void OnSmileClick()
    {
		ShowSmilesSet();
	    HideSmileButton();
	}

    public void OnCancelClick()
    {
		HideSmilesSet();
	    ShowSmileButton();
	}

	public void ShowSmileButton()
	{
		// Keeps the button from sliding back in while the panel is open, or from restarting while
		// it is already shown.
		if (!isSmileButtonShowed && !isSmilesSetShowed)
		{
			isSmileButtonShowed = true;
			Timer.Add(0.4f, (float animationTime) =>
			{
				// Mathf.Lerp clamps its factor to 0–1, so the button moves from y=-40 to y=40 and
				// stops there.
				smileButtonTransform.anchoredPosition = new Vector2(0, Mathf.Lerp(-40, 40, animationTime));
			}, null);
		}
	}

	public void HideSmileButton()
	{
		if (isSmileButtonShowed)
		{
			isSmileButtonShowed = false;
			Timer.Add(0.4f, (float animationTime) =>
			{
				smileButtonTransform.anchoredPosition = new Vector2(0, Mathf.Lerp(40, -40, animationTime));
			}, null);
		}
	}

	/// <summary>
	/// The panel rises from y=0 to y=320 over 0.4 s; only after it arrives does the cancel collider
	/// switch on and the shown flag become true.
	/// </summary>
	public void ShowSmilesSet()
	{
		if (!isSmilesSetShowed)
		{
			Timer.Add(0.4f, (float animationTime) =>
			{
				smilePanelTransform.anchoredPosition = new Vector2(0, Mathf.Lerp(0, 320, animationTime));
			}, () =>
			{
				isSmilesSetShowed = true;
			    cancelCollider.SetActive(true);
			});
		}
	}

	/// <summary>
	/// Has no guard, so every call runs the 320→0 slide and turns the cancel collider off, whatever
	/// the panel's current state.
	/// </summary>
	public void HideSmilesSet()
	{
		isSmilesSetShowed = false;
	    cancelCollider.SetActive(false);
        Timer.Add(0.4f, (float animationTime) =>
        {
            smilePanelTransform.anchoredPosition = new Vector2(0, Mathf.Lerp(320, 0, animationTime));
        }, null);
	}

	/// <summary>
	/// Builds all 20 large smiles from the bundle, each wired to the shared smile AudioSource and
	/// its own clip, then leaves them all inactive. DrawBigSmile later activates one of them.
	/// </summary>
	public void CreateBigSmiles()
	{
        bigSmilesControllers.Clear();
        AssetBundle bundle = BundleManager.GetAssetBundle("Environment_Smiles");
        // Runs SmilesCount*2 = 20 times. i<10 takes the Boy folder and (AnimationNames)i;
        // otherwise Girl with i-10. For example i=13 gives Girl/Prefabs/fear.prefab and
        // Sounds/Smiles/girl/fear.
        for (int i = 0; i < (int)AnimationNames.SmilesCount * 2; ++i)
        {
            string path = "Assets/Resources_assets/Environment/Smiles/";
            path += i < 10 ? "Boy" : "Girl";
            path += "/Prefabs/";
            path += (i < 10 ? (AnimationNames)i : (AnimationNames)(i - 10));
            path += ".prefab";
            string smilesnd = "Sounds/Smiles/";
            smilesnd += i < 10 ? "boy/" : "girl/";
            smilesnd += (i < 10 ? (AnimationNames)i : (AnimationNames)(i - 10));
            // The enum in the path concatenates as its member name, so each prefab name must match
            // an enum member exactly.
            GameObject bigSmileObject = (GameObject)Instantiate(bundle.LoadAsset(path));
            SmileController bigSmileController = bigSmileObject.GetComponent<SmileController>();
            // worldPositionStays=false keeps the prefab's local layout relative to this component
            // instead of preserving its world placement.
            bigSmileController.transform.SetParent(this.transform, false);
            // DrawBigSmile reads this RectTransform to anchor the smile to a screen corner.
            bigSmileController.gameObject.AddComponent<RectTransform>();
            bigSmileController.SetParameters(false, true, 0, 70);
            bigSmileController.source = PlaySound.smileSoundSource;
            bigSmileController.sound = Resources.Load<AudioClip>(smilesnd);
            bigSmilesControllers.Add(bigSmileController);   
        } 
        // Every large smile starts hidden; DrawBigSmile activates only the one chosen.
        for (int i = 0; i < bigSmilesControllers.Count; ++i)
	    {
            bigSmilesControllers[i].gameObject.SetActive(false);
        }
        
	}

	/// <summary>
	/// Loads the 20 small panel smiles in the same Boy-then-Girl enum order, lays each half out as
	/// one row on the panel and starts them playing. SetActive then shows only the half chosen by
	/// _isManSet.
	/// </summary>
	public void CreateSmilesSet(bool _isManSet)
	{
        isManSet = _isManSet;
        AssetBundle bundle = BundleManager.GetAssetBundle("Environment_Smiles");
        bigSmilesObjects.Clear();
        bigSmilesObjects.Add((GameObject)Instantiate(bundle.LoadAsset("Assets/Resources_assets/Environment/Smiles/Boy/Prefabs/amaze.prefab")));
	    bigSmilesObjects.Add((GameObject)Instantiate(bundle.LoadAsset("Assets/Resources_assets/Environment/Smiles/Boy/Prefabs/anger.prefab")));
        bigSmilesObjects.Add((GameObject)Instantiate(bundle.LoadAsset("Assets/Resources_assets/Environment/Smiles/Boy/Prefabs/cry.prefab")));
        bigSmilesObjects.Add((GameObject)Instantiate(bundle.LoadAsset("Assets/Resources_assets/Environment/Smiles/Boy/Prefabs/fear.prefab")));
        bigSmilesObjects.Add((GameObject)Instantiate(bundle.LoadAsset("Assets/Resources_assets/Environment/Smiles/Boy/Prefabs/kiss.prefab")));
        bigSmilesObjects.Add((GameObject)Instantiate(bundle.LoadAsset("Assets/Resources_assets/Environment/Smiles/Boy/Prefabs/language.prefab")));
        bigSmilesObjects.Add((GameObject)Instantiate(bundle.LoadAsset("Assets/Resources_assets/Environment/Smiles/Boy/Prefabs/laughter.prefab")));
        bigSmilesObjects.Add((GameObject)Instantiate(bundle.LoadAsset("Assets/Resources_assets/Environment/Smiles/Boy/Prefabs/sadness.prefab")));
        bigSmilesObjects.Add((GameObject)Instantiate(bundle.LoadAsset("Assets/Resources_assets/Environment/Smiles/Boy/Prefabs/smile.prefab")));
        bigSmilesObjects.Add((GameObject)Instantiate(bundle.LoadAsset("Assets/Resources_assets/Environment/Smiles/Boy/Prefabs/wink.prefab")));
        bigSmilesObjects.Add((GameObject)Instantiate(bundle.LoadAsset("Assets/Resources_assets/Environment/Smiles/Girl/Prefabs/amaze.prefab")));
        bigSmilesObjects.Add((GameObject)Instantiate(bundle.LoadAsset("Assets/Resources_assets/Environment/Smiles/Girl/Prefabs/anger.prefab")));
        bigSmilesObjects.Add((GameObject)Instantiate(bundle.LoadAsset("Assets/Resources_assets/Environment/Smiles/Girl/Prefabs/cry.prefab")));
        bigSmilesObjects.Add((GameObject)Instantiate(bundle.LoadAsset("Assets/Resources_assets/Environment/Smiles/Girl/Prefabs/fear.prefab")));
        bigSmilesObjects.Add((GameObject)Instantiate(bundle.LoadAsset("Assets/Resources_assets/Environment/Smiles/Girl/Prefabs/kiss.prefab")));
        bigSmilesObjects.Add((GameObject)Instantiate(bundle.LoadAsset("Assets/Resources_assets/Environment/Smiles/Girl/Prefabs/language.prefab")));
        bigSmilesObjects.Add((GameObject)Instantiate(bundle.LoadAsset("Assets/Resources_assets/Environment/Smiles/Girl/Prefabs/laughter.prefab")));
        bigSmilesObjects.Add((GameObject)Instantiate(bundle.LoadAsset("Assets/Resources_assets/Environment/Smiles/Girl/Prefabs/sadness.prefab")));
        bigSmilesObjects.Add((GameObject)Instantiate(bundle.LoadAsset("Assets/Resources_assets/Environment/Smiles/Girl/Prefabs/smile.prefab")));
        bigSmilesObjects.Add((GameObject)Instantiate(bundle.LoadAsset("Assets/Resources_assets/Environment/Smiles/Girl/Prefabs/wink.prefab")));
        
        for (int i = 0; i < bigSmilesObjects.Count; ++i)
        {
            // Without worldPositionStays=false the world position is kept, but localPosition is
            // overwritten on the next line anyway.
            bigSmilesObjects[i].transform.SetParent(smilePanelTransform);
            // x = -630 + 140·(i mod 10), so i=0 → -630, i=9 → 630 and i=12 → -350. Both halves
            // share the same ten slots at y=-215, slightly in front at z=-0.1.
            bigSmilesObjects[i].transform.localPosition = new Vector3(-630 + 140*(i - (i > 9 ? 10 : 0)), -215, -0.1f);
            SmileController smileController = bigSmilesObjects[i].GetComponent<SmileController>();
            smileController.SetParameters(true, false, 0, 30, false);
            smileController.Play();            
        }
    }

    /// <summary>
    /// Uses half the list (10), enabling one set and disabling the matching index in the other, so
    /// only one row of ten is visible.
    /// </summary>
    public void SetActive()
    {
        for (int i = 0; i < bigSmilesObjects.Count/2; ++i)
        {
            if (isManSet)
            {
                bigSmilesObjects[i].SetActive(true);
                bigSmilesObjects[i + bigSmilesObjects.Count / 2].SetActive(false);
            }
            else
            {
                bigSmilesObjects[i].SetActive(false);
                bigSmilesObjects[i + bigSmilesObjects.Count / 2].SetActive(true);
            }
        }
    }

    /// <summary>
    /// _smileIndex is the panel slot 0–9; the Girl set adds 10, so slot 3 becomes 13 (Girl fear).
    /// That combined index is drawn locally and sent on.
    /// </summary>
    public void OnChooseSmileClick(int _smileIndex)
    {
        int smileIndex = _smileIndex + (isManSet ? 0 : 10);
		DrawBigSmile(true, smileIndex);
        
        if (Battle.currentBattle.isOnLineBattle)
        {
            // Online, the combined 0–19 index travels as a decimal string.
            GameActivity.SendMessageToGameActivity("show_smile", smileIndex.ToString());
        }
	    else
	    {
	        // Offline, the bot gets the same combined index cast to AnimationNames, without
	        // reducing it to 0–9.
	        BotSmileController.ReceivePlayerSmile((AnimationNames)smileIndex);
	    }
    }

    /// <summary>
    /// Shows and plays one large smile. The local side anchors it to the top-left corner at
    /// (170,-120); the other side anchors it top-right at (-170,-120), at z=-1. Only a local choice
    /// closes the picker panel. smileIndex must lie in 0–19 after CreateBigSmiles has run.
    /// </summary>
    public void DrawBigSmile(bool isFirstPlayerSide, int smileIndex)
    {
        if (bigSmilesControllers != null)
        {
            bigSmilesControllers[smileIndex].gameObject.SetActive(true);
            RectTransform bigSmileTransform = bigSmilesControllers[smileIndex].gameObject.GetComponent<RectTransform>();
            if (isFirstPlayerSide)
            {
                bigSmileTransform.anchorMin = new Vector2(0, 1);
                bigSmileTransform.anchorMax = new Vector2(0, 1);
                bigSmileTransform.anchoredPosition3D = new Vector3(170, -120, -1);
            }
            else
            {
                bigSmileTransform.anchorMin = new Vector2(1, 1);
                bigSmileTransform.anchorMax = new Vector2(1, 1);
                bigSmileTransform.anchoredPosition3D = new Vector3(-170, -120, -1);
            }
            bigSmilesControllers[smileIndex].Play();
            if (isFirstPlayerSide)
            {
                HideSmilesSet();
            }
        }
    }

    /// <summary>
    /// Destroys every created smile object in both lists and empties them, so the Create methods
    /// can build them again.
    /// </summary>
    public void ReleaseResources()
    {
        if (bigSmilesControllers != null)
        {
            for (int i = 0; i < bigSmilesControllers.Count; ++i)
            {
                Destroy(bigSmilesControllers[i].gameObject);
            }
            bigSmilesControllers.Clear();
        }
        if (bigSmilesObjects != null)
        {
            for (int i = 0; i < bigSmilesObjects.Count; ++i)
            {
                Destroy(bigSmilesObjects[i].gameObject);
            }
	        bigSmilesObjects.Clear();
        }
    }
}

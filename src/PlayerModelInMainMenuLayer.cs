/*
 * Shows the local player's 3D model in the main menu. InstantiatePlayerModel compares the
 * requested skins and weapon and shield levels with the last built model. On a match it only
 * re-shows that model. Otherwise it hides the model, queues the bundles not yet loaded and stores
 * the request in the loading fields. AsyncBundleDownloader then fetches the queued bundles one at
 * a time, passing itself as the completion callback. When the queue is empty,
 * InstantiatePlayerModelReal builds the model. Hiding the layer cancels a pending load. Dragging
 * turns the model, and on release it eases back to its default rotation.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerModelInMainMenuLayer : BaseLayer
{
	/// <summary>
	/// Set in Awake. The static methods use it, and StartShowingModel needs it to be non-null.
	/// </summary>
	public static PlayerModelInMainMenuLayer instance;
	public RectTransform modelPositionTransform;
	public ModelLoader playerModel;
	public SkinManager loadingSkin;
	public int loadingWeapon;
	public int loadingShield;
	public bool loadingShadow;
	public bool loadingForceRecreate;

	//for recreate
	public SkinManager lastUsedSkin;
	public int lastUsedWeapon;
	public int lastUsedShield;

	/// <summary>
	/// True from the start of a rebuild until the model is built or the load is cancelled. The
	/// cancel paths check it.
	/// </summary>
	private bool isAsyncLoadInProgress;
	/// <summary>
	/// Bundles still to fetch. The first entry is the current request, and ReleaseEvent unhooks
	/// this layer's callback from it.
	/// </summary>
	public List<string> bundlesForLoad = new List<string>();
	private TimerUnit loadingTimer;

	private float modelRotationAgle;
	public bool touched;

	private Quaternion defaultRotation;
	private Quaternion currentRotation;
	private float rotationTime;

	public static void SetArmorColor( int colorId )
	{
		if (instance != null)
		{
			// The color setters act only while PlayerModelLayer, not this layer, is displayed and
			// a model exists.
			if (BaseLayer.IsDisplayed<PlayerModelLayer>())
			{
				if (instance.playerModel != null)
				{
					instance.playerModel.SetArmorColor(colorId);
					instance.playerModel.ApplySkins();
				}
			}
		}
	}

	public static void SetWeaponColor( int colorId )
	{
		if (instance != null)
		{
			if (BaseLayer.IsDisplayed<PlayerModelLayer>())
			{
				if (instance.playerModel != null)
				{
					instance.playerModel.SetWeaponColor(colorId);
				}
			}
		}
	}

	public static void SetShieldColor( int colorId )
	{
		if (instance != null)
		{
			if (BaseLayer.IsDisplayed<PlayerModelLayer>())
			{
				if (instance.playerModel != null)
				{
					instance.playerModel.SetShieldColor(colorId);
				}
			}
		}
	}

	public static void StartShowingModel()
	{
		PlayerData pp = PlayerData.preferences;
		instance.InstantiatePlayerModel(pp.skins, pp.weaponDurabilityLevel, pp.shieldDurabilityLevel, false, false);
	}

	public void InstantiatePlayerModel( SkinManager modelSkins, int weaponLevel, int shieldLevel, bool withShadow = true, bool forceRecreate = false )
	{
		// The existing model is reused only when forceRecreate is false, a model was built before,
		// every compared skin field matches and both levels match. The shadow flag is not part of
		// the comparison.
		if (lastUsedSkin != null && !forceRecreate &&
			modelSkins.armorSkin.modelType == lastUsedSkin.armorSkin.modelType && modelSkins.armorSkin.skinNumber == lastUsedSkin.armorSkin.skinNumber && modelSkins.armorSkin.modelPart == lastUsedSkin.armorSkin.modelPart &&
			modelSkins.helmetSkin.skinNumber == lastUsedSkin.helmetSkin.skinNumber && modelSkins.helmetSkin.modelPart == lastUsedSkin.helmetSkin.modelPart &&
			modelSkins.weaponSkin.skinNumber == lastUsedSkin.weaponSkin.skinNumber && modelSkins.weaponSkin.modelPart == lastUsedSkin.weaponSkin.modelPart &&
			modelSkins.shieldSkin.skinNumber == lastUsedSkin.shieldSkin.skinNumber && modelSkins.shieldSkin.modelPart == lastUsedSkin.shieldSkin.modelPart &&
			modelSkins.helmetSkin.isSkin == lastUsedSkin.helmetSkin.isSkin &&
			modelSkins.helmetSkin.catalogIndex == lastUsedSkin.helmetSkin.catalogIndex &&
			weaponLevel == this.lastUsedWeapon &&
			shieldLevel == this.lastUsedShield
		)
		{
			// A hidden model may still have a load running from an earlier request. That load is
			// cancelled first, so it cannot rebuild over the model being re-shown.
			if (!playerModel.modelObject.activeSelf)
			{
				if (this.isAsyncLoadInProgress)
				{
					Timer.Stop(ref this.loadingTimer);
					if (bundlesForLoad.Count > 0)
					{
						BundleManager.ReleaseEvent(bundlesForLoad[0], AsyncBundleDownloader);
					}
				}

				playerModel.modelObject.SetActive(true);
				OnResize();
			}
			MakeLayerLoaded();
		} else
		{
			isAsyncLoadInProgress = true;

			if (playerModel != null && playerModel.modelObject != null)
			{
				playerModel.modelObject.SetActive(false);
			}

			// Cancels any load in flight before the queue is rebuilt, so an old callback cannot
			// consume the new list.
			Timer.Stop(ref this.loadingTimer);
			if (bundlesForLoad.Count > 0)
			{
				BundleManager.ReleaseEvent(bundlesForLoad[0], AsyncBundleDownloader);
			}

			bundlesForLoad.Clear();
			// Only missing bundles are queued. If all four are loaded already, the
			// AsyncBundleDownloader call below builds immediately.
			if (!BundleManager.IsBundleAlreadyLoaded(modelSkins.armorSkin.GetBundleName()))
			{
				bundlesForLoad.Add(modelSkins.armorSkin.GetBundleName());
			}
			if (!BundleManager.IsBundleAlreadyLoaded(modelSkins.helmetSkin.GetBundleName()))
			{
				bundlesForLoad.Add(modelSkins.helmetSkin.GetBundleName());
			}
			if (!BundleManager.IsBundleAlreadyLoaded(modelSkins.weaponSkin.GetBundleName()))
			{
				bundlesForLoad.Add(modelSkins.weaponSkin.GetBundleName());
			}
			if (!BundleManager.IsBundleAlreadyLoaded(modelSkins.shieldSkin.GetBundleName()))
			{
				bundlesForLoad.Add(modelSkins.shieldSkin.GetBundleName());
			}

			// Kept in fields because the build happens later, from a callback that has no
			// arguments.
			loadingSkin = modelSkins;
			loadingWeapon = weaponLevel;
			loadingShield = shieldLevel;
			loadingShadow = withShadow;
			loadingForceRecreate = forceRecreate;

			AsyncBundleDownloader();
		}
	}

	public void AsyncBundleDownloader()
	{
		// On each callback the front bundle is dropped once it is loaded, then the next one is
		// requested or the model is built.
		if (bundlesForLoad.Count>0 && BundleManager.IsBundleAlreadyLoaded(bundlesForLoad[0]))
		{
			bundlesForLoad.RemoveAt(0);
		}

		if (bundlesForLoad.Count > 0)
		{
			// The request runs from a zero-delay timer, so Timer.Stop can cancel it before it
			// starts.
			this.loadingTimer = Timer.Add(0f, () => {
				BundleManager.GetAssetBundleAsync(bundlesForLoad[0], AsyncBundleDownloader);
			});
		}
		else
		{
			isAsyncLoadInProgress = false;
			InstantiatePlayerModelReal(loadingSkin, loadingWeapon, loadingShield, loadingShadow, loadingForceRecreate);
			MakeLayerLoaded();
		}
	}

	public void InstantiatePlayerModelReal( SkinManager modelSkins, int weaponLevel, int shieldLevel, bool withShadow = true, bool forceRecreate = false )
	{
		if (playerModel != null)
		{
			// Releases the previous weapon and shield bundles before destroying the model,
			// matching FreezeBundle below. Whenever a model exists, lastUsedSkin must be set.
			this.lastUsedSkin.weaponSkin.UnFreezeBundle();
			this.lastUsedSkin.shieldSkin.UnFreezeBundle();
			GameObject.Destroy(playerModel.modelObject);
		}

		// Recorded so the next InstantiatePlayerModel can detect an identical request.
		this.lastUsedSkin = new SkinManager( modelSkins );
		this.lastUsedWeapon = weaponLevel;
		this.lastUsedShield = shieldLevel;

		playerModel = ModelLoader.InstantiateModelInMainMenu(modelSkins.armorSkin, modelSkins.helmetSkin);
		playerModel.modelObject.transform.localEulerAngles = new Vector3(0f, 150f, 0f);
		playerModel.SetWeaponSkin(modelSkins.weaponSkin);
		playerModel.SetShieldSkin(modelSkins.shieldSkin);
		// Integer division maps levels to equipment tiers. For example, level 7 gives tier 2.
		playerModel.EquipWeapon(weaponLevel / 3, "Interface");
		playerModel.EquipShield(shieldLevel / 3, "Interface");
		playerModel.ApplySkins();
		modelSkins.weaponSkin.FreezeBundle();
		modelSkins.shieldSkin.FreezeBundle();

		playerModel.trailComponent.Use = false;
		playerModel.trailComponent.Emit = false;

		SpriteCreator.MakeInterfaceLayer(playerModel.gameObject, "Interface");

		RectTransform rtransform = playerModel.gameObject.AddComponent<RectTransform>() as RectTransform;
		rtransform.SetParent(modelPositionTransform, false);
		rtransform.anchoredPosition3D = new Vector3(0f, -480f, 500f);
		playerModel.transform.localScale = Vector3.one*750f;

		// Captured after the 150 degree yaw is set, so releasing a drag returns to that pose.
		defaultRotation = playerModel.transform.localRotation;

		OnResize();
	}

	void Awake()
	{
		instance = this;
	}

	protected override void OnShow()
	{
		// Marks the layer as not loaded, so OnLayerLoadComplete waits until MakeLayerLoaded runs.
		is_loaded = false;

		PlayerData pp = PlayerData.preferences;
		InstantiatePlayerModel(pp.skins, pp.weaponDurabilityLevel, pp.shieldDurabilityLevel, false, false);
	}

	protected override void OnFinishHiding()
	{
		// Cancels the pending load and clears loadingSkin. The built model is only hidden, so a
		// matching request can re-show it.
		if (isAsyncLoadInProgress)
		{
			Timer.Stop(ref this.loadingTimer);
			if (bundlesForLoad.Count > 0)
			{
				BundleManager.ReleaseEvent(bundlesForLoad[0], AsyncBundleDownloader);
			}

			isAsyncLoadInProgress = false;
			loadingSkin = null;
		}

		if (playerModel != null && playerModel.modelObject != null)
		{
			playerModel.modelObject.SetActive(false);
		}
	}

	public void OnStartDrag()
	{
		// Stores the pointer x so Update can turn the model by the change in x each frame.
		modelRotationAgle = MouseInput.clickInfo[0].curentMousePositionX;
		touched = true;
	}

	public void OnEndDrag()
	{
		touched = false;
	}

	void Update()
	{
		if (playerModel != null)
		{
			if (touched)
			{
				Vector3 anchoredPosition = playerModel.transform.localEulerAngles;
				// Yaw drops by the pointer movement times Screen.width/1000 times 0.75. For
				// example, on a 2000 pixel wide screen a 10 pixel move right gives -15 degrees.
				playerModel.transform.localEulerAngles = new Vector3(anchoredPosition.x, anchoredPosition.y - (MouseInput.clickInfo[0].curentMousePositionX - modelRotationAgle) * (Screen.width / 1000f) * 0.75f, anchoredPosition.z);
				modelRotationAgle = MouseInput.clickInfo[0].curentMousePositionX;

				// Resets the easing, so after release the return starts from the pose held at that
				// moment.
				rotationTime = 0;
				currentRotation = playerModel.transform.rotation;
			} else
			{
				if (playerModel.transform.localRotation!=defaultRotation)
				{
					rotationTime += Time.deltaTime;
					// rotationTime is the Lerp factor, and Quaternion.Lerp clamps it, so the
					// return completes after about one second.
					playerModel.transform.localRotation = Quaternion.Lerp(currentRotation, defaultRotation, rotationTime);
				}
			}
		}
	}

	protected override void OnResize()
	{
		if (playerModel != null)
		{
			float screenFactor = (float)Screen.width / (float)Screen.height;
			// factor2 is 0 at aspect 1.77 and 1 at aspect 1.33. Mathf.Lerp clamps it, so y runs
			// from -523 on wide screens to -480 at 4:3 and stays at those limits beyond them.
			float factor2 = (1.77f - screenFactor) / (1.77f - 1.33f);
			float posY = Mathf.Lerp(-523, -480, factor2);

			playerModel.transform.GetComponent<RectTransform>().anchoredPosition = new Vector2(0f, posY);
		}
	}

	public void OnLayerLoadComplete(System.Action onComplete)
	{
		if (is_loaded)
		{
			onComplete();
			return;
		}
		// Until loading finishes, only one waiter is kept: a second call replaces the first, and
		// the handler clears itself after it runs once.
		on_loading_complete = (BaseLayer layer) =>
		{
			on_loading_complete = null;
			onComplete();
		};
	}
}

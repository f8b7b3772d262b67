using UnityEngine;

/// <summary>
/// BundleManager's entry for one asset bundle: the loaded bundle, the seconds it may stay unused,
/// how many users keep it frozen, and who waits for it to finish loading.
/// </summary>
public class BundleData
{
	public AssetBundle loadedBundle;
	public bool isLoaded;
	public float timeToUnload;
	public int freezeCount;
	public event OnFinishLoad finishLoadEvent;

	/// <summary>
	/// Tells every waiting subscriber once that the bundle has loaded.
	/// </summary>
	public void RaiseEvent()
	{
		OnFinishLoad subscribers = finishLoadEvent;
		finishLoadEvent = null;
		if (subscribers != null)
		{
			subscribers();
		}
	}
}

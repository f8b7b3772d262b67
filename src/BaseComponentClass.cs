using UnityEngine;

/// <summary>
/// Base of the native plugin components. The shared instanceForCoroutine lives on its own object
/// that survives scene loads, so coroutines started on it are not stopped by a menu change.
/// </summary>
public class BaseComponentClass : MonoBehaviour
{
	protected static AndroidJavaClass pluginSystemMainClass;

	static BaseComponentClass coroutine_instance;

	public bool isPluginInicialized = false;

	public static BaseComponentClass instanceForCoroutine
	{
		get
		{
			if (coroutine_instance == null)
			{
				GameObject holder = new GameObject("PluginComponents");
				DontDestroyOnLoad(holder);
				coroutine_instance = holder.AddComponent<BaseComponentClass>();
			}
			return coroutine_instance;
		}
	}

	public virtual bool InicializePLuginComponent()
	{
		return isPluginInicialized;
	}

	public void ToggleWebPlayerFullScreen(string parameters)
	{
		Screen.fullScreen = !Screen.fullScreen;
	}
}

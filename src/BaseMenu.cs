using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// A screen built in OnShow from layers. Shown menus stack: Show puts a menu on top, ShowGround
/// makes it the only one, and the back action returns to the one below. Changing the menu hides
/// every hidable layer of the previous one.
/// </summary>
public class BaseMenu : MonoBehaviour
{
	public static BaseMenu current_menu = null;

	static List<BaseMenu> menu_stack = new List<BaseMenu>();
	static BaseMenu coroutine_instance;

	public LoadingPool loading_pool = null;

	bool is_shown = false;

	public static MonoBehaviour instanceForCoroutine
	{
		get
		{
			if (coroutine_instance == null)
			{
				GameObject holder = new GameObject("MenuCoroutines");
				DontDestroyOnLoad(holder);
				coroutine_instance = holder.AddComponent<BaseMenu>();
			}
			return coroutine_instance;
		}
	}

	public static T Create<T>() where T : BaseMenu
	{
		GameObject menu_object = new GameObject(typeof(T).Name);
		DontDestroyOnLoad(menu_object);
		return menu_object.AddComponent<T>();
	}

	/// <summary>
	/// For a menu type, puts a new menu of that type on top of the stack and shows it; for a layer
	/// type, shows the layer.
	/// </summary>
	public static T Show<T>() where T : MonoBehaviour
	{
		if (typeof(BaseLayer).IsAssignableFrom(typeof(T)))
		{
			return (T)(MonoBehaviour)BaseLayer.Show(typeof(T));
		}
		BaseMenu menu = CreateMenu(typeof(T));
		Show(menu);
		return (T)(MonoBehaviour)menu;
	}

	public static void Show(BaseMenu menu)
	{
		HideCurrentMenu();
		menu_stack.Add(menu);
		Display(menu);
	}

	/// <summary>
	/// Clears the stack, so the menu shown becomes its bottom and has nothing to go back to.
	/// </summary>
	public static void ShowGround<T>() where T : BaseMenu
	{
		ClearStack();
		Show<T>();
	}

	public static void ShowWithLoader<T>(Action onShowed = null) where T : BaseMenu
	{
		StartLoader<T>(null, onShowed);
	}

	/// <summary>
	/// As ShowWithLoader, but the scene sceneName is loaded while the loader covers the screen.
	/// </summary>
	public static void AsyncShowWithLoader<T>(string sceneName, Action onShowed) where T : BaseMenu
	{
		StartLoader<T>(sceneName, onShowed);
	}

	static void StartLoader<T>(string sceneName, Action onShowed) where T : BaseMenu
	{
		LoadingLayer loader = BaseLayer.Show<LoadingLayer>();
		loader.StartShowing(delegate
		{
			HideCurrent(loader);
			ReleaseStack();
			if (sceneName != null)
			{
				instanceForCoroutine.StartCoroutine(LoadSceneThenShow<T>(sceneName, loader, onShowed));
			}
			else
			{
				PreloadAndShow<T>(loader, onShowed);
			}
		});
	}

	static IEnumerator LoadSceneThenShow<T>(string sceneName, LoadingLayer loader, Action onShowed) where T : BaseMenu
	{
		yield return SceneManager.LoadSceneAsync(sceneName);
		PreloadAndShow<T>(loader, onShowed);
	}

	static void PreloadAndShow<T>(LoadingLayer loader, Action onShowed) where T : BaseMenu
	{
		T menu = Create<T>();
		menu.OnResourcePreload(delegate
		{
			menu_stack.Add(menu);
			Display(menu);
			if (onShowed != null)
			{
				onShowed();
			}
			loader.Hide();
		});
	}

	/// <summary>
	/// Hides the current menu and its layers; it stays in the stack.
	/// </summary>
	public static void HideCurrentMenu()
	{
		HideCurrent(null);
	}

	public static void ClearStack()
	{
		HideCurrent(null);
		ReleaseStack();
	}

	static void HideCurrent(BaseLayer keep_layer)
	{
		if (current_menu != null && current_menu.is_shown)
		{
			current_menu.is_shown = false;
			if (current_menu.loading_pool != null)
			{
				current_menu.loading_pool.BreakPool();
			}
			BaseLayer.HideLayers(keep_layer);
			current_menu.OnHide();
		}
		else
		{
			BaseLayer.HideLayers(keep_layer);
		}
	}

	static void ReleaseStack()
	{
		foreach (BaseMenu menu in menu_stack)
		{
			if (menu != null)
			{
				Destroy(menu.gameObject);
			}
		}
		menu_stack.Clear();
		current_menu = null;
	}

	public static bool IsBackactionAvailable()
	{
		if (BaseLayer.BackHandleLayer() != null)
		{
			return true;
		}
		if (current_menu == null)
		{
			return false;
		}
		int check = current_menu.OnBackActionCheck();
		if (check != 0)
		{
			return check > 0;
		}
		return menu_stack.Count > 1;
	}

	/// <summary>
	/// The topmost back-handling layer takes the back action first; if none handles it, the
	/// current menu does, and by default the menu below it in the stack is shown again.
	/// </summary>
	public static void BackActionApply()
	{
		BaseLayer layer = BaseLayer.BackHandleLayer();
		if (layer != null && layer.OnBackActionApply())
		{
			return;
		}
		if (current_menu == null || current_menu.OnBackActionCheck() < 0)
		{
			return;
		}
		if (current_menu.OnBackActionApply())
		{
			return;
		}
		if (menu_stack.Count > 1)
		{
			BaseMenu closing = current_menu;
			HideCurrentMenu();
			menu_stack.RemoveAt(menu_stack.Count - 1);
			Destroy(closing.gameObject);
			Display(menu_stack[menu_stack.Count - 1]);
		}
	}

	static BaseMenu CreateMenu(Type type)
	{
		GameObject menu_object = new GameObject(type.Name);
		DontDestroyOnLoad(menu_object);
		return (BaseMenu)menu_object.AddComponent(type);
	}

	static void Display(BaseMenu menu)
	{
		current_menu = menu;
		menu.is_shown = true;
		menu.loading_pool = null;
		menu.OnShow();
		if (BaseLayer.back_handlers_changing_delegate != null)
		{
			BaseLayer.back_handlers_changing_delegate();
		}
	}

	protected virtual void OnShow()
	{
	}

	protected virtual void OnHide()
	{
	}

	/// <summary>
	/// Runs before a menu shown through the loader is displayed; the menu is displayed once
	/// onFinishLoadResources is called.
	/// </summary>
	protected virtual void OnResourcePreload(Action onFinishLoadResources)
	{
		onFinishLoadResources();
	}

	/// <summary>
	/// 1: the menu takes the back action in OnBackActionApply; -1: the back action is not
	/// available; 0: back returns to the previous menu of the stack.
	/// </summary>
	protected virtual int OnBackActionCheck()
	{
		return 0;
	}

	/// <summary>
	/// Returns true when the back action was handled here.
	/// </summary>
	protected virtual bool OnBackActionApply()
	{
		return false;
	}
}

using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A screen layer loaded once from Prefabs/Layers/[class name] under the main canvas and kept in
/// registered_layers; Hide only deactivates it. Layers are ordered on the canvas by depth_level.
/// </summary>
public class BaseLayer : MonoBehaviour
{
	public static Dictionary<Type, BaseLayer> registered_layers = new Dictionary<Type, BaseLayer>();

	/// <summary>
	/// Called whenever the set of displayed layers that handle the back action changes.
	/// </summary>
	public static Action back_handlers_changing_delegate;

	static RectTransform main_canvas;
	static int show_counter = 0;

	protected int depth_level = 0;
	protected bool is_hidable = true;

	public bool is_loaded = true;
	public Action<BaseLayer> on_loading_complete;

	bool is_displayed = false;
	bool is_hiding = false;
	bool is_back_handler = false;
	int show_order = 0;
	int hide_token = 0;

	public static RectTransform mainCanvas
	{
		get
		{
			if (main_canvas == null)
			{
				GameObject canvas_object = MetaMenu.instance.gameObject;
				main_canvas = canvas_object.GetComponent<RectTransform>();
				if (main_canvas == null)
				{
					main_canvas = canvas_object.AddComponent<RectTransform>();
				}
				if (canvas_object.GetComponent<Canvas>() == null)
				{
					canvas_object.AddComponent<Canvas>().worldCamera = UIBase.instance.GetComponent<Camera>();
				}
				DontDestroyOnLoad(canvas_object);
				MetaMenu.canvasRect = main_canvas;
				main_canvas.sizeDelta = new Vector2(Screen.width, Screen.height);
			}
			return main_canvas;
		}
	}

	public static T Show<T>() where T : BaseLayer
	{
		return (T)Show(typeof(T));
	}

	internal static BaseLayer Show(Type type)
	{
		BaseLayer layer;
		if (!registered_layers.TryGetValue(type, out layer) || layer == null)
		{
			GameObject layer_object = (GameObject)Instantiate(Resources.Load("Prefabs/Layers/" + type.Name), mainCanvas, false);
			layer_object.name = type.Name;
			layer = (BaseLayer)layer_object.GetComponent(type);
			registered_layers[type] = layer;
			layer.Init();
		}

		layer.is_hiding = false;
		layer.hide_token++;
		layer.is_displayed = true;
		layer.show_order = ++show_counter;
		layer.gameObject.SetActive(true);
		SortLayers();

		layer.OnShow();

		if (layer.is_back_handler && back_handlers_changing_delegate != null)
		{
			back_handlers_changing_delegate();
		}
		return layer;
	}

	public static bool IsDisplayed<T>() where T : BaseLayer
	{
		BaseLayer layer;
		return registered_layers.TryGetValue(typeof(T), out layer) && IsDisplayed(layer);
	}

	public static bool IsDisplayed(BaseLayer layer)
	{
		return layer != null && layer.is_displayed;
	}

	/// <summary>
	/// The displayed back handler with the highest depth_level; of equal depths the one shown
	/// last. Null when no displayed layer handles the back action.
	/// </summary>
	public static BaseLayer BackHandleLayer()
	{
		BaseLayer found = null;
		foreach (BaseLayer layer in registered_layers.Values)
		{
			if (layer != null && layer.is_displayed && !layer.is_hiding && layer.is_back_handler)
			{
				if (found == null || layer.depth_level > found.depth_level || (layer.depth_level == found.depth_level && layer.show_order > found.show_order))
				{
					found = layer;
				}
			}
		}
		return found;
	}

	public static float GetValByAspect(float min_val, float max_val)
	{
		// 0 at 4:3 and 1 at 1366x768, clamped outside that range.
		float aspect = (float)Screen.width / (float)Screen.height;
		float min_aspect = 1024 / 768f;
		float max_aspect = 1366 / 768f;
		return Mathf.Lerp(min_val, max_val, (aspect - min_aspect) / (max_aspect - min_aspect));
	}

	public static void OnWindowResize()
	{
		if (main_canvas != null)
		{
			main_canvas.sizeDelta = new Vector2(Screen.width, Screen.height);
		}
		foreach (BaseLayer layer in new List<BaseLayer>(registered_layers.Values))
		{
			if (IsDisplayed(layer))
			{
				foreach (BaseComponent component in layer.GetComponentsInChildren<BaseComponent>())
				{
					component.Resize();
				}
				layer.OnResize();
			}
		}
	}

	/// <summary>
	/// Hides every displayed layer that is hidable, except the one given.
	/// </summary>
	internal static void HideLayers(BaseLayer except)
	{
		foreach (BaseLayer layer in new List<BaseLayer>(registered_layers.Values))
		{
			if (IsDisplayed(layer) && layer.is_hidable && layer != except)
			{
				layer.Hide();
			}
		}
	}

	static void SortLayers()
	{
		List<BaseLayer> layers = new List<BaseLayer>();
		foreach (BaseLayer layer in registered_layers.Values)
		{
			if (layer != null && layer.transform.parent == main_canvas)
			{
				layers.Add(layer);
			}
		}
		layers.Sort((a, b) => a.depth_level != b.depth_level ? a.depth_level.CompareTo(b.depth_level) : a.show_order.CompareTo(b.show_order));
		for (int i = 0; i < layers.Count; i++)
		{
			layers[i].transform.SetAsLastSibling();
		}
	}

	public void Hide()
	{
		if (!is_displayed || is_hiding)
		{
			return;
		}
		is_hiding = true;
		int token = ++hide_token;
		OnStartHiding(delegate
		{
			// A Show during the hiding animation cancels the hide.
			if (!is_hiding || token != hide_token)
			{
				return;
			}
			is_hiding = false;
			is_displayed = false;
			gameObject.SetActive(false);
			OnFinishHiding();
			if (is_back_handler && back_handlers_changing_delegate != null)
			{
				back_handlers_changing_delegate();
			}
		});
	}

	/// <summary>
	/// Marks this layer as one that takes the back action while it is displayed; the mark stays
	/// for later showings.
	/// </summary>
	public void HandleBackAction()
	{
		is_back_handler = true;
		if (back_handlers_changing_delegate != null)
		{
			back_handlers_changing_delegate();
		}
	}

	public T LoadComponent<T>(Transform parent = null, string prefab_name = null) where T : BaseComponent
	{
		GameObject component_object = (GameObject)Instantiate(Resources.Load("Prefabs/Components/" + (prefab_name ?? typeof(T).Name)), parent != null ? parent : transform, false);
		component_object.name = typeof(T).Name;
		T component = component_object.GetComponent<T>();
		component.Resize();
		return component;
	}

	protected void MakeLayerLoaded()
	{
		is_loaded = true;
		if (on_loading_complete != null)
		{
			on_loading_complete(this);
		}
	}

	protected virtual void Init()
	{
	}

	protected virtual void OnShow()
	{
	}

	protected virtual void OnResize()
	{
	}

	protected virtual void OnStartHiding(Action onFinishHiding)
	{
		onFinishHiding();
	}

	protected virtual void OnFinishHiding()
	{
	}

	/// <summary>
	/// Returns true when the back action was handled; by default the layer hides.
	/// </summary>
	public virtual bool OnBackActionApply()
	{
		Hide();
		return true;
	}
}

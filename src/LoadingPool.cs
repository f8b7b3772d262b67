/*
 * Hides a set of layers until they and their child image loaders have finished loading, then puts
 * the layers back and runs a finish callback. Call SetWatchLayers and AddImageLoadersFrom first,
 * then Launch. CheckFinish is triggered by layer events and image loader callbacks, but does
 * nothing before Launch, after BreakPool or once finished.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class LoadingPool
{
	System.Collections.Generic.List <BaseLayer> wait_layers = new System.Collections.Generic.List<BaseLayer>();
	/// <summary>
	/// Parallel to wait_layers by index, holding each layer's position from before it was moved
	/// away.
	/// </summary>
	System.Collections.Generic.List <Vector3> wait_layers_positions = new System.Collections.Generic.List<Vector3>();
	List <ImageLoader> wait_image_loaders = new List <ImageLoader>();

	BaseMenu loading_menu;


	bool is_active = true;
	bool is_launched = false;
	bool is_finished = false;
	Action onFinishLoadings = null;


	//-------------------
	public LoadingPool(BaseMenu menu, Action finish_actions)
	{
		this.loading_menu = menu;
		this.onFinishLoadings = finish_actions;
	}



	public void SetWatchLayers(params BaseLayer[] layers)
	{
		is_active = true;
		foreach (BaseLayer li in layers) 
		{

			wait_layers.Add(li);
			wait_layers_positions.Add(li.transform.position);
			// Moves the layer far off screen; its stored position is restored when loading
			// finishes or the pool is broken.
			li.transform.position = -5555 * Vector3.one;
			// Layers that are already loaded get no handler; CheckFinish reads their state
			// directly.
			if(!li.is_loaded) li.on_loading_complete += (BaseLayer loaded_layer) => {
				CheckFinish();
			};

			AddImageLoadersFrom(li.gameObject);

		}
	}



	public void Launch()
	{
		is_launched = true;
		CheckFinish();
	}



	public void BreakPool()
	{
		// Breaking stops the pool for good: is_active stays false, so the finish callback never
		// runs.
		if(is_active && ! is_finished)
		{
			is_active = false;
			// Positions are restored only if the owning menu is still current; otherwise the
			// layers stay off screen and are simply dropped from the lists.
			if(BaseMenu.current_menu == loading_menu)
			{
				for(int k=0; k<wait_layers.Count; k++)
				{
					wait_layers[k].transform.position = wait_layers_positions[k];
				}
			}
			wait_layers.Clear();
			wait_layers_positions.Clear();
		}
	}


	public void AddImageLoadersFrom(GameObject source_go)
	{
		ImageLoader[] img_loaders = source_go.GetComponentsInChildren<ImageLoader>();
		
		for(int k=0; k<img_loaders.Length; k++)
		{
			if(! img_loaders[k].isLoaded)
			{
				// Only loaders that are not yet loaded are tracked, but every loader is told to
				// show immediately.
				img_loaders[k].onFinishShowingWhat = RemoveImageLoader;
				wait_image_loaders.Add(img_loaders[k]);
			}
			img_loaders[k].ShowImmediate();
		}
	}



	public void RemoveImageLoader(ImageLoader img_loader)
	{
		// Untracked or already removed loaders are ignored, so repeated callbacks trigger no extra
		// checks.
		if(wait_image_loaders.Contains(img_loader))
		{
			wait_image_loaders.Remove(img_loader);
			CheckFinish();
		}
	}
	
	
	
	public void CheckFinish()
	{
		if(is_active && is_launched && ! is_finished)
		{
			// Загрузили все картинки
			bool layers_are_loaded = wait_image_loaders.Count == 0;

			// Проверим, что слои загружены
			for(int k=0; k<wait_layers.Count && layers_are_loaded; k++)
			{
				// The loop stops at the first layer that is still loading.
				layers_are_loaded = wait_layers[k].is_loaded;
			}

			if(layers_are_loaded)
			{
				// Set before restoring positions and calling back, so a nested CheckFinish from
				// the callback returns at once.
				is_finished = true;
				if(BaseMenu.current_menu == loading_menu)
				{
					for(int k=0; k<wait_layers.Count; k++)
					{
						wait_layers[k].transform.position = wait_layers_positions[k];
					}
				}
				wait_layers.Clear();
				wait_layers_positions.Clear();
	
				if(onFinishLoadings != null) onFinishLoadings();
			}
		}
	}



	public string DebugDesc()
	{
		string ret_res = "> active: " + is_active + ", launched: " + is_launched + ", finished: " + is_finished ;
		ret_res += "\n > imgs: " + wait_image_loaders.Count + " ";

		if(wait_image_loaders.Count > 0)
		{
			ret_res += " (";
			for(int k=0; k<wait_image_loaders.Count; k++)
			{
				if(wait_image_loaders[k] != null) ret_res += "" + wait_image_loaders[k].gameObject.name + "[" + wait_image_loaders[k].imageName + "], ";
				else ret_res += "NULL, ";
			}
			ret_res += ")";
		}

		// Counts only the layers still loading; null entries are listed but not counted.
		int count_0 = 0;
		string waiting_lays = "";
		for(int k=0; k<wait_layers.Count; k++)
		{
			if(wait_layers[k] != null)
			{
				if(! wait_layers[k].is_loaded)
				{
					count_0 ++;
					waiting_lays += "" + wait_layers[k] + ", ";
				}
			}
			else waiting_lays += "NULL, ";
		}
		ret_res += "\n > layers: " + count_0 + " " + waiting_lays;


		return ret_res;
	}
}

/*
 * Fades the listed renderers by their distance from the camera. Start gives each renderer its own
 * material copy and applies the fade once. Update then sets each copy's alpha. OnDestroy destroys
 * the copies.
 */
using UnityEngine;
using System.Collections.Generic;

public class ChangeTextColorOnCamera : MonoBehaviour {
	
	public Camera			controlCamera;
	public float 			distance;
	public MeshRenderer[]	renderers;
	public Color[]			color;
	
	private Transform 		selfTransform;

	/// <summary>
	/// Becomes false while the fade is applied. This lets the reset to full alpha run once on
	/// coming back within range, not on every frame.
	/// </summary>
	private bool			transformChanged = true;

	private List<Material>	materialCopies = new List<Material>();
	
	void Start () 
	{
		selfTransform = transform;
		foreach (var renderer in renderers)
		{
			// Each renderer gets a copy made from its shared material. After the assignment,
			// sharedMaterial refers to that copy, so Update's edits stay on this object.
			var copy = new Material(renderer.sharedMaterial);
			renderer.material = copy;
			materialCopies.Add(copy);
		}
		Update();
	}

	void OnDestroy ()
	{
		foreach (var copy in materialCopies)
		{
			if (copy != null)
				Destroy(copy);
		}
		materialCopies.Clear();
	}
	
	void Update () 
	{
		if(controlCamera != null && renderers!=null)
		{
			distance = (selfTransform.position - controlCamera.transform.position).magnitude;
			if(distance > 10)
			{
				transformChanged = false;
				
				for (int i = 0; i < renderers.Length; i++)
				{
					// Alpha drops linearly past distance 10. At 10.25 it is (10.5 - 10.25) * 2 =
					// 0.5, and from 10.5 onward it is 0 or below. color needs an entry for every
					// renderer.
					color[i].a = (10.5f - distance)*2.0f;
					
					renderers[i].sharedMaterial.color = color[i];
				}
			}
			else if(!transformChanged)
			{
				for (int i = 0; i < renderers.Length; i++)
				{
					color[i].a = 1;
					renderers[i].sharedMaterial.color = color[i];
				}				
				transformChanged = true;
			}
		}
	}
}

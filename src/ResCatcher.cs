using System.Collections.Generic;
using UnityEngine;

public class ResCatcher : MonoBehaviour
{

	public AudioClip[] audios;
	public Texture[] textures;
	public GameObject[] prefabs;
	
	public int max_size_Mb = 50;

	/// <summary>
	/// Editor context-menu action; it logs the limit and loads textures but assigns nothing to the
	/// fields.
	/// </summary>
	[ContextMenu("Fullfill resources")]
	private void DoFullfill()
	{
		Debug.Log("Fullfill resources for " + max_size_Mb + " Mb");
		
		
		
		List<Texture> tl = new List<Texture>();
		// Load the textures typed, so the result is a Texture array.
		Texture[] all_tex = Resources.LoadAll<Texture>("Resources");
		Texture tex = Resources.Load("Interface/Textures/full_screen") as Texture;
	}
}

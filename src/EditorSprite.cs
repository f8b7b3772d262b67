/*
 * Edit-mode component that only holds an atlas reader and a sprite object reference.
 */
using UnityEngine;
using System.IO;

[ExecuteInEditMode]
public class EditorSprite : MonoBehaviour
{
	public TextReader atlasFile;
	public GameObject spriteObject;

	void Start ()
	{
	
	}

	void Update ()
	{
		
	}


}

/*
 * Finds and caches the scene's InterfaceCamera on first access, logging an error and returning
 * null if none exists.
 */
using UnityEngine;

[ExecuteInEditMode]
public class InterfaceCamera : MonoBehaviour
{
	private static InterfaceCamera _instance = null;
	public static InterfaceCamera instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = GameObject.FindObjectOfType<InterfaceCamera>();
				if (_instance == null)
				{
					Debug.LogError("Cannot find InterfaceCamera component in scene!");
				}
			}
			return _instance;
		}
	}
}

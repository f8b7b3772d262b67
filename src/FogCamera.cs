/*
 * Turns scene fog on or off for this camera alone, by whether the component is enabled. The global
 * setting is restored after rendering.
 */
using UnityEngine;
 
[AddComponentMenu("Rendering/Fog Layer")]
[RequireComponent (typeof(Camera))]
public class FogCamera : MonoBehaviour
{
	private bool RevertFogState;
	private void OnPreRender()
	{
		RevertFogState = RenderSettings.fog;
		RenderSettings.fog = enabled;
	}
	private void OnPostRender()
	{
		RenderSettings.fog = RevertFogState;
	}
}

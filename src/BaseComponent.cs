using UnityEngine;

/// <summary>
/// A part of a layer loaded from Prefabs/Components/[class name]; Resize sets its sizes for the
/// current screen and runs on loading and on every window resize.
/// </summary>
public class BaseComponent : MonoBehaviour
{
	public virtual void Resize()
	{
	}
}

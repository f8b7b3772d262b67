using UnityEngine;

/// <summary>
/// Класс для обозначения текущей локали.
/// </summary>
public class LightmapMarker : MonoBehaviour {

	/* Лайтмап локали. */
	public string lighmapMarker;
}

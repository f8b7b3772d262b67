using UnityEngine;

public class FogAnimator : MonoBehaviour {

	[SerializeField]
	private Material controlledMaterial;

	private const float moveSpeed = 0.05f;

	private float shift;

	void Start()
	{
		if (controlledMaterial == null)
		{
			Debug.LogWarning("Set material for fog animation");
		} else {
			// Works on a copy so the shared asset's offset is never changed.
			controlledMaterial = new Material(controlledMaterial);
		}
	}

	void Update()
	{
		if (controlledMaterial != null)
			controlledMaterial.mainTextureOffset = new Vector2(shift, 0f);

		shift += moveSpeed * Time.deltaTime;

		// Wraps at one full texture width; with 0.05 per second that takes 20 s.
		if (shift > 1f)
			shift = 0f;
	}
}

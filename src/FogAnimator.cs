/*
 * Scrolls a fog texture horizontally. It uses a runtime copy of the assigned material, which Start
 * swaps into every renderer that uses the original.
 */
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
			// Working on a copy keeps the offset changes off the original material. Only renderers
			// that used the original get their materials reassigned.
			Material original = controlledMaterial;
			controlledMaterial = new Material(controlledMaterial);
			foreach (Renderer r in FindObjectsOfType<Renderer>())
			{
				Material[] mats = r.sharedMaterials;
				bool used = false;
				for (int i = 0; i < mats.Length; i++)
				{
					if (mats[i] == original)
					{
						mats[i] = controlledMaterial;
						used = true;
					}
				}
				if (used)
					r.sharedMaterials = mats;
			}
		}
	}

	void Update()
	{
		if (controlledMaterial != null)
			controlledMaterial.mainTextureOffset = new Vector2(shift, 0f);

		shift += moveSpeed * Time.deltaTime;

		// Wraps after one texture width, which at 0.05 per second takes 20 s.
		if (shift > 1f)
			shift = 0f;
	}
}

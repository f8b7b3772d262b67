/*
 * Bursts particles from the object's legacy ParticleEmitter. Each particle starts at the given
 * point nudged 0.1 in z, with a random 2D velocity, size and rotation.
 */
using UnityEngine;

public class EmitterController : MonoBehaviour {
	/// <summary>
	/// Emit uses speeds 1–3 and a fixed lifetime of 1.5. EmitSmall uses speeds 0.8–3.6, sizes
	/// 0.32–1 and takes its lifetime as energy. A count of zero or less emits nothing.
	/// </summary>
	public void Emit (Vector3 position, int count = 10, float speedMult = 1f, float size = 1f) {
		for (int i = 0; i < count; i++) {
			gameObject.GetComponent<ParticleEmitter>().Emit(position + new Vector3(0f, 0f, 0.1f) , Random.insideUnitCircle * Random.Range(1f, 3f) * speedMult, Random.Range(0.3f, 1.5f) * size, 1.5f, new Color(1f, 1f, 1f), Random.Range(-100f, 100f), Random.Range(-80f, 80f));
		}
	}

	public void EmitSmall (Vector3 position, int count = 10, float speedMult = 1f, float energy = 1.2f, float size = 1f) {
		for (int i = 0; i < count; i++) {
			gameObject.GetComponent<ParticleEmitter>().Emit(position + new Vector3(0f, 0f, 0.1f) , Random.insideUnitCircle * Random.Range(0.8f, 3.6f) * speedMult, Random.Range(0.32f, 1f) * size, energy, new Color(1f, 1f, 1f), Random.Range(-100f, 100f), Random.Range(-80f, 80f));
		}
	}
}

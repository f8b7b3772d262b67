/*
 * At Start, keeps only the text meshes for the current language. English keeps englishTextMeshes,
 * any other language keeps russianTextMeshes, and the other set is destroyed. Null entries are
 * skipped.
 */
using UnityEngine;

public class MapMeshLocalizer : MonoBehaviour {

	public GameObject[] englishTextMeshes;

	public GameObject[] russianTextMeshes;

	void Start () {
		if (Localizations.currentLanguage != BaseFunctions.SystemLanguages.English) {
			if (englishTextMeshes != null) {
				foreach (GameObject obj in englishTextMeshes) {
					if (obj != null) {
						Destroy(obj);
					}
				}
				englishTextMeshes = null;
			} 
		} else {
			if (russianTextMeshes != null) {
				foreach (GameObject obj in russianTextMeshes) {
					if (obj != null) {
						Destroy(obj);
					}
				}
				russianTextMeshes = null;
			} 
		}
	}
}

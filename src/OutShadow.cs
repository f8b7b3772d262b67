/*
 * Sets its own RectTransform to the target's sizeDelta plus 20 in width and height whenever
 * UpdatePositions is called.
 */
using UnityEngine;


public class OutShadow : MonoBehaviour {
	private RectTransform _rtransform;
	public RectTransform rtransform {
		get {
			if (_rtransform == null) {
				_rtransform = gameObject.GetComponent<RectTransform>();
			}
			return _rtransform;
		}
	}
	
	public RectTransform target;

	public void UpdatePositions(){
		rtransform.sizeDelta = target.sizeDelta + new Vector2(20f, 20f);
	}
}

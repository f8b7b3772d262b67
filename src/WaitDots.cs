/*
 * Blinks a row of dots in turn. A looping clock, as long in seconds as half the dot count, gives
 * each dot a triangle pulse of alpha one second long, with dot i starting i * 0.5 s into the loop.
 */
using UnityEngine;

public class WaitDots : MonoBehaviour {
	
	public RectTransform[] dots;
	private UnityEngine.UI.Image[] dot_imgs;
	
	float tm_mx = 0f;
	float tm_blink_len = 1f;
	
	private float tm = 0f;
	
	void Start() {
		tm_mx = dots.Length / 2f;
		tm_blink_len = 1f;
		dot_imgs = new UnityEngine.UI.Image[dots.Length];
		for(int i =0; i < dots.Length; i++) {
			dot_imgs[i] = dots[i].GetComponent <UnityEngine.UI.Image>();
		}
	}
	
	void Update() {
		tm += Time.deltaTime;
		if(tm >= tm_mx) {
			tm -= tm_mx;
		}
		for(int i = 0; i < dots.Length; i++) {
			dot_imgs[i].color = new Color(1f, 1f, 1f, TimeToVal(tm, i * 0.5f));
		}
	}
	
	float TimeToVal(float tm, float _start) {
		float val = 0f;
		// Adds one loop length so a pulse can wrap past the loop's end, e.g. 3 dots, loop 1.5, dot
		// 2 at tm 0.2 reads 1.7, xx 0.7, alpha 0.6.
		if(tm < _start) {
			tm += tm_mx;
		}
		if(tm < _start + tm_blink_len) {
			float xx = (tm - _start) / tm_blink_len;
			val = 1f - Mathf.Abs(xx * 2f - 1f);
		}
		return val;
	}
	
}

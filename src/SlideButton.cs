using UnityEngine;

public class SlideButton : MonoBehaviour {
	
	public const float pin_xshift = 14f;
	
	public ImageLoader image_I;
	public ImageLoader image_O;
	public RectTransform pin;
	
	private bool val = false;
	
	public const float tm0_shift = 0.3f;
	public const float io_appear_k = 0.8f;
	
	private float tm_shift = 0f;
	
	public void SetValue(bool val) {
		this.val = val;
		if(val) {
			tm_shift = tm0_shift;
		}
		else {
			tm_shift = 0;
		}
		ApplyPinPosition();
	}
	
	public void SlideToValue(bool val) {
		this.val = val;
		
	}
	
	private void ApplyPinPosition() {
		// k is the travel fraction: 0 puts the pin at -14 and 1 at +14.
		float k = tm_shift / tm0_shift;
		
		float clrI = 0f;
		float clrO = 0f;
		
		pin.anchoredPosition = new Vector2((k * 2f - 1f) * pin_xshift, 0);
		
		if(k < io_appear_k) {
			clrO = 1f - k / io_appear_k;
		}
		
		image_O.SetSpriteAlpha(clrO);
		image_O.transform.localScale = Vector3.one * clrO;
		
		if(k > 1f - io_appear_k) {
			clrI = 1f - (1f - k) / io_appear_k;
		}
		
		image_I.SetSpriteAlpha(clrI);
		image_I.transform.localScale = Vector3.one * clrI;
		
	}
	
	void Update() {
		if(val) {
			if(tm_shift < tm0_shift) {
				tm_shift += Time.deltaTime;
				if(tm_shift >= tm0_shift) {
					tm_shift = tm0_shift;
				}
				ApplyPinPosition();
			}
		}
		else {
			if(tm_shift > 0) {
				tm_shift -= Time.deltaTime;
				if(tm_shift < 0) {
					tm_shift = 0;
				}
				ApplyPinPosition();
			}
		}
	}
	
}

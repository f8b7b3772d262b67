/*
 * Slide-in overlay. On show, the overlay image's left anchor moves from 1 toward 0 over 0.8
 * seconds, and onOverlayComed fires when it finishes. Disappear runs the same motion backward from
 * the current time, then fires onOverlayGone and hides the layer. OnShow clears both callbacks, so
 * they must be assigned after Show.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoaderOverlayLayer : BaseLayer {
	public Image img_overlay;
	
	/// <summary>
	/// Length of the slide in seconds; tm_appear runs between 0 and this value.
	/// </summary>
	float tm0_appear = 0.8f;
	/// <summary>
	/// is_come means the slide-in has started, is_comed that it finished, and is_gone that the
	/// slide-out is running.
	/// </summary>
	bool is_come = false, is_comed = false, is_gone = false;
	float tm_appear = 0;

	public static System.Action onOverlayComed;
	public static System.Action onOverlayGone;
	
	
	public static LoaderOverlayLayer instance = null;
	
	protected override void Init() {
		// The instance is taken from the layer registry rather than from this, so the static
		// Disappear needs Init to have run first.
		instance = registered_layers[typeof(LoaderOverlayLayer)] as LoaderOverlayLayer;
		
		depth_level = 100;
		is_come = false;
		is_comed = false;
		is_gone = false;
		tm_appear = 0;
	}
	
	protected override void OnShow() {
		Debug.Log("Show overlay, at least: " + is_come);
		
		// Showing again while already shown keeps the current progress instead of restarting the
		// slide.
		if(!is_come) {//если проявляется первый раз - состояние сбрасываем на начало, в противном случае - продолжает проявляться по тому же времени...
			tm_appear = 0;
			is_come = true;
			
			img_overlay.rectTransform.anchorMin = new Vector2(1.0f, 0);
		}

		onOverlayComed = null;
		onOverlayGone = null;
	}
	
	protected override void OnFinishHiding() {
		Debug.Log("Hide overlay");
		
		is_come = false;
		is_comed = false;
		is_gone = false;
	}
	
	public static void Disappear() {
		instance.is_gone = true;
	}
	
	void Update() {
		if(is_come && !is_comed && !is_gone) {
			tm_appear += Time.deltaTime;
			
			// For example, tm_appear 0.4 gives anchorMin.x = 1 - 0.4/0.8 = 0.5.
			img_overlay.rectTransform.anchorMin = new Vector2(1.0f - tm_appear/tm0_appear, 0);
			
			if(tm_appear >= tm0_appear) {
				tm_appear = tm0_appear;
				is_comed = true;
				
				if(onOverlayComed != null) onOverlayComed();
			}
		}
		
		if(is_gone) {
			// The slide-out starts from whatever tm_appear has reached, so calling Disappear in
			// mid-slide reverses from that point, and the is_gone check above stops the slide-in.
			tm_appear -= Time.deltaTime;
			
			img_overlay.rectTransform.anchorMin = new Vector2(1.0f - tm_appear/tm0_appear, 0);
			
			if(tm_appear <= 0) {
				if(onOverlayGone != null) onOverlayGone();
				
				Hide();
			}
		}
	}
}

/*
 * Builds a dialog at runtime from a tiled paper background, an optional blue caption, a content
 * object, a dark fader and a close button, and fades these parts in and out. All alpha changes go
 * through renderersForAnimation, which GetRenderers rebuilds from the background, caption and
 * content renderer arrays, so the creation methods need to run before a show or hide starts for
 * those parts to fade. StartShowingDialog and StartHiddingDialog only set the start and end alpha
 * and reset the timer. Update then interpolates over alphaAnimationTime and pulses the scale. When
 * a hide finishes, Update deactivates the object and calls onFinishHidingDelegate. After the first
 * Start, OnEnable replays the show animation each time the object is activated.
 */
using System.Collections.Generic;
using UnityEngine;


public class DialogWindow : MonoBehaviour {
	public delegate void OnFinishHiddingDelegate();
	public OnFinishHiddingDelegate onFinishHidingDelegate;
	public GameObject faderObject;
	/// <summary>
	/// Seconds since the last show began. Update stops adding to it once it passes 1. The fader
	/// click check and the instant-hide path in StartHiddingDialog both read it.
	/// </summary>
	public float timeAfterCreate;
	/// <summary>
	/// When false, Update scales the fader by the inverse of the dialog's pulse, so the fader keeps
	/// its size while the dialog swells.
	/// </summary>
	public bool isNeedScaleFader                     = true;
	/// <summary>
	/// Keeps OnEnable from animating until Start has run once. Start then calls OnEnable itself.
	/// </summary>
	public bool isFirstStart                         = true;
	public Renderer[] backgroundRenderers;
	public Renderer[] captionRenderers;
	public Renderer[] contentRenderers;
	private	string dialogName                        = string.Empty;
	/// <summary>
	/// True while a fade runs. It also backs IsAnimated and makes fader clicks be ignored.
	/// </summary>
	public bool isNeedChangeTransparentDialog;
	public bool isDialogShowed;	
	private Renderer[] renderersForAnimation         = new Renderer[0];
	private float alphaAnimationTime                 = 0.3f;
	private Color newColor                           = new Color(1f, 1f, 1f, 0f);
	public bool isCanCloseDialogAfterCreate;

	/// <summary>
	/// The dialog name also prefixes the fader object's name.
	/// </summary>
	public static DialogWindow NewDialogWindow(string dialogName) {
		GameObject go = new GameObject(dialogName);
		DialogWindow diaWindow = go.AddComponent<DialogWindow>();
		diaWindow.dialogName    = dialogName;
		return diaWindow;
	}

	public TiledBackground backgroundPaper;
	public TiledBackground captionBackground;
	
	public string Caption {
		get {
			if (titleTextmesh != null) {
				return titleTextmesh.text;
			}
			return string.Empty;
		}
		set	{
			// The shadow mesh gets the same text. Null values are ignored, and so is any value
			// given before CreateCaption runs.
			if (titleTextmesh != null && value != null) {
				titleTextmesh.text = value;
				titleShadowTextMesh.text = value;
			}
		}
	}

	public GameObject ContentObject {
		get {
			return contentObject;
		}
		// Content is placed one unit in front of the dialog. Only renderers whose material has
		// _Color are kept, because the fades set material.color on every collected renderer.
		// Assigning null leaves the previous content in place.
		set {
			if (value != null) {
				contentObject = value;
				contentObject.transform.parent = transform;
				contentObject.transform.localPosition = new Vector3(0, 0, -1f);
				Renderer[] renders = contentObject.GetComponentsInChildren<Renderer>(true);
				List<Renderer> correctRenderers = new List<Renderer>();
				for (int i = 0; i < renders.Length; i++) {
					 if (renders[i].material.HasProperty("_Color")) {
							correctRenderers.Add(renders[i]);
					}
				}
				contentRenderers = correctRenderers.ToArray();
			}
		}
	}

	public bool IsAnimated {
		get {
			return isNeedChangeTransparentDialog;
		}
	}

	public void CreateBackground(float sizeX, float sizeY) {
		backgroundPaper = TiledBackground.MakeIt(sizeX, sizeY, TiledBackground.BG_Material.Paper, transform);
		backgroundRenderers	= backgroundPaper.GetComponentsInChildren<Renderer>();
		// Parts start fully transparent so nothing shows before the show animation.
		SetDialogTransparent(0f);
	}
	
	/// <summary>
	/// Width snaps to whole tiles plus one edge tile on each side. For example, with a 0.5-wide
	/// tile and sizeX 3.2, floor(6.4) is 6, plus 2 gives 8 tiles, 4.0 units wide. Height is a count
	/// of tiles.
	/// </summary>
	public void CreateCaption(float sizeX, int height, string titelText) {
		Vector2 spriteSize = SpriteCreator.GetSpriteSize("Atlases/Interface2", "msg_blue_tile1.png");
		int realSizeX = Mathf.FloorToInt(sizeX / spriteSize.x);
		realSizeX = realSizeX + 2; // on edg for each size
		sizeX  = spriteSize.x * realSizeX;
		int realSizeY = height;
		float sizeY = spriteSize.y * realSizeY;
		captionBackground = TiledBackground.MakeIt(sizeX, sizeY, TiledBackground.BG_Material.Blues, transform);
		GameObject captionShadow = SpriteCreator.CreateSpriteFromAtlas("Shadow", "Atlases/Interface2", "paper_shadow.png", new Vector2(0.5f, 1f), 1f);
		captionShadow.transform.parent = captionBackground.gameObject.transform;
		captionShadow.transform.localPosition = new Vector3(0f, -sizeY / 2 * 1.5f, 0.1f);
		// The shadow's width grows with the tile count.
		captionShadow.transform.localScale = new Vector3(2.17f * (realSizeX - 0.5f), 1f, 1f);
		captionShadow.layer = LayerMask.NameToLayer("Interface");
		GameObject CaptionTitel = SpriteCreator.createTextLabel("TitelText", titelText, 0.15f, TextAnchor.MiddleCenter, TextAlignment.Center, Color.yellow);
		CaptionTitel.transform.parent = captionBackground.gameObject.transform;
		CaptionTitel.transform.localPosition = new Vector3(0f, -0.05f, -0.1f);
		CaptionTitel.layer = LayerMask.NameToLayer("Interface");
		// These two meshes are what Caption reads and writes.
		titleTextmesh = CaptionTitel.GetComponent<TextMesh>();
		GameObject shadowTitel = SpriteCreator.createTextLabel("TitelTextShadow", titelText, 0.15f, TextAnchor.MiddleCenter, TextAlignment.Center, Color.black);
		shadowTitel.transform.parent = captionBackground.gameObject.transform;
		shadowTitel.transform.localPosition = new Vector3(0f, -0.07f, -0.1f);
		shadowTitel.layer = LayerMask.NameToLayer("Interface");
		titleShadowTextMesh = shadowTitel.GetComponent<TextMesh>();
		captionRenderers = captionBackground.GetComponentsInChildren<Renderer>();
		SetDialogTransparent(0f);
		// When a background exists, the caption sits above its top edge, offset by one caption
		// tile height.
		if (backgroundPaper != null) {
			captionBackground.transform.localPosition = new Vector3(0f, backgroundPaper.backgroundSizeY / 2 + spriteSize.y, -0.2f);
		}
	}
	
	public void CreateBackgroundWithTitle(float sizeX, float sizeY, string titleText, int captionHeigh = 1) {
		CreateBackground(sizeX, sizeY);
		CreateCaption(sizeX, captionHeigh, titleText);
		Vector2 spriteSize = SpriteCreator.GetSpriteSize("Atlases/Interface2", "paper_main.png");
		// This repositions the caption using the paper_main sprite height instead of the caption
		// tile height that CreateCaption used.
		captionBackground.transform.localPosition = new Vector3(0f, backgroundPaper.backgroundSizeY / 2 + spriteSize.y, -0.2f);
	}
	
	public void CreateFader(bool isNeedCollider = false, MouseInput.ButtonClickDelegate clickDelegate = null, float faderWidth = 0f, float faderHeight = 0f) {
		// A width or height of zero is replaced by the SpriteCreator size for 2 units.
		if (faderWidth == 0f) {
			faderWidth = SpriteCreator.getRealSizeX(2f);
		}
		if (faderHeight == 0f) {
			faderHeight = SpriteCreator.getRealSizeY(2f);
		}
		faderObject = SpriteCreator.createTexturedSprite(dialogName + "Fader", new Vector2(faderWidth, faderHeight),  Resources.Load("Interface/Materials/BlackScreen") as Material);
		faderObject.transform.parent = transform;
		// The fader sits behind the dialog at z 0.5 and starts transparent.
		faderObject.transform.localPosition = new Vector3(0f, 0f, 0.5f);
		faderObject.layer = LayerMask.NameToLayer("Interface");
		faderObject.GetComponent<Renderer>().material.color = new Color(0f, 0f, 0f, 0f);
		// A click handler is attached only when a collider is requested and a delegate is given.
		if (isNeedCollider && clickDelegate != null) {
			MouseInput.MakeButton(faderObject, 1f, 1f, (obj, mouseState)=>{
				if (isNeedChangeTransparentDialog == false) {
					// Clicks are ignored during the first second after a show unless
					// isCanCloseDialogAfterCreate is set.
					if (timeAfterCreate >= 1f || isCanCloseDialogAfterCreate) {
						if (clickDelegate != null) {
							clickDelegate(obj, mouseState);
						}
					}
				}
			});
		}
	}

	private GameObject contentObject;
	private TextMesh tapToContinue;
	private float tapAlphaTimer;

	private TextMesh titleTextmesh;
	private TextMesh titleShadowTextMesh;

	
	/// <summary>
	/// The label is created once, just below the background's bottom edge, so backgroundPaper must
	/// exist. tapAlphaTimer counts down in Update only while no fade runs, and the label fades in
	/// over its last 0.5 s. With the default 0.4 the timer starts at 0.9, the label begins to
	/// appear after 0.4 s and is opaque at 0.9 s.
	/// </summary>
	public void ShowTapToContinueLabel(float startTime = 0.4f, float xPosition = 0) {
		Color color  = new Color(130f / 255f, 70f / 255f, 40f / 255f, 0f);
		if (tapToContinue == null) {
			GameObject newTap = SpriteCreator.createTextLabel("TapTextText", Localizations.GetString(LocalizationEnum.tap_to_continue_capitalized) , 0.1f, TextAnchor.LowerCenter, TextAlignment.Center, color);
			newTap.transform.parent = transform;
			newTap.transform.localPosition = new Vector3(xPosition, -backgroundPaper.backgroundSizeY * 0.5f - 0.15f, -0.1f);
			newTap.layer = LayerMask.NameToLayer("Interface");
			tapToContinue = newTap.GetComponent<TextMesh>();
		}
		color.a = 0f;
		tapToContinue.color = color;
		tapAlphaTimer = startTime + 0.5f;
	}

	public void HideTapToContinueLabel() {
		if (tapToContinue != null) {
			Destroy(tapToContinue.gameObject);
		}
	}

	private Renderer closeRenderer;
	/// <summary>
	/// The material is copied so the color change affects only this button. The button starts
	/// transparent and Update fades it in with a brown tint. It sits at the top-right corner of the
	/// background, which must already exist.
	/// </summary>
	public void CreateCloseButton(string name, MouseInput.ButtonClickDelegate closeDelegate) {
		GameObject closeButton = SpriteCreator.CreateSpriteFromAtlas(name, "Atlases/Interface3", "close_brown.png");
		MouseInput.MakeButton(closeButton, 2.2f, 2.2f, closeDelegate);
		SpriteCreator.MakeInterfaceLayer(closeButton);
		closeRenderer = closeButton.GetComponent<Renderer>();
		closeRenderer.material = new Material(closeRenderer.material);
		closeRenderer.sharedMaterial.color = new Color(1f, 1f, 1f, 0f);
		ZeroLevelMenu.SetParentAndPosition(gameObject, closeButton, new Vector3(backgroundPaper.backgroundSizeX / 2 -0.12f, backgroundPaper.backgroundSizeY / 2, -0.1f));
	}

	public void ShowCloseButton() {
		if (closeRenderer != null && closeRenderer.gameObject.activeSelf == false) {
			closeRenderer.gameObject.SetActive(true);
		}
	}

	public void HideCloseButton() {
		if (closeRenderer != null && closeRenderer.gameObject.activeSelf == true) {
			closeRenderer.gameObject.SetActive(false);
		}
	}
	
	public void GetRenderers() {
		// Without a background the previous list is kept unchanged.
		if (backgroundPaper == null) {
			return;
		}
		int allRenderersCount = 0;
		if (backgroundRenderers != null) {
			allRenderersCount += backgroundRenderers.Length;
		}
		
		if (captionRenderers != null) {
			allRenderersCount += captionRenderers.Length;
		}
		
		if (contentRenderers != null) {
			allRenderersCount += contentRenderers.Length;
		}
	
		// The order is background renderers, then caption, then content.
		renderersForAnimation = new Renderer[allRenderersCount];
		int index = 0; // to track index
		if (backgroundRenderers != null) {
			backgroundRenderers.CopyTo(renderersForAnimation, index);
			index = backgroundRenderers.Length;
		}
		if (captionBackground != null) {
			captionRenderers.CopyTo(renderersForAnimation, index);
			index += captionRenderers.Length;
		}
		if (contentObject) {
			contentRenderers.CopyTo(renderersForAnimation, index);
			index += contentRenderers.Length;
		}
	}
	
	public void SetDialogTransparent(float newAlpha) {
		GetRenderers();
		for (int i = 0; i < renderersForAnimation.Length; i++) {
			if (renderersForAnimation[i] != null) {
				newColor = renderersForAnimation[i].material.color;
				newColor.a = newAlpha;
				renderersForAnimation[i].material.color = newColor;
			}
		}
		if (faderObject != null) {
			// The fader is set to grey here, while Update's fade uses black at 0.4 of the dialog
			// alpha.
			faderObject.GetComponent<Renderer>().material.color = new Color(0.4f, 0.4f, 0.4f, newAlpha);
		}
	}
	
	public void StartShowingDialog() {
		// The endpoints are set before the busy check. So calling this during a hide switches the
		// running fade to end visible without restarting its timer.
		startAlpha = 0f;
		endAlpha = 1f;
		if (isNeedChangeTransparentDialog) {
			return;
		}
		PlaySound.playSound("menu/DialogShowing", 1f);
		isNeedChangeTransparentDialog = true;
		gameObject.SetActive(true);
		GetRenderers();
		for (int i = 0; i < renderersForAnimation.Length; i++) {
			if (renderersForAnimation[i]) {
				newColor = renderersForAnimation[i].material.color;
				newColor.a = 0f;
				renderersForAnimation[i].material.color = newColor;
			}
		}
		isNeedChangeTransparentDialog = true;
		transparentTimer = 0f;
		timeAfterCreate = 0f;
	}
	
	public void StartHiddingDialog(OnFinishHiddingDelegate endDelegate = null ) {
		// The delegate is stored. Passing null keeps the one set earlier.
		if (endDelegate != null) {
			onFinishHidingDelegate = endDelegate;
		}

		// If no Update frame has run since the show began, the dialog hides at once and calls the
		// delegate without animating.
		if (timeAfterCreate == 0f) {
			gameObject.SetActive(false);
			isDialogShowed = false;
			if (onFinishHidingDelegate != null) {
				this.onFinishHidingDelegate();
			}
			return;
		}
		// As in StartShowingDialog, a fade already running just takes the new endpoints.
		startAlpha = 1f;
		endAlpha = 0f;
		if (isNeedChangeTransparentDialog) {
			return;
		}
		PlaySound.playSound("menu/DialogShowing", 1f);
		GetRenderers();
		for (int i = 0; i < renderersForAnimation.Length; i++) {
			if (renderersForAnimation[i] != null) {
				newColor = renderersForAnimation[i].material.color;
				newColor.a = 1f;
				renderersForAnimation[i].material.color = newColor;
			}
		}
		isNeedChangeTransparentDialog = true;
		transparentTimer = 0f;
	}
	
	private void Start () {
		// On the first Start, OnEnable is called here because isFirstStart blocked the OnEnable
		// that Unity ran before Start.
		if (isFirstStart) {		
			isFirstStart = false;
			OnEnable();
		}
	}
	
	void OnEnable () {
		// Each later activation resets the dialog to transparent and replays the show fade.
		if (isFirstStart == false) {
			isDialogShowed = false;
			SetDialogTransparent(0f);
			StartShowingDialog();
		}
	}

	#region PRIVATE

	private float transparentTimer;
	private float startAlpha;
	private float endAlpha;

	void Update () {
		if (timeAfterCreate <= 1f) {
			timeAfterCreate += Time.deltaTime;
		}
		if (isNeedChangeTransparentDialog) {
			// The timer is clamped so the last animated frame lands exactly on endAlpha. The
			// following frame takes the finish branch.
			if (transparentTimer < alphaAnimationTime) {
				transparentTimer += Time.deltaTime;
				if (transparentTimer > alphaAnimationTime) {
					transparentTimer = alphaAnimationTime;
				}
				float newAlpha = Mathf.Lerp(startAlpha, endAlpha, transparentTimer / alphaAnimationTime);
				for (int i = 0; i < renderersForAnimation.Length; i++) {
					if (renderersForAnimation[i] != null) {
						newColor = renderersForAnimation[i].material.color;
						newColor.a = newAlpha;
						renderersForAnimation[i].material.color = newColor;
					}
				}
				// The pulse is sin(alpha·π)·0.1. It peaks at scale 1.1 when alpha is 0.5 and
				// returns to 1 at both ends.
				float transformScale = 1f + Mathf.Sin(newAlpha * Mathf.PI) * 0.1f;
				transform.localScale = new Vector3(transformScale, transformScale, transformScale);
				if (closeRenderer != null) {
					Color color = new Color(130f / 255f, 70f / 255f, 40f / 255f, newAlpha);
					closeRenderer.sharedMaterial.color = color;
				}
				if (faderObject != null) {
					newColor = Color.black;
					newColor.a = newAlpha * 0.4f;
					faderObject.GetComponent<Renderer>().material.color = newColor;
					if (!isNeedScaleFader) {
						faderObject.transform.localScale = Vector3.one * (1f / transformScale);
					}
				}
				if (tapToContinue != null) {
					// Once its delay has run out, the tap label follows the fade. While the delay
					// is under 0.5 s, the label is dimmed by the remaining delay.
					if (tapAlphaTimer == 0f) {
						Color color  = new Color(130f / 255f, 70f / 255f, 40f / 255f, newAlpha);
						tapToContinue.color = color;
					} else 
						if (tapAlphaTimer < 0.5f) {
							Color color  = new Color(130f / 255f, 70f / 255f, 40f / 255f, newAlpha * (1 - tapAlphaTimer * 2));
							tapToContinue.color = color;
					}
				}
			} else {
				isNeedChangeTransparentDialog = false;
				transparentTimer = 0f;
				// A fade ending at 0 is a hide: the object is deactivated and the callback runs. A
				// fade ending at 1 marks the dialog as shown.
				if (endAlpha == 0f) {
					gameObject.SetActive(false);
					isDialogShowed = false;
					if (onFinishHidingDelegate != null) {
						this.onFinishHidingDelegate();
					}
				} else {
					if (endAlpha == 1f) {
						isDialogShowed = true;
					}
				}
			}
		} else {
			// The tap label delay counts down only between fades.
			if (tapAlphaTimer > 0f) {
				tapAlphaTimer -= Time.deltaTime;
				if (tapAlphaTimer < 0f) {
					tapAlphaTimer = 0f;
				}
				if (tapAlphaTimer < 0.5f && tapToContinue != null) {
					Color color  = new Color(130f / 255f, 70f / 255f, 40f / 255f, 1 - tapAlphaTimer * 2);
					tapToContinue.color = color;
				}
			}

		}
	}
	#endregion
}

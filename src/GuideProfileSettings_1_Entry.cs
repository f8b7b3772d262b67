/*
 * First step of the profile settings guide. After half a second it fades in a dialog and a girl
 * image, then waits for a tap on a dummy button. That tap hides the dialog and shows a guide copy
 * of the config button with a pointing hand. Pressing that button closes this layer and opens the
 * profile configuration menu, where the next step continues. Back always opens the exit dialog, so
 * this step cannot be dismissed.
 */
using UnityEngine;
using UnityEngine.UI;

public class GuideProfileSettings_1_Entry : BaseLayer
{
	[SerializeField] DialogComponent dialog;
	[SerializeField] Image girl; 
	[SerializeField] Transform dummyButton;
	[SerializeField] Button configButton;
	[SerializeField] GuideHandComponent helpHand;
	[SerializeField] Text mainText;
	[SerializeField] Text continueText;

	protected override void Init()
	{
		depth_level = 50;
	}

	protected override void OnShow()
	{
		transform.localPosition = new Vector3 (0, 0, -700);
		OnResize ();

		// Everything starts inactive or transparent, so the delayed timer below controls the order
		// in which things appear.
		helpHand.gameObject.SetActive (false);
		dialog.gameObject.SetActive (false);
		girl.gameObject.SetActive (false);
		configButton.gameObject.SetActive (false);
		dummyButton.gameObject.SetActive (false);

		girl.color = new Color (1, 1, 1, 0);
		continueText.color = new Color (1, 1, 1, 0);

		if (IsDisplayed<ProfileButtonsLayer>())
		{
			// When the profile buttons layer is on screen, the guide button takes that layer's
			// third raw image as its target graphic, so the press tint appears on the real
			// button's image.
			ProfileButtonsLayer profileButtonsLayer = registered_layers[typeof(ProfileButtonsLayer)] as ProfileButtonsLayer;
			configButton.targetGraphic = profileButtonsLayer.resizedRawImages[2].gameObject.GetComponent<RawImage>();
		}

		Timer.Add (0.5f, delegate
		           {
			dialog.gameObject.SetActive(true);
			dialog.ShowContent(delegate
			{
				// The dummy button is activated only after the dialog has finished showing, so
				// taps made during the animation do nothing.
				dummyButton.gameObject.SetActive(true);
                
				Timer.Add(0.6f, delegate(float anim)
				{ continueText.color = new Color(1, 1, 1, anim); }, 
				delegate
				{ continueText.color = new Color(1, 1, 1, 1); });
			});

			girl.gameObject.SetActive(true);
			girl.color = new Color(1, 1, 1, 0);
			Timer.Add(0.6f, delegate(float anim) { girl.color = new Color(1, 1, 1, anim); },
								delegate { girl.color = new Color(1, 1, 1, 1); });
		});

		HandleBackAction ();
	}

	protected override void OnResize()
	{	
		mainText.fontSize = DynamicFont.GetFontSizeByAspect (32, 40);
	}

	void HideEnvironment()
	{
		Timer.Add (0.6f, delegate(float anim) { girl.color = new Color (1, 1, 1, 1-anim); }, delegate { girl.color = new Color(1,1,1,0); });
		helpHand.StartHidingAnimation (null);
	}

	public void OnColliderButtonClick()
	{
		// The girl fade and the dialog hide run in parallel.
		HideEnvironment ();

		dialog.HideContent (delegate
		{
			// The dummy button is swapped for the real config button only once the dialog is gone,
			// so the second tap cannot land early.
			dummyButton.gameObject.SetActive(false);
			configButton.gameObject.SetActive(true);
			helpHand.gameObject.SetActive(true);
			helpHand.HideHand(1);
			helpHand.StartUsualClickAnimation(false, null, null);
		});
	}

	public void OnConfigButtonClick()
	{
		Hide ();
		BaseMenu.ShowGround<ProfileConfigurationMenu>();
	}

	public override bool OnBackActionApply()
	{
		ExitDialogLayer.ShowExitLayer ();
		return true;
	}
}

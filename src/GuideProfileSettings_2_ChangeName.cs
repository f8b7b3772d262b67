/*
 * Second profile settings step. It points a hand at the name field of the profile config layer on
 * screen. On tap it marks the guide as Played, closes itself, focuses that field for typing and
 * logs a statistics event.
 */
using UnityEngine;
using UnityEngine.UI;

public class GuideProfileSettings_2_ChangeName : BaseLayer
{
	[SerializeField] GuideHandComponent helpHand;
	InputField configNameInput;

	protected override void Init()
	{
		depth_level = 50;
	}
	
	protected override void OnShow()
	{
		// The input field is taken from the profile config layer only when that layer is
		// displayed.
		if (IsDisplayed<ProfileConfigLayer>())
		{
			ProfileConfigLayer profileButtonsLayer = registered_layers[typeof(ProfileConfigLayer)] as ProfileConfigLayer;
			configNameInput = profileButtonsLayer.inputField;
		}

		helpHand.gameObject.SetActive (true);
		helpHand.HideHand(1);
		helpHand.StartUsualClickAnimation(false, null, null);

		HandleBackAction ();
	}
    
	protected override void OnFinishHiding()
	{
		GuideManager.GuidesSequenceLoop ();
	}
	
	public void OnNameButtonClick()
	{		
		// The guide is marked before Hide, so the sequence loop started from OnFinishHiding sees
		// this step as done.
		PlayerData.preferences.guides ["profileSettings"] = Guides.Played;
		Hide ();
		
		configNameInput.ActivateInputField();
		configNameInput.Select();
		ServerOperations.SendStatisticsEvent (ServerOperations.ServerStatEvents.GuideChangeName, 0);
	}
	
	public override bool OnBackActionApply()
	{
		ExitDialogLayer.ShowExitLayer ();
		return true;
	}
}

/*
 * Introduces the random battle mode. After the tap prompt fades in, a tap or back press hides the
 * dialog and rotates the map to the first existing "Multiplayer_" point. It then stores the guide
 * state, plays the marker's unlock and pop-in animation, and closes the layer. state becomes 1
 * once closing begins, so later taps do nothing, and the guide sequence resumes when hiding ends.
 */
using UnityEngine;
using UnityEngine.UI;

public class GuideRandomModePresentLayer : BaseLayer
{
	bool isCanBeClosed;
	public Text helpText;
	public Text tapToContinueText;
	
	public DialogComponent dialog;
	public Image girl;
	
	int state;


	protected override void Init()
	{
		depth_level = 30;
		// Init resets both gates, so a fresh layer ignores taps until the prompt has faded in.
		state = 0;
		isCanBeClosed = false;
	}

	protected override void OnShow()
	{
		OnResize();
		
		HandleBackAction ();

		dialog.ShowContent();
		
		tapToContinueText.color = new Color (1,1,1,0);
		Timer.Add (-3, 0.6f, delegate(float anim) {
			tapToContinueText.color = new Color (1,1,1,anim);
		}, delegate {
			tapToContinueText.color = new Color (1,1,1,1);
			isCanBeClosed = true;
		});
	}
	
	protected override void OnFinishHiding()
	{
		GuideManager.GuidesSequenceLoop ();
	}
	
	public override bool OnBackActionApply()
	{
		if (isCanBeClosed && state == 0)
		{
			state = 1;
			Timer.Add (0.3f, delegate(float anim) {
				girl.color = new Color (1, 1, 1, 1-anim);
			}, null);

			dialog.HideContent(delegate
			                   {
				state = 1;
				// This checks "Multiplayer_0" through "Multiplayer_9" and takes the first that
				// exists. If none exists, it uses "Multiplayer_1".
				int multiplayerMapPointNum = 1;
				for (int i = 0; i < 10; i++)
					if (MapCatalog.IsMapPointExist("Multiplayer_"+i)) {multiplayerMapPointNum = i; break;}
				
				string multiplayerPointName = "Multiplayer_"+multiplayerMapPointNum;
				
				MapController.RotateMap(MapController.angle, MapCatalog.GetPoint(multiplayerPointName).position.y,
				                    delegate
				                    {
					// The guide state is stored before the map objects are refreshed and the
					// marker is animated.
					PlayerData.preferences.guides.SetGuideState("RandomModePresentation",2);
					MapController.instance.UpdateVisibleObjects();
					
					MapController.SetMarkerUnlockedAnimation(multiplayerPointName);
					GameObject guardianMarker = MapController.GetMarkerObject(multiplayerPointName);
					guardianMarker.transform.localScale = Vector3.zero;
					Timer.Add(0.5f, delegate(float animationTime)
					          {
						// The scale follows sin(0.7πt)/sin(0.7π). It starts at 0, overshoots to
						// about 1.24 near t = 0.71 and ends at exactly 1 at t = 1, giving a pop
						// effect.
						guardianMarker.transform.localScale = Vector3.one * (Mathf.Sin(animationTime*0.7f*Mathf.PI)/Mathf.Sin(0.7f*Mathf.PI));
					}, delegate
					          {
						MapController.AnimatePointChanges();
					});
					
					// Hide runs right away, without waiting for the marker animation to finish.
					Hide();	
					ServerOperations.SendStatisticsEvent (ServerOperations.ServerStatEvents.GuideRandomBattle, 0);
				});
			});
		}		
		
		return true;
	}
	
	public void OnCloseButtonClick()
	{
		OnBackActionApply ();
	}
	
	protected override void OnResize()
	{
		helpText.fontSize = DynamicFont.GetFontSizeByAspect (35, 40);
	}
}

/*
 * Presents the opening guide screen: a dialog, a pointing hand, an optional character image and a
 * start button. OnShow hides everything and then replays the intro. Pressing start marks the main
 * guide as started, processes the first map point and swaps the button for a progress bar.
 */
using UnityEngine;
using UnityEngine.UI;

public class StartGuideLayer : BaseLayer {
	public Text dialogText;
	
	[SerializeField]
	DialogComponent dialog;

	[SerializeField]
	GuideHandComponent helpHand;

	[SerializeField]
	Image girl;

	[SerializeField]
	Button startGameButton;
	
	[SerializeField]
	QuadProcessBar processBarScript;
	
	/// <summary>
	/// Set in Awake so that ShowStartDialog can replay the intro without a layer reference.
	/// </summary>
	static private StartGuideLayer instance = null;
	
	void Awake() {
		instance = this;
	}
	
	protected override void Init () {
		depth_level = 50;
	}

	protected override void OnShow() {
		dialog.gameObject.SetActive(false);
		girl.gameObject.SetActive(false);
		helpHand.gameObject.SetActive(false);
		processBarScript.gameObject.SetActive(false);
		startGameButton.gameObject.SetActive(false);
		
		// Back presses open the exit dialog through OnBackActionApply.
		HandleBackAction();
		OnResize();
		
		StartShow();
	}

	public static void ShowStartDialog() {
		if(instance != null) {
			instance.StartShow();
		}
	}
	
	private void StartShow() {
		dialog.gameObject.SetActive(true);
		dialog.ShowContent(null);
		
		helpHand.gameObject.SetActive(true);
		startGameButton.gameObject.SetActive(true);
		
		helpHand.HideHand(1.0f);
		helpHand.StartUsualClickAnimation(false);
		
		ImageLoader image = girl.GetComponent<ImageLoader>();
		
		// The image, its fade-in and the first-banner statistics event happen only when the girl
		// object carries an ImageLoader. The fade starts once ShowImage calls back.
		if(image != null) {
			girl.gameObject.SetActive(true);
			
			image.ShowImage(() => {
				girl.color = new Color(1f, 1f, 1f, 0f);
				
				// Alpha goes from 0 to 1 over 0.6 s and is pinned to 1 at the end.
				Timer.Add(0.6f, anim => {
					girl.color = new Color(1f, 1f, 1f, anim);
				}, () => {
					girl.color = new Color(1f, 1f, 1f, 1f);
					ServerOperations.SendStatisticsEvent(ServerOperations.ServerStatEvents.G901FirstBanner);
				});
			});
		}
	}
	
	public void OnStartGameButtonClick() {
		helpHand.StartHidingAnimation();
		
		girl.color = new Color(1f, 1f, 1f, 1f);
		
		Timer.Add(0.6f, anim => {
			girl.color = new Color(1f, 1f, 1f, 1f - anim);
		}, () => {
			girl.color = new Color(1f, 1f, 1f, 0f);
			girl.gameObject.SetActive(false);
		});
		
		// The guide state is set before the map point is processed.
		PlayerData.Guides.MainGuide = Guides.MainState.Started;
		
		MapInfo.ProcessMapPoint("Monster_0_0", () => {
		});
		
		startGameButton.gameObject.SetActive(false);
		processBarScript.gameObject.SetActive(true);
		
		ServerOperations.SendStatisticsEvent(ServerOperations.ServerStatEvents.G902inBattle);
	}
	
	public override bool OnBackActionApply() {
		ExitDialogLayer.ShowExitLayer();
		
		return true;
	}

	public static void HideIfExist() {
		if(IsDisplayed<StartGuideLayer>()) {
			// Hides through the registered instance, so nothing happens when the layer is not
			// displayed.
			registered_layers[typeof(StartGuideLayer)].Hide();
		}
	}

	protected override void OnResize() {
		dialogText.fontSize = DynamicFont.GetFontSizeByAspect(45, 50);
	}
}

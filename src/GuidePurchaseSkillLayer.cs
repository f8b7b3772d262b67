/*
 * Guides the player through opening the healing skill's details, buying it, confirming the
 * purchase, dragging it into a skill slot and returning to the map. A static state field tracks
 * the step: 0 details, 1 buy, 2 confirm, 3 equip and 4 done. Delayed timers and pointer handlers
 * check this field so they act only in their own step. Each step shows its own button with a
 * pointing hand, slides in one of three guide texts and sends a statistics event. The final button
 * sets the main guide to SkillEquipped and shows it.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class GuidePurchaseSkillLayer : BaseLayer, IPointerDownHandler, IPointerUpHandler
{
	/// <summary>
	/// This one id is used for the shop item, the ownership check, the drag and the slot
	/// assignment.
	/// </summary>
	const int healSkillId = 13;

	[SerializeField] Button detailButton;
	[SerializeField] GuideHandComponent helpDetailHand;
	[SerializeField] Button purchaseButton;
	[SerializeField] GuideHandComponent helpBuyHand;
	[SerializeField] Button purchaseOkButton;
	[SerializeField] GuideHandComponent helpBuyOkHand;
	[SerializeField] GuideHandComponent helpEquipHand;
	[SerializeField] Button goToMapButton;
	[SerializeField] GuideHandComponent goToMapHand;

	/// <summary>
	/// These are read as start (0), curve control (1) and end (2) points of the drag hint path in
	/// AnimateEquip.
	/// </summary>
	[SerializeField] RectTransform[] animationPivots = new RectTransform[3];
	/// <summary>
	/// These are drop targets, and the index of the slot hit becomes the slot number passed to
	/// SetSkillInSlot.
	/// </summary>
	[SerializeField] RectTransform[] slotRects = new RectTransform[3];
	[SerializeField] Text[] guideText = new Text[3];
	[SerializeField] RectTransform guideHealIcon;
	[SerializeField] RectTransform healCardRect;
	[SerializeField] RectTransform textPanel;

	private Camera interfaceCamera;
	
	EquipmentData equipData = new EquipmentData(ModelType.Man, healSkillId, ModelPart.Skill, 0);

	/// <summary>
	/// A value of -1 means no text is shown yet, so the first SetText call skips the slide-out.
	/// </summary>
	int currentGuideText = -1;
	
	protected override void Init()
	{
		depth_level = 50;
	}
	
	/// <summary>
	/// It is static, so it is shared by all instances, and it is reset to 0 on every OnShow.
	/// </summary>
	static int state = 0;

	#region Покупка скилла

	protected override void OnShow()
	{
		interfaceCamera = GameObject.Find ("2DCamera").GetComponent<Camera> ();
		state = 0;

		// The icon is parked far above the screen to hide it; the drag animation moves it back
		// into view.
		guideHealIcon.position = new Vector3 (0, 2000, 0);

		DisableAll ();
		StartDetailsAnimation ();
		
		HandleBackAction ();
	}

	void DisableAll()
	{
		detailButton.gameObject.SetActive (false);
		helpDetailHand.gameObject.SetActive (false);
		purchaseButton.gameObject.SetActive (false);
		helpBuyHand.gameObject.SetActive (false);
		purchaseOkButton.gameObject.SetActive (false);
		helpBuyOkHand.gameObject.SetActive(false);
		helpEquipHand.gameObject.SetActive(false);
		goToMapButton.gameObject.SetActive (false);
		goToMapHand.gameObject.SetActive (false);
	}

	void StartDetailsAnimation()
	{
		SetText (0);

		Timer.Add (0.5f,delegate
		{
			// If the player has already moved past step 0 when the timer fires, the details hint
			// is not shown.
			if (state == 0)
			{
				detailButton.gameObject.SetActive (true);
				helpDetailHand.gameObject.SetActive (true);
				helpDetailHand.HideHand (1.0f);
				helpDetailHand.StartUsualClickAnimation (false, null, null);	
				ServerOperations.SendStatisticsEvent (ServerOperations.ServerStatEvents.G916ShowSkills, 0);
			}
		});
	}

	void StartPurchaseAnimation()
	{
		SetText (0);

		detailButton.gameObject.SetActive (false);
		helpDetailHand.gameObject.SetActive (false);
		
		Timer.Add (0.5f,delegate
		{
			purchaseButton.gameObject.SetActive (true);
			helpBuyHand.gameObject.SetActive (true);
			helpBuyHand.HideHand (1.0f);
			helpBuyHand.StartUsualClickAnimation (false, null, null);
			ServerOperations.SendStatisticsEvent (ServerOperations.ServerStatEvents.G918ShowDetails, 0);
		});
	}

	public void OnShowDetailsClick()
	{
		ShopDetailsSkillsMenu.ShowWithEquipment (equipData);
		state = 1;
		BaseLayer.Show<GuidePurchaseSkillLayer> ();
		
		// Without the skill, the buy hint follows. If the skill is already owned, the guide jumps
		// straight to the equip step, state 3.
		if (!PlayerData.preferences.skillsInfo.ContainsKey(healSkillId))
		{
			state = 1;
			StartPurchaseAnimation();
		}
		else
		{
			state = 3;
			StartEquipAnimation();
		}

		ServerOperations.SendStatisticsEvent (ServerOperations.ServerStatEvents.G917SelectSkill, 0);
	}

	public void OnPurchaseSkillButtonClick()
	{
		TradeOperation.ShowDialog_StartBuying (equipData);
		
		purchaseButton.gameObject.SetActive (false);
		// The hand for the confirm button appears 0.7 s later, once the buy dialog is up.
		helpBuyHand.StartHidingAnimation ();
		
		state = 2;

		Timer.Add (0.7f, delegate
		{
			purchaseOkButton.gameObject.SetActive (true);
			helpBuyOkHand.gameObject.SetActive (true);
			helpBuyOkHand.HideHand (1.0f);
			helpBuyOkHand.StartUsualClickAnimation (false, null, null);
			ServerOperations.SendStatisticsEvent (ServerOperations.ServerStatEvents.G921ShowPurchase, 0);
		});

		HandleBackAction ();
		ServerOperations.SendStatisticsEvent (ServerOperations.ServerStatEvents.G920StartPurchase, 0);
	}


	public void OnApplyPurchaseSkillButtonClick()
	{
		// Confirmation acts only in state 2, so a repeated tap cannot buy twice. The back handling
		// and statistics event below still run on every tap.
		if (state == 2)
		{
			state = 3;
			// The camera is looked up again because the equip step's pointer hit tests depend on
			// it.
			interfaceCamera = GameObject.Find ("2DCamera").GetComponent<Camera> ();
			purchaseOkButton.gameObject.SetActive (false);
			TradeOperation.RealizeBuyUpgrade (equipData, true);
			
			helpBuyOkHand.StartHidingAnimation ();

			DialogLayer.Disappear ();
			StartEquipAnimation ();

			Timer.Add (0.2f, delegate
			{
				ServerOperations.SendStatisticsEvent (ServerOperations.ServerStatEvents.G923EquipGuide, 0);
			});
		}
		
		HandleBackAction ();
		ServerOperations.SendStatisticsEvent (ServerOperations.ServerStatEvents.G922PurchaseApply, 0);
	}

	#endregion

	#region Надеть скилл

	void StartEquipAnimation()
	{
		// If a skill is already in a slot, equipping is skipped. The check is repeated after the
		// delay because a drop may have filled a slot in the meantime.
		if (PlayerData.preferences.ActiveSkillsCount == 0)
		{
			SetText (1);

			Timer.Add(0.5f, delegate
			{
				if (PlayerData.preferences.ActiveSkillsCount == 0)
				{
					helpEquipHand.gameObject.SetActive (true);
					helpEquipHand.HideHand (1.0f);
					helpEquipHand.StartUsualClickAnimation (false, null, null);

					AnimateEquip ();
				}
				else
					ShowGoToMapHand ();
			});
		}
		else
			ShowGoToMapHand ();
	}

	/// <summary>
	/// Chains timed steps. The hand appears at pivot 0 (0.5 s) and presses (0.2 s). It then carries
	/// the icon along the curve for 1.8 s, releases, parks the icon and hides (0.5 s). Finally it
	/// calls itself, so the hint repeats.
	/// </summary>
	void AnimateEquip()
	{
		RectTransform rect = (helpEquipHand.GetComponent <RectTransform> ());
		rect.position = animationPivots [0].position;	

		helpEquipHand.StartCustomAnimation (0.3f, 0.5f, helpEquipHand.ShowHand, delegate {
			helpEquipHand.StartCustomAnimation(0.1f, 0.2f, helpEquipHand.DecreaseHand, delegate {
				helpEquipHand.StartCustomAnimation(0.1f, 1.8f, delegate(float anim) {
					// The parameter expression reduces to anim, since anim² + 2·anim − anim² =
					// 2·anim; for example, anim 0.3 gives (0.09 + 0.51) × 0.5 = 0.3.
					rect.position = Besie(animationPivots [0].position, animationPivots [2].position, animationPivots [1].position, (anim * anim + (1.0f - ((1.0f - anim) * (1.0f - anim)))) * 0.5f);
					guideHealIcon.position = rect.position;
				}, delegate {
					helpEquipHand.StartCustomAnimation(0.1f, 0.2f, helpEquipHand.IncreaseHand, delegate {
						guideHealIcon.position = new Vector3 (0, 2000, 0);
						helpEquipHand.StartCustomAnimation(0.1f, 0.5f, helpEquipHand.HideHand, delegate {
							AnimateEquip();
						});
					});
				});
			});
		});
	}

	/// <summary>
	/// This is a quadratic Bezier built from nested lerps; at t = 0.5 it gives 0.25·a + 0.5·control
	/// + 0.25·b.
	/// </summary>
	Vector3 Besie(Vector3 a, Vector3 b, Vector3 control, float t)
	{
		return Vector3.Lerp(Vector3.Lerp(a, control, t), Vector3.Lerp(control, b, t), t);
	}

	void SetText(int num) // 0 - о скиллах, 1 - об эквипе, 2 - о карте
	{
		// The first text appears directly. Later changes first slide the panel up to y 280 with an
		// ease-in curve, then show the new text.
		if (num == currentGuideText) return;

		if (currentGuideText < 0)
			ShowTextPanel(num);
		else
			Timer.Add(0.6f, delegate (float anim)
			{
				textPanel.anchoredPosition = new Vector2(0, 280 * anim * anim);
			}, delegate
			{
				textPanel.anchoredPosition = new Vector2(0, 280);
				ShowTextPanel(num);
			});
	}

	void ShowTextPanel(int num)
	{
		// All texts are disabled first, so at most one is ever visible. A negative num leaves them
		// all hidden without sliding.
		for (int i = 0; i < guideText.Length; i++)
			guideText[i].enabled = false;
		if (num >= 0)
		{
			guideText[num].enabled = true;
			Timer.Add(0.6f, delegate (float anim)
			{
				// The panel eases out from y 280 down to 0, for example y 70 at anim 0.5.
				textPanel.anchoredPosition = new Vector2(0, 280 * ((1 - anim) * (1 - anim)));
			}, delegate
			{
				textPanel.anchoredPosition = new Vector2(0, 0);
			});
		}
		currentGuideText = num;
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		// Drag starts only in the equip step and only when the press lands on the heal card.
		// SkillsSlotsLayer then takes over the drag of the skill, and the hint hand and icon are
		// hidden.
		if (state != 3) return;
		if (healCardRect != null && RectTransformUtility.RectangleContainsScreenPoint (healCardRect, eventData.position, interfaceCamera))
		{			
			Canvas canvas = MetaMenu.canvasRect.GetComponent<Canvas> ();

			Vector2 offset = (Vector2)canvas.worldCamera.WorldToScreenPoint (healCardRect.position) * SkillsSlotsLayer.shk 
				+ new Vector2 (-healCardRect.rect.width*0.5f+133f, -healCardRect.rect.height*0.5f);

			SkillsSlotsLayer.MakeTouched (healSkillId, new Vector2 (468, 565), offset, eventData, true);
			helpEquipHand.StartHidingAnimation();

			guideHealIcon.position = new Vector3 (0, 2000, 0);
		}
	}
	
	public void OnPointerUp(PointerEventData eventData)
	{
		// On release during a started drag, every slot rect that contains the pointer receives the
		// skill.
		if (state != 3) return;
		if (SkillsSlotsLayer.instance.is_touch_started) 
		for (int i = 0; i < slotRects.Length; i++)
			if (healCardRect != null && RectTransformUtility.RectangleContainsScreenPoint (slotRects[i], eventData.position, interfaceCamera))
			{
				Debug.Log ("equip");
				// надеть скилл
				PlayerData.SetSkillInSlot (i, healSkillId);
			}
		
		// After a short delay, an equipped skill moves the guide to state 4 and the map button.
		// Otherwise the equip hint restarts.
		Timer.Add (0.01f, delegate
		{
			if (PlayerData.preferences.ActiveSkillsCount > 0)
			{
				state = 4;
				
				ShowGoToMapHand();
				
				helpEquipHand.StartHidingAnimation ();
				guideHealIcon.position = new Vector3 (0, 2000, 0);
			}
			else
				StartEquipAnimation ();
		});
	}

	#endregion

	#region Возвращение на карту
	
	public void OnGoToMapButtonClick()
	{
		// возвращается на карту
		PlayerData.Guides.MainGuide = Guides.MainState.SkillEquipped;
		// The main guide state is set before the main guide is shown.
		GuideManager.ShowMainGuide ();
		ServerOperations.SendStatisticsEvent (ServerOperations.ServerStatEvents.G925GoToMap, 0);
	}

	void ShowGoToMapHand()
	{
		SetText (2);
		
		Timer.Add (0.3f,delegate
		{
			goToMapButton.gameObject.SetActive (true);
			goToMapHand.gameObject.SetActive (true);
			goToMapHand.HideHand (1.0f);
			goToMapHand.StartUsualClickAnimation (false, null, null);
		});	

		ServerOperations.SendStatisticsEvent (ServerOperations.ServerStatEvents.G924ShowGoToMap, 0);
	}
	#endregion

	public override bool OnBackActionApply()
	{
		// Back opens the exit dialog instead of leaving the guide.
		ExitDialogLayer.ShowExitLayer ();
		return true;
	}
}
